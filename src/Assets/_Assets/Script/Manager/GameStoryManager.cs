/*
 * Holds the opening story as a shared static array of slides, each with a picture name, caption
 * text and display time. InitStoryData builds the array, and the Control reference is only stored
 * and exposed through a property.
 */
using UnityEngine;

/// <summary>
/// Game story manager.
/// 游戏剧情描述管理器.
/// 包含一个内部类PicAndWordsInfo，保存图片和文字走马灯式的显示信息.
/// </summary>
public class GameStoryManager
{
    #region 变量声明

    /// <summary>
    /// Set by the second constructor or by the Control property; the parameterless constructor
    /// leaves it null.
    /// </summary>
    private Control control;

    /// <summary>
    /// 剧情图片 and 文字的信息.
    /// </summary>
    public static PicAndWordsInfo[] aPicAndWordsInfos;

    #endregion

    #region 构造函数

    public GameStoryManager()
    {

    }

    public GameStoryManager(Control control)
    {
        this.control = control;
    }

    #endregion

    #region 属性

    public Control Control
    {
        get
        {
            return control;
        }

        set
        {
            control = value;
        }
    }

    #endregion

    #region 类

    /// <summary>
    /// 图片和文字.
    /// </summary>
    public class PicAndWordsInfo
    {
        public string strPic;

        public Texture2D texPic;

        public Color cPicColor;

        public bool isPicShow;

        public bool isModifyAlpha;

        public string strWords;

        /// <summary>
        /// 停留时间.
        /// </summary>
        public int iTime;
    }

    #endregion

    #region public Function
             
    /// <summary>
    /// 初始化剧情数据,就是设定剧情图片以及文字
    /// </summary>
    public  void InitStoryData()
    {
        // Each call replaces the static array, so every instance and every reader sees the latest
        // set of five slides.
        aPicAndWordsInfos = new PicAndWordsInfo[5];

        //第一个图片和文字.
        aPicAndWordsInfos[0] = new PicAndWordsInfo();
        aPicAndWordsInfos[0].strPic = "UI_JQ_1_0011"; //如果要修改图片则将图片覆盖即可.
        aPicAndWordsInfos[0].strWords = "自盘古开天地以来，神魔两界为争夺掌管三界的大权，不断爆发着激烈的战争！"; //如果图片要修改文字则替换即可.
        aPicAndWordsInfos[0].iTime = 7; //如果图片加文字的显示要修改则替换即可

        //第二个图片.
        aPicAndWordsInfos[1] = new PicAndWordsInfo();
        aPicAndWordsInfos[1].strPic = "UI_JQ_1_0022";
        aPicAndWordsInfos[1].strWords = "最终神界凭借秘宝[镇魂神玉]将魔界彻底封印！";
        aPicAndWordsInfos[1].iTime = 7;

        //第三个图片.
        aPicAndWordsInfos[2] = new PicAndWordsInfo();
        aPicAndWordsInfos[2].strPic = "UI_JQ_1_0033";
        aPicAndWordsInfos[2].strWords = "但所谓外魔易去，心魔难除！被心魔蛊惑的凡人打破封印，窃走神玉！";
        // The third slide stays for 9 instead of 7, matching its longer caption.
        aPicAndWordsInfos[2].iTime = 9;

        //第四个图片.
        aPicAndWordsInfos[3] = new PicAndWordsInfo();
        aPicAndWordsInfos[3].strPic = "UI_JQ_1_0044";
        aPicAndWordsInfos[3].strWords = "魔界大门随之开启！顷刻间，无数妖魔随之闯入人界！";
        aPicAndWordsInfos[3].iTime = 7;
        
        //第五个图片.
        aPicAndWordsInfos[4] = new PicAndWordsInfo();
        aPicAndWordsInfos[4].strPic = "UI_JQ_1_0055";
        aPicAndWordsInfos[4].strWords = "为挽救天下苍生，天界战神纷纷下界，为寻回神玉、封印万千妖魔而战！";
        // The last slide uses -1 instead of a positive stay time like the others.
        aPicAndWordsInfos[4].iTime = -1;
    }

    #endregion
}
