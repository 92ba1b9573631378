/*
 * Attack state for an actor. It holds the current AttackData and a queue of follow-up attacks, and
 * plays each skill as a chain of actions through SkillHelper and ActionHelper, stepping them every
 * frame in Execute. Enter may first play the player's move skill when the target is out of range;
 * in that case the real attack goes to the front of the queue. UpdateAction times each action,
 * drives offset movement, then chains the next action or, through FinishCurrAttack, the next
 * queued attack, returning the actor to idle when the queue runs out. Skill helpers left mid-combo
 * are kept in state.cached_skill_helper so a later press of the same skill can resume them.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class AttackStatus : BaseStatus
{
    /// <summary>
    /// Maps binding names to transforms so effects can attach to a named bone; unknown names fall
    /// back to the actor's transform.
    /// </summary>
    protected Dictionary<string, Transform> bones = new Dictionary<string, Transform>();
    private AttackData currAttackData;
    private List<AttackData> attackQueue;
    protected ActionHelper current_action;
    protected Vector3 operate_vec;
    protected SkillHelper current_skill_helper;
    protected MilitaryState current_target;
    protected float gravity = 10f;
    protected Vector3 velocity = Vector3.zero;
    protected Queue<global::Action> action_queue = new Queue<global::Action>();

    /// <summary>
    /// The entries of attQueue are copied into a new list and the caller's list is cleared; passing
    /// null starts with an empty queue.
    /// </summary>
    public AttackStatus(Dictionary<string, Transform> _bones, AttackData att, List<AttackData> attQueue = null)
    {
        bones = _bones;
        type = EStatus.EAttack;
        attackQueue = new List<AttackData>();

        this.currAttackData = att;
        if (attQueue != null)
        {
            foreach (AttackData each in attQueue)
            {
                attackQueue.Add(each);
            }
            attQueue.Clear();
            attQueue = null;
        }
    }

    public override void Enter(MilitaryState state)
    {
        if (state is PlayerState)
        {
            ((PlayerState)state).ModifyAttackTime(currAttackData.click_valid_time);
            state.StopDoWaypoint();
        }

        state.EnterBattle();
        // If a move skill starts instead, the real attack is queued first, and FinishCurrAttack
        // plays it after the move skill; in that path its cooldown starts there and only if
        // fColdTime > 0.
        if (!currAttackData.isTargetInAttackRange)
        {
            if (ToPlayMoveSkill(state))
            {
                attackQueue.Insert(0, currAttackData);
                return;
            }
        }
        else
        {
            current_target = currAttackData.targetScript;
        }
        // The cooldown starts before the skill plays.
        state.ColdSkill(currAttackData.iSkillId, currAttackData.iEquipPos, currAttackData.fColdTime);

        PlaySkill(currAttackData.currSkill, state);
        state.ModifyShadow();
    }

    public override void Execute(MilitaryState state)
    {
        UpdateAction(state);
        state.ModifyShadow();

        // With no current action the actor may both move and turn.
        bool can_move_ = (current_action == null) || current_action.action.can_move;
        bool can_rot_ = (current_action == null) || current_action.action.can_rot;

        // In the air, non-players, and players whose action blocks movement, add gravity to
        // velocity.y and apply velocity as a displacement for this frame; on the ground the
        // vertical part is reset.
        if (!state.Controller.isGrounded)
        {
            if (!can_move_ || !(state is PlayerState))
            {
                velocity.y += Physics.gravity.y * Time.deltaTime;
                state.Controller.Move(velocity);
            }
        }
        else
        {
            velocity.y = 0;
        }

        //手动操作角色
        if (!(state is PlayerState))
        {
            return;
        }

        if (can_move_)
        {
            // The joystick is turned into a world direction relative to the camera, flattened and
            // normalized, so any stick tilt moves at full MoveSpeed.
            operate_vec = Control.sceneManager.mainCameraScript.transform.TransformDirection(new Vector3(InputManager.moveJoystick.position.x, 0, InputManager.moveJoystick.position.y));
            operate_vec.y = 0;
            operate_vec.Normalize();
            // On the ground a small downward push each frame keeps the controller grounded; in the
            // air the fall speed grows by gravity each frame.
            if (state.Controller.isGrounded)
            {
                velocity.y = -gravity * Time.deltaTime;
            }
            else
            {
                velocity.y -= gravity * Time.deltaTime;
            }
            state.Controller.Move((operate_vec * state.MoveSpeed + velocity) * Time.deltaTime);
        }

        if (can_rot_)
        {
            // operate_vec keeps its last value on frames where movement is blocked, so rotation
            // can follow a stale stick direction.
            if (operate_vec != Vector3.zero)
            {
                state.Transform.rotation = Quaternion.LookRotation(operate_vec);
            }
        }
    }

    public override void Exit(MilitaryState state)
    {
    }

    /// <summary>
    /// Returns 0 when the attack is queued, 1 when rejected, and -1 when it arrives too late but
    /// the current action can be skipped. att is changed through ref when it continues the same
    /// skill.
    /// </summary>
    public int AddAttackQueue(ref AttackData att, float time)
    {
        if (att == null)
        {
            return 1;
        }

        // An attack with bigType above 2 replaces the whole queue.
        if (att.bigType > 2)
        {
            attackQueue.Clear();
            attackQueue.Add(att);
            return 0;
        }

        // At most three attacks wait in the queue.
        if (attackQueue.Count >= 3)
        {
            return 1;
        }

        // The click window is measured against the last queued attack, or the current one when the
        // queue is empty.
        AttackData lastAtt = currAttackData;
        if (attackQueue.Count > 0)
        {
            lastAtt = attackQueue[attackQueue.Count - 1];
        }

        if (time > lastAtt.click_valid_time)
        {
            if (current_skill_helper != null && current_skill_helper.current_action_pointer.action.can_skip)
            {
                return -1;
            }
            return 1;
        }

        // Repeating the same skill moves to its next action, wrapping around: with 4 actions and
        // last index 3, index 4 becomes 0.
        if (att.currSkill == lastAtt.currSkill)
        {
            Skill skill = lastAtt.currSkill;
            att.iActionIndex = lastAtt.iActionIndex + 1;
            if (att.iActionIndex >= skill.actions.Count)
            {
                att.iActionIndex = 0;
            }

            // The click window is taken from the next Click-triggered action after the new index;
            // if there is none, att keeps its own value.
            for (int i = att.iActionIndex + 1; i < skill.actions.Count; i++)
            {
                if (skill.actions[i].triger_mode == ActionTriggerMode.Click)
                {
                    att.click_valid_time = skill.actions[i].click_valid_time;
                    break;
                }
            }
        }
        
        attackQueue.Add(att);
        return 0;
    }

    /// <summary>
    /// 是否可以被打断
    /// </summary>
    public bool IsCanInterruptCurrAttack(bool debuf)
    {
        // Interruptible only when debuf is true, an attack is running and its data allows
        // interruption.
        return currAttackData != null && debuf && currAttackData.canBeInterrupt;
    }

    public void PlaySkill(Skill skill, MilitaryState state)
    {
        // Switching to a different skill parks the current helper in the cache if the skill can
        // stack; otherwise the helper is dropped.
        if (current_skill_helper != null && skill != current_skill_helper.skill)
        {
            if (current_skill_helper.skill.can_stack)
            {
                state.cached_skill_helper.Add(current_skill_helper);
            }

            current_skill_helper = null;
        }

        // The same skill with a skippable current action advances straight to its next action.
        if (current_skill_helper != null
            && current_skill_helper.current_action_pointer != null
            && current_skill_helper.current_action_pointer.action.can_skip)
        {
            current_skill_helper.SwitchToNextAction();
            PlayAction(current_skill_helper.current_action_pointer, state);
            return;
        }

        // The same skill with an unskippable current action is ignored.
        if (current_skill_helper != null)
        {
            return;
        }

        if (state.cached_skill_helper.Count > 0)
        {
            SkillHelper helper = null;

            // A stackable skill resumes its most recently cached helper; a non-stackable one
            // resumes only the last cache entry, and only if it belongs to this skill.
            if (skill.can_stack)
            {
                helper = state.cached_skill_helper.FindLast((SkillHelper item) => { return item.skill == skill; });
            }
            else
            {
                helper = state.cached_skill_helper[state.cached_skill_helper.Count - 1];
                if (helper.skill != skill)
                {
                    helper = null;
                }
            }

            if (helper != null)
            {
                ActionHelper action_ptr = helper.current_action_pointer;
                Action action = action_ptr.action;
                ActionHelper next_action_ptr = helper.NextAction;

                // A combo resumes only if the time since the current action ended is within the
                // next action's click window. Example: start 10.0, time 1.0 (end 11.0), now 11.3,
                // so 0.3 has elapsed; a window of 0.5 resumes the combo, while a window of 0.2
                // restarts the skill.
                if (next_action_ptr == null || (Time.time - (action_ptr.start_time + action.time)) > next_action_ptr.action.click_valid_time)
                {
                    current_skill_helper = new SkillHelper(skill, state);
                }
                else
                {
                    current_skill_helper = helper;
                    current_skill_helper.SwitchToNextAction();
                }

                // The matched helper leaves the cache whether it was resumed or replaced.
                state.cached_skill_helper.Remove(helper);
            }
            else
            {
                current_skill_helper = new SkillHelper(skill, state);
            }
        }
        else
        {
            current_skill_helper = new SkillHelper(skill, state);
        }

        PlayAction(current_skill_helper.current_action_pointer, state);
    }

    public void PlayAction(ActionHelper action_helper, MilitaryState state)
    {
        current_action = action_helper;
        current_action.start_time = Time.time;
        Action action = current_action.action;

        if (current_action.skill_helper != null)
        {
            // The actor turns toward the target on a skill's first action, on any action whose
            // trigger mode is not 0, or on a mode-0 action that can turn.
            if (current_action.action_index == 0 || ((int)action.triger_mode != 0) || ((int)action.triger_mode == 0 && action.can_turn))
            {
                if (current_target)
                {
                    state.TurnTo(current_target.transform.position);
                }
            }
        }

        // Without an animation, the action lasts at least until offset_e, so UpdateAction keeps
        // running it through its whole movement window.
        if (action.animation == null || action.animation.Length < 1)
        {
            action.time = Mathf.Max(action.offset_e, action.time);
        }
		if (action.animation_count == 1)
		{
            state.PlayAnimation(action.animation, 0, true, action.animation_scale, 0);
        }
        else
        {
            state.PlayAnimation(action.animation, action.time, true, action.animation_scale, 0);		
        }

        // The destination is the local x/z offset moved into world space and dropped onto the
        // ground with a downward raycast that starts offset.y above the actor and ignores the
        // dynamic layers. The curve is relative to the start position, and its third point lies
        // halfway horizontally and 2 * offset.y high. Example: offset (0,1,4) gives an end point 4
        // ahead and a middle point 2 ahead and 2 up.
        if (action.offset != Vector3.zero && action.offset_e > action.offset_s)
        {
            Vector3 _src_pos = state.Transform.position;
            Vector3 _dst_pos = state.Transform.TransformPoint(new Vector3(action.offset.x, 0, action.offset.z));

            RaycastHit hit;
            if (Physics.Raycast(new Vector3(_dst_pos.x, _src_pos.y + action.offset.y, _dst_pos.z), Vector3.down, out hit, 100000, ~Layers.LAYER_MASK_DYNAMIC))
            {
                _dst_pos = hit.point;
            }

            Vector3 _mid_pos = new Vector3((_dst_pos.x - _src_pos.x) * 0.5f, action.offset.y * 2, (_dst_pos.z - _src_pos.z) * 0.5f);

            current_action.move_curve = new QuadBez(Vector3.zero, _dst_pos - _src_pos, _mid_pos);
        }

        for (int i = 0; i < action.vfx.Count; i++)
        {
            Transform parent_trans = state.Transform;
            if (bones.ContainsKey(action.vfx[i].binding))
            {
                parent_trans = bones[action.vfx[i].binding];
            }
            EffectManager.Instance.PlayVisualEffect(parent_trans, action.vfx[i], 1f, -1);
        }
        EffectManager.Instance.PlayShockEffect(action.shock);

        EffectManager.Instance.PlaySoundEffect(state.gameObject, action.sfx);

        // Without a target, bullets are emitted toward a point attack_dis ahead of the actor; with
        // a target, EmitPos stays zero.
        Vector3 EmitPos = Vector3.zero;
        if (current_target == null)
        {
            EmitPos = current_action.skill_helper.skill.attack_dis * state.Transform.forward + state.Transform.position;
        }
        for (int i = 0; i < action.bullet_suits.Count; i++)
        {
            for (int j = 0; j < action.bullet_suits[i].emiters.Count; j++)
            {
                BulletManager.Instance.TriggerEmiter(state, currAttackData.bulletEffect, action.bullet_suits[i].emiters[j], action.bullet_suits[i].bullet, current_target, EmitPos);
            }
        }
    }

    /// <summary>
    /// Steps the current action each frame and chooses what follows when it ends.
    /// </summary>
    public void UpdateAction(MilitaryState state)
    {
        bool finish = false;
        if (current_action != null)
        {
            float runtime = Time.time - current_action.start_time;
            if (runtime <= current_action.action.time)
            {
                if (current_action.move_curve == null)
                {
                    return;
                }

                // Example: offset_s 0.2, move_time 0.4 and runtime 0.4 give 0.5, the midpoint of
                // the curve; outside the 0 to 1 range horizontal motion stops.
                float normalized_time = (runtime - current_action.action.offset_s) / current_action.move_time;

                if (normalized_time >= 0 && normalized_time <= 1)
                {
                    Vector3 curr_pos = current_action.move_curve.Interp(normalized_time);
                    // velocity is the change in curve position since the last frame and is applied
                    // as a displacement.
                    velocity = curr_pos - current_action.last_pos;
                    current_action.last_pos = curr_pos;
                }
                else
                {
                    velocity.x = 0;
                    velocity.z = 0;
                }
                state.Controller.Move(velocity);
                return;
            }

            // When the action ends, horizontal motion stops, and finish records that this happened
            // during this call.
            velocity.x = 0;
            velocity.z = 0;
            current_action = null;
            finish = true;
        }

        if (current_action == null)
        {
            if (current_skill_helper != null)
            {
                ActionHelper next_action_ptr = current_skill_helper.NextAction;
                if (next_action_ptr != null)
                {
                    // A skippable next action is dropped in favour of the next queued attack.
                    if (next_action_ptr.action.can_skip && attackQueue.Count > 0)
                    {
                        current_skill_helper.SwitchToNextAction();
                        FinishCurrAttack(state);
                    }
                    else
                    {
                        if ((int)next_action_ptr.action.triger_mode == 0)
                        {
                            // A turning action that follows an action finished in this call waits
                            // one frame; on the next call finish is false, so it plays.
                            if (next_action_ptr.action.can_turn && finish)
                            {
                                return;
                            }

                            current_skill_helper.SwitchToNextAction();
                            PlayAction(current_skill_helper.current_action_pointer, state);
                        }
                        else
                        {
                            // Actions with other trigger modes wait for input: the helper is
                            // cached, and the next call reaches FinishCurrAttack.
                            state.cached_skill_helper.Add(current_skill_helper);
                            current_skill_helper = null;
                        }
                    }
                }
                else
                {
                    // The skill is complete: it is recorded as last_skill, removed from the cache,
                    // and the target is cleared.
                    state.last_skill = current_skill_helper.skill;
                    state.cached_skill_helper.Remove(current_skill_helper);
                    current_skill_helper = null;
                    current_target = null;
                    FinishCurrAttack(state);
                }
            }
            else
            {
                FinishCurrAttack(state);
            }
        }
    }

    private void FinishCurrAttack(MilitaryState state)
    {
        // The front queued attack becomes current. If its target is missing, dead or out of range,
        // a new target is looked up. Its cooldown starts only if fColdTime > 0, and it leaves the
        // queue after PlaySkill has run.
        if (attackQueue.Count > 0)
        {
            Skill skill = currAttackData.currSkill;
            currAttackData = attackQueue[0];

            if (currAttackData.targetScript == null || currAttackData.targetScript.IsDead || !currAttackData.isTargetInAttackRange)
            {
                state.FindTarget(currAttackData.currSkill, ref currAttackData);
                if (currAttackData.isTargetInAttackRange)
                {
                    current_target = currAttackData.targetScript;
                }
            }
            else
            {
                current_target = currAttackData.targetScript;
            }

            if (currAttackData.fColdTime > 0)
            {
                state.ColdSkill(currAttackData.iSkillId, currAttackData.iEquipPos, currAttackData.fColdTime);
            }
            PlaySkill(currAttackData.currSkill, state);

            attackQueue.RemoveAt(0);
        }
        else
        {
            // With nothing queued, the round status is set and the actor goes idle.
            currAttackData = null;
            state.SetCurrRoundStatus(true);

            state.Idle();
        }
    }

    /// <summary>
    /// 判断等待中的技能能不能打，能就插进维队列
    /// </summary>
    private bool ToPlayMoveSkill(MilitaryState state)
    {
        // Only players with a move skill and attacks with bigType below 2 qualify. The distance
        // check compares squared lengths against attack_dis squared.
        if (currAttackData.targetScript != null)
        {
            Vector3 newDir = currAttackData.targetScript.GetPosition() - state.GetPosition();

            if (currAttackData.bigType < 2 && state is PlayerState && PlayerState.moveSkill != null)
            {
                float atk_dst = PlayerState.moveSkill.attack_dis;

                if (newDir.sqrMagnitude <= atk_dst * atk_dst)
                {
                    current_target = currAttackData.targetScript;
                    PlaySkill(PlayerState.moveSkill, state);
                    return true;
                }
            }
        }
        return false;
    }

    public AttackData GetCurrAttack()
    {
        return currAttackData;
    }

    public void ClearAttackQueue()
    {
        if (attackQueue != null)
        {
            attackQueue.Clear();
        }
    }

    public List<AttackData> GetAttackQueue()
    {
        // Returns the live list, so changes by callers alter the queue itself.
        return attackQueue;
    }
}
