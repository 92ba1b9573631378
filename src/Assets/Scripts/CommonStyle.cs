/*
 * Holds shared static GUIStyle objects for Unity's immediate-mode GUI, each built from Texture2D
 * assets under the Resources "UI" folder, with text color taken from CommonText.textColors[0] and
 * font settings from CommonFont. Load(true) builds every style through one Load* method per group,
 * and Load(false) unloads the textures those methods release and sets the fields back to null.
 * Each field is null until its loader has run with true, so drawing code has to run after
 * Load(true) and stop using the fields once Load(false) has been called.
 */
using UnityEngine;

public class CommonStyle
{
    public static GUIStyle buttonStyle1;
    public static GUIStyle buttonStyle3;
    public static GUIStyle buttonStyle2;
    public static GUIStyle buttonStyle4;
    public static GUIStyle buttonStyle5;
    public static GUIStyle buttonGrayStyle;
    public static GUIStyle closeButton;
    public static GUIStyle leftPageButtonStyle;
    public static GUIStyle rightPageButtonStyle;
    public static GUIStyle returnButtonStyle;
    public static GUIStyle addButtonStyle;
    public static GUIStyle selectFrameCircle;
    public static GUIStyle fightButtonStyle;
    public static GUIStyle huangjuangStyle;
    public static GUIStyle borderStyle;
    public static GUIStyle clickButtonStyle;
    public static GUIStyle sliderBarStyle;

    /// <summary>
    /// Set to true once LoadButtonStyle has built its six styles, and checked only in that method's
    /// unload branch so that an unload before any load returns early.
    /// </summary>
    private static bool hadLoadStyle;

