/*
 * Runtime helpers for playing a skill. SkillHelper splits a Skill into one ActionHelper per
 * action, keeps them in a linked list and moves a current-action pointer along it. HitHelper holds
 * one hit's timing, path and attacker data. Both helpers take move_time as offset_e minus
 * offset_s. The SkillHelper constructor points at the first action right away. SwitchToNextAction
 * moves the pointer forward and sets it to null after the last action, and NextAction reads ahead
 * without moving it.
 */
using UnityEngine;
using System.Collections.Generic;
using AttributeValue;

#region 伤害判定
/// <summary>
/// 命中判定帮助类
/// </summary>
public class HitHelper
{
    /// <summary> 伤害范围数据定义 </summary>
    public Hit hit;
    /// <summary>攻击者原始伤害集</summary>
    public Hit source_hit;
    /// <summary>子弹</summary>
    public BulletHelper bullet_helper;
    /// <summary>伤害时间判定</summary>
    public float hit_time;
    /// <summary>移动时间</summary>
    public float move_time;
    /// <summary>子弹轨迹</summary>
    public QuadBez move_curve;
    /// <summary>是否可以计算移动轨迹</summary>
    public bool can_tween;
    /// <summary>上一帧的位置</summary>
    public Vector3 last_pos = Vector3.zero;
    /// <summary>起始点</summary>
    public Vector3 start_pos = Vector3.zero;
    /// <summary>挂载的什么行为上面</summary>
    public ActorBehaviour attacker;
    public HitHelper(Hit hit, float hit_time)
    {
        this.hit = hit;
        // source_hit starts as the same reference as hit, so reassigning hit later leaves the
        // attacker's original hit here.
        this.source_hit = hit;
        this.hit_time = hit_time;
        // Example: offsets 0.2 and 0.7 give a move time of 0.5.
        this.move_time = (hit.offset_e - hit.offset_s);
    }
}
#endregion

#region 动作数据
/// <summary>
/// 主动表现动作类
/// </summary>
public class ActionHelper
{
    #region data
    /// <summary> 索引值 </summary>
    public int action_index = 0;
    /// <summary> 引用技能辅助类 </summary>
    public SkillHelper skill_helper;
    /// <summary> 动作信息 </summary>
    public Action action;//触发时间决定移动时间
    /// <summary> 开始时间  </summary>
    public float start_time;//触发时间
    /// <summary> 移动时间 </summary>
    public float move_time;//决定钩子的速度
    /// <summary> 钩子的瞬时位置信息 </summary>
    public QuadBez move_curve;//每帧钩子的位置
    /// <summary> 上一帧的位置   </summary>
    public Vector3 last_pos = Vector3.zero;//上一帧位置
    #endregion

    #region API
    public ActionHelper(Action action, SkillHelper skill_helper, int index)
    {
        this.skill_helper = skill_helper;
        this.action_index = index;
        this.action = action;
        // The index matches the action's position in skill.actions.
        this.move_time = (action.offset_e - action.offset_s);
    }
    #endregion
}
#endregion

/// <summary>
/// 技能数据结构
/// </summary>
public class SkillHelper
{
    #region data
    /// <summary>技能数据表</summary>
    public Skill skill;
    /// <summary>开始时间</summary>
    public float start_time;
    /// <summary>主动挂载</summary>
    public ActorBehaviour master;
    /// <summary>技能中播放行为的集合</summary>
    public LinkedList<ActionHelper> action_list = new LinkedList<ActionHelper>();
    /// <summary>当前播放到第几个动作了</summary>
    public ActionHelper current_action_pointer;
    #endregion

    #region API
    public SkillHelper(Skill skill, ActorBehaviour master)
    {
        this.skill = skill;
        this.master = master;
        // Uses scaled Time.time, so pausing time scale also delays the skill clock.
        start_time = Time.time;
        //技能分解
        for (int i = 0; i < skill.actions.Count; ++i)
        {
            action_list.AddLast(new ActionHelper(skill.actions[i], this, i));
        }
        current_action_pointer = null;
        // With no actions the pointer stays null, and NextAction returns null.
        this.SwitchToNextAction();       // 切换到第一个动作
    }

    public ActionHelper NextAction
    {
        get
        {
            if (action_list.Count > 0)
            {
                if (current_action_pointer == null)
                {
                    return this.action_list.First.Value;
                }
                else
                {
                    // LinkedList.Find searches linearly by equality, so each lookup walks the
                    // list. Null is returned both at the end and when the pointer is not in the
                    // list.
                    LinkedListNode<ActionHelper> current = this.action_list.Find(current_action_pointer);
                    if (current != null && current.Next != null)
                    {
                        return current.Next.Value;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            return null;
        }
    }
    /// <summary> 切换到下一个动作 </summary>
    public void SwitchToNextAction()       // 切换到下一个动作
    {
        if (action_list.Count > 0)
        {
            if (current_action_pointer == null)
            {
                current_action_pointer = this.action_list.First.Value;
            }
            else
            {
                LinkedListNode<ActionHelper> current = action_list.Find(current_action_pointer);
                if (current != null && current.Next != null)
                {
                    current_action_pointer = current.Next.Value;
                }
                else                 // 动作都播完了
                {
                    // Null means the last action has finished. A further call would start again at
                    // the first action, because null is also the state before the first action.
                    current_action_pointer = null;
                }
            }
        }
    }
    #endregion
}
