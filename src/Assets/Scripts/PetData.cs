/*
 * Holds one pet's settings and the player's state for it: model and icon references, combat stats,
 * values for the next level, skills, and the item conditions for dropping and catching it. The set
 * methods turn raw arrays into typed ones. SetSkills builds skill ids and matching QuickItems
 * through the skill manager. ComputeDropNeed and ComputeCatchNeed parse comma-separated entries
 * into DropPetNeed and CatchPetNeed objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PetData {
    #region consts
        public const int TIMID_AI = 0;
        public const int BRAVE_AI = 1;
    #endregion
    #region fields
        public int iTotalScore;                 //评分,暂时没用

        public int iGuid;
        public int iPos = -1;       
        public string strModel;
        public string strName;
        public string strIcon;
        public Texture2D texPhoto;
        
        public bool isHad;
        public byte bMaxOther;          //没用上
        
        public GameObject model;        //场景中的模型
        public int iLevel;
        
        public float fMoveSpeed;            //移动速度
        public float fScale;                //缩放系数
        public int iBlindVisual;            //视野系数
        public float fVisualScale;      //没用上
        public Color skilColor;         //炫技的颜色
        
        public string strGet;           //东西可以这样获得
        public byte bGetNeedType;       //没用上
        public int iGetNeedValue;       //没用上        
        public float fDefense;          //防御值 (0 - 0.8)
        public float fCritRatio;        //暴击机率 ( 0 - 1)
        
        public float fMinHurtRange;     //伤害下限
        public float fMaxHurtRange;     //伤害上限
        public float fMinCritHurtRange; //暴击伤害下限
        public float fMaxCritHurtRange; //暴击伤害上限
        
        public int iMaxHP;              //最大生命
        public int iAttack;             //攻击力
        public float fAttackInter;      //攻击频次
        public float fRecoveryHpTime;   //恢复间隔
        public float fRecoveryHp;       //恢复量
        
        public string btnDes;           //显示在按钮上
        
        public int iUpLevel;            //升级前的级数
        public float fUpDefense;            //升到下一级的防御力
        public float fUpCritRatio;          //升到下一级的爆率
        
        public float fUpMinHurtRange;       //升到下一级的下限
        public float fUpMaxHurtRange;       //升到下一级的上限
        public float fUpMinCritHurtRange;   //升到下一级的暴击下限
        public float fUpMaxCritHurtRange;   //升到下一级的暴击上限
        
        public int iUpMaxHP;                //升到下一级的生命
        public int iUpAttack;               //升到下一级的攻击力
        
        public int iUpMoney;                //升到下一级需要的钱

        public int iStar;                   //星级
        public int petSceneId;              //场景中的物体Id
        
        public string strDes;               //宠物描述

        //个性-胆小
        public string strTimidAI;           //胆小的爱好
        //个性-勇敢
        public string strBraveAI;           //勇敢的爱好
        
        public byte bCurrAiType;        //个性
        
        //拥有的技能
        public int[] hadSkills;
        public QuickItems[] hadSkillItems;       //技能列表        
        public float fPos_Y;
        public float fPos_Z;

        //捕捉条件        
        public DropPetNeed[] dropNeed;
        public CatchPetNeed[] catchNeed;
        public float fDropPro;
        public int iCatchTime;
    #endregion
    #region function
        /// <summary>
        /// Each entry is parsed as a skill id, and an entry that is not an integer is skipped. A
        /// null array leaves the previous skills in place.
        /// </summary>
        public void SetSkills(string[] skill) {
            if(skill == null) {
                return;
            }

            List<int> listSkill = new List<int>();
            List<QuickItems> listQuickItem = new List<QuickItems>();
            foreach(string temp in skill) {
                try {
                    int skillId = int.Parse(temp);
                    listSkill.Add(skillId);
                    listQuickItem.Add(new QuickItems(Control.skillManager.GetSkillData(skillId)));                    
                }catch(Exception) {
                    continue;
                }
            }
            // Both arrays are replaced, not appended to.
            hadSkills = listSkill.ToArray();
            hadSkillItems = listQuickItem.ToArray();
        }

        /// <summary>
        /// Unlike the string overload, every id is used just as given.
        /// </summary>
        public void SetSkills(int[] skill, bool needToLoadIcon = false) {
            if (skill == null)
            {
                return;
            }

            List<int> listSkill = new List<int>();
            List<QuickItems> listQuickItem = new List<QuickItems>();
            foreach (int skillId in skill)
            {
                listSkill.Add(skillId);
                listQuickItem.Add(new QuickItems(Control.skillManager.GetSkillData(skillId)));                
            }
            hadSkills = listSkill.ToArray();
            hadSkillItems = listQuickItem.ToArray();

            // Icons are loaded only on request, as 60 by 60 textures, and only for items that name
            // an icon.
            if (needToLoadIcon)
            {
                foreach (QuickItems temp in hadSkillItems)
                {
                    if (temp.strIcon != null)
                    {
                        temp.texPicture = Resource.GetIcon(temp.strIcon, 60, 60, false, false);
                    }
                }
            }
        }

        /// <summary>
        /// Each "id,count" entry, for example "1001,3", becomes DropPetNeed(1001, 3). Null entries,
        /// entries with fewer than two fields and non-numeric fields are skipped, and fields after
        /// the second are ignored. A null or empty array keeps the old dropNeed.
        /// </summary>
        public void ComputeDropNeed(string[] dropNeed) {
            if(dropNeed == null || dropNeed.Length < 1) {
                return;
            }
                        
            List<DropPetNeed> ans = new List<DropPetNeed>();
            foreach( string tempStr in dropNeed ) {
                if(tempStr == null) {
                    continue;
                }
                string[] temp = tempStr.Split(',');
                if(temp == null || temp.Length < 2) {
                    continue;
                }
                
                try{
                    ans.Add(new DropPetNeed(int.Parse(temp[0]),int.Parse(temp[1])));                    
                }catch(Exception) {
                    continue;
                }
            }
            
            // The result replaces dropNeed even when every entry was skipped, which leaves an
            // empty array.
            this.dropNeed = ans.ToArray();
            ans.Clear();
        }        

        /// <summary>
        /// Works like ComputeDropNeed but needs three fields, id, count and a float: "5,1,0.25"
        /// gives CatchPetNeed(5, 1, 0.25f). An entry whose constructor throws is skipped as well.
        /// </summary>
        public void ComputeCatchNeed(string[] catchNeed) {
            if (catchNeed == null || catchNeed.Length < 1)
            {
                return;
            }

            List<CatchPetNeed> ans = new List<CatchPetNeed>();
            foreach (string tempStr in catchNeed)
            {
                if (tempStr == null)
                {
                    continue;
                }
                string[] temp = tempStr.Split(',');
                if (temp == null || temp.Length < 3)
                {
                    continue;
                }

                try
                {
                    ans.Add(new CatchPetNeed(int.Parse(temp[0]), int.Parse(temp[1]), float.Parse(temp[2])));
                }
                catch (Exception)
                {                    
                    continue;
                }
            }

            this.catchNeed = ans.ToArray();
            ans.Clear();
        }
    #endregion
}