    // 加载样式
    public static void LoadButtonStyle(bool isload)
    {
        // Builds buttonStyle1–5 and closeButton when true, and otherwise releases their textures
        // and clears the fields.
        if (isload)
        {
            buttonStyle1 = new GUIStyle();
            buttonStyle1.normal.textColor = CommonText.textColors[0];
            // Resources.Load returns null if the path is missing or is not a Texture2D, and the
            // "as" cast keeps it null rather than throwing, so a bad path only leaves the button
            // with no background.
            buttonStyle1.normal.background = Resources.Load("UI/lanseanniu",typeof(Texture2D)) as Texture2D;
            buttonStyle1.active.textColor = CommonText.textColors[0];
            // The active state is drawn while the control is held down, so each button swaps to
            // its second texture on press.
            buttonStyle1.active.background = Resources.Load("UI/lanseanniu-1", typeof(Texture2D)) as Texture2D;
            buttonStyle1.alignment = TextAnchor.MiddleCenter;
            buttonStyle1.font = CommonFont.commonFont;
            // Every style in this group uses Size26 except the gray style further down, which uses
            // Size24.
            buttonStyle1.fontSize = CommonFont.Size26;

            buttonStyle3 = new GUIStyle();
            buttonStyle3.normal.textColor = CommonText.textColors[0];
            buttonStyle3.normal.background = Resources.Load("UI/kaishichoujiang1", typeof(Texture2D)) as Texture2D;
            buttonStyle3.active.textColor = CommonText.textColors[0];
            buttonStyle3.active.background = Resources.Load("UI/kaishichoujiang2", typeof(Texture2D)) as Texture2D;
            buttonStyle3.alignment = TextAnchor.MiddleCenter;
            buttonStyle3.font = CommonFont.commonFont;
            buttonStyle3.fontSize = CommonFont.Size26;
            // 长条蓝色样式
            buttonStyle4 = new GUIStyle();
            buttonStyle4.normal.textColor = CommonText.textColors[0];
            buttonStyle4.normal.background = Resources.Load("UI/changtiaolanseanniu", typeof(Texture2D)) as Texture2D;
            buttonStyle4.active.textColor = CommonText.textColors[0];
            buttonStyle4.active.background = Resources.Load("UI/changtiaolanseanniu-1", typeof(Texture2D)) as Texture2D;
            buttonStyle4.alignment = TextAnchor.MiddleCenter;
            buttonStyle4.font = CommonFont.commonFont;
            buttonStyle4.fontSize = CommonFont.Size26;

            buttonStyle2 = new GUIStyle();
            buttonStyle2.normal.textColor = CommonText.textColors[0];
            buttonStyle2.normal.background = Resources.Load("UI/changtiaochengseanniu", typeof(Texture2D)) as Texture2D;
            buttonStyle2.active.textColor = CommonText.textColors[0];
            buttonStyle2.active.background = Resources.Load("UI/changtiaochengseanniu-1", typeof(Texture2D)) as Texture2D;
            buttonStyle2.alignment = TextAnchor.MiddleCenter;
            buttonStyle2.font = CommonFont.commonFont;
            buttonStyle2.fontSize = CommonFont.Size26;
            // 小橙色按钮样式
            buttonStyle5 = new GUIStyle();
            buttonStyle5.normal.textColor = CommonText.textColors[0];
            buttonStyle5.normal.background = Resources.Load("UI/xiaochenganniu", typeof(Texture2D)) as Texture2D;
            buttonStyle5.active.textColor = CommonText.textColors[0];
            buttonStyle5.active.background = Resources.Load("UI/xiaochenganniu-1", typeof(Texture2D)) as Texture2D;
            buttonStyle5.alignment = TextAnchor.MiddleCenter;
            buttonStyle5.font = CommonFont.commonFont;
            buttonStyle5.fontSize = CommonFont.Size26;
            // 关闭按钮样式
            closeButton = new GUIStyle();
            closeButton.normal.textColor = CommonText.textColors[0];
            closeButton.normal.background = Resources.Load("UI/guanbi", typeof(Texture2D)) as Texture2D;
            closeButton.active.textColor = CommonText.textColors[0];
            closeButton.active.background = Resources.Load("UI/guanbi", typeof(Texture2D)) as Texture2D;
            closeButton.alignment = TextAnchor.MiddleCenter;
            closeButton.font = CommonFont.commonFont;
            closeButton.fontSize = CommonFont.Size26;

            // Set only after all six styles are assigned, so the unload branch below can
            // dereference each of them.
            hadLoadStyle = true;
        }
        else
        {
            if (!hadLoadStyle)
            {
                return;
            }
            // Textures are reached through the style fields, so they must be unloaded before the
            // fields are nulled further down.
            Resources.UnloadAsset(buttonStyle1.normal.background);
            Resources.UnloadAsset(buttonStyle1.active.background);
            Resources.UnloadAsset(buttonStyle2.normal.background);
            Resources.UnloadAsset(buttonStyle2.active.background);
            Resources.UnloadAsset(buttonStyle3.normal.background);
            Resources.UnloadAsset(buttonStyle3.active.background);
            Resources.UnloadAsset(buttonStyle4.normal.background);
            Resources.UnloadAsset(buttonStyle4.active.background);
            Resources.UnloadAsset(buttonStyle5.normal.background);
            Resources.UnloadAsset(buttonStyle5.active.background);
            Resources.UnloadAsset(closeButton.active.background);
            Resources.UnloadAsset(closeButton.active.background);

            // Clearing the fields drops the last references held here; later GUI calls that pass
            // these styles get null.
            buttonStyle1 = null;
            buttonStyle2 = null;
            buttonStyle3 = null;
            buttonStyle4 = null;
            buttonStyle5 = null;
            closeButton = null;
        }
    }

    public static void LoadBorderStyle(bool isLoad)
    {
        if (isLoad)
        {
            borderStyle = new GUIStyle();
            // Scales a 10-pixel edge by Utils.scaleX, truncates toward zero and adds one; for
            // example scaleX 1.5 gives 15 + 1 = 16 and scaleX 0.5 gives 5 + 1 = 6.
            int border = (int)(10 * Utils.scaleX) + 1;
            // The border marks the edge band of the background that is not stretched when the
            // style is drawn larger, but no background is assigned in this method.
            borderStyle.border = new RectOffset(border, border, border, border);
        }
        else
        {
            // Unloading only drops the style object; no texture is released here.
            borderStyle = null;
        }
    }

