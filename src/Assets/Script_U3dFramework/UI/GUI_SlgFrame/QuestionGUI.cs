/*
 * A modal yes/no dialog: it shows a question and two buttons centred on screen and passes the
 * choice to an IGUIEvent handler. The OK button sends event 1 to ProcessOK and the cancel button
 * sends event 2 to ProcessCancel. Event 0 cancels through the handler, or closes the top GUI when
 * there is no handler. Close releases the layout and clears every reference, after which Draw
 * shows nothing.
 */
using UnityEngine;

public class QuestionGUI : IGUI
{
    private GUIResource guiRes;
    private GuiData gdata;

    /// <summary>
    /// Receives the OK and cancel choices; may be null, in which case only event 0 does anything.
    /// </summary>
    private IGUIEvent guievent;

    private string question;

    private string strCancelBtn;
    private string strOKBtn;

    private GUIStyle strQuestionStyle;

    private int currentclientbtnIndex = -1;

    //默认及简易的构造函数
    public QuestionGUI(string question,IGUIEvent guievent, GUIStyle strStyle = null)
    {
        this.question = question;
        this.guievent = guievent;

        strCancelBtn = "取消";
        strOKBtn = "确定";
        
        strQuestionStyle = strStyle;

        if (strQuestionStyle == null)
        {
            strQuestionStyle = CommonText.str26middleStyles[9];
        }
    }

    //复杂的构造函数（可自定义按钮文本）
    public QuestionGUI(string question, string title, string okBtnName, string cancelBtnName, IGUIEvent guievent, GUIStyle strStyle = null)
    {
        this.question = question;
        this.guievent = guievent;

        strCancelBtn = cancelBtnName;
        strOKBtn = okBtnName;

        strQuestionStyle = strStyle;

        if (strQuestionStyle == null)
        {
            strQuestionStyle = CommonText.str26middleStyles[9];
        }
    }

    public void Init()
    {
        gdata = new GuiData();
        gdata.isShow = false;
        gdata.id = 1;

        guiRes = new GUIResource("QuestionGUI");

        gdata.width = guiRes.width;
        gdata.height = guiRes.height;

        // Centres the dialog. Example: a 1280-wide screen and a 500-wide dialog give x = 390.
        gdata.x = (Screen.width - gdata.width) / 2;
        gdata.y = (Screen.height - gdata.height) / 2;


        // A second fallback for the question style, applied when the style is still null at Init.
        if (strQuestionStyle == null)
        {
            strQuestionStyle = CommonText.str26middleStyles[0];
        }
    }

    /// <summary>
    /// Clears every reference so a closed dialog cannot call the handler again; Draw then skips
    /// because gdata is null.
    /// </summary>
    private void Free()
    {
        if (guiRes != null)
        {
            guiRes.Free();
            guiRes = null;
        }
        question = null;
        gdata = null;
        guievent = null;
        strQuestionStyle = null;
    }

    public void Open()
    {
        gdata.isShow = true;
    }

    public void Close()
    {
        Free();
    }

    public void Action()
    {

    }

    public void Draw()
    {
        if (gdata != null && gdata.isShow == true)
        {
            GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
            QuestionWindow(gdata.id);
            GUI.EndGroup();
        }
    }

    private void QuestionWindow(int windowId)
    {
		GUI.DrawTexture(guiRes.rects[60],guiRes.images[60]);
        GUI.Label(guiRes.rects[65], question, strQuestionStyle);

        // The else-if means the OK button is not drawn or checked in a frame where cancel was
        // clicked.
        if (GUI.Button(guiRes.rects[61], strCancelBtn, CommonStyle.buttonStyle1))
        {
            GUIEvent(2);
        }
        else if (GUI.Button(guiRes.rects[63], strOKBtn, CommonStyle.buttonStyle5))
        {
            GUIEvent(1);
        }
    }

    //--------------------------------------------
    public int CurrentClickButton()
    {
        return currentclientbtnIndex;
    }

    //DrawHintBox方法可以不实现
    public void DrawHintBox(Rect targetposition, bool showme, HintType type)
    {

    }

    //获得gui
    public GuiData GetGUIData()
    {
        return gdata;
    }

    //--------------------------------------------
    public void GUIEvent(int eventType)
    {
        Control.guiManager.currentGUIStatusType = eventType;

        if (gdata.isFocus == false)
        {
            return;
        }

		// An ExitGameQuestion handler is exempt from the guide check, so that dialog still answers
		// while a guide blocks other UI events.
		if(!(guievent is ExitGameQuestion) && !Control.guideManager.CanTriggerUiEvent())
		{
            return;
		}

        if(eventType < 101)
            Control.audioManager.PlayUISound("ui/anjian",false);

        // Event 0 is not raised by either button here. Without a handler, event 0 closes the
        // dialog itself, while events 1 and 2 do nothing.
        if (eventType == 0)
        {
            if (guievent != null)
            {
                guievent.ProcessCancel();
            }
            else
            {
                Control.guiManager.CloseGUI();
            }
        }
        else if (eventType == 1)
        {
            if (guievent != null)
            {
                guievent.ProcessOK();
            }
        }
        else if (eventType == 2)
        {
            if (guievent != null)
            {
                guievent.ProcessCancel();
            }
        }
    }

    public void SetFoucs(bool ok)
    {
        gdata.isFocus = ok;
    }
}
