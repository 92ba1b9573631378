/*
 * Holds the skill tables read from binary data files, answers lookups on them, requests the assets
 * a skill needs and releases delayed monster spawns. LoadSkillInfosFromDat fills the effect,
 * skill, visual and strengthening tables in turn, and the lookups, visual loaders and
 * strengthening methods then read those dictionaries. LoadSkillVisual requests a skill's resource,
 * and FinishLoadSkillResData stores the resulting Skill in a static table and requests every
 * visual its actions reference. Update counts down queued MonsterRequest delays and hands each
 * expired one to the asset manager. The table dictionaries are built in Start, so the lookups and
 * loaders need Start to have run first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SkillManager : MonoBehaviour {
    /// <summary>
    /// Visual templates keyed by visual id; only the VisualEffect part of each table row is kept.
    /// </summary>
    Dictionary<int, VisualEffect> allVisuals;
    /// <summary>
    /// Skill table rows keyed by iSkillId; each row's iResSkillId is the key into allSkills and the
    /// resource name that LoadSkillVisual requests.
    /// </summary>
    Dictionary<int, SkillData> allSkillData;
    /// <summary>
    /// Effect table rows keyed by iEffectId; the first row read for an id wins.
    /// </summary>
    Dictionary<int, Effect> allEffects;
    /// <summary>
    /// Buff relation bytes keyed by the had-buff id shifted into the high 32 bits plus the new-buff
    /// id.
    /// </summary>
    Dictionary<long, byte> allBufRelation;
    /// <summary>
    /// MonsterRequest entries waiting for their delay to run out; actorBornToRemove only holds
    /// entries during a single UpdateMonsterBorn pass.
    /// </summary>
    List<MonsterRequest> actorBorn;
    List<MonsterRequest> actorBornToRemove;

    /// <summary>
    /// Resource skill ids whose assets were already requested, so LoadSkillVisual asks for each one
    /// once until FreeSkillDatas clears the list.
    /// </summary>
    List<int> skillsHadLoadedVisuals;

    static Dictionary<Bullet, BulletEffect> bulletEffects;
    /// <summary>
    /// Static, so loaded Skill objects are shared by every SkillManager instance; keyed by resource
    /// skill id.
    /// </summary>
    static Dictionary<int, Skill> allSkills = new Dictionary<int, Skill>();

    /// <summary>
    /// Strengthening rows keyed by base skill id in the high 32 bits plus level, e.g. skill 5 at
    /// level 3 gives 5 * 4294967296 + 3 = 21474836483.
    /// </summary>
    Dictionary<long, SkillStrenData> allSkillStrenData;

    /// <summary>
    /// Creates the instance tables; until this runs these fields are null, so the table lookups and
    /// loaders need Start to have happened.
    /// </summary>
    void Start() {
        allVisuals = new Dictionary<int, VisualEffect> ();
        allSkillStrenData = new Dictionary<long, SkillStrenData>();
        allSkillData = new Dictionary<int, SkillData>();
        allEffects = new Dictionary<int, Effect>();
        actorBorn = new List<MonsterRequest> ();
        actorBornToRemove = new List<MonsterRequest> ();
        skillsHadLoadedVisuals = new List<int> ();
        allBufRelation = new Dictionary<long, byte> ();
    }

    /// <summary>
    /// Builds bulletEffects once for the type, before any instance exists; afterwards it is only
    /// emptied by FreeSkillDatas.
    /// </summary>
    static SkillManager() {
        bulletEffects = new Dictionary<Bullet, BulletEffect>();
    }

    void Update() {
        UpdateMonsterBorn();
    }

    /// <summary>
    /// Returns -1 for an id missing from the skill table, a value no real cooldown takes.
    /// </summary>
    public float GetSkillColdTime(int id) {
        if (allSkillData.ContainsKey(id)) {
            return allSkillData[id].fColdTime;
        }
        return -1;
    }

    /// <summary>
    /// Queues the request; UpdateMonsterBorn releases it once its fDelay has counted down to zero
    /// or below.
    /// </summary>
    public void AddActorBornSync(MonsterRequest syncState)
    {
        actorBorn.Add(syncState);
    }
    
    /// <summary>
    /// Plays a visual at a world position, using a new empty GameObject placed there as the anchor.
    /// A duration of -1 keeps the table's valid_time; any other value is set on the per-call
    /// VisualEffect rather than on the stored entry. Returns the template's asset name, or an empty
    /// string for an id of 0 or less or one not in the table.
    /// </summary>
    public string AddVisualEffect(int id, Vector3 pos, float duration = -1, float scale = 1) {
        if (id > 0) {
            if(allVisuals.ContainsKey(id)) {
                VisualEffect vv = new VisualEffect(allVisuals[id]);
                if (duration != -1)
                {
                    vv.valid_time = duration;
                }

                GameObject tmp = new GameObject();
                tmp.transform.position = pos;
                EffectManager.Instance.PlayVisualEffect(tmp.transform, vv, scale);
                return allVisuals[id].asset;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Attaches a visual to a character: the binding name stored with the visual picks a child
    /// object, and the parent itself is used when no such child is found. Returns EffectManager's
    /// EffectHelper, or null when the id is 0 or less, the parent is null or the id is unknown;
    /// only the unknown-id case is logged.
    /// </summary>
    public EffectHelper AddVisualEffect(int id, Transform parent, float duration = -1, float scale = 1) {
        if (id > 0 && parent != null) {
            if(allVisuals.ContainsKey(id)) {
                VisualEffect vv = new VisualEffect(allVisuals[id]);
                if (duration != -1)
                {
                    vv.valid_time = duration;
                }

                GameObject go = parent.gameObject.GetChildrenGameObject(vv.binding);
                if (go == null) {
                    go = parent.gameObject;
                }

                return EffectManager.Instance.PlayVisualEffect(go.transform, vv, scale);
            }

            Debuger.LogError("NOT VISUAL " + parent.name + "   " + id);
        }
        return null;
    }

    /// <summary>
    /// Clears loaded skills, the record of requested skill assets, pending spawns and bullet
    /// effects, but keeps the four tables read from data files, so skills can be requested again
    /// without rereading them.
    /// </summary>
    public void FreeSkillDatas() {
        skillsHadLoadedVisuals.Clear();
        allSkills.Clear();
        actorBorn.Clear();
        bulletEffects.Clear();
    }

    public SkillData GetSkillData(int _skillId) {
        if(allSkillData.ContainsKey(_skillId)) {
            return allSkillData[_skillId];
        }
        return null;
    }

    /// <summary>
    /// Looks up by the row's iResSkillId rather than iSkillId, so skill ids sharing one resource
    /// get the same Skill; returns null until FinishLoadSkillResData has stored it. _skill must not
    /// be null.
    /// </summary>
    public Skill GetSkill(SkillData _skill) {
        if (allSkills.ContainsKey(_skill.iResSkillId)) {
            return allSkills[_skill.iResSkillId];
        }
        return null;
    }

    public EReleaseType GetSkillReleaseType(int _skillID) {
        if (allSkillData.ContainsKey (_skillID)) {
            return allSkillData [_skillID].releaseType;
        }
        return EReleaseType.ENotRelease;
    }

    /// <summary>
    /// Maps a skill id to its resource id when the table has it, otherwise uses the id itself as a
    /// resource id; returns -1 when no Skill is loaded for the result.
    /// </summary>
    public float GetSkillRange(int _skillId) {
        if(allSkillData.ContainsKey(_skillId)) {
            _skillId = allSkillData[_skillId].iResSkillId;
        }
        if(allSkills.ContainsKey(_skillId)) {
            return allSkills[_skillId].attack_dis;
        }
        return -1;
    }

    /// <summary>
    /// Order matters: (had, new) and (new, had) are different keys. A pair not in the table gives
    /// 0.
    /// </summary>
    public byte GetBufConflict(int hadBuf, int newBuf) {
        Int64 index = ((Int64)hadBuf << 32) + newBuf;
        if (allBufRelation.ContainsKey (index)) {
            return allBufRelation [index];
        }
        return 0;
    }

    #region 读取技能表

    /// <summary>
    /// Runs the loaders in order and skips the rest once one sets finish, which then holds the
    /// error text; finish must be empty on entry for anything to load. A missing file leaves finish
    /// empty, so the later tables still load.
    /// </summary>
    public void LoadSkillInfosFromDat(ref string finish) {
        if (finish == string.Empty)
            LoadAllEffectsFromDat(ref finish);
        if (finish == string.Empty)
            LoadAllSkillsFromDat(ref finish);
        if (finish == string.Empty)
            LoadAllVisualsFromDat(ref finish);
        if (finish == string.Empty)
            LoadSkillStrengthDataFromDat(ref finish);
    }

    /// <summary>
    /// Reads a count, then one record per row in a fixed field order; every field, skipped ones
    /// included, must be read so the next record starts in the right place. A later row with the
    /// same skill and level replaces an earlier one, whereas the other tables keep the first.
    /// </summary>
    void LoadSkillStrengthDataFromDat(ref string finish) {
        FileIO fileIO = new FileIO("d", "ti_jineng_shengji.dat", true);
        
        if (fileIO.CheckFile()) {
            try {
                int lineCount = fileIO.GetShort();
                Debuger.LogWarning("ti_jineng_dengji count =  " + lineCount);
                for (int i = 0; i < lineCount; i++) {
                    SkillStrenData tmp = new SkillStrenData();
                    tmp.iSkillId = fileIO.GetInt();
                    tmp.iLevel = fileIO.GetShort();
                    tmp.iMaxLevel = fileIO.GetShort();
                    tmp.strDes = fileIO.GetString();
                    // Unused short between the description and the gold cost, read only to stay
                    // aligned.
                    fileIO.GetShort();
                    tmp.iNeedGold = fileIO.GetInt();
                    tmp.iTargetSkillID = fileIO.GetInt();
                    Int64 key = ((Int64)tmp.iSkillId << 32 ) + tmp.iLevel;//为了防止负数，使用位移运算，相对于乘法运算要快一点
                    if (allSkillStrenData.ContainsKey (key)) {
                        allSkillStrenData [key] = tmp;
                    }else
                        allSkillStrenData.Add (key,tmp);
                }
            } catch (Exception e) {
                // A read error stops the table partway; rows already added stay in the dictionary.
                Debuger.Log(e.ToString());
                finish = "读取ti_jineng_dengji时出错";
            }
        }
        
        fileIO.Close();        
    }

    /// <summary>
    /// Same layout rules as the other loaders: a count, then fixed fields per row, with unused
    /// fields and the trailing text read and dropped.
    /// </summary>
    void LoadAllEffectsFromDat(ref string finish) {
        FileIO fileIO = new FileIO ("d", "ti_jineng_xiaoguo.dat", true);

        if (fileIO.CheckFile()) {
            string tmpStr;
            try {
                int lineCount = fileIO.GetShort ();
                Debuger.LogWarning ("LoadAllEffectsFromDat = " + lineCount);
                for (int i = 0; i < lineCount; i++) {
                    Effect tmp = new Effect ();
                    tmp.iEffectId = fileIO.GetInt ();
                    tmp.strName = fileIO.GetString ();                   
                    tmp.type = (EEffectType)fileIO.GetByte ();
                    tmp.smallType = fileIO.GetByte ();
                    tmp.firFormula = fileIO.GetByte ();
                    tmp.firProperty = (EMiliAttr)fileIO.GetByte ();
                    tmp.fFirCardinal = fileIO.GetFloat ();
                    tmp.fFirVariable = fileIO.GetFloat ();
                    tmp.secFormula = fileIO.GetByte ();
                    tmp.secProperty = (EMiliAttr)fileIO.GetByte ();
                    tmp.fSecCardinal = fileIO.GetFloat ();
                    tmp.fSecVariable = fileIO.GetFloat ();
                    tmp.mechanic = fileIO.GetByte ();
                    fileIO.GetByte ();
                    tmp.maxTimes = fileIO.GetByte ();
                    tmp.fInterval = fileIO.GetFloat ();
                    tmp.strIcon = Resource.GetResName(fileIO.GetInt ()); //图标
                    tmp.iLastingVisual = fileIO.GetInt ();
                    tmp.iStartVisual = fileIO.GetInt ();
                    tmp.iEndVisual = fileIO.GetInt ();
                    tmp.fInitVelocity = fileIO.GetFloat ();
                    tmp.fAcceleration = fileIO.GetFloat ();
                    tmp.fMaxDisplacement = fileIO.GetFloat ();
                    tmp.iContinuedAction = fileIO.GetInt ();
                    tmp.iEndAction = fileIO.GetInt ();
                    // A second formula byte of 0xFF marks a row with no second effect.
                    tmp.isHasSecAffect = tmp.secFormula != 0xFF;
                    // Three unused ints, read to keep the stream aligned.
                    fileIO.GetInt ();
                    fileIO.GetInt ();
                    fileIO.GetInt ();
                    tmpStr = fileIO.GetString ();
                    if (!allEffects.ContainsKey (tmp.iEffectId)) {
                        allEffects.Add (tmp.iEffectId, tmp);
                    }
                }
            } catch (Exception e) {
                Debuger.Log (e.ToString ());
                finish = "读取ti_jineng_xiaoguo时出错";
            }
        }
        fileIO.Close ();
    }

    /// <summary>
    /// Keeps the first row for each iSkillId; each row links to its loaded Skill through
    /// iResSkillId.
    /// </summary>
    void LoadAllSkillsFromDat(ref string finish) {
        FileIO fileIO = new FileIO("d", "ti_jineng_data.dat", true);
        
        if (fileIO.CheckFile()) {
            try {
                int lineCount = fileIO.GetShort ();
                Debuger.LogWarning ("LoadAllSkillsFromDat = " + lineCount);
                for (int i = 0; i < lineCount; i++) {
                    SkillData tmp = new SkillData ();
                    tmp.iSkillId = fileIO.GetInt ();
                    tmp.iResSkillId = fileIO.GetInt ();
                    tmp.strName = fileIO.GetString ();
                    int resIcon = fileIO.GetInt (); //图标
                    tmp.strIcon = Resource.GetResName(resIcon);
                    tmp.releaseType = (EReleaseType)fileIO.GetByte ();
                    tmp.bigType = fileIO.GetByte ();
                    tmp.hitType = (ETargetType)fileIO.GetByte ();
                    fileIO.GetFloat (); //寻敌距离
                    tmp.fColdTime = fileIO.GetFloat ();                    
                    tmp.iFirActionSkill = fileIO.GetInt ();
                    tmp.iSecActionSkill = fileIO.GetInt ();
                    tmp.iThrActionSkill = fileIO.GetInt ();
                    // Only a byte of exactly 1 makes the skill interruptible; any other value
                    // reads as false.
                    tmp.canBeInterrupt = fileIO.GetByte() == 1;
                    tmp.iMaxHurt = fileIO.GetInt();
                    tmp.iFirEffect = fileIO.GetInt ();
                    tmp.fFirEffectPro = fileIO.GetFloat ();
                    tmp.iSecEffect = fileIO.GetInt ();
                    tmp.fSecEffectPro = fileIO.GetFloat ();
                    tmp.iThrEffect = fileIO.GetInt ();
                    tmp.fThrEffectPro = fileIO.GetFloat ();
                    tmp.strDes = fileIO.GetString ();
                    if (!allSkillData.ContainsKey (tmp.iSkillId)) {                        
                        allSkillData.Add (tmp.iSkillId, tmp);
                    }
                }
            } catch (Exception e) {
                Debuger.Log (e.ToString ());
                finish = "读取ti_jineng时出错";
            }
        }
        
        fileIO.Close ();
    }

    /// <summary>
    /// Reads rows of two buff ids and a type byte into allBufRelation under the same packed key
    /// GetBufConflict builds; the first row for a pair wins.
    /// </summary>
    void LoadBufConflictFromDat(ref string finish) {
        FileIO fileIO = new FileIO ("d", "ti_jineng_chongtu.dat", true);
        

        if (fileIO.CheckFile()) {
            try {
                int lineCount = fileIO.GetShort ();
                Debuger.LogWarning ("LoadBufConflictFromDat = " + lineCount);
                for (int i = 0; i < lineCount; i++) {
                    int hadbuf = fileIO.GetInt ();
                    int newbuf = fileIO.GetInt ();
                    byte type = (byte)fileIO.GetByte ();
                    Int64 index = ((Int64)hadbuf << 32) + newbuf;
                    if (!allBufRelation.ContainsKey (index)) {
                        allBufRelation.Add (index, type);
                    }
                }
            } catch (Exception e) {
                Debuger.Log(e.ToString());
                finish = "读取ti_jineng_chongtu时出错";
            }
        }
        
        fileIO.Close();
    }

    /// <summary>
    /// Each row carries visual, sound and shake values, but only the VisualEffect is stored; the
    /// SoundEffect and ShockEffect are filled just to consume their fields.
    /// </summary>
    void LoadAllVisualsFromDat(ref string finish) {
        FileIO fileIO = new FileIO ("d", "ti_jineng_texiao.dat", true);
        

        if (fileIO.CheckFile()) {           
            try {
                int lineCount = fileIO.GetShort ();
                Debuger.LogWarning ("LoadAllVisualsFromDat = " + lineCount);
                for (int i = 0; i < lineCount; i++) {
                    int id = fileIO.GetInt ();
                    VisualEffect effect = new VisualEffect ();
                    effect.asset = Resource.GetResName(fileIO.GetInt ()); //特效
                    // The position byte becomes a bone name here, so AddVisualEffect can find the
                    // child object by name.
                    effect.binding = GetBlindName((EPosition)fileIO.GetByte ()); //点位
                    effect.valid_time = fileIO.GetFloat (); //持续时间   
                    

                    SoundEffect sound = new SoundEffect ();
                    sound.asset = Resource.GetResName(fileIO.GetInt ()); //音效
                    sound.start_point = fileIO.GetFloat ();
                    sound.valid_time = fileIO.GetFloat ();
                    
                    ShockEffect sho = new ShockEffect ();
                    sho.start_point = fileIO.GetFloat ();
                    sho.shock_range = fileIO.GetFloat ();
                    // Shake rate is read as a float and truncated to int.
                    sho.shock_rate = (int)fileIO.GetFloat ();
                    sho.valid_time = fileIO.GetFloat ();
                                 
                    string str = fileIO.GetString (); //注释
                    if (!allVisuals.ContainsKey (id)) {
                        allVisuals.Add (id, effect);
                    }
                }
            } catch (Exception e) {
                Debuger.Log(e.ToString());
                finish = "读取ti_jineng_texiao时出错";
            }
        }
        fileIO.Close();
    }

    /// <summary>
    /// Does nothing for -1, for ids not in the skill table, for rows whose resource id is -1, or
    /// for resources already requested. Otherwise requests visual 1 as a common asset and the skill
    /// resource named by its resource id from the sk folder, then records the resource id.
    /// </summary>
    public void LoadSkillVisual(int skill, EAssetType type = EAssetType.ENormal) {
        if (skill == -1) {
            return;
        }

        if (allSkillData.ContainsKey (skill)) {
            SkillData data = allSkillData [skill];

            skill = data.iResSkillId;
            if(skill == -1 || skillsHadLoadedVisuals.Contains(skill))
                return;

            LoadVisual (1, EAssetType.ECommon);

            Control.assetManager.LoadAsset(new SkillRequest(skill.ToString(), EAssetType.ENormal), Resource.S_DIR + "sk/");

            skillsHadLoadedVisuals.Add(skill);
        }
    }

    /// <summary>
    /// Stores the Skill under skillId only if none is stored yet, but requests the visuals of its
    /// actions on every call.
    /// </summary>
    public void FinishLoadSkillResData(int skillId, Skill sk) {
        if (sk == null) {
            Debuger.LogWarning("null sk");
            return;
        }
        
        if (!allSkills.ContainsKey(skillId)) {
            allSkills.Add(skillId, sk);
        }
        
        if(sk.actions != null) {
            foreach (Action ac in sk.actions) {
                LoadActionVisual (ac);
            }
        }
    }

    /// <summary>
    /// Requests action vfx assets and, per bullet, its warning, flight visual and sound assets, all
    /// from the ef/sk folder through LoadVisual(string); null suits or bullets are skipped, but
    /// bullet_suits itself must not be null.
    /// </summary>
    protected void LoadActionVisual(Action action) {
        if (action == null) {
            return;
        }
        
        if(action.vfx != null && action.vfx.Count > 0) {
            foreach(VisualEffect vfx in action.vfx) {
                LoadVisual(vfx.asset, EAssetType.ENormal);
            }
        }

        foreach (BulletSuit suit in action.bullet_suits) {
            if (suit == null || suit.bullet == null)
                continue;
            if(suit.bullet.warn_effect != null)
                LoadVisual(suit.bullet.warn_effect.asset, EAssetType.ENormal);
            if(suit.bullet.visual_effect != null) {
                LoadVisual(suit.bullet.visual_effect.asset, EAssetType.ENormal);
            }

            if (suit.bullet.sound != null) {
                LoadVisual(suit.bullet.sound.asset, EAssetType.ENormal);
            }
        }
    }
    
    /// <summary>
    /// Requests an effect's start, end and lasting visuals; unknown effect ids do nothing.
    /// </summary>
    protected void LoadEffectVisual(int effect) {
        if(allEffects.ContainsKey(effect)) {
            LoadVisual(allEffects[effect].iStartVisual, EAssetType.ENormal);
            LoadVisual(allEffects[effect].iEndVisual, EAssetType.ENormal);
            LoadVisual(allEffects[effect].iLastingVisual, EAssetType.ENormal);
        }
    }
    
    /// <summary>
    /// Turns a visual id into its asset name; -1 and unknown ids are ignored.
    /// </summary>
    public void LoadVisual(int visual, EAssetType type) {
        if (visual != -1 && allVisuals.ContainsKey(visual)) {
            LoadVisual(allVisuals[visual].asset, type);
        }
    }
    
    protected void LoadVisual(string visual, EAssetType type) {
        // Null, empty and the text "-1" are all treated as no asset.
        if(visual != null && visual != string.Empty && visual != "-1"){
            Control.assetManager.LoadAsset(new VisualRequest(visual, type), Resource.S_DIR + "ef/sk/");
        }
    }

    #endregion

    public Effect GetEffect(int id) {
        if (allEffects.ContainsKey (id)) {
            return allEffects [id];
        }
        return null;
    }

    /// <summary>
    /// Subtracts deltaTime from every pending delay each frame; a delay of 0.5 at 60 frames per
    /// second is released after about 30 frames. Expired entries are removed in a second loop
    /// because removing from actorBorn inside its own foreach would throw.
    /// </summary>
    void UpdateMonsterBorn()
    {
        if (actorBorn.Count > 0)
        {
            foreach (MonsterRequest ac in actorBorn) {
                ac.fDelay -= Time.deltaTime;
                if (ac.fDelay <= 0) {
                    Control.assetManager.SetActorBornAsset (ac);
                    actorBornToRemove.Add (ac);
                }
            }

            foreach (MonsterRequest ac1 in actorBornToRemove)
            {
                actorBorn.Remove(ac1);
            }
            actorBornToRemove.Clear();
        }
    }

    /// <summary>
    /// Looks up the row for the next level, current level + 1; if present, takes its gold cost from
    /// the player and copies level, target skill, description and max level onto the item. Returns
    /// false and changes nothing when that level has no row, e.g. past the last level in the table.
    /// </summary>
    public bool StrengthenSkill(ref QuickItems skill) {
        if (skill == null)
            return false;
        Int64 index = ((Int64)skill.iBaseSkillID << 32) + (skill.iCurrLevel+1);
        if (allSkillStrenData.ContainsKey (index)) {
            SkillStrenData sk = allSkillStrenData[index];
            Control.playerManager.ModifyMoney(-sk.iNeedGold, false, true, "强化技能");
            skill.iCurrLevel = sk.iLevel;
            skill.iTargetSkill = sk.iTargetSkillID;
            skill.strDes = sk.strDes;
            skill.iMaxLevel = sk.iMaxLevel;
            return true;
        } else {
            Debuger.LogError(" -----------------");
            return false;
        }
    }

    /// <summary>
    /// Reads the row for the current level; without one, the item targets its own base skill and
    /// keeps its other fields.
    /// </summary>
    public void GetTargetSkill(ref QuickItems skill) {
        if (skill == null)
            return ;
        Int64 iskill = ((Int64)skill.iBaseSkillID << 32) + skill.iCurrLevel;
        if (allSkillStrenData.ContainsKey (iskill)) {
            SkillStrenData sk = allSkillStrenData[iskill];
            skill.iTargetSkill = sk.iTargetSkillID;
            skill.strDes = sk.strDes;
            skill.iMaxLevel = sk.iMaxLevel;
        } else {
            skill.iTargetSkill = skill.iBaseSkillID;
        }
    }


    /// <summary>
    /// 在技能表中查找强化后的属性
    /// </summary>
    /// <param name="skill">Skill.</param>
    /// <param name="money">Money.</param>
    public void GetStrenNeedAndPro(QuickItems skill,ref int money,ref string des,ref bool isCan) {
        // Uses the next-level key; with no row it reports the limit-reached text, a cost of 999999
        // and isCan false. skill must not be null.
        Int64 index = ((Int64)skill.iBaseSkillID << 32) + (skill.iCurrLevel+1);
        if (allSkillStrenData.ContainsKey (index)) {
            SkillStrenData sk = allSkillStrenData[index];
            money = sk.iNeedGold;
            des = sk.strDes;
            isCan = true;
        } else {
            des = "已达强化上限";
            money = 999999;
            isCan = false;
        }
    }

    /// <summary>
    /// Same next-level lookup, written into the item's next-level fields; with no row the cost is
    /// 99999, not 999999 as in the overload above, and iNextLevel keeps its previous value.
    /// </summary>
    public void GetStrenNeedAndPro(ref QuickItems skill,ref bool isCan) {
        Int64 index = ((Int64)skill.iBaseSkillID << 32) + (skill.iCurrLevel+1);
        if (allSkillStrenData.ContainsKey (index)) {
            SkillStrenData sk = allSkillStrenData[index];
            skill.iNextLevel = sk.iLevel;
            skill.iNexNeedGold = sk.iNeedGold;
            skill.strNextDes = sk.strDes;
            isCan = true;
        } else {
            skill.strNextDes = "已达强化上限";
            skill.iNexNeedGold = 99999;
            isCan = false;
        }
    }

    /// <summary>
    /// Maps an attach point to the bone or object name searched for under a character; ECenter and
    /// EChest share the spine bone, and unlisted positions give an empty name.
    /// </summary>
    public string GetBlindName(EPosition pos) {
        switch (pos) {
        case EPosition.EHead:
            return "Bip01 Head";
        case EPosition.ECenter:
        case EPosition.EChest:
            return "Bip001 Spine";
        case EPosition.ERightHand:
            return "Bip01 R Hand";
        case EPosition.ELeftHand:
            return "Bip01 L Hand";
        case EPosition.ENameCube:
            return "HeadCube";
        case EPosition.ENeck:
            return "Bip01 Neck";
        case EPosition.ERightFeet:
            return "Bip01 R Toe0";
        case EPosition.ELeftFeet:
            return "Bip01 L Toe0";
        case EPosition.EHeadNub:
            return "Bip01 HeadNub";
        default: return string.Empty;
        }
    }
}
