using UnityEngine;
using System.Collections.Generic;
using Engine.Utility;

/// <summary>
/// Drives one unit's state: a current, a previous and a global state, each handed the owning
/// MilitaryState on Enter, Execute and Exit.
/// </summary>
public class StateMachine
{
    /// <summary>
    /// 当前状态
    /// </summary>
    private BaseStatus currentState;

    /// <summary>
    /// 上一状态
    /// </summary>
    private BaseStatus previousState;

    /// <summary>
    /// 全局状态
    /// </summary>
    private BaseStatus globalState;

    /// <summary>
    /// 状态管理脚本
    /// </summary>
    private MilitaryState script;

    /// <summary>
    /// 剧情行动
    /// </summary>
    public bool isStroyStep = false;
    /// <summary>
    /// 剧情步骤索引
    /// 
    /// </summary>
    protected int iStroyIndex; 

    /// <summary>
    /// Initializes a new instance of the <see cref="StateMachine"/> class.
    /// </summary>
    /// <param name="_state">State.</param>
    public StateMachine(MilitaryState _state)
    {
        script = _state;
    }

    /// <summary>
    /// 设置当前状态
    /// </summary>
    /// <param name="s">S.</param>
    public void SetCurrentState(BaseStatus s)
    {
        // Assigns without calling Exit or Enter and leaves previousState untouched, so the new
        // state starts without its Enter setup.
        currentState = s;
    }

    /// <summary>
    /// 设置全局状态
    /// </summary>
    /// <param name="s">S.</param>
    public void SetGlobalState(BaseStatus s)
    {
        // The old global state is exited before the new one is entered; passing null just exits
        // and clears it.
        if (globalState != null)
        {
            globalState.Exit(script);
        }
        globalState = s;
        if (globalState != null)
        {
            globalState.Enter(script);
        }
    }

    /// <summary>
    /// 设置上一状态
    /// </summary>
    /// <param name="s">S.</param>
    public void SetPreviousState(BaseStatus s)
    {
        previousState = s;
    }

    /// <summary>
    /// 更新当前状态
    /// </summary>
    public void UpdateCurrState()
    {
        if (currentState != null)
        {
            currentState.Execute(script);
        }
    }

    /// <summary>
    /// 更新全局状态
    /// </summary>
    public void UpdateGlobalState()
    {
        if (globalState != null)
        {
            globalState.Execute(script);
        }
    }

    /// <summary>
    /// 切换状态
    /// </summary>
    /// <param name="pNewState">p new state.</param>
    public void ChangeState(BaseStatus pNewState)
    {
        // Recorded before the swap, even when null, so RevertToPreviousState goes back to the
        // state being left here.
        previousState = currentState;

        if (currentState != null)
        {
            currentState.Exit(script);
            // A story step counts as finished only when a live state is exited; the flag is
            // cleared so the next change does not finish it again.
            if (isStroyStep)
            {
                script.FinishCurrStep();
                isStroyStep = false;
            }
        }
        currentState = pNewState;
        if (currentState != null)
        {
            //重置行动
            script.SetCurrRoundStatus(false);
            currentState.Enter(script);
        }

        //玩家定身状态取消捕捉
        if ( script is PlayerState)
        {
            PetForCatch.InterruptCatch();
        }
    }

    /// <summary>
    /// 恢复至上一次状态
    /// </summary>
    public void RevertToPreviousState()
    {
        // ChangeState overwrites previousState with the state being left, so two calls in a row
        // swap back and forth between the same two states.
        ChangeState(previousState);
    }

    /// <summary>
    /// 是否处在某个状态
    /// </summary>
    /// <returns><c>true</c>, if in state was ised, <c>false</c> otherwise.</returns>
    /// <param name="st">St.</param>
    public bool IsInState(EStatus st)
    {
        if (currentState == null)
            return false;
        return currentState.type == st;
    }

    /// <summary>
    /// Gets the type of the current status.
    /// </summary>
    /// <value>The type of the current status.</value>
    public EStatus CurrentStatusType
    {
        get {
            EStatus eStatus = EStatus.EBase;
            if (currentState != null)
            {
                eStatus = currentState.type;
            }
            // Codes above 10 are folded to their base by integer division, e.g. 305 / 100 = 3;
            // codes 0 to 10 pass through unchanged.
            if ((int)eStatus > 10)
            {
                eStatus = (EStatus)(((int)eStatus) / 100);
            }
            return eStatus;
        }
    }

    /// <value>The type of the last status.</value>
    public EStatus LastStatusType
    {
        get {
            EStatus eStatus = EStatus.EBase;
            if (previousState != null)
            {
                eStatus = previousState.type;
            }
            if ((int)eStatus > 10)
            {
                eStatus = (EStatus)(((int)eStatus) / 100);
            }
            return eStatus;
        }
    }

    /// <summary>
    /// Gets the state of the current.
    /// </summary>
    /// <value>The state of the current.</value>
    #region 属性
    public BaseStatus CurrentState
    {
        get { return currentState; }
    }

