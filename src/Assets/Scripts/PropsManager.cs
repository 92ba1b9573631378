/*
 * Loads item templates and drop-event tables from two binary data files into static dictionaries
 * and creates item instances from those templates. It also keeps running totals for five special
 * items (HP and LP buff potions, pet fragments, equipment fragments and draw tickets) in static
 * Props holders. LoadPropsFromDat must run before ModifyBuffPropCount or UseBuffProp, because it
 * creates those holders, and before CreateProps, which needs the templates. The bag reports stack
 * changes through ModifyBuffPropCount. UseBuffProp lowers a holder and then removes the same units
 * from the bag with UseProps. Owned items persist in PlayerPrefs: SaveHadProp writes them and
 * InitHadProps replays them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PropsManager
{

    /// <summary>
    /// UseBuffProp has a case for PROP_Draw_Rolls next to the BuffType cases, so a type of 4
    /// selects draw tickets.
    /// </summary>
    public const int PROP_BUFF_REC_HP = 0;       //血药
    public const int PROP_BUFF_RELIVE = 1;      //复活药
    public const int PROP_Pet_Debris = 2;        //宠物碎片
    public const int PROP_Equip_Debris = 3;      //装备碎片
    public const int PROP_Draw_Rolls = 4;      //抽奖券


    private static Dictionary<int, BaseProps> allBaseProps = new Dictionary<int, BaseProps>();

    /// <summary>
    /// The next unique id for a new bag slot; AddProps(prop, ref ID) assigns it and then increments
    /// it.
    /// </summary>
    public static int iMaxPropsId = 10000000;

    /// <summary>
    /// Drop events keyed by drop id; only the first event read for a given id is kept.
    /// </summary>
    private static Dictionary<int, BaseEvent> allMilitaryEvents = new Dictionary<int, BaseEvent>();

    /// <summary>
    /// Each holder gets only a template id, a name and an icon, plus fHpRec for the two potions.
    /// Its iCurStack is the total over all bag stacks of that template, kept by
    /// ModifyBuffPropCount.
    /// </summary>
    public static Props HP_BUFF;          //记录血药数量

    public static Props LP_BUFF;          //记录复活药水数量

    public static Props Draw_Rolls;       //记录抽奖券数量

    public static Props Pet_Debris;       //记录宠物碎片数量

    public static Props Equip_Debris;     //记录装备碎片数量



    /// <summary>
    /// Parses "props_state" as records separated by '|'. Each record holds template, count,
    /// strengthen level and origin, separated by commas. Records with fewer than four fields or an
    /// unparsable number are skipped. PlayerPrefs.GetString returns an empty string for a missing
    /// key, which gives a single empty record that is skipped.
    /// </summary>
    public static void InitHadProps()
    {
        //检查PlayerPrefabs是不是有正确的数据
        string state = PlayerPrefs.GetString("props_state");
        // The flag is set before parsing, so SaveHadProp is enabled even when nothing was stored.
        hadInitSelfProps = true;
        if (state != null)
        {
            string[] props = state.Split('|');
            if (props != null && props.Length > 0)
            {
                foreach (string p in props)
                {
                    if (p == null) continue;

                    string[] tmps = p.Split(',');
                    if (tmps == null || tmps.Length < 4) continue;

                    try
                    {
                        HadProp prop = new HadProp();
                        prop.iTemplete = int.Parse(tmps[0]);
                        prop.iCount = int.Parse(tmps[1]);
                        prop.iStrenLevel = int.Parse(tmps[2]);
                        prop.iFrow = int.Parse(tmps[3]);

                        // init true adds the item without pickup tips. For equipment the third
                        // argument becomes the strengthen level; for stackable items the count is
                        // split to fit iMaxStack.
                        Props tmpProp = PropsManager.CreateProps(prop.iTemplete, prop.iCount, prop.iStrenLevel, true);
                        // Any origin other than the bag is passed to ChangeEquipment as the slot
                        // the item was saved in.
                        if (prop.iFrow != (int)FromWhereType.package)
                        {
                            Control.equipmentManager.ChangeEquipment(tmpProp, prop.iFrow, false);
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }
    }

    /// <summary>
    /// Until InitHadProps has run, SaveHadProp does nothing, so an early save cannot replace stored
    /// data with an empty list.
    /// </summary>
    private static bool hadInitSelfProps = false;
    /// <summary>
    /// Gathers bag records and then equipment records, and joins them in the format InitHadProps
    /// reads. For example, two records give "1001,5,0,1|2002,1,3,2".
    /// </summary>
    public static void SaveHadProp()
    {
        //确保你数据是对的
        if (!hadInitSelfProps) return;

        string props = string.Empty;

        List<HadProp> hadProp = new List<HadProp>();

        Control.packageManager.ComputePackageProp(ref hadProp);
        Control.equipmentManager.ComputeEquipmentProp(ref hadProp);

        for (int i = 0; i < hadProp.Count; ++i)
        {
            if (hadProp[i] == null) continue;
            if (props != string.Empty) props += "|";
            props += string.Format("{0},{1},{2},{3}", hadProp[i].iTemplete, hadProp[i].iCount, hadProp[i].iStrenLevel, hadProp[i].iFrow);
        }

        PlayerPrefs.SetString("props_state", props);
    }

    /// <summary>
    /// The dictionaries are static, so building another PropsManager drops the loaded templates and
    /// events until LoadPropsFromDat runs again.
    /// </summary>
    public PropsManager()
    {
        allBaseProps = new Dictionary<int, BaseProps>();
        allMilitaryEvents = new Dictionary<int, BaseEvent>();
    }

    #region Load Props Data

    /// <summary>
    /// Reads "ti_wupin.dat" as a short count followed by that many templates. It then reads
    /// "ti_shijian.dat" as a short count followed by events, each a drop id, a type byte and seven
    /// (id, probability) pairs. An exception is logged and reported through finish. Entries read
    /// before the exception stay loaded, and the second file is still read.
    /// </summary>
    public void LoadPropsFromDat(ref string finish)
    {
        allBaseProps.Clear();

        // The holders are recreated with zero counts, so the totals are only right again after the
        // bag is refilled.
        HP_BUFF = new Props();
        LP_BUFF = new Props();
        Draw_Rolls = new Props();
        Pet_Debris = new Props();
        Equip_Debris = new Props();
        
        FileIO fileIO = new FileIO("d", "ti_wupin.dat", true);
        if (fileIO.CheckFile())
        {
            try
            {
                // The reads below must follow the file's byte order exactly; skipping or
                // reordering one shifts every later field.
                short count = fileIO.GetShort();
                for (short i = 0; i < count; ++i)
                {
                    BaseProps prop = new BaseProps();

                    //获取id
                    prop.iTempleteId = fileIO.GetInt();

                    //获取名称
                    prop.strName = fileIO.GetString();

                    //图片名称
                    prop.ComputeIconName(Resource.GetResName(fileIO.GetInt()));

                    //模型名称
                    prop.ComputeModelName(Resource.GetResName(fileIO.GetInt()));

                    //介绍
                    prop.strDes = fileIO.GetString();

                    //物品大类型
                    prop.iBigType = fileIO.GetByte();

                    //物品小类型
                    prop.iMidType = fileIO.GetByte();

                    //品质
                    prop.iStarLevel = fileIO.GetByte();
                    // Clamped so the value can index strEnumQuality directly; for example, 7
                    // becomes 3.
                    prop.iStarLevel = Mathf.Clamp(prop.iStarLevel, 0, PackageManager.strEnumQuality.Length - 1);

                    //等级
                    prop.iLevel = fileIO.GetShort();          //这个是等级需求

                    prop.iEquipQuality = fileIO.GetShort();
                    // Clamped to the index range of strEnumEquipQuality, 0 to 4.
                    prop.iEquipQuality = Mathf.Clamp(prop.iEquipQuality, 0, PackageManager.strEnumEquipQuality.Length - 1);

                    //最大堆叠
                    prop.iMaxStack = fileIO.GetInt();

                    //价格
                    prop.iGold = fileIO.GetInt();

                    //部位
                    prop.iPosition = (EEquipmentPos)fileIO.GetByte();

                    //最大强化等级
                    prop.iMaxStrengthen = fileIO.GetByte();

                    //HP
                    prop.iHp = fileIO.GetInt();

                    //回血
                    prop.fHpRec = fileIO.GetFloat();

                    //攻击力
                    prop.iAttack = fileIO.GetInt();

                    //物理防御
                    prop.fDefense = fileIO.GetFloat();

                    //攻击间隔时间
                    prop.fAttackInterval = fileIO.GetFloat();

                    //移动速度
                    prop.fMoveSpeed = fileIO.GetFloat();

                    //攻击范围
                    prop.fMinHurtRange = fileIO.GetFloat();

                    //最大攻击范围
                    prop.fMaxHurtRange = fileIO.GetFloat();

                    //暴击机率
                    prop.fCritRatio = fileIO.GetFloat();

                    //后两个在普通攻击时未用
                    //最小暴击范围
                    prop.fMinCritHurtRange = fileIO.GetFloat();

                    //最大暴击返回范围
                    prop.fMaxCritHurtRange = fileIO.GetFloat();

                    prop.iEffect = fileIO.GetInt(); //物品用后效果ID
                    prop.fEffectPro = fileIO.GetFloat();    //物品用后效果概率

                    if (!allBaseProps.ContainsKey(prop.iTempleteId))
                        allBaseProps.Add(prop.iTempleteId, prop);

                    // Copying the template id into a holder is what lets ModifyBuffPropCount
                    // recognize that template. If several templates share a mid type, the last one
                    // read wins.
                    if (prop.iBigType == (int)PackagePropsType.BUFF)
                    {   //buff类，0=血药，1=真气，2=宠物碎片，3=装备碎片
                        if (prop.iMidType == (int)BuffType.hp)
                        {
                            HP_BUFF.iTempleteId = prop.iTempleteId;
                            HP_BUFF.strName = prop.strName;
                            HP_BUFF.ComputeIconName(prop.strIconResource);
                            // UseBuffProp passes this recovery value to DisplayRecoveyHpByProp.
                            HP_BUFF.fHpRec = prop.fHpRec;
                        }
                        else if (prop.iMidType == (int)BuffType.lp)
                        {
                            LP_BUFF.iTempleteId = prop.iTempleteId;
                            LP_BUFF.strName = prop.strName;
                            LP_BUFF.ComputeIconName(prop.strIconResource);
                            LP_BUFF.fHpRec = prop.fHpRec;
                        }
                        else if (prop.iMidType == (int)BuffType.PetDebris)
                        {
                            Pet_Debris.iTempleteId = prop.iTempleteId;
                            Pet_Debris.strName = prop.strName;
                            Pet_Debris.ComputeIconName(prop.strIconResource);
                        }
                        else if (prop.iMidType == (int)BuffType.EquipDebris)
                        {
                            Equip_Debris.iTempleteId = prop.iTempleteId;
                            Equip_Debris.strName = prop.strName;
                            Equip_Debris.ComputeIconName(prop.strIconResource);
                        }
                    }
                    else if (prop.iBigType == (int)PackagePropsType.CHECKS)
                    {   //4权限类
                        if (prop.iMidType == (int)CheckType.drawRolls)
                        {
                            Draw_Rolls.iTempleteId = prop.iTempleteId;
                            Draw_Rolls.strName = prop.strName;
                            Draw_Rolls.ComputeIconName(prop.strIconResource);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debuger.Log(e.ToString());
                finish = "读取ti_wupin时出错";
            }
        }
        // Close is called whether or not CheckFile found the file.
        fileIO.Close();


        allMilitaryEvents.Clear();
        FileIO fileIO2 = new FileIO("d", "ti_shijian.dat", true);
        if (fileIO2.CheckFile())
        {
            try
            {
                short totalCount = fileIO2.GetShort();
                Debuger.LogWarning( "ti_shijian count = " + totalCount );
                for (short i = 0; i < totalCount; ++i)
                {
                    BaseEvent curEvent = new BaseEvent();
                    //掉落id
                    curEvent.iDropId = fileIO2.GetInt();
                    //事件类型
                    curEvent.iType = fileIO2.GetByte();
                    //  掉落物 或 怪物id + 掉落概率
                    curEvent.propIds = new int[7];
                    curEvent.propPros = new float[7];
                    for (int j = 0; j < 7; ++j)
                    {
                        curEvent.propIds[j] = fileIO2.GetInt();
                        curEvent.propPros[j] = fileIO2.GetFloat();
                    }

                    if (!allMilitaryEvents.ContainsKey(curEvent.iDropId))
                        allMilitaryEvents.Add(curEvent.iDropId, curEvent);
                }
            }
            catch (Exception e)
            {
                Debuger.Log(e.ToString());
                finish = "读取ti_shijian时出错";
            }
        }
        fileIO2.Close();
    }

    #endregion

    /// <summary>
    /// Adds num to the first holder whose template id matches; a negative num removes units. Other
    /// templates are ignored.
    /// </summary>
    public void ModifyBuffPropCount(int templete, int num)
    {
        if (templete == HP_BUFF.iTempleteId)        //血药
        {
            HP_BUFF.iCurStack += num;
        }
        else if (templete == LP_BUFF.iTempleteId)   //真气药水
        {
            LP_BUFF.iCurStack += num;
        }
        else if (templete == Pet_Debris.iTempleteId)    //宠物碎片
        {
            Pet_Debris.iCurStack += num;
        }
        else if (templete == Equip_Debris.iTempleteId)  //装备碎片
        {
            Equip_Debris.iCurStack += num;
        }
        else if (templete == Draw_Rolls.iTempleteId)    //抽奖券
        {
            Draw_Rolls.iCurStack += num;
        }
    }

    /// <summary>
    /// Applies one special item. For HP and LP, a null state returns true and does nothing. An
    /// empty holder opens a GUI and returns true. A successful effect returns true; a refused
    /// effect returns false. The fragment and ticket cases always return false, even when they
    /// consume.
    /// </summary>
    public bool UseBuffProp(byte type, MilitaryState state, int num = 1, bool isRole = false)
    {
        //血药或复活药水
        if (type == (int)BuffType.hp || type == (int)BuffType.lp)
        {
            if (state == null)
                return true;
        }

        bool ret = false;
        switch (type)
        {
            case (int)BuffType.hp:
                if (HP_BUFF.iCurStack <= 0)
                {
                    if (Control.packageManager.GetPropsByGuid(HP_BUFF.iPropsId) == null && Control.packageManager.IsFull)
                    {
                        Control.guiManager.OpenGUI(new TipsInfoGUI((int)TipsInfoType.NotInCombat, (int)TipsLocation.top, "背包已满，请及时清理"));
                        return true;
                    }

                    Control.guiManager.OpenGUI(new RelivePetGUI((int)ReliveType.hp, null));
                    return true;
                }
                else
                {
                    // The per-dungeon ReliveNum limit is checked only when isRole is set, but
                    // every successful HP use below lowers it.
                    if (isRole && FightGUI.ReliveNum <= 0)
                    {
                        Control.guiManager.OpenGUI(new TipsInfoGUI((int)TipsInfoType.NotInCombat, (int)TipsLocation.top, "该副本血药使用次数已用完。大侠，保重啊！"));
                        return true;
                    }

                    if (state.DisplayRecoveyHpByProp(HP_BUFF.fHpRec))
                    {
                        // The holder is lowered here and the bag through UseProps. UseProps does
                        // not touch the totals, so each unit is counted once.
                        HP_BUFF.iCurStack -= 1;
                        FightGUI.ReliveNum -= 1;
                        ret = true;
                        Control.audioManager.PlayUISound("ui/shengjichenggong2", false);
                        Control.packageManager.UseProps(HP_BUFF.iTempleteId, 1);
                    }
                }
                break;
            case (int)BuffType.lp:
                if (LP_BUFF.iCurStack <= 0)
                {
                    Control.guiManager.OpenGUI(new RelivePetGUI((int)ReliveType.lp, state as PartnerState));
                    return true;
                }
                // Revival applies only to PartnerState targets; other states leave ret false.
                if ((state is PartnerState) && ((PartnerState)state).DisplayRevival())
                {
                    LP_BUFF.iCurStack -= 1;
                    Control.packageManager.UseProps(LP_BUFF.iTempleteId, 1);
                    ret = true;
                }
                break;
            case (int)BuffType.PetDebris:
                if (Pet_Debris.iCurStack <= 0)
                {
                    Control.guiManager.OpenGUI(new TipsInfoGUI((int)TipsInfoType.NotInCombat, (int)TipsLocation.top, "宠物碎片不够"));
                }
                else
                {
                    // The holder and the bag both drop by num. When the bag holds fewer, UseProps
                    // clears whatever matching stacks there are.
                    Pet_Debris.iCurStack -= num;
                    Control.packageManager.UseProps(Pet_Debris.iTempleteId, num);
                }
                break;
            case (int)BuffType.EquipDebris:
                if (Equip_Debris.iCurStack <= 0)
                {
                    Control.guiManager.OpenGUI(new TipsInfoGUI((int)TipsInfoType.NotInCombat, (int)TipsLocation.top, "装备碎片不够"));
                }
                else
                {
                    Equip_Debris.iCurStack -= num;
                    Control.packageManager.UseProps(Equip_Debris.iTempleteId, num);
                }
                break;
            case PROP_Draw_Rolls:
                if (Draw_Rolls.iCurStack <= 0)
                {
                    Control.guiManager.OpenGUI(new TipsInfoGUI((int)TipsInfoType.NotInCombat, (int)TipsLocation.top, "抽奖券不够"));
                }
                else
                {
                    Draw_Rolls.iCurStack -= num;
                    Control.packageManager.UseProps(Draw_Rolls.iTempleteId, num);
                }
                break;
        }
        return ret;
    }

    #region 其它

    /*
     * param:物品id
     * param:数量
     * param:强化level
     */

    public static Props CreateProps(int templeId, int num = 1, int level = 0, bool init = false)
    {
        if (allBaseProps.ContainsKey(templeId))
        {
            BaseProps tmp = allBaseProps[templeId];
            if (tmp == null) return null;

            Props p = null;

            // 1装备，则分成单个加载
            if (tmp.iBigType == (int)PackagePropsType.EQUIP)   //装备
            {
                p = new Props(tmp, level);
                Control.equipmentManager.ComputeEquipmentRealAttr(ref p);
                Control.packageManager.AddProps(p, ref iMaxPropsId, init);
            }
            else                                                //切割后加载
            {
                while (num > 0)
                {
                    // With iMaxStack 99 and num 250, the chunks are 99, 99 and 52.
                    int subNum = num > tmp.iMaxStack ? tmp.iMaxStack : num;
                    p = new Props(tmp, subNum);
                    if (Control.packageManager.AddProps(p, ref iMaxPropsId, init))
                    {
                        num -= subNum;
                    }
                    else
                    {
                        // Chunks added before the bag filled stay in the bag; only the return
                        // value signals the shortfall.
                        Control.guiManager.OpenGUI(new TipsInfoGUI((int)TipsInfoType.NotInCombat, (int)TipsLocation.center, "背包已满，请及时清理"));
                        return null;
                    }
                }
            }
            return p;
        }
        else
        {
            Control.guiManager.OpenGUI(new TipsInfoGUI((int)TipsInfoType.NotInCombat, (int)TipsLocation.center, "物品模版丢失,无法制造- -"));
        }
        return null;
    }

    //得到物品模版
    public BaseProps GetBaseProps(int temp)
    {
        if (allBaseProps.ContainsKey(temp))
            return allBaseProps[temp];

        return null;
    }

    //获取物品图片名称 -1为本身人物
    public string GetPropsIconName(int temp, int actor = -1)
    {
        if (allBaseProps.ContainsKey(temp))
            return allBaseProps[temp].IconName(actor);

        // Returns the literal string "null", not a null reference, when the template is unknown.
        return "null";
    }

    #endregion

    #region BaseEvent

    //处理掉落（制造一定数量的物品或怪物），这里实现具体怪物，掉落对象
    public void HandleMilitaryEvent(int eventId, Vector3 pos, float proAdd, int partition)
    {
        // Each slot is rolled on its own and fires when Random.value is at most its probability
        // times proAdd. For example, 0.2 with proAdd 1.5 gives a 0.3 chance, and any product of 1
        // or more always fires. Unknown event ids do nothing.
        if (allMilitaryEvents.ContainsKey(eventId))
        {
            BaseEvent tmp = allMilitaryEvents[eventId];
            if (tmp == null) return;

            switch (tmp.iType)
            {
                case (int)MilitaryType.prop:
                    for (int i = 0; i < tmp.propIds.Length; ++i)
                    {
                        if (UnityEngine.Random.value > tmp.propPros[i] * proAdd)
                            continue;

                        int propId = tmp.propIds[i];
                        if (propId <= 0)
                            continue;

                        if (!allBaseProps.ContainsKey(propId))
                            continue;
                        DropData data = new DropData();
                        data.lDropId = propId;
                        // Item drops are created with a duration of 10.
                        data.fDuration = 10f;
                        data.bornPos = pos;
                        
                        if (allBaseProps[propId].iBigType == (int)PackagePropsType.EQUIP)     //装备
                        {
                            // The equipment slot picks the drop model, and quality picks the
                            // effect. Both are clamped into their name arrays' index ranges.
                            int clampIdx = Mathf.Clamp((int)allBaseProps[propId].iPosition, 0, EquipmentManager.equipmentModelNames.Length - 1);
                            data.strModel = EquipmentManager.equipmentModelNames[clampIdx];
                        }
                        else
                        {
                            data.strModel = "default_drop";     //普通药盒模型
                        }

                        // 设置掉落物品特效

                        int clampIdxOfQuality = Mathf.Clamp(allBaseProps[propId].iEquipQuality, 0, EquipmentManager.equipmentEffectNames.Length - 1);
                        data.strEffect = EquipmentManager.equipmentEffectNames[clampIdxOfQuality];
                        Control.actorManager.SetDropBornState(data);
                    }
                    break;
                case (int)MilitaryType.monster:
                    for (int i = 0; i < tmp.propIds.Length; ++i)
                    {
                        if (UnityEngine.Random.value > tmp.propPros[i] * proAdd)
                            continue;

                        int monster = tmp.propIds[i];
                        if (monster <= 0)
                            continue;
                        Control.monsterManager.SummonMonster(monster, pos, partition);
                    }
                    break;
                case (int)MilitaryType.pet:
                    for (int i = 0; i < tmp.propIds.Length; ++i)
                    {
                        if (UnityEngine.Random.value > tmp.propPros[i] * proAdd)
                            continue;

                        // Pet entries go to HandlePetDrop without the id > 0 check the other
                        // branches apply.
                        PetGUI.HandlePetDrop(tmp.propIds[i], pos);
                    }
                    break;
                case (int)MilitaryType.stroy:
                    // Story events use only the first slot; a failed roll returns without starting
                    // the story.
                    if (tmp.propIds.Length > 0)
                    {
                        if (UnityEngine.Random.value > tmp.propPros[0] * proAdd)
                            return;
                        Control.guideManager.DoStroy(tmp.propIds[0]);
                    }
                    break;
                case (int)MilitaryType.gold:        // 掉钱！
                    for (int i = 0; i < tmp.propIds.Length; ++i)
                    {
                        if (UnityEngine.Random.value > tmp.propPros[i] * proAdd)
                            continue;

                        // In gold events the id slot holds the amount of gold to drop.
                        int gold = tmp.propIds[i];
                        if (gold <= 0)
                            continue;

                        Utils.DisplayDropGOLD(pos, gold);
                    }
                    break;
            }
        }
    }

    #endregion

}
