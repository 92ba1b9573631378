/*
 * Drives a monster or partner with a behavior tree. Init gathers the creature's data, state, state
 * machine, tree and usable skills. Each Update runs the tree once more than
 * BehaviorTreeManager.LIMIT_TIME real seconds have passed, and only after the previous round was
 * reported complete. The tree calls the public bool methods here: some are conditions (HP,
 * distance and cooldown checks), and many of the actions end by switching the state machine to a
 * new status. Targeting shares lTarget, targetScript and a hatred table whose leader is kept in
 * lMaxHatred. Node cooldowns count down each frame in cdTimeDict, while coldSkill stores each
 * skill's last cast time.
 */
using UnityEngine;
using System.Collections.Generic;
using GpbProtocol;
using System;
using System.Linq;
using AttributeValue;

/// <summary>
/// 行为树AI
/// </summary>
public class AIBehaviour : MonoBehaviour
{
    #region 基本参数
    /// <summary>脚本挂载对象</summary>
    protected Transform trans;
    /// <summary>生物数据</summary>
    protected MilitaryState militaryState;
    /// <summary>元数据</summary>
    protected Military militaryData;
    /// <summary>逻辑层状态机</summary>
    protected StateMachine stateMachine;
    /// <summary>行为树脚本</summary>
    protected BehaviorTree bt;
    /// <summary>每次起始运行时间</summary>
    protected float fRunTime;
    /// <summary>
    /// 节点cd时间
    /// </summary>
    protected Dictionary<int, float> cdTimeDict;
    /// <summary>
    /// 节点计数器
    /// </summary>
    protected Dictionary<int, int> counterDict;
    /// <summary>
    /// 仇恨值
    /// </summary>
    protected Dictionary<long, int> hatred;
    /// <summary>
    /// 最大仇恨值
    /// </summary>
    protected long lMaxHatred;
    /// <summary>
    /// 选择作为目标的技能
    /// </summary>
    protected int iSelectedSkill;
    /// <summary>
    /// 当前目标角色
    /// </summary>
    protected long lTarget = -1L;
    /// <summary>
    /// 目标缓冲
    /// </summary>
    protected int iTargetBuffer;
    /// <summary>
    /// 技能冷却
    /// </summary>
    protected Dictionary<int, float> coldSkill;
    /// <summary>
    /// 进入战斗时间
    /// </summary>
    protected float fEnterBattleTime;
    #endregion

    #region target
    /// <summary>
    /// 卫兵守护对象
    /// </summary>
    protected long lMaster = -1L;
    /// <summary>
    /// 选择的目标范围
    /// </summary>
    protected float fTargetRadius = 10f;
    /// <summary>
    /// 选择目标类型
    /// </summary>
    protected CampType iTargetCamp = CampType.Monster;
    /// <summary>
    /// 目标类别
    /// </summary>
    protected int iTargetType = 2;

    /// <summary>
    /// Rebuilt by SelectTarget from the actor ids that pass its filters; HpOver and HpLess sum the
    /// HP of these actors.
    /// </summary>
    protected List<long> allTargets;

    /// <summary>
    /// Filters used by SelectTarget. Both start true, so the AI itself and dead actors count unless
    /// a tree node clears them through InCludeSelf or IncludeDead.
    /// </summary>
    protected bool isIncludeSelf = true;
    protected bool isIncludeDead = true;
    #endregion

    #region 缓冲参数
    /// <summary>
    /// 目标对象
    /// </summary>
    protected MilitaryState masterScript;
    /// <summary>
    /// Null means no current target. CampareDistance and IsInAttackRadius then return true, while
    /// IsInChaseRadius, Pursue and Dodge return false.
    /// </summary>
    protected MilitaryState targetScript;
    /// <summary>
    /// 技能范围
    /// </summary>
    protected float fSkillRange = 0f;
    /// <summary>
    /// 巡视点
    /// </summary>
    protected int iLastPatrolIndex;
    /// <summary>
    /// 上一轮是否完成
    /// </summary>
    protected bool isCompleteLastRound = true;
    /// <summary>判断AI开关</summary>
    protected bool isAiEnable = false;
    /// <summary>技能</summary>
    protected List<int> skills;
    #endregion

    #region  獒犬AI
    /// <summary>
    /// Actor names FindNearestEnemy may pick; when non-empty, all other actors are skipped, and
    /// GetHatest keeps any existing target.
    /// </summary>
    protected List<string> strFixedTarget = new List<string>();
    /// <summary>进入战斗点</summary>
    protected Vector3 enterBattlePos;
    #endregion

