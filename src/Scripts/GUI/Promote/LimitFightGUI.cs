/*
 * Builds and draws a screen of up to five limit-fight entries, each unlocked once its matching
 * chapter has earned at least 15 stars. Init reads the layout from a GUIResource and copies reward
 * and cost fields from LimitPromoteGUI.allData into MainIntoGUI.limiData, matching them by scene
 * id. It then sets each entry's star count and unlock flag from the chapter appraisal. Draw
 * renders a header with gold, stamina and two pay gift icons, then one tile per entry. A click
 * goes through GUIEvent, which opens LimitPromoteGUI for an unlocked entry or a tip with the
 * not-passed text for a locked one.
 */
using UnityEngine;
using System.Collections.Generic;

public class LimitFightGUI : IGUI
{
	private GuiData gData;
	private GUIResource guiRes;

	/// <summary>
	/// Filled by PayGiftBagGUI.GetPayPicture at the end of Init; Close frees their icons by
	/// strIcon, and Draw shows each one only when its icon is loaded.
	/// </summary>
	public static PayUIData pay1,pay2;

	/// <summary>
	/// Per-slot layouts, five each, filled in Init from hand-picked indices of guiRes.rects; slot i
	/// of every array belongs to the same tile, and the indices are not sequential (selectRect
	/// starts at 48 then 47), so each slot must be mapped explicitly.
	/// </summary>
	private Rect[] picRect;
	private Rect[] nameRect;
	private Rect[] lockRect;
	private Rect[] starRect;
	private Rect[] starNumRect;
	private Rect[] selectRect;
	
	/// <summary>
	/// Holds the tile background textures images[16] to images[20], one per slot, drawn under
	/// picRect in Window.
	/// </summary>
	private Texture2D[] bgRect;

	public LimitFightGUI(){}

	public void Init ()
	{
		gData = new GuiData ();
		gData.isShow = false;
		gData.id = 260;
        guiRes = new GUIResource("LimitFightGUI", true, -1, -1);
		gData.x = (int)guiRes.ox;
		gData.y = (int)guiRes.oy;
		gData.width = guiRes.width;
		gData.height = guiRes.height;

		picRect = new Rect[5];
		nameRect = new Rect[5];
		lockRect = new Rect[5];
		starRect = new Rect[5];
		starNumRect = new Rect[5];
		selectRect = new Rect[5];
		bgRect = new Texture2D[5];

		bgRect[0] = guiRes.images[16];
		bgRect[1] = guiRes.images[17];
		bgRect[2] = guiRes.images[18];
		bgRect[3] = guiRes.images[19];
		bgRect[4] = guiRes.images[20];
		
		picRect[0] = guiRes.rects[16];
		picRect[1] = guiRes.rects[17];
		picRect[2] = guiRes.rects[18];
		picRect[3] = guiRes.rects[19];
		picRect[4] = guiRes.rects[20];

		selectRect[0] = guiRes.rects[48];
		selectRect[1] = guiRes.rects[47];
		selectRect[2] = guiRes.rects[49];
		selectRect[3] = guiRes.rects[50];
		selectRect[4] = guiRes.rects[51];

		nameRect[0] = guiRes.rects[24];
		nameRect[1] = guiRes.rects[28];
		nameRect[2] = guiRes.rects[31];
		nameRect[3] = guiRes.rects[34];
		nameRect[4] = guiRes.rects[37];

		lockRect[0] = guiRes.rects[52];
		lockRect[1] = guiRes.rects[39];
		lockRect[2] = guiRes.rects[40];
		lockRect[3] = guiRes.rects[41];
		lockRect[4] = guiRes.rects[42];
		
		starRect[0] = guiRes.rects[25];
		starRect[1] = guiRes.rects[43];
		starRect[2] = guiRes.rects[44];
		starRect[3] = guiRes.rects[45];
		starRect[4] = guiRes.rects[46];

		starNumRect[0] = guiRes.rects[26];
		starNumRect[1] = guiRes.rects[29];
		starNumRect[2] = guiRes.rects[32];
		starNumRect[3] = guiRes.rects[35];
		starNumRect[4] = guiRes.rects[38];

		allChapter = MainIntoGUI.GetChapterAllData ();
		limiData = MainIntoGUI.limiData;
		dataLimi = LimitPromoteGUI.allData;

		// The pending flag is cleared in PlayerPrefs under "limit_figh" only when it was set, then
		// reset in memory either way, so opening this screen consumes it.
		if (isShowLimiFight)
			PlayerPrefs.SetInt ("limit_figh", 0);
		isShowLimiFight = false;

		// If any of the three lists is null, the merge and star pass are skipped and curLimi stays
		// unset.
		if (allChapter != null && limiData != null && dataLimi != null) {
			// For each entry in limiData, the first entry in dataLimi with the same iSceneId
			// supplies its fields; unmatched entries keep their old values. The objects are
			// changed in place, so MainIntoGUI.limiData holds the result.
			foreach(LimiFight limiData1 in limiData)
			{
				foreach(LimiFight dataLimi1 in dataLimi)
				{
					if(limiData1.iSceneId == dataLimi1.iSceneId)
					{
						limiData1.strNoPassContent = dataLimi1.strNoPassContent;
						limiData1.iGold = dataLimi1.iGold;
						limiData1.award = dataLimi1.award;
						limiData1.iSceneId = dataLimi1.iSceneId;
						limiData1.iStar = dataLimi1.iStar;
						limiData1.iTotlStar = dataLimi1.iTotlStar;
						limiData1.strAward = dataLimi1.strAward;
						limiData1.strIcon = dataLimi1.strIcon;
						limiData1.strName = dataLimi1.strName;
						limiData1.isPrompt = dataLimi1.isPrompt;
						limiData1.index = dataLimi1.index;
						break;
					}
				}
			}

			// Chapter i is paired with limiData[i] by position, so both lists must be in the same
			// order and limiData needs at least allChapter.Count entries. Example: an appraisal of
			// 14 leaves the entry locked, 15 unlocks it, and the tile then shows 15/iStarNum.
			for (int i = 0; i < allChapter.Count; i++) {
				int iStar = MainIntoGUI.CalCurrentAppraisal (allChapter[i].iChapterID);
				if (iStar >= 15) {//如果该章节评价大于等于15星,就开放这个副本进入的权限
					limiData [i].isPrompt = true;
				} else {
					limiData [i].isPrompt = false;
				}
				limiData [i].iTotlStar = allChapter [i].iStarNum;
				limiData [i].iStar = iStar;
			}

			// curLimi is taken from dataLimi here; GUIEvent reassigns it from limiData before
			// using it.
			if (limiData.Count > 0)
				curLimi = dataLimi [0];
		}

		PayGiftBagGUI.GetPayPicture(ref pay1, ref pay2);
	}
	
