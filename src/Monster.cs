/*
 * Builds a monster from a MonsterRequest in order. The base constructor copies identity and birth
 * position, the base stats come from the request, then InitRealAttr copies them into the current
 * stats. Display, death, partition, AI, patrol and event settings follow.
 */
using UnityEngine;

// 怪物数据
public class Monster : Military {

    public Monster(MonsterRequest state)
        : base(state) {
        iTemplateId = state.iTemplateId;
        iSmallType = state.smallType;
        iBaseMaxHP = state.iMaxHp;
        fBaseMoveSpeed = state.fSpeed;
        fBaseRecoveryHP = state.fRecoveryHP;
        fBaseRecoveryTime = state.fRecoveryTime;
        iBaseAttack = state.iAttack;
        fBaseDefense = state.fDefense;
        fBaseCritRatio = state.fCritRatio;
        fBaseMinCritHurtRange = state.fMinCritHurtRange;
        fBaseMaxCritHurtRange = state.fMaxCritHurtRange;
        fBaseMinHurtRange = state.fMinHurtRange;
        fBaseMaxHurtRange = state.fMaxHurtRange;
        fBaseAttackRange = state.fAttRange;
        fBaseAttackInterval = state.fAttInterval;
        fBaseAlertRange = state.fAlert;
        fBaseChaseSpeed = state.chaseSpeed;
        fBaseChaseRadius = state.chaseRadius;
        // Current HP comes straight from the request and InitRealAttr leaves it alone.
        iCurrHP = state.iCurrHp;

        //计算实际属性数据
        InitRealAttr();

        strIcon = state.strIcon;
        isHaveSlowMotion = state.isHaveSlowMotion;
        // Only the x component of the request's scale is used as the size.
        fSize = state.scale.x;
        fFigureRadius = state.fFigure;

        iCritDeathType = state.iDeathType;
        iDeathVisual = state.iDeathVisual;
        fDeathDis = state.deathDis;
        iMaterialType = state.materialType;

        fChaseSpeed = state.chaseSpeed;

        iPartition = state.partition;

        //AI support
        strAiScript = state.strAi;
        // Only an exact empty string falls back to brave.ai. A null script stays null, because
        // null does not equal string.Empty.
        if (strAiScript == string.Empty)
        {
            //默认脚本
            strAiScript = "brave.ai";
        }
        // This runs after the base constructor has set bornPos, and the request's birth position
        // becomes the last patrol point.
        ProcessPatrol(state.strPatrol, state.bornPos);
        strEvent = state.strEvent;
        fVisualScale = state.visualScale;
    }

    //刷新计算属性
    public void InitRealAttr() {
        // Overwrites each current stat listed here with its base value, discarding earlier
        // changes. Skill crit chance, the skill hurt ranges and iCurrHP are not touched.
        iMaxHP = iBaseMaxHP;
        fMoveSpeed = fBaseMoveSpeed;
        fRecoveryHP = fBaseRecoveryHP;
        fRecoveryTime = fBaseRecoveryTime;
        iAttack = iBaseAttack;
        fDefense = fBaseDefense;
        fCritRatio = fBaseCritRatio;
        fMinCritHurtRange = fBaseMinCritHurtRange;
        fMaxCritHurtRange = fBaseMaxCritHurtRange;
        fMinHurtRange = fBaseMinHurtRange;
        fMaxHurtRange = fBaseMaxHurtRange;
        fAttackRange = fBaseAttackRange;
        fAttackInterval = fBaseAttackInterval;
        fAlertRange = fBaseAlertRange;
        fChaseSpeed = fBaseChaseSpeed;
        fChaseRadius = fBaseChaseRadius;
    }
}