    public static void LoadselectFrameCircle(bool isLoad)
    {
        if (isLoad)
        {
            selectFrameCircle = new GUIStyle();
            // Only the active state gets a texture, so with this style a control shows no
            // background until it is pressed.
            selectFrameCircle.active.background = Resources.Load("UI/ui_zjmanniu_down", typeof (Texture2D)) as Texture2D;
        }
        else
        {
            // Both states are passed to UnloadAsset, even though only the active background is set
            // by the load branch.
            Resources.UnloadAsset(selectFrameCircle.normal.background);
            Resources.UnloadAsset(selectFrameCircle.active.background);
            selectFrameCircle = null;
        }
    }

    public static void LoadfightButtonStyle(bool isLoad)
    {
        if (isLoad)
        {
            fightButtonStyle = new GUIStyle();
            // No font, text color or alignment is set, so any label text uses the defaults of a
            // new GUIStyle.
            fightButtonStyle.normal.background = Resources.Load("UI/ks", typeof (Texture2D)) as Texture2D;
            fightButtonStyle.active.background = Resources.Load("UI/ks1", typeof (Texture2D)) as Texture2D;
        }
        else
        {
            Resources.UnloadAsset(fightButtonStyle.normal.background);
            Resources.UnloadAsset(fightButtonStyle.active.background);
            fightButtonStyle = null;
        }
    }
    
    // 灰色按钮样式
    public static void LoadButtonGrayStyle(bool isLoad)
    {
        if (isLoad)
        {
            buttonGrayStyle = new GUIStyle();
            buttonGrayStyle.normal.textColor = CommonText.textColors[0];
            // Normal and active both load the same texture path, so this button looks the same
            // whether it is pressed or not.
            buttonGrayStyle.normal.background = Resources.Load("UI/huiannniu", typeof(Texture2D)) as Texture2D;
            buttonGrayStyle.active.textColor = CommonText.textColors[0];
            buttonGrayStyle.active.background = Resources.Load("UI/huiannniu", typeof(Texture2D)) as Texture2D;
            buttonGrayStyle.alignment = TextAnchor.MiddleCenter;
            buttonGrayStyle.font = CommonFont.commonFont;
            // Size24 makes this text one step smaller than the Size26 used by the styles in
            // LoadButtonStyle.
            buttonGrayStyle.fontSize = CommonFont.Size24;
        }
        else
        {
            Resources.UnloadAsset(buttonGrayStyle.normal.background);
            Resources.UnloadAsset(buttonGrayStyle.active.background);
            buttonGrayStyle = null;
        }
    }

    public static void LoadLeftPageButtonStyle(bool isLoad)
    {
        if (isLoad)
        {
            leftPageButtonStyle = new GUIStyle();
            // The same texture fills both states, so the page arrow gives no visual change on
            // press.
            leftPageButtonStyle.normal.background = Resources.Load("UI/fanye", typeof(Texture2D)) as Texture2D;
            leftPageButtonStyle.active.background = Resources.Load("UI/fanye", typeof(Texture2D)) as Texture2D;
        }
        else
        {
            Resources.UnloadAsset(leftPageButtonStyle.normal.background);
            Resources.UnloadAsset(leftPageButtonStyle.active.background);
            leftPageButtonStyle = null;
        }
    }

    public static void LoadRightPageButtonStyle(bool isLoad)
    {
        if (isLoad)
        {
            rightPageButtonStyle = new GUIStyle();
            // Uses the texture at "UI/fanye1" for both states, paired with the "UI/fanye" texture
            // used by the left page button.
            rightPageButtonStyle.normal.background = Resources.Load("UI/fanye1", typeof(Texture2D)) as Texture2D;
            rightPageButtonStyle.active.background = Resources.Load("UI/fanye1", typeof(Texture2D)) as Texture2D;
        }
        else
        {
            Resources.UnloadAsset(rightPageButtonStyle.normal.background);
            Resources.UnloadAsset(rightPageButtonStyle.active.background);
            rightPageButtonStyle = null;
        }
    }