	public void Open ()
	{
		gData.isShow = true;
	}
	
	/// <summary>
	/// With gData set to null, Draw returns at once afterwards; the pay icons are released by name,
	/// and guiRes is freed only if it is still held.
	/// </summary>
	public void Close ()
	{
		gData.isShow = false;
		gData = null;

		if(pay1 != null) Resource.FreeIcon(pay1.strIcon);
		if(pay2 != null) Resource.FreeIcon(pay2.strIcon);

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

		// Everything Window draws is positioned relative to this group, which sits at the resource
		// origin.
		GUI.BeginGroup (new Rect (gData.x, gData.y, gData.width, gData.height)); 
		Window (gData.id);
		GUI.EndGroup ();
	}
	
	private void Window (int windowId)
	{
		GUI.DrawTexture(guiRes.rects[14], guiRes.images[14]);

		GUI.DrawTexture(guiRes.rects[2],guiRes.images[2]);
		
		// GUIEvent(1) closes the screen, so drawing stops here for this frame.
		if (GUI.Button (guiRes.rects[3], "", CommonStyle.returnButtonStyle))
		{
			GUIEvent(1);
			return;
		}
		
		GUI.DrawTexture(guiRes.rects[4],guiRes.images[4]);
		
		GUI.DrawTexture(guiRes.rects[5],guiRes.images[5]);
		if (GUI.Button (guiRes.rects[6], "", CommonStyle.addButtonStyle))
		{
			GUIEvent(13);
		}
		
		// The second counter frame reuses images[4], the same texture as the gold frame.
		GUI.DrawTexture(guiRes.rects[7],guiRes.images[4]);
		
		if (GUI.Button (guiRes.rects[9], "", CommonStyle.addButtonStyle))
		{
			GUIEvent(14);
		}
		
		GUI.DrawTexture(guiRes.rects[8],guiRes.images[8]);
		
		//玩家金钱数值
		GUI.Label (guiRes.rects[10], PlayerManager.currRecord.iGold+"",CommonText.str24middleStyles[5]);
		//体力控件
		if(Record.MAX_TILI > PlayerManager.currRecord.CurrTili)
		{
			//拼接Label
			GUI.Label(guiRes.rects[11],string.Format("{0}/{1}", PlayerManager.currRecord.CurrTili,Record.MAX_TILI),CommonText.str24middleStyles[0]);
			// The regen countdown from FightGUI.timeTili appears only while stamina is below
			// Record.MAX_TILI; at full stamina the else branch shows just the count.
			GUI.Label(guiRes.rects[53],string.Format("({0})",Utils.GetTimeFormat(FightGUI.timeTili, 5)),CommonText.str22middleStyles[9]);
		}
		else
		{
			GUI.Label(guiRes.rects[11],PlayerManager.currRecord.CurrTili+"/"+Record.MAX_TILI,CommonText.str24middleStyles[0]);//体力满了
		}

		// The icon is drawn first, and an unstyled button over the same rect makes it clickable;
		// event 18 opens the gift bag for pay1, and event 19 does the same for pay2 below.
		if(pay1.icon != null)
		{
			GUI.DrawTexture(guiRes.rects[12],pay1.icon);//特惠按钮
			if (GUI.Button (guiRes.rects[12], "", GUIStyle.none))
			{
				GUIEvent(18);
				return;
			}
			Graphics.DrawRotateAroundTexture(guiRes.rects[12],CommonTexture.rotateImage1);
		}
		
		if(pay2.icon != null)
		{
			GUI.DrawTexture(guiRes.rects[13],pay2.icon);
			if (GUI.Button (guiRes.rects[13], "", GUIStyle.none))
			{
				GUIEvent(19);
				return;
			}
			Graphics.DrawRotateAroundTexture(guiRes.rects[13],CommonTexture.rotateImage2);
		}

		GUI.DrawTexture (guiRes.rects [15], guiRes.images [2]);
		
		GUI.DrawTexture (guiRes.rects [22], guiRes.images [22]);
		
		GUI.Label (guiRes.rects [21], "极限副本", CommonText.str24middleStyles [0]);

		// The header is drawn even with no entries; only the tiles need limiData.
		if (limiData == null || limiData.Count < 1)
			return;
		
		// Slot rects exist for indices 0 to 4 only, so at most five entries can be laid out.
		for(int i = 0;i < limiData.Count;i++)
		{
			GUI.DrawTexture (picRect [i], bgRect [i]);

			GUI.Label (nameRect [i], limiData [i].strName, CommonText.str22middleStyles [0]);
			
			GUI.Label (starNumRect [i], limiData [i].iStar + "/" + limiData[i].iTotlStar, CommonText.str24middleStyles [0]);
			// curIndex is set before the event is raised, so GUIEvent reads the clicked entry;
			// unlocked entries raise event 2 and locked ones event 20.
			if (GUI.Button (picRect [i], "", GUIStyle.none))
			{
				curIndex = i;
				if(limiData [i].isPrompt == true)
					GUIEvent(2);
				else
					GUIEvent(20);
			}
			GUI.DrawTexture(starRect[i],guiRes.images[25]);
			// A locked tile shows the lock overlay, and an unlocked tile shows the selection frame
			// only if it was the last one clicked; since curIndex starts at -1, no frame shows
			// before the first click.
			if (limiData [i].isPrompt == false)
				GUI.DrawTexture (lockRect [i], guiRes.images [39]);
			else if(curIndex == i && curIndex != -1)
				GUI.DrawTexture (selectRect [i], guiRes.images [48]);
		}
	}
	
