using UnityEngine;

/// <summary>
/// 关卡地图上的播放的数据的类
/// </summary>
public class ChoseFubenData
{
    /// <summary>
    /// 关卡编号(科技场为负值)对应sceneid
    /// </summary>
    public int id;
    /// <summary>
    /// 关卡图标在地图上的显示x坐标
    /// </summary>
    public float posX;
    /// <summary>
    /// 关卡图标在地图上的显示y坐标
    /// </summary>
    public float posY;
    /// <summary>
    /// 大关卡
    /// </summary>
    public int iChapter;
    /// <summary>
    /// 评级
    /// </summary>
    public int iAppraisal;
    /// <summary>
    /// 大关卡的小图标资源地址
    /// </summary>
    public string strIcon;
    //大关卡的小图
    public Texture2D icon;
}