    #region API
    /// <summary>
    /// 管理数据初始化
    /// </summary>
    /// <param name="request">生成请求</param>
    /// <param name="data">元数据</param>
    /// <param name="_state">生物管理器</param>
    /// <param name="machine">逻辑层状态机</param>
    public void Init(MonsterRequest request,Monster data, MilitaryState _state, StateMachine machine)
    {
        this.trans = this.transform;
        this.militaryData = data;
        this.militaryState = _state;
        this.stateMachine = machine;
        // Init must run before the first Update, which reads cdTimeDict and toRemoveNodeCold and
        // would throw on null.
        this.cdTimeDict = new Dictionary<int, float>();
        this.counterDict = new Dictionary<int, int>();
        this.hatred = new Dictionary<long, int>();
        this.coldSkill = new Dictionary<int, float>();
        this.allTargets = new List<long>();
        this.strFixedTarget = new List<string>();
        this.skills = new List<int>();
        this.toRemoveNodeCold = new List<int>();

        this.bt = Control.behaviorTreeManager.GetBT(data.strAiScript);

        // request.lBrushCast becomes both master and first target. The scripts are set only when
        // that id is a known actor; otherwise they stay null while the ids are still stored.
        this.lMaster = this.lTarget = request.lBrushCast;
        if (ActorManager.allActorScript.ContainsKey(lMaster))
        {
            this.masterScript = ActorManager.allActorScript[lMaster];
            this.targetScript = ActorManager.allActorScript[lMaster];
        }
        InitSkill(request);
    }

    public void ModifyMaster(MilitaryState state)
    {
        // Null clears the master to the -1 sentinel; otherwise the id is taken from the given
        // state.
        if (state == null)
        {
            lMaster = -1L;
            masterScript = null;
        }
        else
        {
            masterScript = state;
            lMaster = masterScript.ActorId;
        }
    }

    public void ModifyAi(string ai)
    {
        bt = Control.behaviorTreeManager.GetBT(ai);
    }

    /// <summary>
    /// 初始化技能列表
    /// </summary>
    protected void InitSkill(MonsterRequest state)
    {
        // Skips ids of 0 or less, ids with no skill data and ENotRelease skills. Skills with
        // bigType 2 or more get the spawn time as their last cast time, so they stay unselectable
        // until their cold time has passed after spawning. A repeated id is added to skills again.
        if (state.skills != null)
        {
            for (int i = 0; i < state.skills.Length; i++)
            {
                if (state.skills[i] <= 0)
                    continue;
                SkillData data = Control.skillManager.GetSkillData(state.skills[i]);
                if (data == null)
                    continue;
                if (data.releaseType == EReleaseType.ENotRelease)
                    continue;
                if (data.bigType >= 2 && !coldSkill.ContainsKey(state.skills[i]))
                {
                    this.coldSkill.Add(state.skills[i], Time.realtimeSinceStartup);
                }
                skills.Add(state.skills[i]);
            }
        }
    }

    public void Pause()
    {
        // Only movement is interrupted: waypoints stop and the creature idles with zero time;
        // other statuses continue.
        if (stateMachine.CurrentStatusType == EStatus.EMove)
        {
            militaryState.StopDoWaypoint();
            Idle(0f);
        }
    }

    void Update()
    {
        // Neither the tree nor node cooldowns advance outside the game loop or during a pause, so
        // cooldowns freeze while paused.
        if (Control.iGameStatus != Control.STATUS_GAMELOOP || Control.Pause)
            return;
        //行为树
        if (bt != null && isCompleteLastRound && (Time.realtimeSinceStartup - fRunTime) > BehaviorTreeManager.LIMIT_TIME)
        {
            // Stamping the start time here throttles runs to the interval; isCompleteLastRound is
            // switched through SetCurrRoundStatus.
            fRunTime = Time.realtimeSinceStartup;
            bt.Run(this, militaryData.iBigType);
        }

        //cdTime冷却时间
        if (cdTimeDict.Count > 0)
        {
            // Keys are copied because assigning cdTimeDict[id] while enumerating Keys would
            // invalidate the enumerator. The countdown uses scaled deltaTime, for example 1.0 with
            // 0.4 s frames becomes 0.6, then 0.2, then -0.2, and is removed on the third frame.
            List<int> keyNode = new List<int>(cdTimeDict.Keys);
            foreach (int id in keyNode)
            {
                float time = cdTimeDict[id];
                time -= Time.deltaTime;
                if (time < 0)
                    toRemoveNodeCold.Add(id);
                cdTimeDict[id] = time;
            }
            if (toRemoveNodeCold.Count > 0)
            {
                // Expired ids are removed after the key loop, never during it, for the same
                // enumeration reason.
                foreach (int id in toRemoveNodeCold)
                    cdTimeDict.Remove(id);
                toRemoveNodeCold.Clear();
            }
        }
    }
    #endregion

