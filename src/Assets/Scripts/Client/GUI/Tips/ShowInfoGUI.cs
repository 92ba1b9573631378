/*
 * Shows a centered message box with one confirm button and a line of text. Both constructors keep
 * only the content text. Confirm raises event 2, which calls ProcessOK on the handler given to
 * SetGUIEvent, or closes the top GUI when no handler is set. Event 1 works the same way through
 * ProcessCancel.
 */
using UnityEngine;

public class ShowInfoGUI : IGUI
{
    private GUIResource guiRes;
    private GuiData gdata;
    private IGUIEvent guiEvent;
    private string strContent;

    public ShowInfoGUI(Texture2D theimg, string content, string title)
    {
        strContent = content;
    }

    public ShowInfoGUI(bool  isSuccess, string content, string title)
    {
        strContent = content;
    }

    public void Init()
    {
        gdata = new GuiData();
        gdata.isShow = false;
        gdata.id = 2;
        guiRes = new GUIResource("ShowInfoGUI", true, 0, 0);
        gdata.width = guiRes.width;
        gdata.height = guiRes.height;
        // Centers the box; on a 1280-wide screen with a 600-wide box, x is 340.
        gdata.x = (Screen.width - gdata.width) / 2f;
        gdata.y = (Screen.height - gdata.height) / 2f;
    }

    public void Open()
    {
        gdata.isShow = true;
    }

    public void Close()
    {
        if (guiRes != null)
        {
            guiRes.Free();
            guiRes = null;
        }
        gdata = null;
        guiEvent = null;
    }

    public void Action()
    {

    }

    public void Draw()
    {
        if (gdata != null && gdata.isShow)
        {
            GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
            Window(gdata.id);
            GUI.EndGroup();
        }
    }

    private void Window(int windowID)
    {
        if (gdata == null)
        {
            return;
        }
        // Drawn relative to the group Draw opened.
        GUI.DrawTexture(guiRes.rects[31], guiRes.images[31] as Texture2D);
        if (GUI.Button(guiRes.rects[52], "确定", CommonStyle.buttonStyle1))
        {
            // Returns right away because the event can close the dialog and null gdata.
            GUIEvent(2);
            return;
        }
        GUI.Label(guiRes.rects[22], strContent, CommonText.str26middleStyles[0]);
    }

    public void SetGUIEvent(IGUIEvent events)
    {
        guiEvent = events;
    }

    public void GUIEvent(int eventType)
    {
        // Events are recorded and then dropped when there is no focus, input is disabled or the
        // guide blocks UI events; ids below 101 play the click sound.
        Control.guiManager.currentGUIStatusType = (int)(GUIStatus)eventType;
        if (!gdata.isFocus||!Control.inputManager.IsEnable)
        {
            return;
        }
        if (!Control.guideManager.CanTriggerUiEvent())
        {
            return;
        }
        if (eventType < 101)
        {
            Control.audioManager.PlayUISound("ui/anjian", false);
        }
        if (eventType == 1)
        {
            if (guiEvent != null)
            {
                guiEvent.ProcessCancel();
            }
            else
            {
                Control.guiManager.CloseGUI();
            }
        }
        else if (eventType == 2)
        {
            if (guiEvent != null)
            {
                guiEvent.ProcessOK();
            }
            else
            {
                Control.guiManager.CloseGUI();
            }
        }
    }


    public void SetFoucs(bool ok)
    {
        gdata.isFocus = ok;
    }
    /// <summary>
    /// Returns 0 for any call.
    /// </summary>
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
