/*
 * Stats for one pet level, with the money needed to level up and the skills held at that level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PetLevelUpData {
    #region fields
        public int iLevel;
        public int iFight;
        public int iAttack;
        public int iHp;
        public float fDefense;            //防御值 (0 - 0.8)
        public float fCritRatio;        //暴击机率 ( 0 - 1)
        
        public float fMinHurtRange;         //伤害下限
        public float fMaxHurtRange;         //伤害上限
        public float fMinCritHurtRange;     //暴击伤害下限
        public float fMaxCritHurtRange;     //暴击伤害上限
        
        public int iUpdateMoney;            //升级需要的钱
        public float fRecoveryHpTime;       //恢复时间间隔
        public float fRecoveryHp;           //每次恢复多少生命
        public float fAttackInter;          //攻击时间间隔
        
        public int[] hadSkills;             //拥有的技能  
    #endregion

    #region function
        /// <summary>
        /// Parses each entry as a skill id and skips entries that are not integers. A null array
        /// leaves hadSkills unchanged; otherwise hadSkills is replaced.
        /// </summary>
        public void SetSkills(string[] skill) {
            if(skill == null) {
                return;
            }

            List<int> listSkill = new List<int>();
            foreach(string temp in skill) {
                try {
                    int skillId = int.Parse(temp);
                    listSkill.Add(skillId);
                }catch(Exception) {
                    continue;
                }
            }
            hadSkills = listSkill.ToArray();
        }        
    #endregion
}
