using System;
using UnityEngine;

/// <summary>
/// 辅助管理每一个特效的具体生命周期
/// </summary>
public class EffectHelper
{
    //
    // 提供特效具体的参数定义，包括：
    //
    public VisualEffect source;     // 被创建的特效定义
    public Transform root;          // 放置的目标位置
    public bool binding;            // 是否跟随指定目标

    // 资源加载完成后，将会填充这些数据
    public bool asset_loaded;       // 资源是否被加载完成
    /// <summary>
    /// Filled only after asset_loaded is set; null before that.
    /// </summary>
    public UnityEngine.Object prefab;   // 动画特效本身
    public GameObject entity;       // 特效物体本身

    public Vector3 bornPos;         // 特效出生时的位置 

    public float leave_start_time;  // 离开屏幕后的计时器

    public bool is_playing;         // 是否播放中
    public float extra_scale = 1.0f;// 额外放大比例
    /// <summary>
    /// -1 until the effect is instantiated.
    /// </summary>
    public float instance_time = -1.0f;  // 实例化时的时间

    public int layer = -1;           // 层级
}