    #region 目标列表
    /// <summary>
    /// Reusable scratch list holding cooldown ids that expired this frame.
    /// </summary>
    private List<int> toRemoveNodeCold;
    /// <summary>
    /// 设敌人为现有目标
    /// </summary>
    /// <param name="id">目标id</param>
    public bool SetTarget(long id)
    {
        // lTarget is stored even for an invalid id. A missing or dead target loses its hatred
        // entry, and GetHatest chooses again, which can call back into SetTarget with the next
        // leader. A valid target gets a zero-hatred entry, which keeps any existing value, and is
        // forced to be the hatred leader.
        lTarget = id;
        targetScript = Control.actorManager.FindActorScript(lTarget);
        if (targetScript == null || targetScript.IsDead)
        {
            RemoveHatred(id);
            return GetHatest();
        }
        else
        {
            ModifyHatred(id, 0);
            lMaxHatred = id;

            // Partners mark their target as selected; the second test is Unity's null check on the
            // script.
            if (militaryState is PartnerState && targetScript)
            {
                targetScript.SetSelected(true);
            }
            return true;
        }
    }
    /// <summary>
    /// 血量比较
    /// </summary>
    /// <param name="ratio">目标血量值</param>
    /// <param name="flag">大小-1 小于  1大于</param>
    public bool CampareHp(double ratio, int flag = -1)
    {
        //比较是否小于
        if (flag == -1)
            return militaryData.iCurrHP < (militaryData.iMaxHP * ratio);
        //比较是否大于
        else
            return militaryData.iCurrHP > (militaryData.iMaxHP * ratio);
    }

    /// <summary>
    /// Compares maximum HP with ratio as an absolute value, not a fraction; any flag other than -1
    /// means greater-than.
    /// </summary>
    public bool CampareMaxHp(double ratio, int flag = -1)
    {
        //比较是否小于
        if (flag == -1)
            return militaryData.iMaxHP < ratio;
        //比较是否大于
        else
            return militaryData.iMaxHP > ratio;
    }
    /// <summary>
    /// 玩家血量
    /// </summary>
    /// <param name="ratio">目标血量</param>
    /// <param name="type">单人还是整队</param>
    /// <param name="flag">大小 小于-1 大于1</param>
    public bool CampareLocalPlayerHp(double ratio, int type = 0, int flag = -1)
    {
        //玩家的总血量
        int lpHp = PlayerManager.CurrControlPlayer.iCurrHP;
        int lpMax = PlayerManager.CurrControlPlayer.iMaxHP;
        //整体计算
        if (type != 0)
        {
            // Type 0 uses only the controlled player; any other type sums current and max HP over
            // players in battle. Example: in-battle players at 300/1000 and 200/500 with ratio 0.5
            // compare 500 against 750, so flag -1 gives true. With nobody in battle both sums are
            // 0 and either flag gives false.
            lpHp = 0;
            lpMax = 0;
            for (int i = 0; i < PlayerManager.CurrPlayers.Length; i++)
            {
                if (PlayerManager.CurrPlayers[i].isInBattle)
                {
                    lpHp += PlayerManager.CurrPlayers[i].iCurrHP;
                    lpMax += PlayerManager.CurrPlayers[i].iMaxHP;
                }
            }
        }
        //比较是否小于
        if (flag == -1)
            return lpHp < (lpMax * ratio);
        //比较是否大于
        else
            return lpHp > (lpMax * ratio);
    }
    /// <summary>
    /// 时间比较
    /// </summary>
    /// <param name="time">目标时间</param>
    /// <param name="flag">大小 小于-1 大于1</param>
    public bool CampareBattleTime(double time, int flag = -1)
    {
        // Measured in real seconds from fEnterBattleTime; this local name hides the tree field
        // inside the method.
        float bt = Time.realtimeSinceStartup - fEnterBattleTime;
        if (flag == -1)
            return bt < time;
        else
            return bt > time;
    }

