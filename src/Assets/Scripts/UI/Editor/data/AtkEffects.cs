/*
 * Plain data holders for attack effect settings with default values and no behaviour. Only
 * HitEffect and ShiftEffect carry fields, and ShiftEffect keeps separate teleport and shift
 * parameters.
 */
using UnityEngine;

/// <summary>
/// 动画效果
/// </summary>
public class AnimationEffect
{
	public AnimationEffect() {}
}

/// <summary>
/// 受击效果
/// </summary>
public class HitEffect
{
	public HitEffectType type = HitEffectType.Hurt;
	
	public HitEffect() {}
}

/// <summary>
/// 位移效果
/// </summary>
public class ShiftEffect
{
	public ShiftEffectType type = ShiftEffectType.Shift;
	public float telesport_max_distance = 5;
	public Vector3 telesport_dir = Vector3.forward;
	public float shift_max_distance = 5;
	public float shift_speed = 5;
	public ShiftEffect() {}
}
