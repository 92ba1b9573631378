/*
 * Holds one item template's base fields and resolves per-actor icon and model names.
 * ComputeIconName and ComputeModelName split a raw "id,name|id,name" string into two parallel
 * arrays of ids and names. IconName and ModelName then return the name paired with a given id, or
 * the default name when nothing matches. For example, "-1,sword|3,sword_b" gives ids [-1,3] and
 * names [sword, sword_b], with default "sword". IconName(3) returns "sword_b", and IconName(5)
 * returns "sword". The iUp* and iSellMoney fields are filled from outside, by EquipmentManager,
 * with data from the strengthen table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 存储基本字段的结构
/// </summary>
public class BaseProps
{
	public int iTempleteId;                  // 物品模板 ID                        
    public string strName;                    // 物品名称                      
    public string strIconResource;            // 图标资源                     
    public string strModelResource;           // 模型资源                     
    public string strDes;                     // 描述                     
    public int iBigType;                     // 物品大类型                      
    public int iMidType;                     // 物品中类型                      
    public int iStarLevel;                   // 星级                     
    public int iLevel;                       // 物品等级                     
    public int iEquipQuality;                // 装备品质，只有当物品为装备的时候该数值才有意义.1 绿 2 蓝 3 紫 4 橙 5 白                      
    public int iMaxStack;                    // 最大的叠加数量，只有当物品为消耗品的时候该数值才有意义                      
    public int iGold;                        // 金币,当作消耗品的时候，使用后可以获得该数值代表的金币.当作装备的时候，购买所需要的金币                      
    public EEquipmentPos iPosition;              // 装备部位                     
    public int iCurStrengthen;               // 装备初始强化等级                     
    public int iMaxStrengthen;               // 装备最大强化等级
    //属性加成    需要强化来增加的属性数值信息通过ti_zhuangbei_qianghua.dat配置文件加载成数组                      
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
    //仅在消耗品使用到的数值信息                      
    public int iEffect;                      // 特效，使用时候激活该效果，该效果的优先级最高,该数值代表 prop_effect.dat文件的id                      
    public float fEffectPro;                 // 效果持续时间
	
	//用于商城
	public Texture2D icon;

    /// <summary>
    /// iUpLevel through sUpDes are filled by EquipmentManager.GetStrenNeedAndPro and
    /// GetMaxLevelInfo from the strengthen table entry being previewed.
    /// </summary>
    public int iUpLevel;
    public int iUpAttack;
    public float fUpDefense;
    public int iUpHp;
    public int iUpNeedMoney;
    public string sUpDes;

    /// <summary>
    /// 出售需要的金钱
    /// </summary>
    public int iSellMoney;

    //专门应对model 表现形式的 一类BaseProps
    private string[] strIcons = null;
    /// <summary>
    /// actorIconIds pairs index by index with strIcons, and actorModelIds with strModels; each
    /// stays null until the matching Compute method runs.
    /// </summary>
    private int[] actorIconIds = null;
    private string[] strModels = null;
    private int[] actorModelIds = null;

    //真正显示的图标
    public string strCurrIcon;
    public string strCurrModel;

    /// <summary>
    /// Default icon name: the whole raw string, or the name from a "-1,name" entry once
    /// ComputeIconName has run.
    /// </summary>
    public string strIcon;
    private string strModel;

    //模型和图片的资源最好 模型和图标的数量是对应的 starInfo
    public string IconName(int model = -1)
    {
        // A model of -1, or arrays not yet filled, skips the id search and goes straight to the
        // default.
        if (model != -1 && actorIconIds != null && actorIconIds.Length >= 1)
        {
            for (int i = 0; i < actorIconIds.Length; i++)
            {
                if (actorIconIds[i] == model)
                {
                    // Guards the paired array in case it is shorter than the id array.
                    if (strIcons.Length > i)
                    {
                        return strIcons[i];
                    }
                }
            }
        }
        // Reached when no id matches; the fallback is the default name.
        strCurrIcon = strIcon;
        return strIcon;
    }

    //模型和图片的资源最好 模型和图标的数量是对应的 starInfo
    public string ModelName(int model)
    {
        // Same lookup as IconName, over the model arrays; -1 asks for the default.
        if (model != -1 && actorModelIds != null && actorModelIds.Length >= 1)
        {
            for (int i = 0; i < actorModelIds.Length; i++)
            {
                if (actorModelIds[i] == model)
                {
                    if (strModels.Length > i)
                    {
                        return strModels[i];
                    }
                }
            }
        }
        // Falls back to the default model, which is the raw string or the "-1" entry's name.
        return strModel;
    }

    public void ComputeIconName(string iconName)
    {
        if (iconName == null)
        {
            return;
        }
        // The raw string is kept in strIconResource, and strIcon starts as that whole string until
        // a "-1" entry replaces it.
        strIconResource = iconName;
        strIcon = iconName;

        // With no '|', Split returns a one-element array, so a plain "name" string is still
        // checked below.
        string[] splitInfo = iconName.Split('|');

        if (splitInfo == null || splitInfo.Length < 1)
        {
            return;
        }

        List<int> modelIdsInfo = new List<int>();
        List<string> iconInfo = new List<string>();

        foreach (string str in splitInfo)
        {
            if (str == null)
            {
                continue;
            }

            string[] info = str.Split(',');

            // Entries without a comma, such as a bare "sword", are skipped; then the arrays stay
            // empty and lookups return the default.
            if (info == null || info.Length < 2)
            {
                continue;
            }

            // The id is added only when it parses, and the name is added only after the try
            // succeeds. A bad id drops the whole entry, which keeps the two lists aligned.
            try
            {
                int iId = int.Parse(info[0]);
                modelIdsInfo.Add(iId);
                if (iId == -1)
                {
                    strIcon = info[1];
                }
            }
            catch (Exception)
            {
                continue;
            }

            iconInfo.Add(info[1]);
        }

        // Replaces any earlier arrays, so calling this again fully resets the icon mapping.
        this.actorIconIds = modelIdsInfo.ToArray();
        this.strIcons = iconInfo.ToArray();

        modelIdsInfo.Clear();
        iconInfo.Clear();
    }

    public void ComputeModelName(string modelName)
    {
        if (modelName == null)
        {
            return;
        }
        // Mirrors ComputeIconName: the raw string is kept in strModelResource, and a "-1" entry
        // sets the default strModel.
        strModelResource = modelName;
        strModel = modelName;

        string[] splitInfo = modelName.Split('|');

        if (splitInfo == null || splitInfo.Length < 1)
        {
            return;
        }

        List<int> modelIdsInfo = new List<int>();
        List<string> modelInfo = new List<string>();

        foreach (string str in splitInfo)
        {
            if (str == null)
            {
                continue;
            }

            string[] info = str.Split(',');

            if (info == null || info.Length < 2)
            {
                continue;
            }

            try
            {
                int iId = int.Parse(info[0]);
                modelIdsInfo.Add(iId);
                if (iId == -1)
                {
                    strModel = info[1];
                }
            }
            catch (Exception)
            {
                continue;
            }

            modelInfo.Add(info[1]);
        }

        // Replaces any earlier model mapping, with ids and names aligned index for index.
        this.actorModelIds = modelIdsInfo.ToArray();
        this.strModels = modelInfo.ToArray();

        modelIdsInfo.Clear();
        modelInfo.Clear();
    }
}
