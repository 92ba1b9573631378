/*
 * Modal dialog that offers one or two ways to retry catching a pet, each tied to a CatchPetNeed
 * entry, and shows the caller's remaining catch count. Init builds a layout centred on the screen
 * from the CatchPetGUI resource and has every need recompute itself. SetFoucs(true) recomputes the
 * needs again whenever the window regains focus. Draw renders QuestionWindow each frame while the
 * window is shown, and its buttons lead into GUIEvent. GUIEvent either clears the pending pet and
 * closes, starts a catch on the PetForCatch script with need index 0 or 1, or opens a store
 * prompt. Close frees the resource and drops gdata, so Init must run again before the window is
 * reused.
 */
using System;
using UnityEngine;

public class CatchPetGUI : IGUI
{
	private GUIResource guiRes;

	private GuiData gdata;

	private CatchPetNeed[] need;

	private int iCatchTime;

	private int iMaxCatchTime;

	private PetForCatch state;

	/// <summary>
	/// Stores the caller's references as given; nothing is computed until Init runs.
	/// </summary>
	public CatchPetGUI(PetForCatch script, CatchPetNeed[] need, int catchTime, int maxTime)
	{
		this.state = script;
		this.need = need;
		this.iCatchTime = catchTime;
		this.iMaxCatchTime = maxTime;
	}

	public void Init()
	{
		this.gdata = new GuiData();
		this.gdata.isShow = false;
		this.gdata.id = 1;
		this.guiRes = new GUIResource("CatchPetGUI", true, 0, 0);
		this.gdata.width = this.guiRes.width;
		this.gdata.height = this.guiRes.height;
		// Centres the window on screen: a 1280-wide screen and an 800-wide resource give x = (1280
		// - 800) / 2 = 240.
		this.gdata.x = (float)(UnityEngine.Screen.width - this.gdata.width) / 2f;
		this.gdata.y = (float)(UnityEngine.Screen.height - this.gdata.height) / 2f;
		// A null need array is tolerated here; QuestionWindow then takes its error path.
		if (this.need != null)
		{
			for (int i = 0; i < this.need.Length; i++)
			{
				this.need[i].ComputeNeed();
			}
		}
	}

	private void Free()
	{
		if (this.guiRes != null)
		{
			this.guiRes.Free();
			this.guiRes = null;
		}
		this.gdata = null;
	}

	public void Open()
	{
		this.gdata.isShow = true;
	}

	public void Close()
	{
		this.Free();
	}

	public void Action()
	{
	}

	public void Draw()
	{
		if (this.gdata != null && this.gdata.isShow)
		{
			GUI.BeginGroup(new Rect(this.gdata.x, this.gdata.y, (float)this.gdata.width, (float)this.gdata.height));
			this.QuestionWindow(this.gdata.id);
			GUI.EndGroup();
		}
	}