    /// <summary>
    /// 目标距离比较
    /// </summary>
    /// <param name="dist">目标距离值</param>
    /// <returns>距离是否小于设置距离</returns>
    public bool CampareDistance(double dist, int flag = -1)
    {
        // Only horizontal distance counts (y is zeroed), compared squared to avoid a square root.
        // Flag -1 means less, 1 means greater, and any other flag means exact equality. Without a
        // target every flag returns true.
        if (targetScript != null)
        {
            Vector3 temp = trans.position - targetScript.transform.position;
            temp.y = 0;
            if (flag == -1)
                return temp.sqrMagnitude < dist * dist;
            else if (flag == 1)
                return temp.sqrMagnitude > dist * dist;
            else
                return temp.sqrMagnitude == dist * dist;
        }
        return true;
    }
    /// <summary>
    /// 核心
    /// 计算怪物的血量如果大于所有敌人血量之和与ratio的比值返回true否则false
    /// </summary>
    public bool HpOver(double ratio)
    {
        // Sums CurrHp over the last SelectTarget result, skipping ids no longer found. Example:
        // targets at 400 and 600 with ratio 0.5 need more than 500 HP. An empty list gives 0, so
        // any positive HP passes.
        float currTargetHpTotal = 0f;
        //将targets(包含了所有玩家对象)中所有玩家的血量求和
        foreach(long lid in allTargets)
        {
            MilitaryState state = Control.actorManager.FindActorScript(lid);
            if (state != null)
                currTargetHpTotal += state.CurrHp;
        }
        return militaryData.iCurrHP > (currTargetHpTotal *  ratio);
    }

    public bool HpLess(double ratio)
    {
        // Uses the same total as HpOver; with an empty list it is false for any non-negative HP.
        float currTargetHpTotal = 0f;
        foreach (long lid in allTargets)
        {
            MilitaryState state = Control.actorManager.FindActorScript(lid);
            if (state != null)
                currTargetHpTotal += state.CurrHp;
        }
        return militaryData.iCurrHP < (currTargetHpTotal * ratio);
    }

    public bool IsInAttackRadius()
    {
        //引导技这个值会变
        if (fSkillRange <= 0f || targetScript == null)
            return true;
        Vector3 targetPos = targetScript.GetPosition();
        Vector3 dir = (targetPos - trans.position).normalized;
        // Measures to the target's near edge by pulling its centre back toward the AI by
        // FigureRadius. Example: a target 5 units away with FigureRadius 1 against range 4 leaves
        // 4, which passes because the test is inclusive.
        targetPos -= dir * targetScript.FigureRadius;
        Vector3 selfPos = trans.position - targetPos;
        selfPos.y = 0;
        return selfPos.sqrMagnitude <= fSkillRange * fSkillRange;
    }

    public bool IsInChaseRadius()
    {
        // Unlike attack range, chase range is measured to the target's centre.
        if (targetScript == null)
            return false;
        Vector3 selfPos = trans.position - targetScript.GetPosition();
        selfPos.y = 0;
        return selfPos.sqrMagnitude <= militaryData.fChaseRadius * militaryData.fChaseRadius;
    }

    public bool IsEnemyNear(double radius = 10)
    {
        // Stops at the first qualifying actor in dictionary order, not the nearest one. It must be
        // alive, not self and a valid enemy within the horizontal radius, and it gets a
        // zero-hatred entry so GetHatest can pick it.
        if (ActorManager.allActorScript == null)
            return false;
        foreach (MilitaryState data in ActorManager.allActorScript.Values)
        {
            if (data == null || data.IsDead)
            {
                continue;
            }
            //自己不可攻击自己
            long lid = data.ActorId;
            if (lid == militaryData.iActorId)
                continue;
            if (!data.CanBeTarget(ETargetType.EEnemy, militaryState.ActorId, militaryData.iBigType, militaryState.Camp))
                continue;
            Vector3 selfPos = trans.position - data.GetPosition();
            selfPos.y = 0;
            if (selfPos.sqrMagnitude <= radius * radius)
            {
                ModifyHatred(lid, 0);
                return true;
            }

        }
        return false;
    }

