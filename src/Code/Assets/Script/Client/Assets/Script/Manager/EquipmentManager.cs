/*
 * Keeps the equipment worn by each actor and the strengthen table, and handles swapping,
 * strengthening, scoring and try-on previews. Worn items sit in a static dictionary keyed by
 * (actor << 32) + slot; actor 3 in slot 2 gives 3·2^32 + 2. Table rows are keyed the same way by
 * (template id << 32) + strengthen level. Both dictionaries are created in the constructor, which
 * must run before the static methods are used. LoadStrengthDataFromDat must also run before
 * CulateTotalScore, which indexes the score factors directly. Swaps go through UnloadEquipment
 * then AddEquipment, moving items between the dictionary, the package and the player's visuals.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipmentManager
{
    /// <summary>
    /// Thirteen score weights, indexed 0–12, allocated only by LoadEquipScoreFactorFromDat.
    /// </summary>
    public static float[] dicEquipScoreFactor;
	/// <summary>
	/// The model names are reached through PackageManager.iEnumAttr; the positions in this array
	/// matter.
	/// </summary>
	public static string[] equipmentModelNames = new string[]{"qingtongjian_drop","yifu_drop","jiezi_drop","xiangyun_drop"};
    public static string[] equipmentEffectNames = new string[] { "gx_baiguang", "gx_lvguang", "gx_ziguang", "gx_chengguang", "gx_jinguang" };
    /// <summary>
    /// 所有玩家穿戴装备存放在这里
    /// key是模型Id加上属性值
    /// value是装备类
    /// </summary>
    public static Dictionary<long, Props> allDressEquipment;
    /// <summary>
    /// 存储强化装备属性表
    /// </summary>
    private Dictionary<long, EquipStrenData> allEquipStrenData;
	
	/// <summary>
	/// Real items displaced by a try-on, kept so CancelTryUseEquipments can put them back.
	/// </summary>
	private List<Props> realEquipment = new List<Props>();
	/// <summary>
	/// Try-on items currently worn; this same list is returned by TryUseEquipments.
	/// </summary>
	private List<Props> realTryEquipment = new List<Props>();

	public EquipmentManager()
	{
		allDressEquipment = new Dictionary<long, Props>();
		allEquipStrenData = new Dictionary<long, EquipStrenData>();
	}
	
    /// <summary>
    /// 释放数据
    /// </summary>
    public static void FreePersonalData()
    {
        allDressEquipment.Clear();
    }

    /// <summary>
    /// 加载Icon装备数据
    /// </summary>
    /// <param name="isload"></param>
    public void LoadDressEquipmentIcon(bool isload)
    {
        // Loading asks each worn item for its icon for its own actor, at 64×64.
        if (isload == true)
        {
            foreach (Props p in allDressEquipment.Values)
            {
                if (p != null)
                {
                    p.icon = Resource.GetIcon(p.IconName(p.iActor), 64, 64, false, false);
                }
            }
        }
        else //卸载
        {
            foreach (Props p in allDressEquipment.Values)
            {
                if (p != null)
                {
                    // Unloading frees the name stored in strCurrIcon and drops the texture
                    // reference.
                    Resource.FreeIcon(p.strCurrIcon);
                    p.icon = null;
                }
            }
        }
    }

    /// <summary>
    /// 计算装备评分
    /// </summary>
    /// <returns></returns>
	public static int CulateTotalScore(Player military)
	{
        // Each player stat is weighted by its factor in fixed index order, and the sum is
        // truncated once at the end. For example, level 10 × 2.0 plus attack 50 × 0.5 gives 45.
        float score = 0.0f;
        score += military.Level * dicEquipScoreFactor[0];
        score += military.iCurrHP * dicEquipScoreFactor[1];
        score += military.iMaxHP * dicEquipScoreFactor[2];
        score += military.fRecoveryHP * dicEquipScoreFactor[3];
        score += military.iAttack * dicEquipScoreFactor[4];
        score += military.fDefense * dicEquipScoreFactor[5];
        score += military.fAttackInterval * dicEquipScoreFactor[6];
        score += military.fMoveSpeed * dicEquipScoreFactor[7];
        score += military.fCritRatio * dicEquipScoreFactor[8];
        score += military.fMinHurtRange * dicEquipScoreFactor[9];
        score += military.fMaxHurtRange * dicEquipScoreFactor[10];
        score += military.fMinCritHurtRange * dicEquipScoreFactor[11];
        score += military.fMaxCritHurtRange * dicEquipScoreFactor[12];
		return (int)score;
	}
    
    /// <summary>
    /// 替换装备
    /// </summary>
    /// <param name="props"></param>
    /// <param name="actor"></param>
    public void ChangeEquipment(Props props, int actor,bool tryUse = false)
    {
        if (props == null)
        {
            return;
        }
        //先脱下原来的装备
        Props olderProp = null;
        // The old item must be unloaded first. That frees the slot key before AddEquipment writes
        // it and captures the old item so it can go back to the package.
        EquipmentVisual olderEquip = UnloadEquipment(props.iPosition, actor, ref olderProp);
        //换穿新的装备
        EquipmentVisual newEquip = AddEquipment(props, actor);
        //将老的装备放到背包
        if (olderProp != null)
        {
            // tryUse is passed on so the package can tell a displaced item from a try-on.
            Control.packageManager.AddProps(olderProp, true,tryUse);
        }
        //修改装备外形
        Control.playerManager.ModifyPlayerEquipmentVisual(actor, olderEquip, newEquip);
        
    }

    /// <summary>
    /// 有些装备描述、属性等为空，从强化表读取出来
    /// </summary>
    public void GetStrenData(ref Props pp)
    {
        //通过 装备Id和当前强化等级获取强化表数据
        long keyValue = ((long)pp.iTempleteId << 32) + (long)pp.iCurStrengthen;
        if (allEquipStrenData.ContainsKey(keyValue))
        {
            pp.iSellMoney = allEquipStrenData[keyValue].iSellMoney;         // 上交的钱需要从强化表中读取
        }
        // At level 0, the sell price is the template gold, even if a table row was found.
        if (pp.iCurStrengthen == 0)        // 对于强化0级的装备可以直接从配置表读取数据
        {
            pp.iSellMoney = pp.iGold;
        }
    }
    
    /// <summary>
    /// 添加装备
    /// </summary>
    /// <param name="prop"></param>
    /// <param name="actor"></param>
    /// <returns></returns>
    private EquipmentVisual AddEquipment(Props prop, int actor)
    {
        // iFromWhere 2 marks an item as worn, which StrengthenEquipment and
        // StrengthenEquipmentUpdateData check.
        prop.iFromWhere = 2;
        prop.iActor = actor;
        long key = (((long)actor) << 32) + (long)prop.iPosition;
        // Overwrites any item still in the slot; ChangeEquipment normally empties it first.
        if (allDressEquipment.ContainsKey(key))
        {
            allDressEquipment[key] = prop;
        }
        else
        {
            allDressEquipment.Add(key, prop);
        }
        EquipmentVisual visual = Control.playerManager.SetPlayerDressEquip(actor,prop.iPosition,prop);
        // The worn item is taken out of the package by its id, one unit.
        Control.packageManager.DelProps(prop.iPropsId, 1);
        return visual;
    }
    
    /// <summary>
    /// 脱下装备
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="actor"></param>
    /// <param name="prop"></param>
    /// <returns></returns>
    public EquipmentVisual UnloadEquipment(EEquipmentPos pos, int actor, ref Props prop)
    {
        // Does nothing and returns null when the slot is empty, leaving prop unchanged.
        long key = (((long)actor) << 32) + (long)pos;
        if (allDressEquipment.ContainsKey(key))
        {
            EquipmentVisual visual = Control.playerManager.RemoveDressEquip(actor,pos);
            prop = allDressEquipment[key];
            allDressEquipment.Remove(key);
            return visual;
        }
        return null;
    }

    /// <summary>
    /// 加载装备强化属性表，从ti_zhuangbei_qianghua.dat表中获取数据
    /// 从ti_shuxing_xishu.dat表中加载参与评分的属性加成系数
    /// </summary>
    public void LoadStrengthDataFromDat(ref string finish)
    {
        FileIO fileio = new FileIO("d", "ti_zhuangbei_qianghua.dat", true);
        if (fileio.CheckFile() == true)
        {
            try
            {
                // The file starts with a short row count. Each row is then read field by field in
                // this exact order, and any change to the order breaks every later row.
                int count = fileio.GetShort();
                Debuger.LogWarning("ti_zhuangbei_qianghua count =  " + count);
                for (int i = 0; i < count; i++)
                {
                    EquipStrenData esd = new EquipStrenData();
                    esd.iEquip = fileio.GetInt();
                    esd.iStrengthenLevel = fileio.GetInt();
                    esd.strDes = fileio.GetString();
                    esd.iNeedMoney = fileio.GetInt();
                    esd.fStrengthenPro = fileio.GetFloat();
                    esd.iSellMoney = fileio.GetInt();
                    // The file's probability is still read to keep the stream aligned, but it is
                    // then set to 1.0. Random.value never exceeds 1, so the chance checks always
                    // pass.
                    esd.fStrengthenPro = 1.0f;
                    esd.iHp = fileio.GetInt();
                    esd.fHpRec = fileio.GetFloat();
                    esd.iAttack = fileio.GetInt();
                    esd.fDefense = fileio.GetFloat();
                    esd.fAttackInterval = fileio.GetFloat();
                    esd.fMoveSpeed = fileio.GetFloat();
                    esd.fMinHurtRange = fileio.GetFloat();
                    esd.fMaxHurtRange = fileio.GetFloat();
                    esd.fCritRatio = fileio.GetFloat();
                    esd.fMinCritHurtRange = fileio.GetFloat();
                    esd.fMaxCritHurtRange = fileio.GetFloat();
                    esd.iEffect = fileio.GetInt();
                    esd.fEffectPro = fileio.GetFloat();


                    long keyValue = ((long)esd.iEquip << 32) + (long)esd.iStrengthenLevel;
                    // A duplicate id and level pair in the file overwrites the earlier row.
                    if (allEquipStrenData.ContainsKey(keyValue))
                    {
                        allEquipStrenData[keyValue] = esd;
                    }
                    else
                    {
                        allEquipStrenData.Add(keyValue, esd);
                    }
                }
            }
            catch (System.Exception e)
            {
                Debuger.Log(e.ToString());
                // A failed read sets finish to an error message, and that blocks the score factor
                // load below.
                finish = "读取ti_zhuangbei_qianghua时出错";
            }
        }
        fileio.Close();
        // The score factors load only when finish is still empty, so callers must pass in an empty
        // string.
        if (finish == string.Empty)
        {
            LoadEquipScoreFactorFromDat(ref finish);
        }
    }

    /// <summary>
    /// 加载
    /// </summary>
    /// <param name="finish"></param>
    private void LoadEquipScoreFactorFromDat(ref string finish)
    {
        // A fresh array of 13 zeros; factors missing from the file stay 0.
        dicEquipScoreFactor = new float[13];
        FileIO fileio = new FileIO("d", "ti_shuxing_xishu.dat", true);
        if (fileio.CheckFile() == true)
        {
            try
            {
                int count = fileio.GetShort();
                Debuger.Log("InitEquipScoreFactor = " + count);
                for (int i = 0; i < count; i++)
                {
                    // Each entry is a byte index and a float weight. Both are read before the
                    // range check so that skipping an entry keeps the stream aligned.
                    byte key = fileio.GetByte();
                    float value = fileio.GetFloat();
                    if (key < 0 || key >= dicEquipScoreFactor.Length)
                    {
                        continue;
                    }
                    dicEquipScoreFactor[key] = value;
                }
            }
            catch (System.Exception e)
            {
                Debuger.Log(e.ToString());
                finish = "加载ti_shuxing_xishu时出错";
            }
        }
        fileio.Close();
    }

    /// <summary>
    /// 计算强化属性
    /// </summary>
    public void ComputeEquipmentRealAttr(ref Props equip)
    {
		// Sets the item's stats to the table row for its current level, without adding to them;
		// level 0 items keep their template stats.
		if(equip == null)
		{
			return;
		}
		
        if (equip.iCurStrengthen == 0)
        {
            return;
        }

        long keyValue = ((long)equip.iTempleteId << 32) + (long)equip.iCurStrengthen;

        if (allEquipStrenData.ContainsKey(keyValue))
        {
            EquipStrenData t = allEquipStrenData[keyValue];
            if (UnityEngine.Random.value <= t.fStrengthenPro)
            {
                equip.iHp = t.iHp;
                equip.fHpRec = t.fHpRec;
                equip.iAttack = t.iAttack;
                equip.fCritRatio = t.fCritRatio;
                equip.fMinCritHurtRange = t.fMinCritHurtRange;
                equip.fMaxCritHurtRange = t.fMaxCritHurtRange;
                equip.fMinHurtRange = t.fMinHurtRange;
                equip.fMaxHurtRange = t.fMaxHurtRange;
                equip.fDefense = t.fDefense;
                equip.fAttackInterval = t.fAttackInterval;
                equip.fMoveSpeed = t.fMoveSpeed;
                equip.iEffect = t.iEffect;
                equip.fEffectPro = t.fEffectPro;
                equip.strDes = t.strDes;
            }
        }
    }

    /// <summary>
    /// 强化装备
    /// </summary>
    public bool StrengthenEquipment(ref Props equip)
    {
        if (equip == null)
        {
            return false;
        }

        // The target row is the next level, current + 1; with no row, the item is already at its
        // highest level.
        long keyValue = ((long)equip.iTempleteId << 32) + (long)equip.iCurStrengthen + 1;
        if (allEquipStrenData.ContainsKey(keyValue))
        {
            EquipStrenData esd = allEquipStrenData[keyValue];
            //消耗玩家金币
            Control.playerManager.ModifyMoney(-esd.iNeedMoney, true, true, "强化装备", 1);
            //计算是否强化成功
            if (UnityEngine.Random.value <= esd.fStrengthenPro)                                  //强花成功
            {
                //如果属性来自人则会影响人的属性
                if (equip.iFromWhere == 2)
                {
                    //玩家卸下装备数, 人上属性需要减去
                    Control.playerManager.ProcessEuqimentAddition(GetPlayerDressEquip(equip.iActor, (int)equip.iPosition), false);
                }
                equip.iLevel += 1;                                       //装备等级
                equip.iCurStrengthen += 1;                               //强化等级
                
                // Stats are set to the new level's absolute values, not increased by them.
                equip.iHp = esd.iHp;
                equip.fHpRec = esd.fHpRec;
                equip.iAttack = esd.iAttack;
                equip.fCritRatio = esd.fCritRatio;
                equip.fMinCritHurtRange = esd.fMinCritHurtRange;
                equip.fMaxCritHurtRange = esd.fMaxCritHurtRange;
                equip.fMinHurtRange = esd.fMinHurtRange;
                equip.fMaxHurtRange = esd.fMaxHurtRange;
                equip.fDefense = esd.fDefense;
                equip.fAttackInterval = esd.fAttackInterval;
                equip.fMoveSpeed = esd.fMoveSpeed;
                equip.iEffect = esd.iEffect;
                equip.fEffectPro = esd.fEffectPro;
                equip.strDes = esd.strDes;

                Control.playerManager.ModifyStrengthnEquipmentVisual(equip);

                // Adds the new stats back to the player, reading the worn item by its actor and
                // slot.
                if (equip.iFromWhere == 2)
                {
                    //玩家卸下装备数, 人上属性需要加上
                    Control.playerManager.ProcessEuqimentAddition(GetPlayerDressEquip(equip.iActor, (int)equip.iPosition), true);
                }


                return true;//强化成功
            }
        }
        else
        {
            Debuger.LogError(" -----------------");
        }
        return false;//强化失败
    }

    public void GetStrenNeedAndPro(Props mainProp, ref int money, ref string des, ref bool isCan)
    {
        // Shows the cost and description of the next level. When no next level exists, it returns
        // a 9999999 cost and a cap message, with isCan false.
        long keyValue = ((long)mainProp.iTempleteId << 32) + (long)mainProp.iCurStrengthen + 1;
        if (allEquipStrenData.ContainsKey(keyValue))
        {
            money = allEquipStrenData[keyValue].iNeedMoney;
            des = allEquipStrenData[keyValue].strDes;
            isCan = true;
        }
        else
        {
            money = 9999999;
            des = "已达强化上限";
            isCan = false;
        }
    }
    
    public void GetMaxLevelInfo(ref BaseProps mainProp)
    {
        // The key is current level + max level, so with current level 0 and max 10 this reads the
        // level-10 row. Fields stay unchanged when no row exists.
        long keyValue = ((long)mainProp.iTempleteId << 32) + (long)mainProp.iCurStrengthen + mainProp.iMaxStrengthen;
        if (allEquipStrenData.ContainsKey(keyValue))
        {
            mainProp.iUpLevel = allEquipStrenData[keyValue].iStrengthenLevel;
            mainProp.iUpAttack = allEquipStrenData[keyValue].iAttack;
            mainProp.iUpHp = allEquipStrenData[keyValue].iHp;
            mainProp.fUpDefense = allEquipStrenData[keyValue].fDefense;
            mainProp.iUpNeedMoney = allEquipStrenData[keyValue].iNeedMoney;
            mainProp.sUpDes = allEquipStrenData[keyValue].strDes;
        }
    }

    public void GetStrenNeedAndPro(ref Props mainProp, ref bool isCan)
    {
        // Fills the iUp* preview fields from the next-level row. isCan is false when there is no
        // row, or when the current level already equals iMaxStrengthen.
        long keyValue = ((long)mainProp.iTempleteId << 32) + (long)mainProp.iCurStrengthen + 1;
        if (allEquipStrenData.ContainsKey(keyValue))
        {
            mainProp.iUpLevel = allEquipStrenData[keyValue].iStrengthenLevel;
            mainProp.iUpAttack = allEquipStrenData[keyValue].iAttack;
            mainProp.iUpHp = allEquipStrenData[keyValue].iHp;
            mainProp.fUpDefense = allEquipStrenData[keyValue].fDefense;
            mainProp.iUpNeedMoney = allEquipStrenData[keyValue].iNeedMoney;
            mainProp.sUpDes = allEquipStrenData[keyValue].strDes;
            isCan = true;
            if (mainProp.iCurStrengthen == mainProp.iMaxStrengthen)
            {
                isCan = false;
            }
        }
        else
        {
            mainProp.iUpNeedMoney = 9999999;
            isCan = false;
        }
    }

    #region  装备评价
    /// <summary>
    /// 计算装备评分
    /// </summary>
    /// <param name="mainProps"></param>
    /// <returns></returns>
    public int CalCulateEquipScore(Props mainProps)
    {
        // Returns 0 before the score factors are loaded.
        if (dicEquipScoreFactor == null || mainProps == null)
        {
            return 0;
        }
        int score = 0;
        // Uses only seven equipment stats, with factor indexes mapped through
        // PackageManager.iEnumAttr. Each term is truncated on its own, so 0.05 crit × factor 10 =
        // 0.5 adds 0.
        score += (int)(mainProps.iHp * dicEquipScoreFactor[PackageManager.iEnumAttr[(int)PackageManager.DataGrid.EQUIP_HP]]);        // 生命值
        score += (int)(mainProps.fHpRec * dicEquipScoreFactor[PackageManager.iEnumAttr[(int)PackageManager.DataGrid.EQUIP_HPREC]]);	       // 生命恢复
        score += (int)(mainProps.iAttack * dicEquipScoreFactor[PackageManager.iEnumAttr[(int)PackageManager.DataGrid.EQUIP_ATTACK]]);   	   // 基础攻击力
        score += (int)(mainProps.fDefense * dicEquipScoreFactor[PackageManager.iEnumAttr[(int)PackageManager.DataGrid.EQUIP_DEFENCE]]);    // 防御值
        score += (int)(mainProps.fCritRatio * dicEquipScoreFactor[PackageManager.iEnumAttr[(int)PackageManager.DataGrid.EQUIP_CRIT]]);      // 暴击，玩家攻击时暴击几率
        score += (int)(mainProps.fMaxCritHurtRange * dicEquipScoreFactor[PackageManager.iEnumAttr[(int)PackageManager.DataGrid.EQUIP_CRIT_MAX_RANGE]]);// 最大暴击伤害范围
        score += (int)(mainProps.fMaxHurtRange * dicEquipScoreFactor[PackageManager.iEnumAttr[(int)PackageManager.DataGrid.EQUIP_DMG_MAX_RANGE]]);  // 最大伤害范围	        
        return score;
    }
    #endregion
    
    #region  获取装备
    /// <summary>
    /// 获取玩家当前装备
    /// </summary>
    /// <param name="actor"></param>
    /// <param name="pos"></param>
    /// <returns></returns>
    public static Props GetPlayerDressEquip(long actor, int pos)
    {
        // actor is already a long here, so it is shifted without a cast.
        long key = (actor << 32) + pos;
        if (allDressEquipment.ContainsKey(key))
        {
            return allDressEquipment[key];
        }
        return null;
    }

    #endregion
    
    #region   强化属性计算改变
    /// <summary>
    /// 强化装备更新数据
    /// </summary>
    /// <param name="real"></param>
    /// <param name="strengEquip"></param>
    public void StrengthenEquipmentUpdateData(ref Player real, Props strengEquip)
    {
        // Only worn items change player stats; slots at index 4 or higher are skipped as well.
        if (strengEquip.iFromWhere != 2) //表示本地装备
            return;

        if ((int)strengEquip.iPosition >= 4)
        {
            return;
        }
        // Adds the item's stats onto the player and then refreshes the display values; removing
        // stats is not handled here.
        real.iMaxHP += strengEquip.iHp;											                       // 生命值	
        real.fRecoveryHP += strengEquip.fHpRec;								                           // 生命恢复	
        real.iAttack += strengEquip.iAttack;									                       // 基础攻击力	
        real.fDefense += strengEquip.fDefense;								                           // 防御值	
        real.fAttackInterval += strengEquip.fAttackInterval;					                       // 攻击速度(值越小，速度越快)	
        real.fMoveSpeed += strengEquip.fMoveSpeed;							                           // 基础移动速度	
        real.fMinCritHurtRange += strengEquip.fMinCritHurtRange;				                       // 最小暴击伤害范围	
        real.fMaxCritHurtRange += strengEquip.fMaxCritHurtRange;				                       // 最大暴击伤害范围	
        real.fCritRatio += strengEquip.fCritRatio;							                           // 暴击，玩家攻击时暴击几率	
        real.fMinHurtRange += strengEquip.fMinHurtRange;						                       // 最小伤害范围	
        real.fMaxHurtRange += strengEquip.fMaxHurtRange;						                       // 最大伤害范围
        real.ModifyShowData();
    }
    #endregion
    
    #region  比较装备
    /// <summary>
    /// 比较当前和装备
    /// </summary>
    /// <param name="select"></param>
    /// <param name="hp"></param>
    /// <param name="attack"></param>
    /// <param name="defense"></param>
    public void CompareCurrEquipment(Props select, int irole, ref int hp, ref int attack, ref float defense)
    {
        if (select == null)
        {
            return;
        }
        // Gives the selected item's differences from what the role wears in that slot; an empty
        // slot gives the selected item's raw values.
        long key = ((long)irole << 32) + (int)select.iPosition;
        if (allDressEquipment.ContainsKey(key))
        {
            Props hadProp = allDressEquipment[key];
            // A null entry in the slot returns early, leaving hp, attack and defense as the caller
            // set them.
            if (hadProp == null)
                return;

            hp = select.iHp - hadProp.iHp;
            attack = select.iAttack - hadProp.iAttack;
            defense = select.fDefense - hadProp.fDefense;
        }
        else
        {
            hp = select.iHp;
            attack = select.iAttack;
            defense = select.fDefense;
        }
    }
    #endregion
	
	#region 装备二维数组封装
	public void ComputeEquipmentProp(ref List<HadProp> hadProp)
    {
        foreach (Props p in allDressEquipment.Values)
        {
			// Try-on items are left out, so only real gear is listed.
			if(p == null || p.isTryUse){
				continue;
			}
            
            HadProp hp = new HadProp();
			hp.iTemplete = p.iTempleteId;
			hp.iFrow = p.iActor;
			// Both iCount and iStrenLevel take the strengthen level.
			hp.iCount = p.iCurStrengthen;
			hp.iStrenLevel = p.iCurStrengthen;
			
			hadProp.Add(hp);
        }
    }
	#endregion

	#region 预览外观功能
	public List<Props> TryUseEquipments(int[] props,int roleIndex = -1)
	{
		// Any earlier try-on is undone first, so only one preview set is active at a time.
		if(realTryEquipment.Count > 0){
			CancelTryUseEquipments (roleIndex);
		}
		
		int iActorId = 0;
		// An index inside CurrPlayers picks that role; anything else, including the default -1,
		// uses the controlled player.
		if(roleIndex >= 0 && roleIndex < PlayerManager.CurrPlayers.Length){
			iActorId = PlayerManager.CurrPlayers[roleIndex].iActorId; 
		}else{
			iActorId = PlayerManager.CurrControlPlayer.iActorId;
		}
		
		for(int i=0;i<props.Length;++i){
			BaseProps baseProps = Control.propsManager.GetBaseProps (props[i]);
			if(baseProps == null || baseProps.iBigType != (int)PropType.EQUIPMENT){
				continue;
			}
			
			long key = (((long)iActorId) << 32) + (long)baseProps.iPosition;
			
			// If the same template is already worn there, it is skipped. Otherwise the real item
			// is recorded so it can be restored.
			if(allDressEquipment.ContainsKey(key)){
				if(allDressEquipment[key].iTempleteId == baseProps.iTempleteId){
					continue;
				}else{
					realEquipment.Add (allDressEquipment[key]);
				}
			}
			
			// Each try-on is a new item flagged isTryUse and worn through ChangeEquipment. The
			// real item it replaces goes to the package with tryUse set.
			Props paramProp = PropsManager.CreateProps(props[i],1,0,true);
			paramProp.isTryUse = true;
			
			ChangeEquipment (paramProp,iActorId,true);

			realTryEquipment.Add (paramProp);
		}
		
		
		// This returns the internal list, which CancelTryUseEquipments later clears in place.
		return realTryEquipment;
	}
	
	public void CancelTryUseEquipments(int roleIndex = -1)
	{
		if(realTryEquipment.Count < 1){
			return;
		}
		
		// Removes each try-on item from its slot and from the player's visuals.
		foreach(Props p in realTryEquipment)
		{
			Props opp = null;
			EquipmentVisual visual = UnloadEquipment(p.iPosition,p.iActor,ref opp);
			Control.playerManager.ModifyPlayerEquipmentVisual(p.iActor,visual,null);
		}

		// Wears each displaced real item again; AddEquipment takes it back out of the package.
		foreach(Props p in realEquipment)
		{
			EquipmentVisual visual = AddEquipment(p,p.iActor);
			Control.playerManager.ModifyPlayerEquipmentVisual(p.iActor,null,visual);
		}

		realTryEquipment.Clear();
		realEquipment.Clear();
	}
	#endregion
}
/// <summary>
/// Flat record of one worn item: template id, strengthen level and owner actor.
/// </summary>
public class HadProp
{
    public int iTemplete;
    public int iCount;
    public int iStrenLevel;
    public int iFrow;       //所有者Id
}