    /// <summary>
    /// Gets the state of the global.
    /// </summary>
    /// <value>The state of the global.</value>
    public BaseStatus GlobalState
    {
        get { return globalState; }
    }

    /// <summary>
    /// Gets the state of the previous.
    /// </summary>
    /// <value>The state of the previous.</value>
    public BaseStatus PreviousState
    {
        get { return previousState; }
    }
    #endregion
    
    /// <summary>
    /// 移动至目标地点
    /// </summary>
    /// <param name="goal">Goal.</param>
    public void Move(Vector3 goal, long target = -1)
    {
        MoveStatus status = null;
        // Only an exact EMove is reused; the goal is changed in place with no Exit or Enter, and
        // previousState is kept.
        if (currentState != null && currentState.type == EStatus.EMove)
        {
            status = (MoveStatus)currentState;
            status.ModifyGoal(script, goal, target);
        }
        else
        {
            status = new MoveStatus(goal, target);
            ChangeState(status);
        }
    }

    /// <summary>
    /// 跟随
    /// </summary>
    /// <param name="target">Target.</param>
    public void Follow(MilitaryState targetScipt, float dis)
    {
        FollowStatus status = null;
        // Same reuse as Move: an active follow only gets a new target and distance.
        if (currentState != null && currentState.type == EStatus.EFollow)
        {
            status = (FollowStatus)currentState;
            status.ModifyTarget(script, targetScipt, dis);
        }
        else
        {
            status = new FollowStatus(targetScipt, dis);
            ChangeState(status);
        }
    }

    /// <summary>
    /// Plaies the hit.
    /// </summary>
    /// <param name="bones">Bones.</param>
    public void PlayHit(Dictionary<string, Transform> bones, Hit hit, BulletHelper bullet, bool _toDie , bool triger_action =true)
    {
        // Checked by class rather than by type code, so any HitStatus instance takes the new hit
        // without restarting the state.
        if (currentState != null && currentState is HitStatus)
        {
            HitStatus state = (HitStatus)currentState;
            state.PlayHit(hit , bullet , script, _toDie, triger_action);
        }
        else
        {
           ChangeState(new HitStatus(bones, hit, bullet, _toDie, triger_action));
        }
    }

    /// <summary>
    /// Affects the attack.
    /// </summary>
    /// <returns>The attack.</returns>
    /// <param name="att">Att.</param>
    public int AffectAttack(ref AttackData att, float time)
    {
        // Needs a current state. Returns -1 when not attacking, otherwise whatever the attack
        // queue returns.
        if (currentState.type == EStatus.EAttack)
        {
            AttackStatus status = (AttackStatus)currentState;
            return status.AddAttackQueue( ref att, time);
        }
        return -1;
    }

    /// <summary>
    /// 清除攻击队列
    /// </summary>
    public void ClearAttackQueue()
    {
        if (currentState.type == EStatus.EAttack)
        {
            AttackStatus status = (AttackStatus)currentState;
            status.ClearAttackQueue();
        }
    }

    /// <summary>
    /// 能被击退
    /// </summary>
    /// <param name="debuf"></param>
    /// <returns></returns>
    public bool CanBeStride(bool debuf)
    {
        // Any state other than an attack, including no state, can always be knocked back.
        if ( currentState is AttackStatus)
        { 
            return ((AttackStatus)currentState).IsCanInterruptCurrAttack(debuf);
        }
        return true;
    }

    /// <summary>
    /// 是否可以在当前状态移动
    /// </summary>
    /// <returns></returns>
    public bool IsCanMoveInCurrState()
    {
        // While the player's catch is running, movement is refused before any other check.
        if(script is PlayerState && PetForCatch.currPetForCatch != null && PetForCatch.currPetForCatch.IsCatching)
        {
            return false;
        }

        // This query has a side effect: an attack state loses its queued attacks even though the
        // call only asks about moving.
        if (IsInState(EStatus.EAttack))
        {
            AttackStatus attack = (AttackStatus)CurrentState;
            attack.ClearAttackQueue();
        }
        // Needs a current state. Sub-codes are folded the same way as in CurrentStatusType.
        int iIndex = (int)CurrentState.type;
        
        if(iIndex > 10)
        {
            iIndex = iIndex / 100;
        }
        // Even base codes allow moving and odd ones forbid it, e.g. 305 -> 3 -> odd -> false, 4 ->
        // true.
        return ( iIndex & 1) <= 0;
    }

    /// <summary>
    /// 当前状态能被攻击
    /// </summary>
    /// <returns></returns>
    public bool IsCanAttackInCurrState()
    {
        if (script is PlayerState && PetForCatch.currPetForCatch != null && PetForCatch.currPetForCatch.IsCatching)
        {
            return false;
        }

        // Only the exact EHit code blocks attacks; folded sub-codes are not checked here.
        if( CurrentState.type == EStatus.EHit)
        {
            return false;
        }
        return true;
    }
}