    /// <summary>
    /// 节点是否冷却完毕
    /// </summary>
    public bool IsNodeOutCdTime(BTNode node, float time = -1f)
    {
        // True means the node may run, and that same call starts its cooldown, so the check
        // consumes it. A time of -1 takes node.cdTime, and 0 or less starts no cooldown. Example:
        // cdTime 3 returns true now, then false for the next 3 scaled seconds until Update drops
        // the entry.
        if (node == null)
            return false;
        if (cdTimeDict.ContainsKey(node.id))
            return false;
        if (time == -1f)
            time = node.cdTime;
        if (time > 0)
        {
            //进入cd冷却
            cdTimeDict.Add(node.id, time);
        }
        return true;
    }
    /// <summary>
    /// 不设目标巡逻
    /// </summary>
    /// <param name="loop">循环次数</param>
    public bool Patrol(int loop = 1)
    {
        // Patrol resumes from the index last recorded through SetCurrRoundStatus.
        stateMachine.ChangeState(new PatrolStatus(militaryData.patrols, loop, iLastPatrolIndex));
        return true;
    }

    public void SetCurrRoundStatus(bool complete, int patrolindex = -1)
    {
        isCompleteLastRound = complete;
        // Only indices above 0 are stored, so the default -1, and also 0, keep the previous index.
        if (patrolindex > 0)
            this.iLastPatrolIndex = patrolindex;
    }

    public bool Guard()
    {
        return false;
    }

    /// <summary>
    /// 选择仇恨最高的目标
    /// </summary>
    public bool GetHatest()
    {
        // No hatred leader (0 or less) falls back to the nearest enemy within alert range. With
        // fixed target names and an existing target, that target is kept. Otherwise SetTarget on
        // the leader either succeeds or removes a dead leader and returns here, until a live one
        // is found or the table is empty.
        if (lMaxHatred <= 0L)
        {
            return FindNearestEnemy();//没有锁定的目标 搜寻附近范围内的十最近的敌人
        }
        else
        {
            if (strFixedTarget.Count > 0 && targetScript != null)
                return true;
            return SetTarget(lMaxHatred);
        }
    }
    /// <summary>
    /// 随机目标
    /// </summary>
    public bool RandomEnemyTarget()
    {
        if (hatred.Count < 1)
            return false;
        List<long> rest = new List<long>();
        foreach (long role in hatred.Keys)
        {
            rest.Add(role);
        }
        // Random.Range with ints excludes the upper bound, so every hatred key is equally likely.
        // True is returned even if SetTarget falls back to another target.
        int id = UnityEngine.Random.Range(0, hatred.Count);
        SetTarget(rest[id]);
        rest.Clear();
        rest = null;
        return true;
    }
    /// <summary>
    /// 重置仇恨
    /// </summary>
    public bool ResetHarted()
    {
        // Only hatred is cleared; lTarget and targetScript stay as they were.
        hatred.Clear();
        lMaxHatred = -1L;
        return true;
    }

    public void ColdSkill(int skill, float coldTime)
    {
        if (!coldSkill.ContainsKey(skill))
            coldSkill.Add(skill, 0f);
        // Records the current real time as the skill's last cast; IsSkillInCold measures from it.
        coldSkill[skill] = Time.realtimeSinceStartup;
    }

    public bool IsSkillInCold(int id)
    {
        // A stored -1 marks a skill that is never in cold, and skills absent from the table are
        // never in cold. A negative cold time from the skill manager counts as 0. Example: cast at
        // 100 s with cold time 5 stays in cold through 105 s inclusive.
        if (coldSkill.ContainsKey(id))
        {
            if (coldSkill[id] == -1)
                return false;
            float newTime = Control.skillManager.GetSkillColdTime(id);
            if (newTime < 0)
                newTime = 0;
            //still in cold
            return (Time.realtimeSinceStartup - coldSkill[id]) <= newTime;
        }
        return false;
    }

