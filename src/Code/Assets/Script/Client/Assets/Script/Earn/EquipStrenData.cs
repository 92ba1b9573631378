/*
 * One row of the equipment strengthen table, for one equipment id at one strengthen level. It
 * holds the cost, sell price and success chance of reaching that level, and the full stat values
 * an item takes on at that level. EquipmentManager stores these rows under the key (iEquip << 32)
 * + iStrengthenLevel.
 */
using UnityEngine;

public class EquipStrenData
{
    public int iEquip;                        // 装备Id
    public int iStrengthenLevel;              // 强化等级
    public int iNeedMoney;                    // 需要金钱
    public int iSellMoney;                    // 出售返回金钱
    /// <summary>
    /// The loader in EquipmentManager reads this value from the file and then sets it to 1.0.
    /// </summary>
    public float fStrengthenPro;            // 强化成功几率
    public string strDes;                   //属性说明

    //属性加成
    public int iHp;                          // 生命值                     
    public float fHpRec;                     // 生命恢复                     
    public int iAttack;                      // 基础攻击力                     
    public float fCritRatio;                 // 暴击，玩家攻击时暴击几率                     
    public float fMinCritHurtRange;              // 最小暴击伤害范围	                      
    public float fMaxCritHurtRange;              // 最大暴击伤害范围	                      
    public float fMinHurtRange;                  // 最小伤害范围	                      
    public float fMaxHurtRange;                  // 最大伤害范围	                      
    public float fDefense;                   // 防御值                     
    public float fAttackInterval;            // 攻击速度(值越小，速度越快)                     
    public float fMoveSpeed;                 // 基础移动速度	
    public int iEffect;                      // 特效，使用时候激活该效果，该效果的优先级最高,该数值代表 prop_effect.dat文件的id                      
    public float fEffectPro;                 // 效果持续时间
}
