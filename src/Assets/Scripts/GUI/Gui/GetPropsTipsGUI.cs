/*
 * Shows a short "items obtained" notice through a singleton that is created on first access.
 * SetShowProps opens the window if it is closed, adds one "name xcount" line per item and restarts
 * the timer, so items that arrive while the notice is up join the same notice. Action closes it
 * once more than 3 real seconds have passed since the last SetShowProps, which also clears the
 * lines.
 */
using System.Collections.Generic;
using UnityEngine;

//获得道具提示，不入界面栈，由GUIManager每帧Action/Draw，显示几秒后关闭
public class GetPropsTipsGUI : IGUI
{
    static GetPropsTipsGUI instance;
    public static GetPropsTipsGUI Instance
    {
        get { return instance ?? (instance = new GetPropsTipsGUI()); }
    }

    private GUIResource guiRes;
    private GuiData gdata;
    private List<string> strProps = new List<string>();
    private float fShowTime;

    public void SetShowProps(List<Props> props)
    {
        if (gdata == null)
        {
            Init();
            Open();
        }
        foreach (Props p in props)
        {
            strProps.Add(p.strName + " x" + p.iCurStack);
        }
        fShowTime = Time.realtimeSinceStartup;
    }

    public void Init()
    {
        gdata = new GuiData();
        gdata.id = GUIDef.GUI_GetPropsTipsGUI;
        guiRes = new GUIResource("GetPropsTipsGUI", true, 0, 0);
        gdata.width = guiRes.width;
        gdata.height = guiRes.height;
        gdata.x = (Screen.width - gdata.width) / 2f;
        gdata.y = 80 * Utils.scaleY;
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
        strProps.Clear();
    }

    public void Action()
    {
        // Real time is used so the three seconds are not stretched or shrunk by Time.timeScale.
        if (gdata != null && Time.realtimeSinceStartup - fShowTime > 3f)
        {
            Close();
        }
    }

    public void Draw()
    {
        if (gdata == null || !gdata.isShow)
        {
            return;
        }
        GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
        GUI.DrawTexture(guiRes.rects[1], guiRes.images[1]);
        Rect r = guiRes.rects[2];
        GUI.Label(r, "获得物品", CommonText.str26middleStyles[0]);
        // The loop starts at Count - 4, so with 6 lines only entries 2 to 5 show; each line is
        // drawn one rect height below the one before, starting under the title.
        for (int i = Mathf.Max(0, strProps.Count - 4); i < strProps.Count; i++)
        {
            r.y += r.height;
            GUI.Label(r, strProps[i], CommonText.str26middleStyles[0]);
        }
        GUI.EndGroup();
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
