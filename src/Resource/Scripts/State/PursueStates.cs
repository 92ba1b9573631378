/*
 * Two character states used by the battle state machine. PursueStatus runs a character toward a
 * point near a target, chosen by the actor manager from the attack range. That point is pulled
 * back along the line from the target to the first event-layer collider, and it is chosen again
 * every 0.33 s as the target moves. The chase ends when the point is reached, when the target is
 * null or dead, or when the target is within range on the ground plane. RotationStatus turns a
 * character about the up axis until a set angle is covered, then idles.
 */
using System;
using UnityEngine;
using Engine;
using Engine.Utility;

/// <summary>
/// 追赶状态
/// </summary>
public class PursueStatus : BaseStatus {

    /// <summary>
    /// 同步位置间隔
    /// </summary>
    private const float SYNC_POS_INTER = 0.33f;
    /// <summary>
    /// 时间间隔
    /// </summary>
    private float fInterval;
    /// <summary>
    /// 目标点
    /// </summary>
    private Vector3 goal;
    /// <summary>
    /// 开始点
    /// </summary>
    private Vector3 start;
    /// <summary>
    /// 完成
    /// </summary>
    private bool isFinish;

    /// <summary>
    /// 攻击距离
    /// </summary>
    private float fAttackRange;
    /// <summary>
    /// 目标
    /// </summary>
    private MilitaryState targetMilitary;

    /// <summary>
    /// Pursues the status.
    /// </summary>
    /// <param name="target">Target.</param>
    /// <param name="range">Range.</param>
    public PursueStatus( MilitaryState target , float range )
    {
        targetMilitary = target;
        type = EStatus.EPursue;

        isFinish = false;
        fAttackRange = range;
    }

    public override void Enter(MilitaryState state)
    {
        start = state.GetPosition();
        goal = Control.actorManager.GetAroundPos(state, targetMilitary, fAttackRange);
        isFinish = false;

        CheckGoalPos(targetMilitary.GetPosition(), ref goal);
        Vector3 offset = start - goal;
        offset.y = 0;
        // A squared distance below 0.01 means the goal is within 0.1 units, so the character idles
        // at once instead of running.
        if (offset.sqrMagnitude < 0.01)
        {
            isFinish = true;
            state.Idle();            
        }
        else
        {
            state.PlayAnimation("paobu2", -1, false, 1, 0);
            state.DoWaypoint(goal);
        }
    }

    public override void Execute(MilitaryState state)
    {
        if(!isFinish)
        { 
            if (state.WaypointToGoal(goal))
            {
                state.StopDoWaypoint();
                isFinish = true;
                state.SetCurrRoundStatus(true);
                state.Idle();
                return;
            }

            // fInterval starts at 0, so the first Execute chooses the goal again at once, and then
            // every 0.33 s after that.
            fInterval -= Time.deltaTime;
            if (fInterval <= 0)
            {
                Vector3 myPos = state.GetPosition();
                fInterval = SYNC_POS_INTER;
                //目标死亡
                if (targetMilitary == null || targetMilitary.IsDead )
                {
                    state.StopDoWaypoint();
                    state.SetCurrRoundStatus(true);
                    state.Idle();
                    return;
                }

                goal = Control.actorManager.GetAroundPos(state, targetMilitary, fAttackRange);
                CheckGoalPos(targetMilitary.GetPosition(), ref goal);
                
                state.DoWaypoint(goal);
				
                // 到达攻击距离
                if (fAttackRange > 0)
                {
	                Vector3 targetPos = targetMilitary.GetPosition();
	                Vector3 pos = targetPos - myPos;
	                pos.y = 0f;
	                // With range 2, the chase stops once the target is within 2 units on the
	                // ground plane, that is at a squared distance of 4 or less. The distance is
	                // measured from the position sampled before the new goal was set.
	                if (pos.sqrMagnitude <= fAttackRange * fAttackRange)
	                {
		                state.StopDoWaypoint();
                        state.SetCurrRoundStatus(true);
                        state.Idle();
	                }
                }
            }
        }
    }

    public override void Exit(MilitaryState state)
    {
        state.StopDoWaypoint();
    }

    /// <summary>
    /// 判断是否追踪结束
    /// </summary>
    /// <returns><c>true</c>, if pursue finish was ised, <c>false</c> otherwise.</returns>
    public bool IsPursueFinish()
    {
        return isFinish;
    }

    /// <summary>
    /// 检查路径是否可通过
    /// </summary>
    /// <param name="start">Start.</param>
    /// <param name="target">Target.</param>
    public static void CheckGoalPos( Vector3 start , ref  Vector3 target )
    {
        // Only colliders on Config.LAYER_EVENT block the line, and a hit moves target to the hit
        // point. The reverse cast catches a collider the forward cast misses, such as one that
        // start lies inside, because a linecast does not report a collider it begins inside.
        int layerMask = 1 << Config.LAYER_EVENT;
        RaycastHit hitInfo;

        if (Physics.Linecast(start, target, out hitInfo, layerMask))
        {
            target = hitInfo.point;
        }
        else if (Physics.Linecast(target, start, out hitInfo, layerMask))
        {
            target = hitInfo.point;
        }
    }
}

public class RotationStatus : BaseStatus
{
    private float fAngle;
    private Vector3 target;
    private bool isFinsih;
    private float fCurrAngle;
    private float fSpeed;

    /// <summary>
    /// Initializes a new instance of the <see cref="RotationStatus"/> class.
    /// </summary>
    /// <param name="angle">Angle.</param>
    /// <param name="speed">Speed.</param>
    public RotationStatus(float angle , float speed)
    {
        type = EStatus.ERotation;
        fAngle = angle;
        fSpeed = speed;
    }

    public override void Enter(MilitaryState state)
    {
        base.Enter(state);
    }

    public override void Execute(MilitaryState state)
    {
        if(!isFinsih)
        {
            // Degrees turned this frame. At speed 9 and 60 frames per second that is 1.5°, so 90°
            // takes about 60 frames, and the last step may go slightly past fAngle.
            float coft = fSpeed * Time.deltaTime*10;
            fCurrAngle += coft;
            state.transform.Rotate(Vector3.up, coft);
            if (fCurrAngle >= fAngle)
            {
                isFinsih = true;
                state.Idle();
            }
        }
    }
}
