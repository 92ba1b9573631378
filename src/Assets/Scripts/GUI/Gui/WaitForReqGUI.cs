/*
 * Shows a centered waiting message for a pending request: type 1 shows the payment text and any
 * other type shows the server text. It has no buttons and its Action does nothing, so it stays
 * open until CallBack is called with the same type, which closes it through the GUI manager.
 */
using UnityEngine;

//等待支付(1)或服务器通信(2)的界面，CallBack关闭
public class WaitForReqGUI : IGUI
{
    private GUIResource guiRes;
    private GuiData gdata;
    private int type;

    public WaitForReqGUI(int type)
    {
        this.type = type;
    }

    public void CallBack(int type)
    {
        // A callback of a different type is ignored, so a payment result never closes a server
        // wait window, and the reverse.
        if (this.type == type)
        {
            Control.guiManager.CloseGUI(this);
        }
    }

    public void Init()
    {
        gdata = new GuiData();
        gdata.id = GUIDef.GUI_WaitForReqGUI;
        guiRes = new GUIResource("WaitForReqGUI", true, 0, 0);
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
    }

    public void Action()
    {
    }

    public void Draw()
    {
        if (gdata != null && gdata.isShow)
        {
            GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
            GUI.DrawTexture(guiRes.rects[1], guiRes.images[1]);
            GUI.Label(guiRes.rects[2], type == 1 ? "支付处理中.." : "服务器通信中..", CommonText.str26middleStyles[0]);
            GUI.EndGroup();
        }
    }

    public void GUIEvent(int eventType)
    {
        Control.guiManager.currentGUIStatusType = eventType;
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
