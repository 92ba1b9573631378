/*
 * Offers to equip better gear. SetGuidProps queues the equipment items from a list, and
 * CheckTheNexGuidEquip arms a check. Action runs the check only in the main game loop, outside a
 * dungeon, with no other GUI open and a player in control. It takes queued items in order until
 * one is still in the bag and beats the item worn in its slot, then opens the prompt. Either
 * button closes the prompt and arms the next check, so queued items are offered one at a time.
 */
using System.Collections.Generic;
using UnityEngine;

//获得更好的装备后，在主城询问是否装备；不入界面栈，由GUIManager每帧Action/Draw
public class UsePropsGUI : IGUI
{
    static UsePropsGUI instance;
    public static UsePropsGUI Instance
    {
        get { return instance ?? (instance = new UsePropsGUI()); }
    }

    private GUIResource guiRes;
    private GuiData gdata;
    private List<Props> guidProps = new List<Props>();
    private Props curProp;
    private bool isCheck;

    public void SetGuidProps(List<Props> props)
    {
        foreach (Props p in props)
        {
            if (p.iBigType == (int)PackagePropsType.EQUIP)
            {
                guidProps.Add(p);
            }
        }
    }

    //下一帧在主城检查下一件待装备的道具
    public void CheckTheNexGuidEquip()
    {
        isCheck = true;
    }

    public void Init()
    {
        gdata = new GuiData();
        gdata.id = GUIDef.GUI_UsePropsGUI;
        guiRes = new GUIResource("UsePropsGUI", true, 0, 0);
        gdata.width = guiRes.width;
        gdata.height = guiRes.height;
        gdata.x = (Screen.width - gdata.width) / 2f;
        gdata.y = Screen.height - gdata.height;     //底部：按钮不落在主城的触摸区上
    }

    public void Open()
    {
        gdata.isShow = true;
        gdata.isFocus = true;
    }

    public void Close()
    {
        guiRes.Free();
        guiRes = null;
        gdata = null;
        curProp = null;
    }

    public void Action()
    {
        if (!isCheck || gdata != null || Control.iGameStatus != Control.STATUS_GAMELOOP || PlayerManager.IsInFuben
            || Control.guiManager.IsHaveOpenGUI() || PlayerManager.CurrControlPlayer == null)
        {
            return;
        }
        // The flag is cleared before the scan, so each arming runs the scan once; if no item
        // qualifies, the window stays closed until CheckTheNexGuidEquip is called again.
        isCheck = false;
        while (curProp == null && guidProps.Count > 0)
        {
            Props p = guidProps[0];
            guidProps.RemoveAt(0);
            Props worn = EquipmentManager.GetPlayerDressEquip(PlayerManager.CurrControlPlayer.iActorId, (int)p.iPosition);
            // Items no longer in PackageManager.allPackageProps are dropped, and an empty slot
            // accepts any item; otherwise the score must be strictly higher, so an item with an
            // equal score is skipped.
            if (System.Array.IndexOf(PackageManager.allPackageProps, p) >= 0 && (worn == null
                || Control.equipmentManager.CalCulateEquipScore(p) > Control.equipmentManager.CalCulateEquipScore(worn)))
            {
                curProp = p;
            }
        }
        if (curProp != null)
        {
            Init();
            Open();
        }
    }

    public void Draw()
    {
        // The prompt is hidden, not closed, while in a dungeon or under another GUI, so it shows
        // again when those end.
        if (gdata == null || !gdata.isShow || PlayerManager.IsInFuben || Control.guiManager.IsHaveOpenGUI())
        {
            return;
        }
        GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
        GUI.DrawTexture(guiRes.rects[1], guiRes.images[1]);
        GUI.Label(guiRes.rects[2], "获得更好的装备 " + curProp.strName + "，是否装备？", CommonText.str26middleStyles[0]);
        if (GUI.Button(guiRes.rects[3], "取消", CommonStyle.buttonStyle1))
        {
            GUIEvent(1);
        }
        else if (GUI.Button(guiRes.rects[4], "装备", CommonStyle.buttonStyle5))
        {
            GUIEvent(2);
        }
        GUI.EndGroup();
    }

    public void GUIEvent(int eventType)
    {
        Control.guiManager.currentGUIStatusType = eventType;
        if (!gdata.isFocus || !Control.guideManager.CanTriggerUiEvent())
        {
            return;
        }
        Control.audioManager.PlayUISound("ui/anjian", false);
        if (eventType == 2)
        {
            // ChangeEquipment must run before Close, because Close sets curProp to null.
            Control.equipmentManager.ChangeEquipment(curProp, PlayerManager.CurrControlPlayer.iActorId);
        }
        Close();
        isCheck = true;
    }

    public void SetFoucs(bool ok)
    {
        gdata.isFocus = ok;
    }

    public int CurrentClickButton()
    {
        return 0;
    }

    public void DrawHintBox(Rect targetposition, bool showme, HintType type)
    {
    }

    public GuiData GetGUIData()
    {
        return gdata;
    }
}
