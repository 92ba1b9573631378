/*
 * Shows a pre-fight countdown panel and closes itself when the countdown runs out. A caller builds
 * it with a ready time in seconds, where NaN means no countdown, then calls Init to load its
 * layout and then Open. Each frame, Action lowers the time and Draw picks an image by the time
 * left. It is driven either through the static publicFightReadyGUI slot, via UpdateOnFightGUI and
 * DrawOnFightGUI, or through the GUI manager by its id. Close fires the end callback, sets the
 * shared isFuben flag and resets the fight timer.
 */
using System;
using UnityEngine;

public class FightReadyGUI : IGUI
{
    public delegate void OnReadyBegin();
    public delegate void OnReadyEnd();

    /// <summary>
    /// Static flag shared with FubenAwardGUI: Close sets it true and FubenAwardGUI.Init sets it
    /// false.
    /// </summary>
    public static bool isFuben;
    int iStroyIndex;
    GuiData guiData;
    GUIResource guiRes;

    /// <summary>
    /// NaN marks "no countdown": Action leaves it alone and DrawWindow shows the fixed image.
    /// </summary>
    float ready_time = float.NaN;
    OnReadyBegin beginEvent;
    OnReadyEnd endEvent;

    public FightReadyGUI(float ready_time, int index = -1, OnReadyBegin beginEvent = null, OnReadyEnd endEvent = null)
    {
        this.ready_time = ready_time;
        this.beginEvent = beginEvent;
        this.endEvent = endEvent;
        iStroyIndex = index;
    }

    /// <summary>
    /// Instance driven by the static close, update and draw helpers; the update and draw helpers
    /// skip it while it is null.
    /// </summary>
    public static FightReadyGUI publicFightReadyGUI = null;

    /// <summary>
    /// Expects publicFightReadyGUI to be set, since it is read with no null check; the slot is
    /// cleared after closing.
    /// </summary>
    public static void CloseOnFightGUI()
    {
        publicFightReadyGUI.SetFoucs(false);
        publicFightReadyGUI.Close();

        publicFightReadyGUI = null;
    }

    public static void UpdateOnFightGUI()
    {
        if (publicFightReadyGUI != null)
        {
            publicFightReadyGUI.Action();
        }
    }

    public static void DrawOnFightGUI()
    {
        if (publicFightReadyGUI != null)
        {
            publicFightReadyGUI.Draw();
        }
    }

    /// <summary>
    /// Must run before Open, Draw or SetFoucs, because guiData and guiRes are created here.
    /// </summary>
    public void Init() 
    {
        guiRes = new GUIResource("FightReadyGUI");

        guiData = new GuiData();
        guiData.isShow = false;
        guiData.id = GUIDef.GUI_FightReadyGUI;
        guiData.width = guiRes.width;
        guiData.height = guiRes.height;
        guiData.x = (int)guiRes.ox;  
        guiData.y = (int)guiRes.oy;
    }

    public void Open()
    {
        if (beginEvent != null)
        {
            beginEvent();
        }
        guiData.isShow = true;
    }

    public void Close()
    {
        isFuben = true;
        guiData.isShow = false;
        guiRes.Free();
        if (endEvent != null)
        {
            endEvent();
        }

        Control.fightGUI.fFightTime = 0f;
        // -1 is the constructor's default and means there is no guide step to finish.
        if (iStroyIndex != -1)
        {
            Control.guideManager.FinishCurrSubStep(iStroyIndex);
        }

    }

    public void Action() 
    {
        if (!float.IsNaN(ready_time))
        {
            ready_time -= Time.deltaTime;
            if (ready_time <= 0f)
            {
                // The static slot has its own close path, which also clears the slot; any other
                // instance is closed through the manager by its id.
                if (this == publicFightReadyGUI)
                {
                    CloseOnFightGUI();
                }
                else
                {
                    Control.guiManager.CloseGUI(guiData.id);
                }
            }
        }
    }

    public void SetReadyTime(float ready_time)
    {
        this.ready_time = ready_time;
    }

    public void Draw()
    {
        if (guiData != null && guiData.isShow)
        {
            GUI.BeginGroup(new Rect(guiData.x, guiData.y, guiData.width, guiData.height));

            DrawWindow(guiData.id);
            GUI.EndGroup();
        }
    }

    void DrawWindow(int id)
    {
        GUI.DrawTexture(guiRes.rects[1], guiRes.images[1]);
        // Three states: NaN shows a fixed image, above one second shows the whole seconds as
        // digits, and from one down to just above zero shows a final image. For example, 2.7 draws
        // the digit 2, while exactly 1.0 draws the final image.
        if (float.IsNaN(ready_time))
        {
            GUI.DrawTexture(guiRes.rects[2], guiRes.images[3]);
        }
        else if(ready_time > 1f)
        {
            GUI.DrawTexture(guiRes.rects[3], guiRes.images[3]);
            DrawPicNumber(guiRes.rects[4], (int)ready_time, Resource.battleCountNumberTexture); 
        }
        else if (ready_time > 0f)
        {
            GUI.DrawTexture(guiRes.rects[2], guiRes.images[2]);
        }
    }

    public void DrawPicNumber(Rect rect, int number, Texture[] texs)
    {
        // Needs exactly ten textures, indexed by digit value; with anything else nothing is drawn.
        if (texs == null || texs.Length != 10)
        {
            return;
        }
        number = Mathf.Abs(number);

        string number_str = number.ToString();

        float width = rect.width;
        float height = rect.height;
        float x = rect.x;
        // Digits are drawn left to right, one rect width apart, so 45 draws texs[4] at x and
        // texs[5] at x plus width.
        foreach (char one_num in number_str)
        {
            GUI.DrawTexture(new Rect(x, rect.y, width, height), texs[int.Parse(one_num + "")]);
            x += width;
        }
    }

    public int CurrentClickButton()
    {
        return -1;
    }

    public void DrawHintBox(Rect targetposition, bool showme, HintType type)
    {

    }

    public GuiData GetGUIData()
    {
        return guiData;
    }

    public void GUIEvent(int eventType) 
    {
        if (!Control.guideManager.CanTriggerUiEvent())
        {
            return;
        }

        // Only event ids below 101 play the click sound, and only when the guide allows UI events.
        if (eventType < 101)
        {
            Control.audioManager.PlayUISound("ui/anjian", false);
        }
    } 
    public void SetFoucs(bool ok) 
    {
        guiData.isFocus = ok;
    }
}
