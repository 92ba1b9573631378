/*
 * A centred dialog that either offers to sell a stack of a prop or only shows an item's icon, name
 * and text. The Props constructor works out the count and total price up front, and the other
 * constructor sets the mode and the displayed strings. Draw shows a cancel button only in mode 1;
 * the second button sends event 2, the sale, in mode 1 and event 1, close, otherwise. GUIEvent
 * acts only when the box has focus and the guide manager allows UI events; it sells through the
 * package manager on event 2 and then closes.
 */
using UnityEngine;

//出售物品(mode 1)；抽奖物品信息(mode 2 物品，mode 3 仅文字)
public class WuPingSellGUI : IGUI
{
    private GUIResource guiRes;
    private GuiData gdata;
    private int mode = 1;
    private Texture2D icon;
    private string strName;
    private string strDes;
    private Props prop;
    private int iPrice;
    private int iCount;

    public WuPingSellGUI(Props prop)
    {
        this.prop = prop;
        icon = prop.icon;
        iCount = Mathf.Max(1, prop.iCurStack);     //穿过的装备数量为0
        strName = prop.strName + " x" + iCount;
        // The ref reaches only the parameter, so if GetStrenData stores a new object there,
        // this.prop still holds the original.
        Control.equipmentManager.GetStrenData(ref prop);
        // The price is read after GetStrenData may change prop; for example, iSellMoney 120 for a
        // stack of 3 gives 360.
        iPrice = prop.iSellMoney * iCount;
        strDes = "出售可获得" + iPrice + "金币";
    }

    public WuPingSellGUI(int mode, Texture2D icon, string name, string des, BaseProps prop)
    {
        this.mode = mode;
        this.icon = icon;
        // A null name is shown as an empty string.
        strName = name ?? string.Empty;
        strDes = des;
    }

    public void Init()
    {
        gdata = new GuiData();
        gdata.id = GUIDef.GUI_WuPingSellGUI;
        guiRes = new GUIResource("WuPingSellGUI", true, 0, 0);
        gdata.width = guiRes.width;
        gdata.height = guiRes.height;
        gdata.x = (Screen.width - gdata.width) / 2f;
        gdata.y = (Screen.height - gdata.height) / 2f;
    }

    public void Open()
    {
        gdata.isShow = true;
    }

    public void Close()
    {
        guiRes.Free();
        guiRes = null;
        gdata = null;
        prop = null;
    }

    public void Action()
    {
    }

    public void Draw()
    {
        if (gdata == null || !gdata.isShow)
        {
            return;
        }
        GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
        GUI.DrawTexture(guiRes.rects[1], guiRes.images[1]);
        if (icon != null)
        {
            GUI.DrawTexture(guiRes.rects[2], icon);
        }
        GUI.Label(guiRes.rects[3], strName, CommonText.str26leftStyles[0]);
        GUI.Label(guiRes.rects[4], strDes, CommonText.str22leftStyles[0]);
        // The && short-circuits, so modes 2 and 3 draw no cancel button and show only the confirm
        // button.
        if (mode == 1 && GUI.Button(guiRes.rects[5], "取消", CommonStyle.buttonStyle1))
        {
            GUIEvent(1);
        }
        else if (GUI.Button(guiRes.rects[6], mode == 1 ? "出售" : "确定", CommonStyle.buttonStyle5))
        {
            GUIEvent(mode == 1 ? 2 : 1);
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
            // Event 2 is sent only in mode 1, which is the default that the Props constructor
            // keeps.
            Control.packageManager.SellProps(prop.iPropsId, iCount, iPrice);
        }
        Control.guiManager.CloseGUI(this);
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