	private void QuestionWindow(int windowId)
	{
		GUI.DrawTexture(this.guiRes.rects[0x46], this.guiRes.images[0x46]);
		GUI.DrawTexture(this.guiRes.rects[0x49], this.guiRes.images[0x49]);
		// Error path: with no needs, only the cancel and close buttons are drawn, both raising
		// event 0, and the rest of the window is skipped.
		if (this.need == null || this.need.Length <= 0)
		{
			GUI.Label(this.guiRes.rects[0x68], "捕捉需求数据错误,请退出", CommonText.str24middleStyles[0]);
			if (GUI.Button(this.guiRes.rects[4], "取消", CommonStyle.buttonStyle1))
			{
				this.GUIEvent(0);
			}
			if (GUI.Button(this.guiRes.rects[10], string.Empty, CommonStyle.closeButton))
			{
				this.GUIEvent(0);
			}
			return;
		}
		// Picks the prompt by comparing the remaining count with the maximum: at or above the
		// maximum one message is shown, below it the other.
		if (this.iCatchTime >= this.iMaxCatchTime)
		{
			GUI.Label(this.guiRes.rects[0x68], "请选择消耗道具进行捕捉", CommonText.str24middleStyles[0]);
		}
		else
		{
			GUI.Label(this.guiRes.rects[0x68], "捕捉失败,是否继续捕捉?", CommonText.str24middleStyles[0]);
		}
		GUI.Label(this.guiRes.rects[5], string.Format("剩余{0}次捕捉机会 ", this.iCatchTime), CommonText.str24middleStyles[2]);
		// Two or more needs use the two-slot layout, and only entries 0 and 1 are read; exactly
		// one need uses the single-slot layout with different rects.
		if (this.need.Length > 1)
		{
			this.DrawNeed(this.need[0].iPropsId, this.need[0].icon, this.guiRes.rects[100]);
			// Each slot has three states: affordable (normal style, and the click selects this
			// need with event 1 or 2), not affordable with a negative prop id (the button stays
			// live but raises event 3, the store prompt), or not affordable otherwise (gray
			// button).
			if (this.need[0].canCatch)
			{
				GUI.Label(this.guiRes.rects[0x65], string.Format("X{0}", this.need[0].iCount), CommonText.str20leftStyles[2]);
				if (GUI.Button(this.guiRes.rects[1], "捕捉", CommonStyle.buttonStyle1))
				{
					this.GUIEvent(1);
				}
			}
			else
			{
				GUI.Label(this.guiRes.rects[0x65], string.Format("X{0}", this.need[0].iCount), CommonText.str20leftStyles[7]);
				if (this.need[0].iPropsId < 0)
				{
					if (GUI.Button(this.guiRes.rects[1], "捕捉", CommonStyle.buttonStyle1))
					{
						this.GUIEvent(3);
					}
				}
				else
				{
					// The gray button's return value is discarded, so it is drawn but a click does
					// nothing.
					GUI.Button(this.guiRes.rects[1], "捕捉", CommonStyle.buttonGrayStyle);
				}
			}
			this.DrawNeed(this.need[1].iPropsId, this.need[1].icon, this.guiRes.rects[7]);
			if (this.need[1].canCatch)
			{
				if (GUI.Button(this.guiRes.rects[0x4a], "捕捉", CommonStyle.buttonStyle1))
				{
					this.GUIEvent(2);
				}
				GUI.Label(this.guiRes.rects[3], string.Format("X{0}", this.need[1].iCount), CommonText.str20leftStyles[2]);
			}
			else
			{
				GUI.Label(this.guiRes.rects[3], string.Format("X{0}", this.need[1].iCount), CommonText.str20leftStyles[7]);
				if (this.need[1].iPropsId < 0)
				{
					if (GUI.Button(this.guiRes.rects[0x4a], "捕捉", CommonStyle.buttonStyle1))
					{
						this.GUIEvent(3);
					}
				}
				else
				{
					GUI.Button(this.guiRes.rects[0x4a], "捕捉", CommonStyle.buttonGrayStyle);
				}
			}
		}
		else if (this.need.Length > 0)
		{
			this.DrawNeed(this.need[0].iPropsId, this.need[0].icon, this.guiRes.rects[8]);
			if (this.need[0].canCatch)
			{
				GUI.Label(this.guiRes.rects[9], string.Format("X{0}", this.need[0].iCount), CommonText.str20leftStyles[2]);
				if (GUI.Button(this.guiRes.rects[4], "捕捉", CommonStyle.buttonStyle1))
				{
					this.GUIEvent(1);
				}
			}
			else
			{
				GUI.Label(this.guiRes.rects[9], string.Format("X{0}", this.need[0].iCount), CommonText.str20leftStyles[7]);
				if (this.need[0].iPropsId < 0)
				{
					if (GUI.Button(this.guiRes.rects[4], "捕捉", CommonStyle.buttonStyle1))
					{
						this.GUIEvent(3);
					}
				}
				else
				{
					GUI.Button(this.guiRes.rects[4], "捕捉", CommonStyle.buttonGrayStyle);
				}
			}
		}
		if (GUI.Button(this.guiRes.rects[10], string.Empty, CommonStyle.closeButton))
		{
			this.GUIEvent(0);
		}
	}

	/// <summary>
	/// A negative prop id draws fixed resource image 7 instead of the need's icon; a null or
	/// destroyed icon draws nothing, because Unity's implicit bool conversion for objects is false
	/// in that case.
	/// </summary>
	private void DrawNeed(int propId, Texture2D icon, Rect rect)
	{
		if (propId < 0)
		{
			GUI.DrawTexture(rect, this.guiRes.images[7]);
		}
		else if (icon)
		{
			GUI.DrawTexture(rect, icon);
		}
	}

	public int CurrentClickButton()
	{
		return 1;
	}

	public void DrawHintBox(Rect targetposition, bool showme, HintType type)
	{
	}

	public GuiData GetGUIData()
	{
		return this.gdata;
	}

	/// <summary>
	/// The event type is recorded on the GUI manager before the focus and guide checks, so it is
	/// set even when the click is then ignored.
	/// </summary>
	public void GUIEvent(int eventType)
	{
		Control.guiManager.currentGUIStatusType = eventType;
		if (!this.gdata.isFocus)
		{
			return;
		}
		if (!Control.guideManager.CanTriggerUiEvent())
		{
			return;
		}
		Control.audioManager.PlayUISound("ui/anjian", false);
		if (eventType == 0)
		{
			// Clearing the static current pet before closing means cancel abandons this catch.
			PetForCatch.currPetForCatch = null;
			Control.guiManager.CloseGUI();
		}
		else if (eventType == 1)
		{
			// BeginToCatch gets the slot index: 0 for the first need, 1 for the second.
			this.state.BeginToCatch(0);
			Control.guiManager.CloseGUI();
		}
		else if (eventType == 2)
		{
			this.state.BeginToCatch(1);
			Control.guiManager.CloseGUI();
		}
		else if (eventType == 3)
		{
			// Event 3 leaves this window open underneath and stacks a question dialog whose answer
			// is handled by OpenStoreQuestion.
			QuestionGUI qgui = new QuestionGUI("需要金币不足,前往商城购买?", new OpenStoreQuestion(), null);
			Control.guiManager.OpenGUI(qgui);
		}
	}

	public void SetFoucs(bool ok)
	{
		this.gdata.isFocus = ok;
		// Regaining focus recomputes every need, so slot states and counts are refreshed before
		// the next draw.
		if (ok && this.need != null)
		{
			foreach (CatchPetNeed need in this.need)
			{
				need.ComputeNeed();
			}
		}
	}
}
