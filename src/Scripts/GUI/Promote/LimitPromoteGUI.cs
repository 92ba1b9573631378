/*
 * Shows the entry dialog for one limit-fight entry and loads the table of all entries.
 * LoadLimiPromoteData reads ti_limiaward.dat into the static allData, resolving each scene name
 * and turning the '|'-separated award ids into Award records with icon name and quality. The
 * constructor stores the chosen entry, Init lays out one reward cell per award and loads icons,
 * and Close frees them. Confirming checks stamina and gold, then enters the scene and charges gold
 * only if that succeeds.
 */
using UnityEngine;
using System.Collections.Generic;

public class LimitPromoteGUI :IGUI 
{
	private GuiData gData ;
	private GUIResource guiRes;
	
	private Rect[] picRect;
	private Rect[] startRects;
	
	public static LimiFight CurLimiFight;
	public static List<LimiFight> allData;

	/// <summary>
	/// CurLimiFight ends up referencing the caller's entry rather than a copy, and since it is
	/// static, the last dialog constructed sets it.
	/// </summary>
	public LimitPromoteGUI(LimiFight limi)
	{
		CurLimiFight = new LimiFight ();
		CurLimiFight = limi;
	}
	
	public void Init ()
	{
		gData = new GuiData ();
		gData.isShow = false;
		gData.id = 263;
        guiRes = new GUIResource("LimitPromoteGUI", true, -1, -1);
		gData.x = (int)guiRes.ox;
		gData.y = (int)guiRes.oy;
		gData.width = guiRes.width;
		gData.height = guiRes.height;
		
		// One reward cell per award, each shifted right by the width of rects[10]; with three
		// awards and a width of 80, cells sit at x, x+80 and x+160.
		picRect = new Rect[CurLimiFight.award.Length];
		for (int i = 0; i < picRect.Length; i++) {
			picRect[i] = guiRes.rects[6];
			picRect[i].x += i * guiRes.rects[10].width;
		}

		// Four star slots stepping left from rects[74] by the width of rects[70]; Window draws
		// iQuality+1 of them, so iQuality must stay within 0 to 3.
		startRects = new Rect[4];
		for (int i = 0; i < startRects.Length; i++) {
			startRects[i] = guiRes.rects[74];
			startRects[i].x -= guiRes.rects[70].width * i;
		}

		LoadIcon ();
	}

	/// <summary>
	/// Loads a 60x60 icon for each entry and award in allData, only where the icon field is still
	/// null.
	/// </summary>
	private void LoadIcon()
	{
		if (allData == null)
			return;
		
		foreach (LimiFight limiData in allData)
		{
			if(limiData.icon == null)	
				limiData.icon = Resource.GetIcon(limiData.strIcon,60,60,false,false);
			
			if(limiData.award != null)
			{
				foreach(Award item in limiData.award)
				{
					if(item.icon == null)
						item.icon = Resource.GetIcon(item.strIcon,60,60,false,false) ;
				}
			}
		}
	}
	