    /// <summary>
    /// 追击
    /// </summary>
    public bool Pursue(double radius = 3)
    {
        // Past the chase radius the target is dropped and the call fails. Within radius + 0.1 the
        // AI is already close enough and it also fails. Otherwise it enters PursueStatus when its
        // mechanic allows movement. Example with radius 3 and chase radius 10: distance 2 fails, 6
        // pursues, 12 loses the target.
        if (targetScript != null)
        {
            Vector3 selfPos = trans.position - targetScript.GetPosition();
            selfPos.y = 0;
            float sqrMag = selfPos.sqrMagnitude;
            if (sqrMag > militaryData.fChaseRadius * militaryData.fChaseRadius)
            {
                lTarget = -1L;
                targetScript = null;
                return false;
            }
            if (sqrMag < (radius + 0.1) * (radius + 0.1))
            {
                return false;
            }
            if (Mechanic.IsCanMove(militaryState.CurMechanic))
            {
                stateMachine.ChangeState(new PursueStatus(targetScript, (float)radius));
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 跟随 卫士
    /// </summary>
    public bool Follow(double distance = 2)
    {
        if (masterScript != null)
        {
            Vector3 selfPos = trans.position - masterScript.transform.position;
            selfPos.y = 0;
            // Follows only when farther than distance + 0.1 horizontally, which stops it
            // re-triggering at the stop point.
            if (selfPos.sqrMagnitude > (distance + 0.1) * (distance + 0.1) && militaryState.CanMechanicMove)
            {
                stateMachine.Follow(masterScript, (float)distance);
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 激怒行为 触发喊叫
    /// </summary>
    public bool Provoke(int effectId)
    {
        return true;
    }
    /// <summary>
    /// 游荡 战斗游荡 离开活动区域
    /// </summary>
    public bool Wander(int type = 0, double radius = 10)
    {
        Vector3 targetpos = trans.position;
        // Type 1 centres the wander on the target when one exists; otherwise the creature wanders
        // around its own position.
        if (type == 1 && targetScript != null)
            targetpos = targetScript.transform.position;
        if (militaryState.CanMechanicMove)
        {
            stateMachine.ChangeState(new WanderStatus(targetpos, (float)radius));
            return true;
        }
        return false;
    }
    /// <summary>
    /// 聊天模块
    /// </summary>
    public bool Chat(int id = -1, string chat = "")
    {
        //聊天表id
        if (id > 0)
            chat = string.Empty;
        if (chat != null && chat != string.Empty)
        {
        }
        return true;
    }

    public virtual bool SelectSkill(int skill)
    {
        if (skills.Count <= 0)
            return false;
        // A skill id already in the list is used as given. A positive number up to the list size
        // is taken as a 1-based index, and a larger one picks at random. Example with skills
        // [1001, 1002]: 2 gives 1002, 5 gives either one, 1001 stays 1001.
        if (skill > 0 && !skills.Contains(skill))
        {
            if (skill <= this.skills.Count)
            {
                skill = this.skills[skill - 1];
            }
            else
            {
                int id = UnityEngine.Random.Range(0, skills.Count);
                skill = skills[id];
            }
        }
        if (skill <= 0)
            return false;
        if (IsSkillInCold(skill))
            return false;
        iSelectedSkill = skill;
        fSkillRange = Control.skillManager.GetSkillRange(skill);
        // A range of -1 from the skill manager falls back to the creature's basic attack range.
        if (fSkillRange == -1f)
            fSkillRange = militaryData.fAttackRange;
        return true;
    }

    public bool Attack()
    {
        // Uses the skill chosen by SelectSkill and resets it to -1 after casting, so each attack
        // needs a new selection. The target is passed as in range without a distance check here.
        SkillData skillData = Control.skillManager.GetSkillData(iSelectedSkill);
        if (skillData != null)
        {
            if (!militaryState.IsSkillCanCast(skillData, true))
            {
                return false;
            }
            AttackData attackData = new AttackData(militaryData, skillData, militaryState.Camp);
            if (attackData.currSkill == null)
                return false;
            attackData.targetScript = this.targetScript;
            attackData.isTargetInAttackRange = true;
            militaryState.Attack(attackData, null);
            iSelectedSkill = -1;
            return true;
        }
        return false;
    }

    public bool Escape()
    {
        // Escape, Forhelp and ForProtest all need CanMechanicMove before changing status, and
        // return false otherwise.
        if (militaryState.CanMechanicMove)
        {
            stateMachine.ChangeState(new EscapeStatus(militaryData.fChaseRadius));
            return true;
        }
        return false;
    }

    public bool Forhelp(int number = 10)
    {
        Debuger.Log(" -----------  for help");
        if (militaryState.CanMechanicMove)
        {
            stateMachine.ChangeState(new ForHelpStatus(lTarget, number, militaryData.fAlertRange, militaryData.fChaseRadius, militaryState.Camp));
            return true;
        }
        return false;
    }

    public bool ForProtest()
    {
        if (militaryState.CanMechanicMove)
        {
            stateMachine.ChangeState(new ForProtestStatus(militaryData.fAlertRange, militaryData.fChaseRadius, militaryState.Camp));
            return true;
        }
        return false;
    }

    /// <summary>
    /// 召唤小怪
    /// </summary>
    /// <param name="summonId">召唤怪物ID</param>
    /// <param name="actionId">召唤表现ID</param>
    /// <param name="flag">召唤位置：0远处，1近处</param>
    public bool Summon(int summonId, int actionId = -1, int flag = 0)
    {
        // Spawns the summon at this creature's position, in its partition.
        Control.monsterManager.SummonMonster(summonId, trans.position, militaryData.iPartition);
        return true;
    }

    /// <summary>
    /// 朝目标反方向移动指定距离
    /// </summary>
    public bool Dodge(float dis = 5)
    {
        if (targetScript != null)
        {
            Vector3 pos = trans.position - targetScript.transform.position;
            pos.y = 0;
            float sqr = pos.sqrMagnitude;
            // Dodges only when the target is closer than dis, moving away from the target's
            // current position.
            if (sqr < dis * dis && militaryState.CanMechanicMove)
            {
                stateMachine.ChangeState(new DodgeStatus(targetScript.transform.position, dis));
                return true;
            }
        }
        return false;
    }

    public bool Dispper()
    {
        // Builds a local DeathSync with the Chain die type for this creature and hands it to the
        // actor manager.
        DeathSync info = new DeathSync();
        info.dieType = EDieType.Chain;
        info.lRoleId = militaryData.iActorId;
        Control.actorManager.SetDeathSync(info);
        return true;
    }

    public bool CombatStandBy(int time = 0)
    {
        stateMachine.ChangeState(new IdleStatus(time));
        return true;
    }

    public bool IdleStandBy()
    {
        stateMachine.ChangeState(new IdleStatus(0f));
        return true;
    }

    public bool Idle(float time = 0f)
    {
        // Waypoint movement is stopped before switching, so the idle status starts from a
        // standstill.
        militaryState.StopDoWaypoint();
        stateMachine.ChangeState(new IdleStatus(time));

        return true;
    }

    /// <summary>
    /// These setters configure SelectTarget and return true so they can serve as tree action nodes.
    /// </summary>
    public bool SetTargetRadius(double radius = 10f)
    {
        fTargetRadius = (float)radius;
        return true;
    }
    public bool SetTargetCamp(CampType camp = CampType.Monster)
    {
        iTargetCamp = camp;
        return true;
    }
    public bool SetTargetType(int type = 2)
    {
        iTargetType = type;
        return true;
    }
    public bool InCludeSelf(bool ok = true)
    {
        isIncludeSelf = ok;
        return true;
    }
    public bool IncludeDead(bool ok = true)
    {
        isIncludeDead = ok;
        return true;
    }
    public bool WithBuffer(int id)
    {
        iTargetBuffer = id;
        return true;
    }

    public bool SelectTarget()
    {
        if (ActorManager.allActorScript == null)
        {
            return false;
        }
        // Rebuilds allTargets using full 3D distance, unlike the horizontal checks elsewhere. The
        // first match in dictionary order becomes the target, not the nearest one. The call
        // returns true even when nothing matched.
        allTargets.Clear();

        foreach (MilitaryState data in ActorManager.allActorScript.Values)
        {
            if (data == null)
                continue;
            //侦查角色死亡
            if (!isIncludeDead)
            {
                if (data.IsDead)
                    continue;
            }
            long lid = data.ActorId;
            //包含自己
            if (!isIncludeSelf && lid == militaryData.iActorId)
                continue;
            //距离
            float distan = Vector3.SqrMagnitude(trans.position - data.GetPosition());
            if (distan > fTargetRadius * fTargetRadius)
                continue;
            //指定国家
            if (data.Camp != iTargetCamp)
                continue;
            //指定buff
            if (iTargetBuffer > 0)
            {
            }
            allTargets.Add(lid);
        }


        if (allTargets.Count > 0)
            SetTarget(allTargets[0]);

        return true;
    }

    public bool FindNearestEnemy(float dis = -1)
    {
        if (ActorManager.allActorScript == null)
            return false;
        // A dis of 0 or less uses the alert range instead. Partners reset enterBattlePos to their
        // current position, so their extra range check measures from where they stand.
        float length = dis * dis;
        if (dis <= 0f)
            length = militaryData.fAlertRange * militaryData.fAlertRange;
        // -1001 marks "nothing found yet".
        long cur = -1001L;
        Vector3 pos = trans.position;
        //玩家搜寻敌人重置起始点
        if (militaryData.iBigType == EActorType.EPartner)
        {
            enterBattlePos = trans.position;
        }
        float minDis = (float)length;
        foreach (MilitaryState data in ActorManager.allActorScript.Values)
        {
            if (data.IsDead
                || !data.gameObject.activeSelf)
                continue;
            //自己不可攻击自己
            long lid = data.ActorId;
            if (lid == militaryData.iActorId)
                continue;
            if (strFixedTarget.Count > 0 && !strFixedTarget.Contains(data.MyName))
                continue;
            if (!data.CanBeTarget(ETargetType.EEnemy, militaryState.ActorId, militaryData.iBigType, militaryState.Camp))
                continue;
            //超出警戒范围
            if (militaryData.iBigType == EActorType.EPartner && Vector3.SqrMagnitude(enterBattlePos - data.GetPosition()) > length)
                continue;
            float distan = Vector3.SqrMagnitude(pos - data.GetPosition());
            // The inclusive test lets a later actor at equal distance replace the earlier one.
            // EnterBattle runs on every improvement, so finding any enemy puts this creature into
            // battle.
            if (distan <= minDis)
            {
                minDis = distan;
                militaryState.EnterBattle();
                cur = lid;
            }
        }
        if (cur != -1001L)
        {
            SetTarget(cur);
            return true;
        }
        return false;
    }

    #endregion

    #region 辅助
    public bool Counter(int index, int target)
    {

        // Counts per index, where -1 locks the counter so it always fails. On the first call,
        // target 1 stores -1, allowing exactly one pass; any other target stores 1. After that, a
        // count above target fails; otherwise the count rises and the call passes. Example with
        // target 3: the stored counts go 1, 2, 3, 4, giving four passes before it fails.
        if (counterDict.ContainsKey(index))
        {
            int count = counterDict[index];
            if (count == -1)
                return false;
            //count greater
            if (count > target)
                return false;
            //count littler
            count++;
            counterDict[index] = count;
        }
        else
        {
            if (target == 1)
                counterDict.Add(index, -1);
            else
                counterDict.Add(index, 1);
        }

        return true;
    }

    public bool InitCounter(int index)
    {
        if (counterDict.ContainsKey(index))
            return false;
        // Only a new index is created, and it starts locked at -1, so Counter fails for it and
        // ResetCounter never unlocks it.
        counterDict[index] = -1;
        return true;
    }
    public bool ResetCounter()
    {
        // Keys are copied because the values change during the loop. Unlocked counters return to
        // 0; locked ones stay -1.
        foreach (int index in new List<int>(counterDict.Keys))
        {
            int count = counterDict[index];
            if (count != -1)
                counterDict[index] = 0;
        }
        return true;
    }
    /// <summary>
    /// 移除仇恨对象
    /// </summary>
    public void RemoveHatred(long role)
    {
        if (hatred.ContainsKey(role))
        {
            hatred.Remove(role);
            // Only targetScript is cleared for the current target; lTarget keeps its id.
            if (role == lTarget)
                targetScript = null;
        }
        //reset
        if (role == lMaxHatred)
        {
            // When the leader is removed, the highest remaining hatred becomes leader, with ties
            // going to the first key in dictionary order; an empty table leaves -1.
            lMaxHatred = -1L;
            int maxHired = -1;
            if (hatred.Count < 1)
                return;
            foreach (long role2 in hatred.Keys)
            {
                if (hatred[role2] > maxHired)
                {
                    maxHired = hatred[role2];
                    lMaxHatred = role2;
                }
            }
        }
    }

    /// <summary>
    /// 仇恨值
    /// </summary>
    public void ModifyHatred(long cast, int hatre)
    {
        if (!hatred.ContainsKey(cast))
        {
            // Only the first hatred from a caster triggers the player's alert; later calls just
            // add to its value.
            hatred.Add(cast, hatre);
            //宠物警戒
            if(militaryState is PlayerState)
            {
                (militaryState as PlayerState).TriggerAlert(cast, (this.militaryData.iBigType == EActorType.EMonster) && ((this.militaryData.iSmallType == 3)),true);
            }
        }
        else hatred[cast] += hatre;
        // The leader is replaced when its entry is gone or another caster's hatred is strictly
        // higher. Example: a leader at 50 and a caster going from 40 to 60 makes that caster the
        // leader.
        if (!hatred.ContainsKey(lMaxHatred))
            lMaxHatred = cast;
        else
        {
            if(hatred[cast]>hatred[lMaxHatred])
                lMaxHatred = cast;
        }
    }

    /// <summary>是否是战斗状态 为了3d/2d转换数据</summary>
    public bool IsInBattle
    {
        get { return militaryState.IsInBattle; }
    }
    #endregion
}
