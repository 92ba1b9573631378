using UnityEngine;

//文件说明:衰减数据
// 衰减数据
public class MilitaryDecay {
    /// <summary>
    /// Ratio fields default to 1.0, so a multiplier left unset leaves its stat unchanged.
    /// </summary>
    public int iFightActor;        //战斗角色
    public int iFightActorNumber;  //战斗角色数量
    public int iAffectActor;       //影响角色
    public int iAffectLevel = -1;      //影响等级
    public float fMaxHPRatio = 1.0f;     //最大生命恢复倍率
    public float fRecoveryHPRatio = 1.0f;//单位时间生命恢复倍率
    public float fRecoveryTimeRatio = 1.0f;//生命恢复时间倍率
    public float fAttackRatio = 1.0f;    //攻击力倍率
    public float fDefenseRatio = 1.0f;   //防御力(抗击)倍率
    public float fCritRatio = 1.0f;      //暴击几率 倍率
    public float fSkCritRatio = 1.0f;  //技能暴击几率倍率
}