    public static void LoadReturnButtonStyle2(bool isLoad)
    {
        if (isLoad)
        {
            returnButtonStyle = new GUIStyle();
            // The normal and active textures differ, giving this button a pressed look.
            returnButtonStyle.normal.background = Resources.Load("UI/fanhuianniu", typeof(Texture2D)) as Texture2D;
            returnButtonStyle.active.background = Resources.Load("UI/fanhuianniuzhuangtai", typeof(Texture2D)) as Texture2D;
        }
        else
        {
            Resources.UnloadAsset(returnButtonStyle.normal.background);
            Resources.UnloadAsset(returnButtonStyle.active.background);
            returnButtonStyle = null;
        }
    }

    // +按钮
    public static void LoadAddButtonStyle(bool isLoad)
    {
        if (isLoad)
        {
            addButtonStyle = new GUIStyle();
            // Only backgrounds are set; the button carries no text settings.
            addButtonStyle.normal.background = Resources.Load("UI/jiahao", typeof(Texture2D)) as Texture2D;
            addButtonStyle.active.background = Resources.Load("UI/jiahao1", typeof(Texture2D)) as Texture2D;
        }
        else
        {
            Resources.UnloadAsset(addButtonStyle.normal.background);
            Resources.UnloadAsset(addButtonStyle.active.background);
            addButtonStyle = null;
        }
    }

    // 幻装按钮样式
    public static void LoadHuangJuangStyle(bool isLoad)
    {
        if (isLoad)
        {
            huangjuangStyle = new GUIStyle();
            // Normal and pressed states use two different textures loaded from the paths given
            // here.
            huangjuangStyle.normal.background = Resources.Load("UI/huanzhuanganniu", typeof(Texture2D)) as Texture2D;
            huangjuangStyle.active.background = Resources.Load("UI/huanzhuanganniu1", typeof(Texture2D)) as Texture2D;
        }
        else
        {
            Resources.UnloadAsset(huangjuangStyle.normal.background);
            Resources.UnloadAsset(huangjuangStyle.active.background);
            huangjuangStyle = null;
        }
    }

    public static void LoadClickButtonStyle(bool isLoad)
    {
        if (isLoad)
        {
            // Created with no background, font or text settings, so it draws with the defaults of
            // a new GUIStyle unless the fields are set elsewhere.
            clickButtonStyle = new GUIStyle();
        }
        else
        {
            // Unloads whatever textures the two states hold at this moment.
            Resources.UnloadAsset(clickButtonStyle.normal.background);
            Resources.UnloadAsset(clickButtonStyle.active.background);
            clickButtonStyle = null;
        }
    }
    
    public static void LoadSliderBarStyle(bool isLoad)
    {
        if (isLoad)
        {
            sliderBarStyle = new GUIStyle();
            // Same scaling as the border style: (int)(10 * Utils.scaleX) + 1, for example 11 when
            // scaleX is 1.
            int border = (int) (10 * Utils.scaleX) + 1;
            // Only top and bottom borders are set, so the bar's texture stretches across its full
            // width while the top and bottom bands keep their size.
            sliderBarStyle.border = new RectOffset(0, 0, border, border);
            sliderBarStyle.normal.background = Resources.Load("UI/huadongzhongxin", typeof (Texture2D)) as Texture2D;
        }
        else
        {
            // Only the style reference is dropped; UnloadAsset is not called for the texture
            // loaded above.
            sliderBarStyle = null;
        }
    }

    public static void Load(bool isLoad)
    {
        // Passes the same flag to every loader, so one call builds or releases all groups;
        // LoadButtonStyle alone covers six of the styles.
        LoadButtonStyle(isLoad);
        LoadButtonGrayStyle(isLoad);
        LoadLeftPageButtonStyle(isLoad);
        LoadRightPageButtonStyle(isLoad);
        LoadReturnButtonStyle2(isLoad);
        LoadAddButtonStyle(isLoad);
        LoadselectFrameCircle(isLoad);
        // The border and slider loaders depend on Utils.scaleX when loading, so the scale has to
        // be set before Load(true) for the borders to match the screen.
        LoadBorderStyle(isLoad);
        LoadfightButtonStyle(isLoad);
        LoadClickButtonStyle(isLoad);
        LoadSliderBarStyle(isLoad);
        LoadHuangJuangStyle(isLoad);
    }
}