	/// <summary>
	/// Releases icons by name for each entry and award in allData; award icon fields are reset to
	/// null, so LoadIcon loads them again next time.
	/// </summary>
	private void FreeIcon()
	{
		if (allData == null)
			return;
		
		foreach (LimiFight limiData in allData) {
			if (limiData.icon != null)
				Resource.FreeIcon (limiData.strIcon);
		
			if (limiData.award != null) {
				foreach (Award item in limiData.award) {
					if (item.icon != null) {
						Resource.FreeIcon (item.strIcon);
						item.icon = null;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// When the file is missing, allData and finish are left as they were; on an exception while
	/// reading or parsing, the error goes into finish and allData keeps the entries read so far.
	/// </summary>
	public static void LoadLimiPromoteData (ref string finish)
	{
		FileIO io = new FileIO ("d", "ti_limiaward.dat", true);
		
		if (io.CheckFile ()) {
			try {
				allData = new List<LimiFight> ();
				// Record layout: a short count, then per entry an int scene id, an int gold cost,
				// the award string and the not-passed text.
				int count = io.GetShort ();
				Debuger.LogWarning("ti_limiaward.dat商城----count---"+count);
				for (int i = 0; i < count; i++) {
					LimiFight lestData = new LimiFight();

					lestData.iSceneId = io.GetInt();
					lestData.iGold = io.GetInt();
					lestData.strAward = io.GetString();
					lestData.strNoPassContent = io.GetString();
					// index is the record position and appears in the dialog as chapter index+1,
					// so file order must match chapter order.
					lestData.index = i;
					// strName stays null when the scene id is not in the scene table.
					if(Control.sceneManager.allScenesData.ContainsKey(lestData.iSceneId))
						lestData.strName = Control.sceneManager.allScenesData[lestData.iSceneId].strName;

					// Example: "101|205" yields two Award records with ids 101 and 205; a
					// non-numeric piece makes int.Parse throw, and the catch reports it.
					string[] award = lestData.strAward.Split(new char[1] { '|' });
					lestData.award = new Award[award.Length];
					for(int k = 0;k < award.Length;k++)
					{
						lestData.award[k] = new Award();
						lestData.award[k].id = int.Parse(award[k]);

						BaseProps props = Control.propsManager.GetBaseProps(lestData.award[k].id);
						lestData.award[k].strIcon = props.IconName();
						lestData.award[k].iQuality = (int)props.iStarLevel;
						lestData.award[k].iEquipQuality = props.iEquipQuality;
					}

					// LimiFight uses reference equality and lestData is new on each pass, so every
					// record is added.
					if (!allData.Contains(lestData))
						allData.Add (lestData);
				}
			} catch (System.Exception e) {
				Debuger.Log ("读取ti_limiaward.dat时出错" + e.ToString ());
				finish = "读取ti_limiaward.dat时出错";
			}
		}
	}
	
	public void Open ()
	{
		gData.isShow = true;
	}
	
	public void Close ()
	{
		FreeIcon ();
		gData.isShow = false;
		gData = null;

		if (guiRes != null) {
			guiRes.Free ();
			guiRes = null;
		}
	}
	
	public void Action () {}
	
	public void Draw ()
	{
		if (gData == null || !gData.isShow) 
			return;
		
		GUI.BeginGroup (new Rect (gData.x, gData.y, gData.width, gData.height)); 
		Window (gData.id);
		GUI.EndGroup ();
	}
	
	private void Window (int windowId)
	{
		// Nothing is drawn until an entry has been set by the constructor.
		if (CurLimiFight == null)
			return;

		GUI.DrawTexture (guiRes.rects [2], guiRes.images [2]);
		
		GUI.DrawTexture (guiRes.rects [3], guiRes.images [3]);
		
		if (GUI.Button (guiRes.rects [5], "确定", CommonStyle.buttonStyle1))
		{
			GUIEvent (2);
			return;
		}

		if (GUI.Button (guiRes.rects [4], "取消", CommonStyle.buttonStyle1))
		{
			GUIEvent (1);
			return;
		}

		GUI.Label (guiRes.rects [8], CurLimiFight.strName, CommonText.str24middleStyles [0]);

		GUI.Label (guiRes.rects [9], "开启条件：", CommonText.str20middleStyles [5]);

		GUI.Label (guiRes.rects [13], "极限副本奖励：", CommonText.str20middleStyles [5]);

		// Shows chapter index+1 and the gold cost; the 15-star and 15-stamina figures are fixed
		// text.
		GUI.Label (guiRes.rects [7], string.Format("在第{0}章获得<color=red>15</color>颗星以上" +
		                                           "每次进入需消耗{1}金币和15体力",CurLimiFight.index+1,CurLimiFight.iGold), CommonText.str20leftStyles [0]);
		
		for (int i = 0; i < CurLimiFight.award.Length; i++) {
			GUI.DrawTexture (picRect[i], CommonTexture.PropsBGSquare);

			// iEquipQuality and iQuality are used directly as array indices into the colour
			// backgrounds and star textures.
			GUI.DrawTexture (picRect[i], CommonTexture.PropsColorBGSquare[CurLimiFight.award [i].iEquipQuality]);
			
			GUI.DrawTexture (picRect[i], CurLimiFight.award [i].icon);
			
			for(int j = 0;j < CurLimiFight.award[i].iQuality +1;j++)
			{
				// Each star is shifted right by the same cell width as its reward, so star j of
				// award i sits under cell i.
				GUI.DrawTexture(new Rect(startRects[j].x + i*guiRes.rects[10].width
				                         ,startRects[j].y
				                         ,startRects[j].width
				                         ,startRects[j].height),
				                CommonTexture.PropsColorStarSquare[CurLimiFight.award [i].iQuality]);
			}
		}
	}
	
	public int CurrentClickButton () {return -1;}
	
	public void DrawHintBox (Rect targetposition, bool showme,HintType type){}
	
	public GuiData GetGUIData ()
	{
		return gData;
	}
	
	public void GUIEvent (int eventType)
	{
		Control.guiManager.currentGUIStatusType=eventType;
		
		if(!gData.isFocus || !Control.inputManager.IsEnable) 
			return;
		
		if(!Control.guideManager.CanTriggerUiEvent())
			return;
		
		if(eventType < 101)
			Control.audioManager.PlayUISound ("ui/anjian");
		
		Control.guiManager.CloseGUI (4);
		
		switch (eventType) 
		{
		case 1://退出
			Control.guiManager.CloseGUI();
			break;	
		case 2:
			// Stamina is checked first, then gold; failing either opens the matching store (for
			// gold, after a tip) and returns without closing this dialog.
			if(PlayerManager.currRecord.CurrTili < SceneManager.sceneData.iNeedTili)
			{
				Control.guiManager.OpenGUI(new StoreGUI(2,false));
				return;
			}

			if(PlayerManager.currRecord.iGold < CurLimiFight.iGold )
			{
				Control.guiManager.OpenGUI (new TipsInfoGUI (1,1,"金币不足，不能进入极限副本"));
                Control.guiManager.OpenGUI(new StoreGUI(1, false));
				return;
			}
			// The gold charge, task counter and closing happen only when LoginScene returns true;
			// on false nothing changes and the dialog stays open.
			if(Control.sceneManager.LoginScene(CurLimiFight.iSceneId))
			{
				Control.playerManager.ModifyMoney(-CurLimiFight.iGold, false, true, "进入极限副本", 1);
				SuccessGUI.SetCurrentTaskNum(ETaskType.ELimiFight,1,false);
				Control.guiManager.CloseGUI ();
			}
			break;
		}
	}
	
	public void SetFoucs (bool ok)
	{
		gData.isFocus=ok;
	}
}