	private int curIndex = -1;
	private const int MAX_LIMI_COUNT = 5;
    private List<Chapter> allChapter;
	private List<LimiFight> limiData;
	private List<LimiFight> dataLimi;
	private LimiFight curLimi;
	
	public int CurrentClickButton () {return -1;}
	
	public void DrawHintBox (Rect targetposition, bool showme,HintType type){}
	
	public GuiData GetGUIData ()
	{
		return gData;
	}
	
	/// <summary>
	/// The event type is recorded on the GUI manager before the focus, input and guide checks, so
	/// it is stored even when the event is then dropped. Events below 101 play the click sound, and
	/// CloseGUI(4) runs before every case.
	/// </summary>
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
				// Recomputes the appraisal for the chapter at MainIntoGUI.curIndex, then closes
				// this screen.
				MainIntoGUI.CalCurrentAppraisal (allChapter [MainIntoGUI.curIndex].iChapterID);
                Control.guiManager.CloseGUI();
				break;	
			case 2:
				// Cases 2 and 20 read limiData[curIndex], which Window set just before raising the
				// event.
				curLimi = limiData [curIndex];
				Control.guiManager.OpenGUI (new LimitPromoteGUI(curLimi));
				break;
			case 13://金钱
				Control.guiManager.OpenGUI(new StoreGUI(1,false));
				break;
			case 14://体力
				Control.guiManager.OpenGUI(new StoreGUI(2,false));
				break;
			case 18:
				Control.guiManager.OpenGUI (new PayGiftBagGUI("极限副本",pay1.id,false,0,4));
				break;
			case 19:
				Control.guiManager.OpenGUI (new PayGiftBagGUI("极限副本",pay2.id,false,0,4));
				break;
			case 20:
				curLimi = limiData [curIndex];
				Control.guiManager.OpenGUI (new TipsInfoGUI (1,1,curLimi.strNoPassContent));
				break;
		}
		
	}
	
	public void SetFoucs (bool ok)
	{
		gData.isFocus=ok;
	}
	
	public static bool isShowLimiFight = false;
}

/// <summary>
/// One limit-fight entry: scene, gold cost, awards and not-passed text come from the data file
/// loaded by LimitPromoteGUI, while iStar, iTotlStar and isPrompt are set per chapter in
/// LimitFightGUI.Init.
/// </summary>
public class LimiFight
{
	public int iSceneId;
	public string strName;
	public int index;
	public bool isPrompt;
	public int iStar;
	public int iTotlStar;
	public string strIcon;
	public Texture2D icon;
	public int iGold;
	public string strAward;
	public string strNoPassContent;
	/// <summary>
	/// One Award per '|'-separated id in strAward.
	/// </summary>
	public Award[] award;
}

/// <summary>
/// iQuality sets the star colour and star count drawn in LimitPromoteGUI, and iEquipQuality picks
/// the cell's background colour.
/// </summary>
public class Award
{
	public int id;
	public string strIcon;
	public Texture2D icon;
	public int iQuality;
	public int iEquipQuality;
}
