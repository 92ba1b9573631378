/*
 * Plays the opening story. Init has GameStoryManager build its list of pictures and words and
 * loads each picture from Resources under "UI/". Draw shows the current picture, its text and a
 * continue button, and GUIEvent moves to the next entry. An entry with a positive iTime also
 * advances on its own after that many seconds of Action. After the last entry, every GUI closes
 * and the guide stage loads. Close unloads the textures and frees the layout.
 */
using UnityEngine;

//新建记录后的开场剧情：逐张显示图片和文字，结束后进入新手引导副本
public class GameStroyGUI : IGUI
{
    private GUIResource guiRes;
    private GuiData gdata;
    private GameStoryManager.PicAndWordsInfo[] infos;
    private int iIndex;
    private float fTime;

    public void Init()
    {
        gdata = new GuiData();
        gdata.id = GUIDef.GUI_GameStoryGUI;
        guiRes = new GUIResource("GameStroyGUI", true, 0, 0);
        gdata.width = guiRes.width;
        gdata.height = guiRes.height;
        Control.gameStoryManager.InitStoryData();
        infos = GameStoryManager.aPicAndWordsInfos;
        foreach (GameStoryManager.PicAndWordsInfo info in infos)
        {
            info.texPic = (Texture2D)Resources.Load("UI/" + info.strPic, typeof(Texture2D));
        }
    }

    public void Open()
    {
        gdata.isShow = true;
    }

    public void Close()
    {
        foreach (GameStoryManager.PicAndWordsInfo info in infos)
        {
            Resources.UnloadAsset(info.texPic);
            info.texPic = null;
        }
        guiRes.Free();
        guiRes = null;
        gdata = null;
    }

    public void Action()
    {
        //停留时间为-1的图片等待点击
        if (gdata != null && iIndex < infos.Length && infos[iIndex].iTime > 0 && (fTime += Time.deltaTime) >= infos[iIndex].iTime)
        {
            // Passing 101 advances the story without the button sound, because GUIEvent plays that
            // sound only for events below 101.
            GUIEvent(101);
        }
    }

    public void Draw()
    {
        if (gdata == null || !gdata.isShow || iIndex >= infos.Length)
        {
            return;
        }
        GUI.DrawTexture(guiRes.rects[1], infos[iIndex].texPic);
        GUI.Label(guiRes.rects[2], infos[iIndex].strWords, CommonText.str30middleStyles[0]);
        if (GUI.Button(guiRes.rects[3], "继续", CommonStyle.buttonStyle5))
        {
            GUIEvent(1);
        }
    }

    public void GUIEvent(int eventType)
    {
        Control.guiManager.currentGUIStatusType = eventType;
        // currentGUIStatusType is set before the focus and guide checks, so a blocked event is
        // still recorded but does not advance the story.
        if (!gdata.isFocus || !Control.guideManager.CanTriggerUiEvent())
        {
            return;
        }
        if (eventType < 101)
        {
            Control.audioManager.PlayUISound("ui/anjian", false);
        }
        fTime = 0;
        // With three entries, the event on entry 2 raises iIndex to 3, so all GUIs close and
        // LoginScene starts with GUIDE_FUBEN; Draw's bounds check then stops it indexing past the
        // end.
        if (++iIndex >= infos.Length)
        {
            Control.guiManager.CloseAllGUI();
            Control.sceneManager.LoginScene(MainIntoGUI.GUIDE_FUBEN);
        }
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
