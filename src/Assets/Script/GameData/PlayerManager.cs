/*
 * Holds the game's playable characters in static state and runs their whole lifecycle: it reads
 * the character table and the per-level stat table from data files, restores and saves progress
 * through Unity PlayerPrefs, derives real stats from base stats plus dressed equipment, and spawns
 * characters and battle pets into scenes. LoadRecordData must run first, because it creates
 * currRecord and fills allPlayers, guideRoles and playerLevelData. InitGame then builds
 * attributes, icons and the stamina timer, and enters the main scene. LoadScenePlayers picks
 * CurrPlayers (guide roles in the guide dungeon, otherwise allPlayers) and asks the asset manager
 * for actors. When an actor spawns, SetPlayerStateAndTrans binds it back, and the
 * ChangeControlPlayer methods move control between characters. Instance methods still write the
 * shared static fields that other systems read, and SaveAllPlayerData writes everything back.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PlayerManager
{
    /// <summary>
    /// Created fresh by LoadRecordData; ModifyMoney, CreateRecord, InitGame and others dereference
    /// it without a check, so LoadRecordData must have run before them, while SaveAllPlayerData
    /// treats null as nothing to save.
    /// </summary>
    public static Record currRecord = null;                                                         // 玩家记录

    /// <summary>
    /// Indexes CurrPlayers in the switching methods and allPlayers in FreePlayerStateAndTrans and
    /// HandleCreatPet; InitGame resets it to 0 after a successful load.
    /// </summary>
    public static int iCurrPlayerIndex = 0;                                                         // 当前玩家索引

    /// <summary>
    /// Filled by LoadAllActorData in file order from every row whose status is not -1; that order
    /// is the order used when saving playerattr_state and skill_state.
    /// </summary>
    private static Player[] allPlayers = null;                                                      // 全部玩家数据(正常加载可用)
    /// <summary>
    /// Keyed by actor id; each list holds that actor's rows in file order, one per level, and
    /// ReadPlayerLevelAttr scans it for the row whose level matches.
    /// </summary>
    private static Dictionary<int, List<PlayerLevelData>> playerLevelData = null;                   // 全部角色等级数据
    public static GameObject playerGameObject = null;                                               // 存放宠物与女神palyer  

    /// <summary>
    /// AddPartnerState appends, each control switch calls ChangeMaster on every entry, and
    /// FreePlayerStateAndTrans empties the list.
    /// </summary>
    public static List<PartnerState> partners = new List<PartnerState>();                           // 当前同伴（可同时操作）
    /// <summary>
    /// Rebuilt from scratch by ComputeAllFightActor: ids of owned players first, then the guids of
    /// pets whose iPos is not -1.
    /// </summary>
    public static List<int> allFightActor = new List<int>(); 
    /// <summary>
    /// 引导副本数据（只在引导副本中可用的角色数据）
    /// </summary>
    private static Player[] guideRoles = null;                                                      // 全部引导副本中的玩家数据(只在引导副本中使用)
   

    /// <summary>
    /// Starts at 1 and changes only through the CurrLevel setter.
    /// </summary>
    private static int iCurrMaxLevel = 1;                                                           // 当前玩家最高等级
    private static bool isInFuben = false;                                                          // 是否在副本中

    /// <summary>
    /// Created in InitGame with the seconds left until the next stamina tick and registered with
    /// the event timer manager.
    /// </summary>
    public static AutoRecTiliTimer autoTili;                                                        // 玩家自动恢复体力计时器
    /// <summary>
    /// Gives ENotHad the shorter name RoleStatus.none.
    /// </summary>
    public static class RoleStatus { public const EPlayerStatus none = EPlayerStatus.ENotHad; }

	/// <summary>
	/// Recomputed by ModifyTotalScore as the best equipment score among owned characters plus the
	/// pet total, not as a sum over characters.
	/// </summary>
	public static int TotalScore = 0;																										//玩家总评分
    /// <summary>
    /// 当前选择角色 CurrControlPlayer
    /// 当前玩家角色脚本，接口PlayerState,可以访问玩家继承自军队的所有功能接口,当切换角色变化
    /// 生命，最大生命，生命恢复间隔，生命恢复速度，攻击，防御，攻击间隔，攻击范围，暴击率，技能暴击率，暴击最小伤害，暴击最大伤害，最小伤害，最大伤害
    /// 移动速度，移动方向，身体朝向direction
    /// 可以访问技能索引
    /// 提供访问技能CD接口 skillItems
    /// 访问伤害方法
    /// </summary>
    public static Player CurrControlPlayer = null;                                                  // 当前玩家控制对象 
    /// <summary>
    /// Null between FreePlayerStateAndTrans and the next SetPlayerStateAndTrans for the controlled
    /// actor; CurrControlPlayer itself stays set in that gap.
    /// </summary>
    public static PlayerState CurrControlPlayerState = null;
    public static Transform CurrControlPlayerTrans = null;                                          
    /// <summary>
    /// Points at allPlayers, or at guideRoles in the guide dungeon, as chosen by LoadScenePlayers;
    /// the switching, model and revival helpers all work on this array.
    /// </summary>
    public static Player[] CurrPlayers = null;

    private static QuickItems[] currQuickSkillItems = null; 

    /// <summary>
    /// Assigning through this property, not the field, also resets the fight GUI's cooldown
    /// display, which is why every switch path sets CurrQuickSkillItems rather than
    /// currQuickSkillItems.
    /// </summary>
    public static QuickItems[] CurrQuickSkillItems
    {
        get { return currQuickSkillItems; }
        set 
        {
            currQuickSkillItems = value;
            Control.fightGUI.ResetSkillColdTime(currQuickSkillItems);
        }
    }
    /// <summary>
    /// 当前最高等级
    /// </summary>
    public static int CurrLevel
    {
        get { return iCurrMaxLevel; }

        set
        {
            // The stored value is raised to the highest level in allPlayers, so the result is
            // never below any character's level; for example, setting 5 while characters are at 3
            // and 8 stores 8 and reports 8 to Statistics. If allPlayers is null the raw value is
            // kept and nothing is reported.
            iCurrMaxLevel = value;
            if (allPlayers == null)
            {
                return;
            }

            foreach (Player player in allPlayers)
            {
                if (player.Level > iCurrMaxLevel)
                {
                    iCurrMaxLevel = player.Level;
                }
            }
            Statistics.SetLevel(iCurrMaxLevel);
        }
    }

    /// <summary>
    /// 是不是在副本中
    /// </summary>
    public static bool IsInFuben
    {
        get { return isInFuben; }
        set { isInFuben = value; }
    }

    //计算总评分    ，    在加载玩家的时候调用，以后涉及到技能评分或者增删宠物的时候需要调用
	public void ModifyTotalScore()
	{
		// Only characters with status EHad count, and only the single highest EuqipTotalScore is
		// kept: owned scores 120 and 340 with an unowned 500 give 340, to which the pet total is
		// then added.
		TotalScore = 0;

        if (CurrPlayers != null)
        {
            foreach (Player p in CurrPlayers)
            {
                if (p != null
                    && p.iStatus == EPlayerStatus.EHad
                    && TotalScore < p.EuqipTotalScore)
                {
                    TotalScore = p.EuqipTotalScore;
                }
            }
        }

        TotalScore += PetGUI.GetPetTotalScore();
	}

    /// <summary>
    /// 处理 跳转/战斗 副本时，宠物的数据加载
    /// </summary>
    public void HandleCreatPet()
    {
        // Pets are placed on a circle of radius 3 around the scene's born position. The yaw starts
        // at -90 degrees and steps by 360 / iBattlePetCount using integer division, so three
        // battle pets sit at yaws -90, -210 and -330, and seven pets step by 51 degrees.
        float angle = 90.0f;
        int iBattlePetCount = PetGUI.GetBattlePetCount();

        //生成陪伴宠物
        foreach (PetData pet in PetGUI.allPet)
        {
            //不是出战宠物
            if (pet.iPos < 0)
            {
                continue;
            }
           
            //获取初始化位置
            Vector3 bronPos;
            // A Y rotation of -angle turns Vector3.forward into (sin(-angle), 0, cos(-angle));
            // with angle 90 that is (-1, 0, 0), so the first pet appears 3 units along negative x
            // from bornPos.
            Quaternion quaternion = Quaternion.Euler(0f, -angle, 0f);
            bronPos = SceneManager.sceneData.bornPos + quaternion * Vector3.forward * 3 * 1;

            // 下一个
            angle += 360 / iBattlePetCount;
            //设置宠物模型，大小，颜色
            PetRequest request = new PetRequest();
            request.iActorId = pet.iGuid;
            request.bigType = EActorType.EPartner;

            request.strName = pet.strName;
            request.strIcon = pet.strIcon;
            request.strModelName = pet.strModel;
            request.iLevel = pet.iLevel;
            request.iMaxHp = pet.iMaxHP;
            request.iCurrHp = pet.iMaxHP;
            request.iAttack = pet.iAttack;
            request.fDefense = pet.fDefense;

            // Ties the pet to the actor id of allPlayers at iCurrPlayerIndex, so this must run
            // after that index points at the character the pets follow.
            request.lBrushCast = allPlayers[iCurrPlayerIndex].iActorId;
            request.bornPos = bronPos;

            request.strTimidAI = pet.strTimidAI;
            request.strBraveAI = pet.strBraveAI;
            request.blindVisual = pet.iBlindVisual;
            request.bCurrAiType = pet.bCurrAiType;
            request.fSpeed = 5.0f;
            request.chaseRadius = 15.0f;
            request.fAlert = 15.0f;
            request.skills = pet.hadSkills;
            request.iMaxHp = pet.iMaxHP;
            request.iAttack = pet.iAttack;
            request.fMinCritHurtRange = pet.fMinCritHurtRange;
            request.fMaxCritHurtRange = pet.fMaxCritHurtRange;
            request.fCritRatio = pet.fCritRatio;
            request.fMinHurtRange = pet.fMinHurtRange;
            request.fMaxHurtRange = pet.fMaxHurtRange;
            request.fRecoveryHP = pet.fRecoveryHp;
            request.fRecoveryTime = pet.fRecoveryHpTime;
            request.fAttInterval = pet.fAttackInter;

            request.visualScale = pet.fVisualScale;                                                             //视觉范围
            request.scale = new Vector3(pet.fScale, pet.fScale, pet.fScale);
            request.skinColor = pet.skilColor;

            // Skill and blind visuals are queued before the born asset is requested, so the pet's
            // effects are already loading when the actor spawns.
            if (request.skills != null)
            {
                foreach (int id in request.skills)
                {
                    Control.skillManager.LoadSkillVisual(
                        id,
                        EAssetType.ENormal);
                }
            }

            Control.skillManager.LoadVisual(request.blindVisual, EAssetType.ENormal);

            // Only queues the request with the asset manager; the pet object itself is created
            // later by that manager.
            Control.assetManager.SetActorBornAsset(request);
        }
    }

    /// <summary>
    /// 处理玩家升级
    /// </summary>
    void PlayerLevelUp(ref Player player, bool isLevel = false)
    {
        // With isLevel false the base stats for the player's current Level are re-read from the
        // level table before the real stats are rebuilt; with true, the existing base values are
        // reused. Either way CalculateRealAttribute runs with isLevelUp true, so current HP is
        // only clamped, not refilled.
        if (!isLevel)
        {
            ReadPlayerLevelAttr(ref player);
        }

        CalculateRealAttribute(ref player, true);
    }

    /// <summary>
    /// 修改等级
    /// </summary>
    /// <param name="iLevel"></param>
    public void ModifyLevel(int actor,int iLevel)
    {
        // Zero and negative amounts do nothing; the amount is added to Level, not assigned.
        if (iLevel <= 0)
        {
            return;
        }

        // Every entry with a matching actor id is raised and reported to the task and success
        // trackers, one task tick per match.
        for (int i = 0; i < allPlayers.Length; i++)
        {
            if (allPlayers[i].iActorId != actor)
            {
                continue;
            }
            allPlayers[i].Level += iLevel;
            PlayerLevelUp(ref allPlayers[i],true);

            SuccessGUI.SetCurrentTaskNum(ETaskType.EUpdatLevel, 1);
            SuccessGUI.SetCurrentSuccessNum(ESuccessType.ERoleLevel, allPlayers[i].Level);
        }
    }

    /// <summary>
    /// 修改经验，经验足够时可一次连升多级
    /// </summary>
    /// <param name="exp">修改值</param>
    public void ModifyExp(int exp, bool tips = false)
    {
        // Zero and negative amounts are ignored, so experience can never be lowered through this
        // method.
        if (exp <= 0)
        {
            return;
        }
        string detailed = "获得经验" + exp;
        if (CurrControlPlayerState != null)
        {
            CurrControlPlayerState.AddPromptMsg(new NormalPromptMsg("<Attr CG>" + detailed + "</Attr>"));
        }

        // Experience and the prompt are applied before the threshold check, so a character whose
        // iUpdateExperience is 0 or less keeps the gain but never levels and gets no tips window.
        CurrControlPlayer.iCurExperience += exp;

        int preLevel = CurrControlPlayer.Level;

        // 分级处理
        if (CurrControlPlayer.iUpdateExperience <= 0)
        {
            return;
        }

        // Each pass spends one threshold and re-reads the next level's threshold through
        // PlayerLevelUp. Example: 80 of 100 plus 250 gives 330; 330 - 100 leaves 230 at the next
        // level, and if that threshold is 200, 230 - 200 leaves 30 at the level after; if the next
        // is 300, the loop stops with 30 in hand.
        while (CurrControlPlayer.iUpdateExperience > 0 && CurrControlPlayer.iCurExperience >= CurrControlPlayer.iUpdateExperience)
        {
            CurrControlPlayer.iCurExperience -= CurrControlPlayer.iUpdateExperience;
            CurrControlPlayer.Level += 1;

            PlayerLevelUp(ref CurrControlPlayer);

            SuccessGUI.SetCurrentTaskNum(ETaskType.EUpdatLevel, 1);
            SuccessGUI.SetCurrentSuccessNum(ESuccessType.ERoleLevel, CurrControlPlayer.Level);

            // Battle-pet eligibility is rechecked after each level gained while no new pet is
            // pending.
            if (PetGUI.isGetNewPet == false)
            {
                PetGUI.IsCanBattlePet();
            }
        }


        //显示玩家升级界面
        if (preLevel < CurrControlPlayer.Level)
        {
            // The effect plays once, however many levels were gained in the loop.
            Utils.DisplayLevelUpEffect(CurrControlPlayerTrans);
        }

        if (tips)
        {
            Control.guiManager.OpenGUI(new TipsInfoGUI(EClassType.EType, EUpChange.EExpChange, detailed));
        }
    }

    /// <summary>
    /// 处理角色主动技能
    /// </summary>
    /// <param name="actor"></param>
    /// <param name="skillindex"></param>
    public void HandleGetSkill(int actor, int skillindex)
    {
            // Unlocks one skill slot by raising a negative iState to 0; states already at 0 or
            // above are left as they are. Guide roles and regular players are both scanned and
            // each loop breaks at its first matching actor, so the same actor in both arrays gets
            // the unlock twice.
            foreach (Player guide in guideRoles)
            {
                if (guide == null || guide.skillItems == null || guide.iActorId != actor)
                {
                    continue;
                }

                if (skillindex >= 0 && skillindex < guide.skillItems.Length)
                {
                    if (guide.skillItems[skillindex] != null && guide.skillItems[skillindex].iState < 0)
                    {
                        guide.skillItems[skillindex].iState = 0;
                    }
                }
                break;
            }

            foreach (Player player in allPlayers)
            {
                if (player == null || player.skillItems == null || player.iActorId != actor)
                {
                    continue;
                }

                if (skillindex >= 0 && skillindex < player.skillItems.Length)
                {
                    if (player.skillItems[skillindex] != null && player.skillItems[skillindex].iState < 0)
                    {
                        player.skillItems[skillindex].iState = 0;
                    }
                }
                break;
            }
        }

    /// <summary>
    /// 修改金币
    /// </summary>
    /// <param name="gold">修改值</param>
    public void ModifyMoney(int gold, bool show = true, bool isTips = true,string name="",int number = 1)
    {
        string detailed = string.Empty;

        // Positive amounts play the coin sound and report a reward; negative amounts add their
        // absolute value to iUsedGold and report spending. For example -300 adds 300 to iUsedGold
        // and lowers iGold by 300; zero changes nothing and shows nothing.
        if (gold > 0)
        {
            detailed = "获得金币 + " + gold;
            Control.audioManager.PlayUISound("ui/huodejinbi5", false);
            Statistics.OnReward(gold, name);
        }
        else if (gold < 0)
        {
            detailed = "消耗金币  " + Mathf.Abs(gold);
            PlayerManager.currRecord.iUsedGold += Mathf.Abs(gold);
            Statistics.UseCoins(name, number, "金币", Mathf.Abs(gold));
        }

        // The prompt goes into the controlled character's message queue when one is in the scene;
        // only without it, and only when isTips is true, does a tips window open.
        if (gold != 0 && show)
        {
            if (CurrControlPlayerState != null)
            {
                CurrControlPlayerState.AddPromptMsg(new NormalPromptMsg("<Attr Cy>" + detailed + "</Attr>"));
            }
            else if (isTips)
            {
                Control.guiManager.OpenGUI(new TipsInfoGUI(EClassType.EType, EUpChange.EExpChange, detailed));
            }
        }

        // Gold is not clamped here, so a negative amount larger than the balance leaves iGold
        // below zero.
        currRecord.iGold += gold;

        // Amounts above 200000 in either direction save all player data at once instead of waiting
        // for the next save.
        if (Mathf.Abs(gold) > 200000)
        {
            SaveAllPlayerData();
        }

        SuccessGUI.SetCurrentSuccessNum(ESuccessType.EHaveGold, currRecord.iGold);
    }
    /// <summary>
    /// 重置所有玩家状态
    /// </summary>
    public void ResetAllPlayersData(bool isFuben = false)
    {
        if (allPlayers != null)
        {
            for (int i = 0; i < allPlayers.Length; i++)
            {
                // Rebuilds every character from its level-table base stats with isLevelUp false,
                // which also refills current HP to the new maximum.
                ReadPlayerLevelAttr(ref allPlayers[i], false);
                CalculateRealAttribute(ref allPlayers[i], false);

                if (isFuben)
                {
                    // Dungeon decay ratios then scale the rebuilt stats multiplicatively: a max HP
                    // of 1000 with ratio 0.8 becomes 800, and an attack of 155 with ratio 0.5
                    // becomes 77 because the int cast truncates. Characters without a decay entry
                    // keep their undecayed stats.
                    MilitaryDecay decay = Utils.GetActorDecay(allPlayers[i].iActorId, EActorType.EPlayer);

                    if (decay == null)
                    {
                        continue;
                    }

                    allPlayers[i].iMaxHP = (int)(allPlayers[i].iMaxHP * decay.fMaxHPRatio);
                    allPlayers[i].fRecoveryHP = allPlayers[i].fRecoveryHP * decay.fRecoveryHPRatio;
					allPlayers[i].fRecoveryTime = allPlayers[i].fRecoveryTime * decay.fRecoveryTimeRatio;
					allPlayers[i].iAttack = (int)(allPlayers[i].iAttack * decay.fAttackRatio);
					allPlayers[i].fDefense = allPlayers[i].fDefense * decay.fDefenseRatio;
					allPlayers[i].fCritRatio = allPlayers[i].fCritRatio * decay.fCritRatio;
					allPlayers[i].fSkCritRatio = allPlayers[i].fSkCritRatio * decay.fSkCritRatio;
                }
            }
        }
    }
    /// <summary>
    /// 计算全部加入战斗的单位
    /// </summary>
    public void ComputeAllFightActor()
    {
        // Cleared first so repeated calls never duplicate ids.
        allFightActor.Clear();      // 加入的战斗的单位列表
        // 计算玩家
        foreach (Player p in allPlayers)
        {
            if (p.iStatus == EPlayerStatus.EHad)
            {
                allFightActor.Add(p.iActorId);
            }
        }
        // 计算宠物
        if (PetGUI.allPet != null)
        {
            foreach (PetData p in PetGUI.allPet)
            {
                if (p.iPos != -1)
                {
                    allFightActor.Add(p.iGuid);
                }
            }
        }
    }

    /// <summary>
    /// 重置单个玩家状态
    /// </summary>
    public void ResetPlayersData(int actor, bool isFuben = false)
    {
        if (allPlayers != null)
        {
            for (int i = 0; i < allPlayers.Length; i++)
            {
                // Rebuilds one character the same way ResetAllPlayersData does, with HP refilled
                // and dungeon decay applied when isFuben is set.
                if (allPlayers[i].iActorId == actor)
                {
                    ReadPlayerLevelAttr(ref allPlayers[i], false);
                    CalculateRealAttribute(ref allPlayers[i], false);

                    if (isFuben)
                    {
                        MilitaryDecay decay = Utils.GetActorDecay(allPlayers[i].iActorId, EActorType.EPlayer);

                        // Here continue skips the break below, so when no decay entry exists the
                        // scan goes on over the remaining entries instead of stopping at the
                        // matched one.
                        if (decay == null)
                        {
                            continue;
                        }

                        allPlayers[i].iMaxHP = (int)(allPlayers[i].iMaxHP * decay.fMaxHPRatio);
                        allPlayers[i].fRecoveryHP = allPlayers[i].fRecoveryHP * decay.fRecoveryHPRatio;
						allPlayers[i].fRecoveryTime = allPlayers[i].fRecoveryTime * decay.fRecoveryTimeRatio;
						allPlayers[i].iAttack = (int)(allPlayers[i].iAttack * decay.fAttackRatio);
						allPlayers[i].fDefense = allPlayers[i].fDefense * decay.fDefenseRatio;
						allPlayers[i].fCritRatio = allPlayers[i].fCritRatio * decay.fCritRatio;
						allPlayers[i].fSkCritRatio = allPlayers[i].fSkCritRatio * decay.fSkCritRatio;
                        }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 创建新纪录
    /// </summary>
    public void CreateRecord()
    {
        // Resets every PlayerPrefs key that a fresh save depends on before anything is written for
        // the new record; props_state and crossing_state are emptied here because SaveInitData
        // appends to whatever they hold.
        PlayerPrefs.SetInt("finish_guide_fuben", 0);

        PlayerPrefs.SetString("Task", string.Empty);		//主线任务初始化
        PlayerPrefs.SetString("TaskProgress", string.Empty);

		PlayerPrefs.SetString("Success", string.Empty);
        PlayerPrefs.SetString("SuccessProgress", string.Empty);

        PlayerPrefs.SetString("PagGiftBag", string.Empty);
        PlayerPrefs.SetString("Store", string.Empty);

        PlayerPrefs.SetInt("DayLogin", 1);
        PlayerPrefs.SetInt("RememberDay", 1);
        PlayerPrefs.SetInt("RememberIsFirst", -1);
        PlayerPrefs.SetInt("LoginIsGet", -1);

        PlayerPrefs.SetInt("RemTiliTime", 0);
        PlayerPrefs.SetInt("buy_customs", 0);

		// Stamina cap 50 and a recovery interval of 1800 seconds are the starting values; InitGame
		// later reads them back into Record.MAX_TILI and Record.REC_TILI_TIME.
		PlayerPrefs.SetInt("max_tili", 50);                 // 体力上限、恢复值、恢复间隔、最大副本数，在登录的时候会设置
		PlayerPrefs.SetInt("recover_time", 1800);

        PlayerPrefs.SetInt("noBuy_customs", 0);             // 清除购买背包数据
        PlayerPrefs.SetInt("buy_customs", 0);

        PlayerPrefs.SetString("pay_oneday", string.Empty);  // 今日累计充值
        PlayerPrefs.SetString("pay_count", string.Empty);   // 今日累计领取

        PlayerPrefs.SetInt("luckyStore_count", 1);          // 幸运商品次数
        PlayerPrefs.SetString("luckyStore_content", string.Empty); // 每日商品

        PlayerPrefs.SetInt("first_onecross", 0);     // 是不是第一次点击修仙
        PlayerPrefs.SetInt("end_cross", 0);          // 结束是成功还是失败
        PlayerPrefs.SetInt("limit_figh", 0);         // 限制战斗解禁
        PlayerPrefs.SetString("kill_boss", string.Empty);            // 修仙场景杀死boss数据
        PlayerPrefs.SetString("props_state", string.Empty);          // 道具数据
        PlayerPrefs.SetString("crossing_state", string.Empty);       // 修仙数据

        // The same current time is written to the record and to exit_time, so the next stamina and
        // login-day calculations start from this moment.
        currRecord.strLastExitTime = System.DateTime.Now.ToString();
       
		PlayerPrefs.SetString("exit_time", System.DateTime.Now.ToString());

        // Every loaded character, owned or not, contributes its starting props, equipment and
        // scene entries to the emptied keys above.
        foreach (Player p in allPlayers)
        {
            SaveInitData(p);
        }

        // Guide roles are prepared last, after the shared keys are written, since the new record
        // starts in the guide dungeon rather than the main scene.
        InitGuidePlayerData();

        Control.iGameStatus = Control.STATUS_GAMELOOP;
        Control.guiManager.CloseAllGUI();

        // 设置初始化状态
        isInFuben = false;

        Control.netManager.SendLog(NetManager.LogType.LOGIN, 0, 1, 1, string.Empty);

        // A new record opens the story screen instead of entering the main scene;
        // FinishCreateRecord later loads the real player data.
        Control.guiManager.OpenGUI(new GameStroyGUI());
    }

    /// <summary>
    /// Prepares guide roles for the guide dungeon: loads each portrait at 60 by 60, reads level
    /// stats, dresses the starting equipment parsed from strInitEquip entries shaped type or
    /// type,level separated by '|', and finally computes real stats with HP refilled.
    /// </summary>
    private void InitGuidePlayerData()
    {
        if (guideRoles == null)
        {
            return;
        }

        for (int i = 0; i < guideRoles.Length; i++)
        {
            guideRoles[i].texPhoto = Resource.GetIcon(guideRoles[i].strPhoto, 60, 60);
            ReadPlayerLevelAttr(ref guideRoles[i]);
            string[] initEquip = guideRoles[i].strInitEquip.Split('|');

            if (initEquip != null && initEquip.Length > 0)
            {
                foreach (string s_Equip in initEquip)
                {
                    string[] initEquip_detailed = s_Equip.Split(',');
                    if (initEquip_detailed == null || initEquip_detailed.Length < 1)
                    {
                        continue;
                    }

                    int iItemType = int.Parse(initEquip_detailed[0]);
                    int itemLevel = 0;

                    if (initEquip_detailed.Length > 1)
                    {
                        itemLevel = int.Parse(initEquip_detailed[1]);
                    }

                    // Each entry becomes a new Props at the given level (0 when omitted), gets its
                    // real attributes computed, and is dressed on the guide role without the
                    // change being treated as a player action.
                    Props newProp = new Props(Control.propsManager.GetBaseProps(iItemType) , itemLevel);
                    Control.equipmentManager.ComputeEquipmentRealAttr(ref newProp);

                    Control.equipmentManager.ChangeEquipment(newProp, guideRoles[i].iActorId, false);
                }
            }

            CalculateRealAttribute(ref guideRoles[i], false);
        }
    }

    /// <summary>
    /// 释放资源
    /// </summary>
    public void FreeGuidePlayerData()
    {
        if (guideRoles != null)
        {
            for (int i = 0; i < guideRoles.Length; i++)
            {
                // Releases the portraits loaded by InitGuidePlayerData, keyed by the same strPhoto
                // names.
                Resource.FreeIcon(guideRoles[i].strPhoto);
            }
        }
    }

    /// <summary>
    /// 因为创建记录不重新开始游戏，需要将玩家数据设置成游戏数据,动画战斗胜利之后设置为true.
    /// </summary>
    public void FinishCreateRecord()
    {
        currRecord.hadFinishGuideFuben = true;

        Control.isHadRecord = true;

        // Sets both the record flag and Control.isHadRecord, which LoadRecordData otherwise
        // derives from finish_guide_fuben, then runs the same initialisation as a normal login.
        InitPlayersData();
    }

    private void SaveInitData(Player player)
    {
        if (player == null)
        {
            return;
        }
        // Appends this player's starting data to what is already stored, so calling it for several
        // players builds one combined props_state and one combined crossing_state.
        string initProp = PlayerPrefs.GetString("props_state");

        string[] propInitData = player.strInitProp.Split('|');

        if (propInitData != null && propInitData.Length > 0)
        {
            for (int i = 0; i < propInitData.Length; i++)
            {
                string[] propInitDataItem = propInitData[i].Split(',');
                if (propInitDataItem == null || propInitDataItem.Length < 2)
                {
                    continue;
                }
                int iBaseID = int.Parse(propInitDataItem[0]);

                // Prop entries need at least id and count. A negative id is an attribute such as
                // gold written straight into the record; any other id is stored as
                // id,count,count,1, so "1002,3" becomes "1002,3,3,1".
                if (iBaseID < 0)
                {
                    currRecord.InitAttr(iBaseID, int.Parse(propInitDataItem[1]));
                }
                else
                {
                    if (initProp != string.Empty)
                    {
                        initProp += "|";
                    }

                    // A '|' separator is added only when the string already holds data, so the
                    // first entry has no leading separator.
                    initProp += string.Format("{0},{1},{2},{3}", propInitDataItem[0], propInitDataItem[1], propInitDataItem[1], 1);
                }
            }
        }

        string[] equipInitData = player.strInitEquip.Split('|');

        if (equipInitData != null && equipInitData.Length > 0)
        {
            for (int i = 0; i < equipInitData.Length; i++)
            {
                string[] equipInitDataItem = equipInitData[i].Split(',');
                if (equipInitDataItem == null || equipInitDataItem.Length < 1)
                {
                    continue;
                }

                if (initProp != string.Empty)
                {
                    initProp += "|";
                }
                // Equipment entries store the owning actor id in the last field; "2001,4" for
                // actor 7 becomes "2001,4,4,7", and a bare "2001" becomes "2001,0,0,7".
                if (equipInitDataItem.Length > 1)
                {
                    initProp += string.Format("{0},{1},{2},{3}", equipInitDataItem[0], equipInitDataItem[1], equipInitDataItem[1], player.iActorId);
                }
                else
                {
                    initProp += string.Format("{0},{1},{2},{3}", equipInitDataItem[0], 0, 0, player.iActorId);
                }
            }
        }

        PlayerPrefs.SetString("props_state", initProp);

        // Scene entries need two fields and are parsed to ints before being rewritten, so a
        // non-numeric field throws out of this method.
        string initScene = PlayerPrefs.GetString("crossing_state");

        string[] sceneData = player.strInitScene.Split('|');

        if (sceneData != null && sceneData.Length > 0)
        {
            for (int i = 0; i < sceneData.Length; i++)
            {
                string[] sceneDataItem = sceneData[i].Split(',');
                if (sceneDataItem == null || sceneDataItem.Length < 2)
                {
                    continue;
                }

                if (initScene != string.Empty)
                {
                    initScene += "|";
                }

                initScene += string.Format("{0},{1}", int.Parse(sceneDataItem[0]), int.Parse(sceneDataItem[1]));
            }
        }
        PlayerPrefs.SetString("crossing_state", initScene);
    }

    /// <summary>
    /// 初始化角色上带的技能状态
    /// </summary>
    private void InitActorSkill()
    {
        // Restores skill levels and states from skill_state, whose entries are
        // baseId,level,state,actor separated by '|', the format SavePlayerSkillData writes.
        string initSkill = PlayerPrefs.GetString("skill_state");

        if (initSkill == null)
        {
            return;
        }

        string[] skillDatas = initSkill.Split('|');

        if (skillDatas == null || skillDatas.Length < 1)
        {
            return;
        }

        foreach (string detailed in skillDatas)
        {
            if (detailed == null)
            {
                continue;
            }

            string[] skillData = detailed.Split(',');

            // Entries with fewer than four fields are skipped, and any parse or lookup failure
            // inside the try skips just that entry.
            if (skillData == null || skillData.Length < 4)
            {
                continue;
            }

            try
            {
                // 基础技能ID
                int iBaseID = int.Parse(skillData[0]);

                // 技能等级数据
                int iLevel = int.Parse(skillData[1]);

                // 技能状态
                int iState = int.Parse(skillData[2]);

                // 可以装备此技能的角色
                int actor = int.Parse(skillData[3]);

                // 匹配角色
                foreach (Player player in allPlayers)
                {
                    if (player.iActorId == actor)
                    {
                        for (int i = 0; i < player.skillItems.Length; i++)
                        {
                            // 如果找到和初始化数据对应的技能ID,就设置初始化数据
                            if (player.skillItems[i].iBaseSkillID == iBaseID)
                            {
                                player.skillItems[i].iBaseSkillID = iBaseID;
                                player.skillItems[i].iTargetSkill = iBaseID;
                                player.skillItems[i].iCurrLevel = iLevel;
                                player.skillItems[i].iState = iState;

                                // The target skill is reset to the base id before GetTargetSkill
                                // recomputes it by reference from the restored level and state.
                                Control.skillManager.GetTargetSkill(ref player.skillItems[i]);
                            }
                        }
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }

    private void ReadPlayerLevelAttr(ref Player pl, bool fuben = false)
    {
        // Actors without level data, or with no row for the current Level, keep whatever base
        // stats they already had.
        if (playerLevelData == null || !playerLevelData.ContainsKey(pl.iActorId))
        {
            return;
        }

        List<PlayerLevelData> value = playerLevelData[pl.iActorId];
        foreach (PlayerLevelData data in value)
        {
            // Copies every base stat plus the experience needed for the next level from the
            // matching row; the real stats stay unchanged until CalculateRealAttribute runs.
            if (data.iLevel == pl.Level && pl.iActorId == data.iActorId)
            {
                pl.fBaseMoveSpeed = data.fBaseMoveSpeed;
                pl.iBaseMaxHP = data.iBaseMaxHP;
                pl.fBaseRecoveryTime = data.fBaseRecoveryTime;
                pl.fBaseRecoveryHP = data.fBaseRecoveryHP;
                pl.iBaseAttack = data.iBaseAttack;
                pl.fBaseDefense = data.fBaseDefense;
                pl.fBaseCritRatio = data.fBaseCritRatio;
                pl.fBaseSkCritRatio = data.fBaseSkCritRatio;
                pl.fBaseMinHurtRange = data.fBaseMinHurtRange;
                pl.fBaseMaxHurtRange = data.fBaseMaxHurtRange;
                pl.fBaseMinCritHurtRange = data.fBaseMinCritHurtRange;
                pl.fBaseMaxCritHurtRange = data.fBaseMaxCritHurtRange;
                pl.fBaseSkMinHurtRange = data.fBaseSkMinHurtRange;
                pl.fBaseSkMaxHurtRange = data.fBaseSkMaxHurtRange;
                pl.fBaseSkMinCritHurtRange = data.fBaseSkMinCritHurtRange;
                pl.fBaseSkMaxCritHurtRange = data.fBaseSkMaxCritHurtRange;
                pl.iUpdateExperience = data.iUpdateExperience;

                break;
            }
        }
    }


    /// <summary>
    /// 复活
    /// </summary>
    /// <param name="actor">要复活的角色</param>
    public bool HandleRevival(int actor)
    {
        if (allPlayers != null)
        {
            for (int i = 0; i < allPlayers.Length; i++)
            {
                if (allPlayers[i].iActorId == actor)
                {
                    // Returns true only when the matching character has a live script and is dead;
                    // an alive character, a missing script or an unknown id all give false.
                    if (allPlayers[i].script != null && allPlayers[i].script.IsDead)
                    {
                        allPlayers[i].script.DisplayRevival();
                        // 如果当前角色已死亡，自动切换到复活的角色
                        if (i != iCurrPlayerIndex && CurrControlPlayerState != null && CurrControlPlayerState.IsDead)
                        {
                            // Control moves to the revived character only when the currently
                            // controlled one is also dead; otherwise the player keeps control of
                            // whoever they had.
                            ChangeControlPlayerByIndex(i);
                        }
                        Control.fightGUI.EnabeAttack = true;
                        return true;
                    }
                    break;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 退出副本
    /// </summary>
    public void LogoutFuben()
    {
        Control.guiManager.CloseAllGUI();

        isInFuben = false;

        // Flags the base scene as loaded and reopens the fight GUI after every window is closed.
        Control.sceneManager.FinishLoadBaseScene = true;

        Control.fightGUI.Open();
    }

    public void InitGame(bool isAdd = true)
    {
        // Nothing below runs when InitPlayersData reports failure, so the game stays on the
        // current screen.
        if (InitPlayersData())
        {
            iCurrPlayerIndex = 0;

            // 如果是登录游戏就加载剩余体力
            if (isAdd)
            {
                // On login, stamina, its cap, its recovery interval and the last exit time are
                // restored before offline recovery is worked out.
                currRecord.CurrTili = PlayerPrefs.GetInt("tili_value");
                Record.MAX_TILI = PlayerPrefs.GetInt("max_tili");
                DateTime exittime = DateTime.Parse(PlayerPrefs.GetString("exit_time"));
                Record.REC_TILI_TIME = PlayerPrefs.GetInt("recover_time");
                TimeSpan ts = System.DateTime.Now - exittime;

                // 计算并相加当前体力
                int iPlusTili = ts.Days * 24 + ts.Hours;
                // Every full hour away adds 10 stamina (5 times 2). Away 1 day 3 hours 20 minutes
                // 15 seconds gives 27 hours, so 270 is added, and the leftover 1215 seconds carry
                // into the tick timer below.
                currRecord.ModifyTili(iPlusTili * 5 * 2, false);
                // 计算还应该点多久才能加载剩余体力
                int iNeedTime = ts.Seconds + ts.Minutes * 60;

                // Seconds already counted toward the next tick are added to the leftover. With an
                // interval of 1800 and RemTiliTime 600, the remaining part is 1200, so 1215
                // becomes 2415, which exceeds 1800; one tick of 5 is granted and 615 seconds carry
                // over.
                int iRemTime = Record.REC_TILI_TIME - PlayerPrefs.GetInt("RemTiliTime");
                iNeedTime = iNeedTime + iRemTime;
                if (iNeedTime > Record.REC_TILI_TIME)
                {
                    currRecord.ModifyTili(5, false);
                    iNeedTime = iNeedTime - Record.REC_TILI_TIME;
                }
                // 如果达到最大值将计时设置为0
                if (currRecord.CurrTili == Record.MAX_TILI)
                {
                    // At the stamina cap no partial progress is kept.
                    iNeedTime = 0;
                }
                // 体力恢复计时
                autoTili = new AutoRecTiliTimer(Record.REC_TILI_TIME - iNeedTime, false);
                 
                // The timer starts with the seconds still needed, 1800 - 615 = 1185 in the example
                // above, and that progress is written back to RemTiliTime straight away.
                Control.eventTimerManager.Add(autoTili);
                PlayerPrefs.SetInt("RemTiliTime", iNeedTime);
                 
            }

            // 判断是否加载限制战斗解禁
            int iLimitFigh = PlayerPrefs.GetInt("limit_figh");
            // Only a stored value of exactly 1 turns the limited-fight unlock on.
            LimitFightGUI.isShowLimiFight = iLimitFigh == 1 ? true : false; 

            
            Control.iGameStatus = Control.STATUS_GAMELOOP;

            Control.guiManager.CloseAllGUI();

            // The main scene is requested after the game state is set to the game loop and every
            // window is closed.
            Control.sceneManager.LoginScene(MainIntoGUI.MAIN_SCENE);
            // 加载支付界面的图片

            if (PayGiftBagGUI.allData.Count > 1)
            {
                // Payment pictures are loaded only when more than one pay gift bag entry exists.
                PayGiftBagGUI.GetPayPicture(ref FightGUI.pay1, ref FightGUI.pay2);
            }

            PetGUI.IsCanBattlePet();
            // 加载完成保存数据
            SaveAllPlayerData();
            // Data is saved right after loading so the new exit time and stamina progress are on
            // disk before the enter-game log is sent.
            Control.netManager.SendLog(NetManager.LogType.ENTER_GAME, 0, 1, 1, string.Empty);
        }

    }

    /// <summary>
    /// 计算体力
    /// </summary>
    /// <param name="time"></param>
    public void HandleTimeTili(DateTime time)
    {
        // Works like the offline recovery in InitGame but adjusts the fight GUI's running
        // countdown instead of creating a timer: 10 stamina per full hour, then the leftover
        // minutes and seconds count against timeTili.
        TimeSpan ts = System.DateTime.Now - time;

        // 计算并相加当前体力
        int iPlusTili = ts.Days * 24 + ts.Hours;
        currRecord.ModifyTili(iPlusTili * 5 * 2, false);
        // 计算还应该点多久才能加载剩余体力
        int iNeedTime = ts.Seconds + ts.Minutes * 60;
        // A leftover longer than one interval grants one tick of 5 and keeps only the excess.
        if (iNeedTime > Record.REC_TILI_TIME)
        {
            currRecord.ModifyTili(5, false);
            iNeedTime = iNeedTime - Record.REC_TILI_TIME;
        }
        // 如果达到最大值将计时设置为0
        if (currRecord.CurrTili == Record.MAX_TILI)
        {
            iNeedTime = 0;
        }
        // When the leftover is smaller than the countdown, it is subtracted. Otherwise one more
        // tick is granted and the countdown wraps: with an interval of 1800, timeTili 600 and 920
        // seconds elapsed, the result is 1800 + (600 - 920) = 1480.
        if ((int)FightGUI.timeTili - iNeedTime >= 0)
        {
            FightGUI.timeTili -= iNeedTime;
        }
        else
        {
            currRecord.ModifyTili(5, false);
            FightGUI.timeTili = Record.REC_TILI_TIME + (FightGUI.timeTili - iNeedTime);
        }
    }

    /// <summary>
    /// 返回登陆界面
    /// </summary>
    public void BackToLogin()
    {
        // SaveAllPlayerData as written always returns true, so the scene is freed and the login
        // state entered after each save.
        if (SaveAllPlayerData())
        {
            Control.sceneManager.FreeScene();
            // Loads the scene named Null so that nothing from the game scene stays loaded while
            // the login screen is shown.
            Application.LoadLevel("Null");
            Control.guiManager.CloseAllGUI();
            Control.iGameStatus = Control.STATUS_LOGIN;
        }
    }

    /// <summary>
    /// 释放当前玩家数据
    /// </summary>
    public void FreeCurrPlayersData()
    {
        // Releases personal package data, skill icons, player portraits and dungeon info; the
        // player arrays themselves stay loaded for the next login.
        PackageManager.FreePersonalData();
        FreeAllQuickSkillTex();
        InitPlayersPhoto(false);
        MainIntoGUI.ClearFubenInfo();
    }

    // 初始化玩家数据
    private bool InitPlayersData()
    {
        // Personal package and equipment data are freed first so the load below starts from empty
        // state.
        PackageManager.FreePersonalData();
        EquipmentManager.FreePersonalData();

        // The buff, roll and debris stacks are zeroed before InitHadProps rebuilds the owned
        // props.
        PropsManager.HP_BUFF.iCurStack = 0;
        PropsManager.LP_BUFF.iCurStack = 0;
        PropsManager.Draw_Rolls.iCurStack = 0;
        PropsManager.Equip_Debris.iCurStack = 0;
        PropsManager.Draw_Rolls.iCurStack = 0;

        // The package size comes from the record, so LoadRecordData must have filled currRecord
        // before this runs.
        PackageManager.iHadPackageCount = currRecord.iHadPackageCount;

        PropsManager.InitHadProps();

        SuccessGUI.AddDicData();
        // 设置角色等级和属性信息
        InitPlayersAttr();
        // 初始化头像
        InitPlayersPhoto(true);
        // 初始化引导状态
        GuideManager.InitGuideState();
        // 初始化副本信息
        MainIntoGUI.InitAllFubenInfo();
        // 初始化礼包购买状态
        PayGiftBagGUI.InitPayGiftBuyState();

        string restoreDataError = string.Empty;

        // 初始化宠物数据
        PetGUI.LoadAllPetDataFromDat();

        // 初始化商店状态
        StoreGUI.InitStoreState();

        MainIntoGUI.InitPaySceneData();

        // A non-empty error message shows an info window and makes the method return false, which
        // stops InitGame.
        if (restoreDataError != string.Empty)
        {
            ShowInfoGUI gui = new ShowInfoGUI(false, restoreDataError, string.Empty);

            Control.guiManager.OpenGUI(gui);
            return false;
        }

        return true;
    }

    // 保存可配置属性
    public void SavePlayerAttrData()
    {
        // Writes the record's scalar values to the same keys LoadRecordData and InitGame read
        // back.
        PlayerPrefs.SetInt("finish_guide_fuben", currRecord.hadFinishGuideFuben ? 1 : 0);
        PlayerPrefs.SetInt("package_num", currRecord.iHadPackageCount);
        PlayerPrefs.SetInt("curr_money_value", currRecord.iGold);
        PlayerPrefs.SetInt("used_money_value", currRecord.iUsedGold);
        PlayerPrefs.SetInt("tili_value", currRecord.CurrTili);
        PlayerPrefs.SetInt("max_tili", Record.MAX_TILI);

        // The previous exit time is read before being overwritten, so the login-day check sees the
        // gap since the last save; with isLogon false it may clear daily keys but does not store
        // the day counters.
        DateTime preTime = System.Convert.ToDateTime(PlayerPrefs.GetString("exit_time"));

        CalcuateLoginDay(preTime, System.DateTime.Now, false);

		PlayerPrefs.SetString("exit_time", System.DateTime.Now.ToString());
        // Stores how far the fight GUI countdown had got, which InitGame subtracts from the
        // interval on the next login.
        PlayerPrefs.SetInt("RemTiliTime", (int)FightGUI.timeTili);  

        string saveString = string.Empty;
        foreach (Player p in allPlayers)
        {
            if (p == null || p.iStatus != EPlayerStatus.EHad)
            {
                continue;
            }

            if (saveString != string.Empty)
            {
                saveString += "|";
            }

            // Only owned characters are saved, as actor,level,experience separated by '|';
            // "3,12,450|5,7,90" restores two characters on the next load.
            saveString += string.Format("{0},{1},{2}", p.iActorId, p.Level, p.iCurExperience);

        }
        PlayerPrefs.SetString("playerattr_state", saveString);


        // Skill data is saved only while a record exists.
        if (currRecord != null)
        {
            SavePlayerSkillData();
        }
    }

    /// <summary>
    /// 保存玩家技能数据
    /// </summary>
    private void SavePlayerSkillData()
    {
        if (currRecord == null || allPlayers == null)
        {
            return;
        }

        string initSkill = string.Empty;

        foreach (Player playerAttr in allPlayers)
        {
            // A player whose skill array is null ends the method before anything is written, so
            // skill_state then keeps its previous value.
            if (playerAttr.skillItems == null)
            {
                return;
            }

            foreach (QuickItems item in playerAttr.skillItems)
            {
                if (item == null)
                {
                    continue;
                }
                if (initSkill != string.Empty)
                {
                    initSkill += "|";
                }

                // Every non-null slot of every player is written as baseId,level,state,actor,
                // matching the four fields InitActorSkill parses.
                initSkill += string.Format("{0},{1},{2},{3}", item.iBaseSkillID, item.iCurrLevel, item.iState, playerAttr.iActorId);
            }

        }

        PlayerPrefs.SetString("skill_state", initSkill);

        return;
    }

    /// <summary>
    /// 释放技能图片
    /// </summary>
    private void FreeAllQuickSkillTex()
    {
        if (allPlayers != null)
        {
            foreach (Player playerAttr in allPlayers)
            {
                if (playerAttr == null)
                {
                    continue;
                }
                for (int i = 0; i < playerAttr.skillItems.Length; i++)
                {
                    if (playerAttr.skillItems[i] == null)
                    {
                        continue;
                    }
                    // Icons are freed by name only for slots that still hold a texture, and the
                    // reference is cleared so a second call frees nothing more.
                    if (playerAttr.skillItems[i].texPicture != null)
                    {
                        Resource.FreeIcon(playerAttr.skillItems[i].strIcon);
                        playerAttr.skillItems[i].texPicture = null;
                    }
                }
            }
        }
    }

    // 加载或释放玩家小图标
    private void InitPlayersPhoto(bool isload)
    {
        if (currRecord == null || allPlayers == null)
        {
            return;
        }

        if (isload)
        {
            foreach (Player p in allPlayers)
            {
                // Portraits load at 60 by 60 and are released by the same strPhoto name when
                // isload is false.
                p.texPhoto = Resource.GetIcon(p.strPhoto, 60, 60);
            }
        }
        else
        {
            foreach (Player p in allPlayers)
            {
                Resource.FreeIcon(p.strPhoto);
                p.texPhoto = null;
            }
        }
    }

    // 设置角色等级和属性信息
    private void InitPlayersAttr()
    {
        if (allPlayers != null)
        {
            for (int i = 0; i < allPlayers.Length; i++)
            {
                // Each character gets level-table base stats and then real stats with HP refilled.
                ReadPlayerLevelAttr(ref allPlayers[i]);
                CalculateRealAttribute(ref allPlayers[i]);
            }
        }
    }

    /// <summary>
    /// 计算玩家的属性
    /// </summary>
    /// <param name="player">玩家</param>
    /// <param name="isLevelUp">是不是升级</param>
    private void CalculateRealAttribute(ref Player player, bool isLevelUp = false)
    {
        // Every real stat is reset to its base value before equipment is added, so repeated calls
        // never stack bonuses.
        player.iMaxHP = player.iBaseMaxHP;
        player.fMoveSpeed = player.fBaseMoveSpeed;
        player.fRecoveryHP = player.fBaseRecoveryHP;
        player.fRecoveryTime = player.fBaseRecoveryTime;
        player.iAttack = player.iBaseAttack;
        player.fDefense = player.fBaseDefense;
        player.fAttackInterval = player.fBaseAttackInterval;
        player.fAttackRange = player.fBaseAttackRange;
        player.fCritRatio = player.fBaseCritRatio;
        player.fSkCritRatio = player.fBaseSkCritRatio;
        player.fMinCritHurtRange = player.fBaseMinCritHurtRange;
        player.fMaxCritHurtRange = player.fBaseMaxCritHurtRange;
        player.fMinHurtRange = player.fBaseMinHurtRange;
        player.fMaxHurtRange = player.fBaseMaxHurtRange;
        player.fSkMinCritHurtRange = player.fBaseSkMinCritHurtRange;
        player.fSkMaxCritHurtRange = player.fBaseSkMaxCritHurtRange;
        player.fSkMinHurtRange = player.fBaseSkMinHurtRange;
        player.fSkMaxHurtRange = player.fBaseSkMaxHurtRange;
        player.fMoveSpeed = player.fBaseMoveSpeed;
        player.iMechanic = 0;

		player.iAttack = player.iBaseAttack;

        // Each equipment slot index is looked up by actor and slot and its bonus added through the
        // private ProcessEuqimentAddition, which skips empty slots.
        for (int i = 0; i < player.dressEquipment.Length; i++)
        {
            // 计算套装影响
            ProcessEuqimentAddition(EquipmentManager.GetPlayerDressEquip(player.iActorId, i), ref player);
        }

        // Outside level-up the character is healed to full; during level-up current HP is kept and
        // only clamped, so 450 HP against a new maximum of 400 becomes 400.
        if (!isLevelUp)
        {
            player.iCurrHP = player.iMaxHP;
        }

        // 必须要移动到这，保证不能超过最大值
        player.iCurrHP = Mathf.Clamp(player.iCurrHP, 0, player.iMaxHP);
        // The equipment score and display data are refreshed after the clamp so they reflect the
        // final stats.
        player.EuqipTotalScore = EquipmentManager.CulateTotalScore(player);
        player.ModifyShowData();        
    }

    // 加载角色数据
    private void LoadAllActorData(ref string finish)
    {
        // 加载 ti_chuangjian_juese.dat
        FileIO createActor = new FileIO("d", "ti_chuangjian_juese.dat", true);
        // Reads the binary character table only when the file exists; on any read error the
        // message lands in finish and the previous arrays are left untouched, because they are
        // assigned only after the whole table is read.
        if (createActor.CheckFile())
        {
            try
            {              
				List<Player> allActor = new List<Player>();
				List<Player> guidePlayers = new List<Player>();

				// 文件长度
                int length = createActor.GetShort();

                // The table starts with a short holding the row count; each row is then read field
                // by field in a fixed order, so that order must match the file layout exactly.
                for (int i = 0; i < length; ++i)
                {


					Player data = new Player();

					data.iActorId = createActor.GetInt();

                    data.iStatus = (EPlayerStatus)createActor.GetShort();

                    // isInBattle is taken from the status as read, before the -1 rows below are
                    // turned into owned guide roles.
                    data.isInBattle = (data.iStatus == EPlayerStatus.EHad);

					data.strName = createActor.GetString();
					data.strPhoto = Resource.GetResName(createActor.GetInt());
					data.iModelId = createActor.GetInt();
					data.strModel = Resource.GetResName(data.iModelId);
					data.Level = createActor.GetByte();
					// This int is read only to advance past its field.
					createActor.GetInt();
					data.fScale = createActor.GetFloat();

					// Five skill strings fill skill slots 0 to 4 in order.
					data.InitSkill(0, createActor.GetString());
					data.InitSkill(1, createActor.GetString());
					data.InitSkill(2, createActor.GetString());
					data.InitSkill(3, createActor.GetString());
					data.InitSkill(4, createActor.GetString());

					data.strInitProp = createActor.GetString();
					data.strInitEquip = createActor.GetString();

					data.strInitScene = createActor.GetString();

					data.bGetNeedType = createActor.GetByte();
					data.iGetNeedValue = createActor.GetInt();

                    data.strDes = createActor.GetString();

                    // A status of -1 marks a guide-dungeon role: it becomes owned and goes to
                    // guidePlayers instead of allActor.
                    if (data.iStatus == (EPlayerStatus)(-1))
                    {
                        data.iStatus = EPlayerStatus.EHad;
						guidePlayers.Add(data);
						continue;
                    }

					allActor.Add(data);
				}
				allPlayers = allActor.ToArray();
                guideRoles = guidePlayers.ToArray();
            }
            catch (Exception ex)
            {
                finish = "加载所有角色失败";
                Debuger.Log(finish + "\n" + ex.ToString());
            }
        }

        // The file is closed whether the file existed, loaded or failed.
        createActor.Close();
    }

    // 加载角色等级数据
    private void LoadActorLevelData(ref string finish)
    {
        // 加载 ti_juese_dengji.dat
        FileIO readLevelActor = new FileIO("d", "ti_juese_dengji.dat", true);
        if (readLevelActor.CheckFile())
        {
            try
            {
                // The dictionary is replaced before reading, so a failed read leaves only the rows
                // read so far.
                playerLevelData = new Dictionary<int, List<PlayerLevelData>>();

				int length = readLevelActor.GetShort();
                for (int i = 0; i < length; ++i)
                {
                    PlayerLevelData data = new PlayerLevelData();

                    data.iActorId = readLevelActor.GetInt();
					data.iLevel = readLevelActor.GetInt();

                    data.fBaseMoveSpeed = readLevelActor.GetFloat();
					data.iBaseMaxHP = readLevelActor.GetInt();
					// Recovery time is stored as an int in the file and widened into the float
					// field.
					data.fBaseRecoveryTime = readLevelActor.GetInt();
					data.fBaseRecoveryHP = readLevelActor.GetFloat();
					data.iBaseAttack = readLevelActor.GetInt();
					data.fBaseDefense = readLevelActor.GetFloat();

					data.fBaseCritRatio = readLevelActor.GetFloat();
					data.fBaseSkCritRatio = readLevelActor.GetFloat();
					data.fBaseMinHurtRange = readLevelActor.GetFloat();
					data.fBaseMaxHurtRange = readLevelActor.GetFloat();
					data.fBaseSkMinHurtRange = readLevelActor.GetFloat();
					data.fBaseSkMaxHurtRange = readLevelActor.GetFloat();

					data.fBaseMinCritHurtRange = readLevelActor.GetFloat();
					data.fBaseMaxCritHurtRange = readLevelActor.GetFloat();
					data.fBaseSkMinCritHurtRange = readLevelActor.GetFloat();
					data.fBaseSkMaxCritHurtRange = readLevelActor.GetFloat();
					data.iUpdateExperience = readLevelActor.GetInt();

                    // The first row for an actor creates its list, and later rows for the same
                    // actor are appended in file order.
                    if (!playerLevelData.ContainsKey(data.iActorId))
                    {
                        playerLevelData.Add(data.iActorId, new List<PlayerLevelData>());
                    }

                    playerLevelData[data.iActorId].Add(data);

                }
            }
            catch (Exception ex)
            {
                finish = "加载角色等级信息出错";
                Debuger.LogError(finish + "\n" + ex.ToString());
            }
        }

        readLevelActor.Close();
    }

    /// <summary>
    /// Compares the last exit time with now to update the consecutive-login counter and daily keys.
    /// Under one day apart but on a later calendar day, including a month rollover where the day
    /// number drops, counts as a new day: leaving at 23:30 on the 5th and returning at 08:00 on the
    /// 6th is 8.5 hours but still advances the counter.
    /// </summary>
    public void CalcuateLoginDay(DateTime preTime, DateTime nowTime, bool isLogon = false )
    {
        TimeSpan lastTime = nowTime - preTime;

        int dayLogin = PlayerPrefs.GetInt("DayLogin");//一共登陆的天数
       
        int loginGet = PlayerPrefs.GetInt("LoginIsGet");
        int remDay = PlayerPrefs.GetInt("RememberDay");//第几次登陆的天数
        bool diffMouth = false;//跨月的情况
        // Within one day, a larger day number means the same month moved to a new day; a smaller
        // day number with a different month means the month rolled over.
        if(preTime.Day < nowTime.Day && lastTime.TotalDays < 1)
        {
            diffMouth = true;
        }
        else if(preTime.Day > nowTime.Day && preTime.Month != nowTime.Month && lastTime.TotalDays < 1)
        {
           diffMouth = true;
        }
       
        // One to two days apart, or a new calendar day, adds one to DayLogin, resets the claim
        // flag to -1 and clears the main task and the day's pay total.
        if( lastTime.TotalDays >= 1 && lastTime.TotalDays < 2 ||diffMouth)
        {
           
            dayLogin += 1; loginGet = -1;
            PlayerPrefs.SetString("Task", string.Empty);		//主线任务初始化
            PlayerPrefs.SetString("TaskProgress", string.Empty);
            PlayerPrefs.SetString("pay_oneday", string.Empty);   // 今日累计充值
        }
        else if (lastTime.TotalDays >= 2)
        {
            // Two or more days apart restarts the streak at 1 and clears the day's pay total, but
            // keeps the task keys.
            dayLogin = 1; loginGet = -1;
            PlayerPrefs.SetString("pay_oneday", string.Empty);   // 今日累计充值
        }
        // Only a real login stores the counters and, when the reward is unclaimed, queues the
        // daily-login window for the scene manager to open.
        if (isLogon) { PlayerPrefs.SetInt("DayLogin", dayLogin); PlayerPrefs.SetInt("LoginIsGet", loginGet); if (loginGet == -1) SceneManager.toOpenGUI = new DayLoginGUI(); }
    }
    public void LoadRecordData(ref string finish)
    {
        // A new Record is created on every call, so values from a previous login are discarded
        // even when the early returns below leave it empty.
        currRecord = new Record();

        LoadAllActorData(ref finish);
        LoadActorLevelData(ref finish);
        // Without a finished guide dungeon, only the static tables are loaded and the record keeps
        // its defaults.
        bool isHadRecor = PlayerPrefs.GetInt("finish_guide_fuben") == 1;

        Control.isHadRecord = isHadRecor;
        if (!Control.isHadRecord)
        {
            return;
        }

        string start_play = PlayerPrefs.GetString("playerattr_state");

        if (start_play == null || start_play == string.Empty)
        {
            return;
        }

        string[] player_dates = start_play.Split('|');
        // The empty check reads the entry at iCurrPlayerIndex, so that index must be within the
        // saved entry count.
        if (player_dates == null || player_dates[PlayerManager.iCurrPlayerIndex].Length <= 0)
        {
            return;
        }

        #region 第一次登录

        currRecord.iHadPackageCount = PlayerPrefs.GetInt("package_num");
        currRecord.hadFinishGuideFuben = PlayerPrefs.GetInt("finish_guide_fuben") == 1;
        currRecord.strLastExitTime = PlayerPrefs.GetString("exit_time");

        currRecord.CurrTili = PlayerPrefs.GetInt("tili_value");
        currRecord.iUsedGold = PlayerPrefs.GetInt("used_money_value");
        currRecord.iGold = PlayerPrefs.GetInt("curr_money_value");

        #region 解决时间跨度问题

        System.DateTime preTime = System.Convert.ToDateTime(currRecord.strLastExitTime);

        // Running the login-day check with isLogon true is what stores the new streak and may
        // queue the daily-login window.
        CalcuateLoginDay(preTime, System.DateTime.Now, true);
        
        #endregion

        #endregion

        #region 先加载玩家

        for (int i = 0; i < player_dates.Length; i++)
        {
            if (player_dates[i] == null)
            {
                continue;
            }

			string[] player_date = player_dates[i].Split(',');
            if (player_date == null || player_date.Length < 3)
            {
                continue;
            }

            try
            {
				// 玩家ID
				int iActorID = int.Parse(player_date[0]);

				// 玩家等级
				int iLevel = int.Parse(player_date[1]);

				// 玩家经验
				int iCurExperice = int.Parse(player_date[2]);

                // Each saved entry marks the matching character as owned and restores its level,
                // experience and level-table stats; parse failures skip only that entry.
                for (int j = 0; j < allPlayers.Length; j++)
                {
					if (allPlayers[j].iActorId == iActorID)
                    {
                        allPlayers[j].iStatus = EPlayerStatus.EHad;
						allPlayers[j].Level = iLevel;

                        allPlayers[j].iCurExperience = iCurExperice;

                        ReadPlayerLevelAttr(ref allPlayers[j]);

                        // Each match overwrites CurrControlPlayer, so the last restored character
                        // in saved order ends up as the controlled one.
                        CurrControlPlayer = allPlayers[j];

                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        // Skill state is restored after every player is matched, because it looks players up by
        // actor id.
        InitActorSkill();
    }

    /// <summary>
    /// 保存
    /// </summary>
    public bool SaveAllPlayerData()
    {
        // With no record loaded nothing is written, yet the result is still true.
        if (currRecord == null)
            return true;

        SavePlayerAttrData();
        PetGUI.SaveHadPet();
        // 保存传送点
        MainIntoGUI.SaveCrossingState();

        // 保存引导状态
        GuideManager.SaveGuideState();
        // 保存背包数据
        PropsManager.SaveHadProp();
        // PlayerPrefs.Save flushes every key set above to disk in one step.
        PlayerPrefs.Save();
        return true;
    }

    /// <summary>
    /// 在穿上装备，脱下装备的时候调用（需要根据装备条件和装备效果来加成，每次加成都需要此方法）
    /// </summary>
    /// <param name="dressEquip"></param>
    /// <param name="isAdd"></param>
    public void ProcessEuqimentAddition(Props dressEquip, bool isAdd = true)
    {
        if (dressEquip == null)
        {
            return;
        }

        // 内部查询对应角色
        if (guideRoles != null)
        {
            // The guide role with the equipment's actor id is updated first and the method returns
            // there; allPlayers is searched only when no guide role matches.
            for (int i = 0; i < guideRoles.Length; i++)
            {
                if (guideRoles[i].iActorId == dressEquip.iActor)
                {
                    ProcessEuqimentAddition(dressEquip, ref guideRoles[i], isAdd);
                    return;
                }
            }
        }

        if (allPlayers != null)
        {
            for (int i = 0; i < allPlayers.Length; i++)
            {
                if (allPlayers[i].iActorId == dressEquip.iActor)
                {
                    ProcessEuqimentAddition(dressEquip, ref allPlayers[i], isAdd);
                    break;
                }
            }
        }
        return;
    }

    public bool GetPlayerCount()
    {
        int i = 0;
        // True as soon as a second owned character is found in CurrPlayers; trial characters with
        // status ETry do not count.
        foreach (Player p in CurrPlayers)
        {
            if (p.iStatus == EPlayerStatus.EHad)
            {
                i++;
                if (i > 1)
                {
                    return true;
                }
            }
        }
        return false;
    }

    // 处理装备对指定角色属性的影响
    private void ProcessEuqimentAddition(Props dressEqui, ref Player real, bool isAdd = true)
    {
        if (dressEqui == null)
        {
            return;
        }

        // Adding and removing touch the same eleven stats with the same amounts, so putting an
        // item on and taking it off returns those stats to their earlier values.
        if (isAdd)
        {
			real.iMaxHP += dressEqui.iHp;
            real.fRecoveryHP += dressEqui.fHpRec;
            real.iAttack += dressEqui.iAttack;
            real.fDefense += dressEqui.fDefense;
            real.fAttackInterval += dressEqui.fAttackInterval;
            real.fMoveSpeed += dressEqui.fMoveSpeed;

            real.fMinCritHurtRange += dressEqui.fMinCritHurtRange;
            real.fMaxCritHurtRange += dressEqui.fMaxCritHurtRange;
            real.fCritRatio += dressEqui.fCritRatio;
            real.fMinHurtRange += dressEqui.fMinHurtRange;
            real.fMaxHurtRange += dressEqui.fMaxHurtRange;

        }
        else
        {
			real.iMaxHP -= dressEqui.iHp;
            real.fRecoveryHP -= dressEqui.fHpRec;
            real.iAttack -= dressEqui.iAttack;

            real.fDefense -= dressEqui.fDefense;
            real.fAttackInterval -= dressEqui.fAttackInterval;
            real.fMoveSpeed -= dressEqui.fMoveSpeed;

            real.fMinCritHurtRange -= dressEqui.fMinCritHurtRange;
            real.fMaxCritHurtRange -= dressEqui.fMaxCritHurtRange;
            real.fCritRatio -= dressEqui.fCritRatio;
            real.fMinHurtRange -= dressEqui.fMinHurtRange;
            real.fMaxHurtRange -= dressEqui.fMaxHurtRange;

        }

        // Display data and the equipment score are refreshed after every change so the shown
        // numbers follow the new stats.
        real.ModifyShowData();

        //计算玩家的积分
        real.EuqipTotalScore = EquipmentManager.CulateTotalScore(real);
    }

    /// <summary>
    /// 脱下装备
    /// </summary>
    /// <param name="actor">角色ID</param>
    /// <param name="pos">角色装备类型位置</param>
    public EquipmentVisual RemoveDressEquip(int actor, EEquipmentPos pos)
    {
        // Slots at or beyond EEND are rejected before any array is indexed.
        if (pos >= EEquipmentPos.EEND)
        {
            return null;
        }

        // 内部查询对应角色

        if (guideRoles != null)
        {
            for (int i = 0; i < guideRoles.Length; i++)
            {
                if (actor == guideRoles[i].iActorId)
                {
					// The item's bonuses are subtracted before the slot is set to -1 and its
					// visual cleared.
					ProcessEuqimentAddition(EquipmentManager.GetPlayerDressEquip(guideRoles[i].iActorId, (int)pos), ref guideRoles[i], false);

                    guideRoles[i].dressEquipment[(int)pos] = -1;

                    if (guideRoles[i].equipmentVisual[(int)pos] == null)
                    {
                        return null;
                    }

                    // A clone is returned so the caller keeps the old visual after the slot's
                    // reference is cleared, for example to take it off the model.
                    EquipmentVisual newVisual = EquipmentVisual.Clone(guideRoles[i].equipmentVisual[(int)pos]);

                    guideRoles[i].equipmentVisual[(int)pos] = null;
                    return newVisual;
                }
            }
        }

        if (allPlayers == null)
        {
            return null;
        }
        for (int i = 0; i < allPlayers.Length; i++)
        {
            if (allPlayers[i].iActorId == actor)
            {
				ProcessEuqimentAddition(EquipmentManager.GetPlayerDressEquip(allPlayers[i].iActorId, (int)pos), ref allPlayers[i], false);

                allPlayers[i].dressEquipment[(int)pos] = -1;

                if (allPlayers[i].equipmentVisual[(int)pos] == null)
                {
                    return null;
                }

                EquipmentVisual newVisual = EquipmentVisual.Clone(allPlayers[i].equipmentVisual[(int)pos]);

                allPlayers[i].equipmentVisual[(int)pos] = null;
                return newVisual;
            }
        }

        return null;
    }


    /// <summary>
    /// 穿上装备
    /// </summary>
    /// <param name="actor">角色ID</param>
    /// <param name="pos">角色装备类型位置</param>
    /// <param name="prop"></param>
    public EquipmentVisual SetPlayerDressEquip(int actor, EEquipmentPos pos, Props prop)
    {
        if (pos >= EEquipmentPos.EEND)
        {
            return null;
        }

        // 内部查询对应角色
        if (guideRoles != null)
        {
            for (int i = 0; i < guideRoles.Length; i++)
            {
                if (actor == guideRoles[i].iActorId)
                {
					// The item found in this slot is added to the stats, then the slot's index and
					// visual are rebuilt from prop and the new visual returned.
					ProcessEuqimentAddition(EquipmentManager.GetPlayerDressEquip(guideRoles[i].iActorId, (int)pos), ref guideRoles[i], true);
                    SetPlayerDressEquip(ref guideRoles[i], pos, prop);

                    return guideRoles[i].equipmentVisual[(int)pos];
                }
            }
        }

        if (allPlayers == null)
        {
            return null;
        }

        for (int i = 0; i < allPlayers.Length; i++)
        {
            if (allPlayers[i].iActorId == actor)
            {
                ProcessEuqimentAddition(EquipmentManager.GetPlayerDressEquip(allPlayers[i].iActorId, (int)pos), ref allPlayers[i], true);
                SetPlayerDressEquip(ref allPlayers[i], pos, prop);

                return allPlayers[i].equipmentVisual[(int)pos];
            }
        }
        return null;
    }

    private EquipmentVisual SetPlayerDressEquip(ref Player player, EEquipmentPos pos, Props prop)
    {


        // The slot keeps the prop's iPosition; the new visual takes its model name for this
        // character's model id, plus the prop's level, effect and effect strength.
        player.dressEquipment[(int)pos] = (int)prop.iPosition;
        player.equipmentVisual[(int)pos] = new EquipmentVisual();
        player.equipmentVisual[(int)pos].pos = pos;
        player.equipmentVisual[(int)pos].strModel = prop.ModelName(player.iModelId);
        player.equipmentVisual[(int)pos].iLevel = prop.iLevel;
        player.equipmentVisual[(int)pos].effect = Control.skillManager.GetEffect(prop.iEffect);
        player.equipmentVisual[(int)pos].fEffectPro = prop.fEffectPro;

        return player.equipmentVisual[(int)pos];
    }

    /// <summary>
    /// 强化装备之后，需要更新装备视觉表现的数据
    /// </summary>
    /// <param name="equip"></param>
    public void ModifyStrengthnEquipmentVisual(Props equip)
    {
        if (guideRoles != null)
        {
            for (int i = 0; i < guideRoles.Length; i++)
            {
                if (equip.iActor == guideRoles[i].iActorId)
                {
                    foreach (EquipmentVisual visual in guideRoles[i].equipmentVisual)
                    {
                        // Only the visual whose pos matches the equipment's iPosition is
                        // refreshed, and only its effect and effect strength change.
                        if (visual != null && visual.pos == equip.iPosition)
                        {
                            visual.effect = Control.skillManager.GetEffect(equip.iEffect);
                            visual.fEffectPro = equip.fEffectPro;
                            break;
                        }
                    }
                    return;
                }
            }
        }

        if (allPlayers == null)
        {
            return;
        }
        for (int i = 0; i < allPlayers.Length; i++)
        {
            if (equip.iActor == allPlayers[i].iActorId)
            {
                foreach (EquipmentVisual visual in allPlayers[i].equipmentVisual)
                {
                    if (visual != null && visual.pos == equip.iPosition)
                    {
                        visual.effect = Control.skillManager.GetEffect(equip.iEffect);
                        visual.fEffectPro = equip.fEffectPro;
                        break;
                    }
                }
                return;
            }
        }
    }

    /// <summary>
    /// 根据所有装备，设置角色特效表现
    /// </summary>
    /// <param name="actor"></param>
    public void SetPlayerEquipmentVisual(int actor, GameObject localPlayer)
    {
        if (guideRoles != null)
        {
            for (int i = 0; i < guideRoles.Length; i++)
            {
                if (actor == guideRoles[i].iActorId)
                {
                    foreach (EquipmentVisual visual in guideRoles[i].equipmentVisual)
                    {
                        // Every visual in the role's equipment array is applied to the given
                        // object with no old visual to replace.
                        Utils.ModifyEquipmentVisual(localPlayer, null, visual);
                    }
                    return;
                }
            }
        }

        if (allPlayers == null || localPlayer == null)
        {
            return;
        }

        foreach (Player player in allPlayers)
        {
            if (player.iActorId == actor && player.equipmentVisual != null)
            {
                foreach (EquipmentVisual visual in player.equipmentVisual)
                {
                    Utils.ModifyEquipmentVisual(localPlayer, null, visual);
                }
            }
        }
    }
	#region 仙侣操作
    public void AddPartnerState(PartnerState state)
    {
        // A new partner takes on the controlled character's battle state when one is in the scene.
        if (CurrControlPlayerState != null)
            state.IsInBattle = CurrControlPlayerState.IsInBattle;

        partners.Add(state);
    }
#endregion
   
    /// <summary>
    /// 加载指定场景下的玩家
    /// </summary>
    public void LoadScenePlayers(int scene)
    {
        // ModifyTotalScore runs while CurrPlayers still points at allPlayers, so the total always
        // reflects the regular roster even when the guide dungeon then swaps in guideRoles.
        CurrPlayers = allPlayers;
        ModifyTotalScore(); // 改变玩家总评分
        if (scene == MainIntoGUI.GUIDE_FUBEN)
        {
            CurrPlayers = guideRoles;
          
        }



        if (CurrPlayers != null)
        {

            for (int i = 0; i < CurrPlayers.Length; ++i)
            {
                if (CurrPlayers[i] == null)
                {
                    continue;
                }

                PlayerRequest request = new PlayerRequest();

                request.strName = CurrPlayers[i].strName;
                request.bigType = EActorType.EPlayer;
                request.strModelName = CurrPlayers[i].strModel;
                // The controlled character gets the scene's main born position and direction;
                // every other character gets the secondary ones.
                request.bornPos = SceneManager.sceneData.GetBornPos(i == iCurrPlayerIndex);
                request.bornDir = SceneManager.sceneData.GetBornDir(i == iCurrPlayerIndex);
                request.iActorId = CurrPlayers[i].iActorId;

                Control.assetManager.SetLocalPlayerAsset(request);

                for (int j = 0; j < CurrPlayers[i].skillItems.Length; j++)
                {
                    // 加载技能
                    Control.skillManager.LoadSkillVisual(CurrPlayers[i].skillItems[j].iBaseSkillID, EAssetType.ENormal);
                }
            }


            // Pets are spawned in every scene except the main scene.
            if (scene != MainIntoGUI.MAIN_SCENE)
            {
                HandleCreatPet();
            }
        }

        // This skill visual is loaded in every scene whatever the roster holds.
        Control.skillManager.LoadSkillVisual(180801, EAssetType.ENormal);
    }

    /// <summary>
    /// 设置玩家模型
    /// </summary>
    /// <param name="actor"></param>
    /// <param name="ob"></param>
    public void SetPlayerModel(int actor,GameObject ob)
    {
        if (CurrPlayers != null)
        {
            for (int i = 0; i < CurrPlayers.Length; i++)
            {
                if (CurrPlayers[i].iActorId == actor)
                {
                    // Stores the preview model created for this actor so LoadPlayersModel skips it
                    // and FreePlayersModel can destroy it.
                    CurrPlayers[i].model = ob;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 加载玩家模型
    /// </summary>
    public void LoadPlayersModel()
    {
        if (CurrPlayers != null)
        {
            for (int i = 0; i < CurrPlayers.Length; ++i)
            {
                // Only characters without a preview model get a view-model request, so repeated
                // calls do not create duplicates.
                if (CurrPlayers[i].model == null)
                {
                    ViewModelRequest request = new ViewModelRequest();

                    request.iActorId = CurrPlayers[i].iActorId;
                    request.bigType = EActorType.EViewModel;
                    request.iGUI = 55;
                    request.strModelName = CurrPlayers[i].strModel;
                    request.strName = CurrPlayers[i].strName;

                    Control.assetManager.SetActorBornAsset(request);
                }
            }
        }
    }

    /// <summary>
    /// 释放玩家模型
    /// </summary>
    public void FreePlayersModel()
    {
        if (CurrPlayers != null)
        {
            for (int i = 0; i < CurrPlayers.Length; ++i)
            {
                if (CurrPlayers[i].model != null)
                {
                    // Destroys each preview object and clears the reference so it can be requested
                    // again.
                    GameObject.Destroy(CurrPlayers[i].model);
                    CurrPlayers[i].model = null;
                }
            }
        }
    }
    /// <summary>
    /// 回复hp，mp
    /// </summary>
    public void RecoveryHpMp()
    {
        if (CurrPlayers != null)
        {
            // Only the controlled character's HP is refilled; the effect plays on its transform
            // whatever the roster.
            CurrPlayers[iCurrPlayerIndex].iCurrHP = CurrPlayers[iCurrPlayerIndex].iMaxHP;
        }

        Utils.DisplayAddHpEffect(CurrControlPlayerTrans);

    }

    // 解锁新角色
    public bool BuyNewActor(int actor)
    {
        for (int i = 0; i < allPlayers.Length; i++)
        {
            // Returns true only when an unowned character is found and made owned; an unknown id
            // or a character already owned gives false. Its score is computed and added into the
            // total at once.
            if (allPlayers[i].iActorId == actor && allPlayers[i].iStatus != EPlayerStatus.EHad)
            {
                allPlayers[i].iStatus = EPlayerStatus.EHad;
                allPlayers[i].EuqipTotalScore = EquipmentManager.CulateTotalScore(allPlayers[i]);
                ModifyTotalScore();
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 尝试使用角色
    /// </summary>
    /// <param name="actor"></param>
    public void TryUseActor(int actor)
    {
        for (int i = 0; i < CurrPlayers.Length; i++)
        {
            if (CurrPlayers[i].iActorId == actor)
            {
                // An unowned character becomes a trial character before control switches to it;
                // owned characters switch without a status change.
                if (CurrPlayers[i].iStatus == EPlayerStatus.ENotHad)
                {
                    CurrPlayers[i].iStatus = EPlayerStatus.ETry;
                }
                ChangeControlPlayerByIndex(i);
            }
        }
    }

    /// <summary>
    /// 取消尝试用角色
    /// </summary>
    /// <param name="change"></param>
    public void CancelTryUseActor(bool change = false)
    {
        if (CurrPlayers == null)
        {
            return;
        }

        int index = -1;

        // Every character that is not EHad, trial ones included, goes back to ENotHad. index ends
        // at the last owned character.
        for (int i = 0; i < CurrPlayers.Length; i++)
        {
            if (CurrPlayers[i].iStatus == EPlayerStatus.EHad)
            {
                index = i;
            }
            else
            {
                CurrPlayers[i].iStatus = EPlayerStatus.ENotHad;
            }
        }

        if (change)
        {
            // With no owned character index stays -1, which ChangeControlPlayerByIndex treats as a
            // request for the next usable character.
            ChangeControlPlayerByIndex(index);
        }
    }

    /// <summary>
    /// 切换到指定操作对象[actorId:角色ID]
    /// </summary>
    /// <param name="actorId">角色的ID</param>
    public bool ChangeControlPlayerById(int actorId)
    {
        if (CurrPlayers != null)
        {
            for (int i = 0; i < CurrPlayers.Length; i++)
            {
                if (CurrPlayers[i].iActorId == actorId)
                {
                    return ChangeControlPlayerByIndex(i);
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 根据索引直接设置当前玩家
    /// </summary>
    /// <param name="index">要设置的当前玩家索引</param>
    public void SetCurrPlayer(int index)
    {
        // Moves the control pointers without the handover ChangeControlPlayerByIndex performs: no
        // position copy, camera retarget or partner change. Out-of-range, null or unowned targets
        // are ignored.
        if (index == iCurrPlayerIndex)
        {
            return;
        }

        if (index >= 0 && index < CurrPlayers.Length)
        {
            if (CurrPlayers[index] == null || CurrPlayers[index].iStatus == EPlayerStatus.ENotHad)
            {
                return;
            }
            iCurrPlayerIndex = index;
            CurrControlPlayerState = CurrPlayers[iCurrPlayerIndex].script;
            CurrControlPlayerTrans = CurrPlayers[iCurrPlayerIndex].trans;
            CurrControlPlayer = CurrPlayers[iCurrPlayerIndex];
            // Assigning the property here also resets the fight GUI's cooldown display for the new
            // character.
            CurrQuickSkillItems = CurrPlayers[iCurrPlayerIndex].skillItems;
        }
    }

    /// <summary>
    /// 切换到指定操作对象[index:玩家的索引号，-1表示进入下一个有效索引]
    /// </summary>
    /// <param name="index"></param>
    public bool ChangeControlPlayerByIndex(int index = -1)
    {
        // 用来保存当前正在操作的玩家准备切换的位置
        Vector3 pos;
        Vector3 rot;

        // 如果切换到下一个
        if (index == -1)
        {
            // -1 cycles forward from the next index and wraps to 0. With three characters and
            // index 2 controlled, it checks 0 and then 1, and stops with false on returning to 2.
            // A candidate must not be ENotHad, and must have a transform, a script, and be alive.
            int i = iCurrPlayerIndex + 1;
            while (true)
            {
                // 如果到了本方玩家的最大索引位置，将i置为玩家索引起始值，进行再次查找
                if (i >= CurrPlayers.Length)
                {
                    i = 0;
                }

                // 如果已经轮询了一遍都没有查到最新的可用角色，那么就返回
                if (i == iCurrPlayerIndex)
                {
                    break;
                }

                // 如果查找到了可用的角色
                if (CurrPlayers[i].iStatus != EPlayerStatus.ENotHad
                    && CurrPlayers[i].trans != null
                    && CurrPlayers[i].script != null
                    && !CurrPlayers[i].script.IsDead)
                {
                    // 保存当前角色的位置来重新配置
                    pos = CurrControlPlayerTrans.position;
                    // The outgoing character's position and rotation are captured so the incoming
                    // one appears exactly where the player was.
                    rot = CurrControlPlayerTrans.rotation.eulerAngles;

                    // Remaining cooldowns are stored into the outgoing character's skills before
                    // it leaves the fight, and the incoming one enters only after taking the
                    // captured pose.
                    Control.fightGUI.GetSkillSurColdTime(ref CurrControlPlayer.skillItems);
                    CurrControlPlayer.script.EnterFight(false);
                    iCurrPlayerIndex = i;

                    CurrPlayers[iCurrPlayerIndex].trans.position = pos;
                    CurrPlayers[iCurrPlayerIndex].trans.rotation = Quaternion.Euler(rot);
                    CurrPlayers[iCurrPlayerIndex].script.EnterFight(true);

                    foreach (PartnerState state in partners)
                    {
                        state.ChangeMaster(CurrPlayers[i].script);
                    }

                    CurrControlPlayerState = CurrPlayers[iCurrPlayerIndex].script;
                    CurrControlPlayerTrans = CurrPlayers[iCurrPlayerIndex].trans;
                    CurrControlPlayer = CurrPlayers[iCurrPlayerIndex];
                    // Every control pointer is updated before the camera and the change triggers
                    // run, so listeners see the new character.
                    CurrQuickSkillItems = CurrPlayers[iCurrPlayerIndex].skillItems;

                    Control.sceneManager.mainCameraScript.SetTarget(CurrControlPlayerTrans, true);
                    CurrControlPlayerState.Idle();

                    //设置待机动画
                    CurrControlPlayerState.PlayAnimation("daiji1", -1f, true);

                    Control.sceneManager.TriggerChangerControlPlayer();
                    Control.actorManager.TriggerChangerControlPlayer();

                    Control.fightGUI.EnabeAttack = true;

                    return true;
                }
                i++;
            }
        }
        else if (CurrPlayers[index].iStatus != EPlayerStatus.ENotHad &&
                 CurrPlayers[index].script != null && !CurrPlayers[index].script.IsDead)
        {
            // 保存当前角色的位置来重新配置
            pos = CurrControlPlayerTrans.position;
            rot = CurrControlPlayerTrans.rotation.eulerAngles;

            // An explicit index uses the same handover as the search above; the target must not be
            // ENotHad and must have a live script, and any other target gives false.
            Control.fightGUI.GetSkillSurColdTime(ref CurrControlPlayer.skillItems);
            CurrControlPlayer.script.EnterFight(false);
            iCurrPlayerIndex = index;

            CurrPlayers[iCurrPlayerIndex].trans.position = pos;
            CurrPlayers[iCurrPlayerIndex].trans.rotation = Quaternion.Euler(rot);
            CurrPlayers[iCurrPlayerIndex].script.EnterFight(true);

            foreach (PartnerState state in partners)
            {
                state.ChangeMaster(CurrPlayers[iCurrPlayerIndex].script);
            }

            CurrControlPlayerState = CurrPlayers[iCurrPlayerIndex].script;
            CurrControlPlayerTrans = CurrPlayers[iCurrPlayerIndex].trans;
            CurrControlPlayer = CurrPlayers[iCurrPlayerIndex];
            CurrQuickSkillItems = CurrPlayers[iCurrPlayerIndex].skillItems;

            Control.sceneManager.mainCameraScript.SetTarget(CurrControlPlayerTrans, true);
            CurrControlPlayerState.Idle();
            //设置待机动画
            CurrControlPlayerState.PlayAnimation("daiji1", -1f, true);

            Control.sceneManager.TriggerChangerControlPlayer();
            Control.actorManager.TriggerChangerControlPlayer();

            Control.fightGUI.EnabeAttack = true;
            return true;
        }
        return false;
    }

                    #region 更新状态

    /// <summary>
    /// 是不是本地角色
    /// </summary>
    /// <returns>true:是</returns>
    public static bool IsLocalActor(int actor)
    {
        // Guide roles are checked first; an id found in either array counts as local.
        if (guideRoles != null)
        {
            foreach (Player p in guideRoles)
            {
                if (p.iActorId == actor)
                {
                    return true;
                }
            }
        }
        if (allPlayers == null)
        {
            return false;
        }
        foreach (Player p in allPlayers)
        {
            if (p.iActorId == actor)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 设置角色的状态脚本引用状态
    /// </summary>
    public void SetPlayerStateAndTrans(int actor, PlayerState state, Transform tran, ref Military data)
    {
        if (CurrPlayers != null)
        {
            for (int i = 0; i < CurrPlayers.Length; i++)
            {
                if (actor == CurrPlayers[i].iActorId)
                {
                    // The scene actor receives the matching character through the ref parameter,
                    // so both share the same stats object.
                    data = CurrPlayers[i];

                    CurrPlayers[i].script = state;
                    CurrPlayers[i].trans = tran;

                    // The spawned script and object are registered under the actor id with the
                    // actor manager.
                    ActorManager.allActorScript.Add(actor, state);
                    ActorManager.allActor.Add(actor, tran.gameObject);

                    // Characters other than the controlled one are taken out of the fight at once;
                    // the controlled one takes over the control pointers and the camera.
                    if (i != iCurrPlayerIndex)
                    {
                        CurrPlayers[i].script.EnterFight(false);
                    }
                    else
                    {
                        CurrControlPlayerState = state;
                        CurrControlPlayerTrans = tran;
                        CurrControlPlayer = CurrPlayers[i];
                        CurrQuickSkillItems = CurrPlayers[i].skillItems;
                        Control.sceneManager.mainCameraScript.SetTarget(tran, true);
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 释放角色的脚本引用状态
    /// </summary>
    public void FreePlayerStateAndTrans()
    {
        if (CurrPlayers != null)
        {
            // The controlled character's remaining cooldowns are saved before the scene references
            // are cleared.
            Control.fightGUI.GetSkillSurColdTime(ref CurrPlayers[iCurrPlayerIndex].skillItems);
            for (int i = 0; i < CurrPlayers.Length; i++)
            {
                if (CurrPlayers[i] != null)
                {
                    CurrPlayers[i].trans = null;
                    CurrPlayers[i].script = null;
                    CurrPlayers[i].model = null;

                    if (CurrPlayers[i].skillItems != null)
                    {
                        for (int j = 0; j < CurrPlayers[i].skillItems.Length; j++)
                        {
                            if (CurrPlayers[i].skillItems[j] == null)
                            {
                                continue;
                            }
                            // Skill progress goes back to 0 except where it holds -1, which is
                            // kept as it is.
                            if (CurrPlayers[i].skillItems[j].fProgress != -1)
                            {
                                CurrPlayers[i].skillItems[j].fProgress = 0f;
                            }
                        }
                    }
                }
            }
        }

        CurrControlPlayerState = null;
        CurrControlPlayerTrans = null;
        // Control falls back to allPlayers at the same index, even if the scene used guideRoles,
        // and the quick skills follow it.
        CurrControlPlayer = allPlayers[iCurrPlayerIndex];
        CurrQuickSkillItems = CurrControlPlayer.skillItems;

        partners.Clear();
    }

    /// <summary>
    /// 修改玩家的装备表现
    /// </summary>
    /// <param name="actor">角色ID</param>
    /// <param name="oldVis">旧的表现信息</param>
    /// <param name="newVis">新的表现信息</param>
    public void ModifyPlayerEquipmentVisual(int actor, EquipmentVisual oldVis, EquipmentVisual newVis = null)
    {
        if (CurrPlayers == null)
        {
            return;
        }

        for (int i = 0; i < CurrPlayers.Length; i++)
        {
            if (CurrPlayers[i].iActorId == actor)
            {
                // The equipment change is applied to both the in-scene actor and the preview model
                // when each exists.
                if (CurrPlayers[i].trans != null)
                {
                    Utils.ModifyEquipmentVisual(CurrPlayers[i].trans.gameObject, oldVis, newVis);
                }
                if (CurrPlayers[i].model != null)
                {
                    Utils.ModifyEquipmentVisual(CurrPlayers[i].model, oldVis, newVis);
                }
                break;
            }
        }

        // The package window, when open, refreshes its own equipment display after the models
        // change.
        if (PackageManager.packageGUI != null)
        {
            PackageManager.packageGUI.UpdateEquipmentVisual();
        }
    }

    #endregion
}
