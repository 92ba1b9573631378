/*
 * Loads monster templates and per-scene spawn entries from sequential binary tables and turns them
 * into spawn requests for the asset manager. LoadAllMonsterFromDat must run first: it reads the
 * model table into allModel, copies model fields such as radius and death settings into each
 * BaseMonster, then empties allModel. LoadSceneMonsterFromDat then keeps one scene's spawn entries
 * in sceneMonster. It spawns the entries in the starting partition and requests the models of the
 * rest. Later partition loads, resets and summons reuse sceneMonster and allMonster to build
 * MonsterRequest objects, each with a new id from the shared iMonsterId counter. ProduceAward uses
 * the templates to grant gold, experience and drop events.
 */
using UnityEngine;
using System.Collections.Generic;
public  class MonsterManager
{
    /// <summary>
    /// Monster templates keyed by template id and filled by LoadAllMonsterFromDat; when an id
    /// repeats, the first record wins and later ones are dropped.
    /// </summary>
    private Dictionary<int, BaseMonster> allMonster;
    /// <summary>
    /// Spawn entries of the currently loaded scene only, in file order; ResetMonster and
    /// SummonMonster take the first entry that matches a template id.
    /// </summary>
    private List<SceneMonster> sceneMonster;
	/// <summary>
	/// Model table keyed by model resource id; it is filled only during LoadAllMonsterFromDat and
	/// cleared at its end, so it is empty at all other times.
	/// </summary>
	private Dictionary<int,Model> allModel;
	/// <summary>
	/// Actor id counter; each scene load resets it to 1500000000 and it is incremented before every
	/// spawn, so the first monster of a scene gets 1500000001.
	/// </summary>
	private int iMonsterId;
	
	public MonsterManager()
	{
	   allMonster=new Dictionary<int, BaseMonster>();
	   sceneMonster = new List<SceneMonster>();
		allModel=new Dictionary<int, Model>();
	}
	
    /// <summary>
    /// Reports failure through finish: finish is left as passed on success and set to an error
    /// message if reading throws. If the model table load sets finish, the monster table is not
    /// read at all.
    /// </summary>
    public void LoadAllMonsterFromDat(ref string finish)
    {

		LoadAllModelFromDat(ref finish);
		if(finish != string.Empty)
			return;

        // Clearing first makes a reload replace the templates rather than merge them; if the file
        // check fails, allMonster stays empty.
        allMonster.Clear();
        FileIO file = new FileIO("d", "ti_guaiwu.dat", true);
        if (file.CheckFile())
        {
            try
            {
                // Records are read strictly in sequence with no per-record length, so the order
                // and width of every Get call below define the file layout; adding, removing or
                // reordering a read misaligns every later field and record.
                int count = file.GetShort();
                for (int i = 0; i < count; i++)
                {
                    BaseMonster mon = new BaseMonster();
                    mon.iMonster = file.GetInt();
                    mon.iType = file.GetShort();
                    mon.strName = file.GetString();
                    mon.strIcon = Resource.GetResName(file.GetInt());
                    // The raw model id is kept because it is also the key into allModel used
                    // below, while strModel holds the resolved resource name.
                    int model = file.GetInt();
                    mon.strModel = Resource.GetResName(model);
                    mon.iLevel = file.GetShort();
                    mon.iMidType = file.GetByte();
                    mon.iMinType = file.GetByte();
                    mon.isHaveSlowMotion = (file.GetByte() == 1);
                    mon.iCamp = file.GetByte();
                    mon.iMaxHP = file.GetInt();
                    mon.fRecoveryTime = file.GetInt();
                    mon.fRecoveryHP = file.GetFloat();
                    mon.iAttack = file.GetInt();
                    mon.fDefense = file.GetFloat();
                    mon.fAttInterval = file.GetFloat();
                    mon.fMoveSpeed = file.GetFloat();
                    mon.fMinHurtRange = file.GetFloat();
                    mon.fMaxHurtRange = file.GetFloat();
                    mon.fCritRatio = file.GetFloat();
                    mon.fMinCritHurtRange = file.GetFloat();
                    mon.fMaxCritHurtRange = file.GetFloat();
                    mon.fAlert = file.GetFloat();
                    mon.fChase = file.GetFloat();
					mon.iExp = file.GetInt();
					mon.iGold = file.GetInt();
					mon.fProbGold = file.GetFloat();
                    mon.strAiScript = file.GetString();
                    // Event ids come as a comma-separated string; entries that fail int.Parse are
                    // dropped silently, so "12,x,7" yields [12, 7] and a string with no numbers
                    // yields an empty array.
                    string[] events = file.GetString().Split(new char[] { ',' });
                    if (events != null)
                    {
                        List<int> eventList = new List<int>();
                        foreach (string str in events)
                        {
                            try
                            {
                                eventList.Add(int.Parse(str));
                            }
                            catch (System.Exception)
                            {

                            }
                        }

                        mon.iEvent = eventList.ToArray();
                    }
                    mon.strDes = file.GetString();
                    mon.iFirSkill = file.GetInt();
                    mon.iSecSkill = file.GetInt();
                    mon.iThiSkill = file.GetInt();
                    mon.iFouSkill = file.GetInt();
                    mon.iFifSkill = file.GetInt();
                    mon.iSixSkill = file.GetInt();
                    mon.iSevSkill = file.GetInt();
                    mon.fScale = file.GetFloat();
                    mon.fVisualScale = file.GetFloat();
                    mon.iBlindVisual = file.GetInt();
                    mon.iBornVisual = file.GetInt();
                    mon.strBornAction = Resource.GetResName(file.GetInt());
                    // Colour channels are stored as 0–255 values and scaled to Unity's 0–1 range,
                    // e.g. 255, 128, 0, 255 becomes about (1, 0.502, 0, 1); C# evaluates the
                    // arguments left to right, so the file order is R, G, B, A.
                    mon.skilColor = new Color(file.GetFloat() / 255.0f, file.GetFloat() / 255.0f, file.GetFloat() / 255.0f, file.GetFloat() / 255.0f);
                    // A duplicate template id is still read in full, which keeps the stream
                    // aligned, but it is not stored.
                    if (!allMonster.ContainsKey(mon.iMonster))
					{
						// Model-derived fields are copied only when the model id exists; otherwise
						// they keep their BaseMonster defaults. Copying them here is what allows
						// allModel to be cleared afterwards.
						if(allModel.ContainsKey(model))
						{
							mon.fRadius = allModel[model].fRadius;
							mon.iMatrType = allModel[model].iMatrType;
							mon.iDieType = allModel[model].iDieType;
							mon.iDieVisual = allModel[model].iDieVisual;
							mon.fDieDist = allModel[model].fDieDist;
							mon.fChaseSpeed = allModel[model].fChaseSpeed;
						}
                        allMonster.Add(mon.iMonster, mon);
					}
                }
            }
            catch (System.Exception ex)
            {
                // An exception ends the loop, so templates read before the failing record stay in
                // allMonster while finish carries the error.
                Debuger.Log(ex.ToString());
				finish = "读取ti_guaiwu时出错";
            }
        }
        // The file is closed and the model table emptied whether the file was missing, read fully
        // or failed midway.
        file.Close();
		allModel.Clear();
    }
	
	/// <summary>
	/// Fills allModel from the model table and reports a read failure through finish the same way
	/// the monster load does; duplicate model ids keep the first record.
	/// </summary>
	public void LoadAllModelFromDat(ref string finish)
	{
		allModel.Clear();
        FileIO file = new FileIO("d", "ti_moxing.dat", true);
        if (file.CheckFile())
        {
            try
            {
                int count = file.GetShort();
				Debuger.LogWarning("ti_moxing count = "+count);
                for (int i = 0; i < count; i++)
                {
                    Model mo=new Model();
					mo.iModel = file.GetInt();
					// The path string is read only to move past it; its value is not used.
					string filepath = file.GetString();//jump
                    mo.fRadius = file.GetFloat();
					mo.fMoveSpeed = file.GetFloat();
					mo.fChaseSpeed = file.GetFloat();
					mo.iMatrType = file.GetByte();
					mo.iDieType = file.GetByte();
					mo.iDieVisual = file.GetInt();
					mo.fDieDist = file.GetFloat();
                    
                    if (!allModel.ContainsKey(mo.iModel))
					{
                        allModel.Add(mo.iModel,mo);
					}
				}
			}
            catch (System.Exception ex)
            {
                Debuger.Log(ex.ToString());
				finish = "读取ti_moxing时出错";
            }
		}
		file.Close();
	}

    /// <summary>
    /// Spawns every stored entry of the given partition as a regular, not first-born, spawn with a
    /// new actor id; LoadMonster skips entries whose template is unknown.
    /// </summary>
    public void LoadMonsterInPartition(int partition)
    {
        if (sceneMonster.Count <= 0) 
            return;
        foreach (SceneMonster mon in sceneMonster)
        {
			if(mon.iPartition == partition)
				LoadMonster(mon, false, -1, new Vector3(), false);
        }
    }

    /// <summary>
    /// Returns true only when the file exists and every record is read without an exception; a
    /// missing file returns false and leaves sceneMonster empty. allMonster must already be loaded,
    /// because entries with unknown templates are dropped.
    /// </summary>
    public bool LoadSceneMonsterFromDat(int scene,int partition = 1)
    {
		bool re = false;
		
		sceneMonster.Clear();
		iMonsterId = 1500000000;
		
       FileIO file = new FileIO("d", "ti_scene_guaiwu.dat", true);
       if (file.CheckFile())
       {
           try
           {
               // The table holds entries for every scene, and each record has to be read in full
               // before the scene filter so that the next record starts at the right byte.
               int count = file.GetShort();
               for (int i = 0; i < count; i++)
               {
                   int id = file.GetInt();//场景id
                   SceneMonster mon = new SceneMonster();
                   mon.iMonster = file.GetInt();//怪物出生id
                   mon.iPartition = file.GetInt();//分区
                   mon.iTemplateId = file.GetInt();//怪物模板id
                   mon.iSerialNumber = file.GetByte();//序号
                   mon.strName = file.GetString();//名称
                   mon.bornPos = new Vector3(file.GetFloat(),file.GetFloat(),file.GetFloat());//出生位置
                   mon.dir = new Vector3(file.GetFloat(),file.GetFloat(),file.GetFloat());	//方向
                   mon.iRefreshTime = file.GetShort();//秒
                   mon.iRefreshInter = file.GetFloat();//随机延迟
                   mon.strEvent = file.GetString();//特殊表现
                   mon.strAiScript = file.GetString();//AI表
                   mon.strPatrol = file.GetString();//巡逻路线
                   mon.isPartitionBoss = (file.GetByte()==1);   //分区Boss

                   // These checks come only after the whole record is read; moving them above the
                   // reads would desynchronise the stream.
                   if (id != scene) continue;
                   if (!allMonster.ContainsKey(mon.iTemplateId)) continue;

					BaseMonster baseMon = allMonster[mon.iTemplateId];
					
					if(baseMon==null) continue;
					
					// Skill, blind and death visuals are requested for every kept entry of this
					// scene, whatever its partition.
					Control.skillManager.LoadSkillVisual(baseMon.iFirSkill, EAssetType.ENormal);
					Control.skillManager.LoadSkillVisual(baseMon.iSecSkill, EAssetType.ENormal);
					Control.skillManager.LoadSkillVisual(baseMon.iThiSkill, EAssetType.ENormal);
					Control.skillManager.LoadSkillVisual(baseMon.iFouSkill, EAssetType.ENormal);
					Control.skillManager.LoadSkillVisual(baseMon.iFifSkill, EAssetType.ENormal);
					Control.skillManager.LoadSkillVisual(baseMon.iSixSkill, EAssetType.ENormal);
					Control.skillManager.LoadSkillVisual(baseMon.iSevSkill, EAssetType.ENormal);
					Control.skillManager.LoadVisual(baseMon.iBlindVisual, EAssetType.ENormal);
					Control.skillManager.LoadVisual(baseMon.iDieVisual, EAssetType.ENormal);
					
                   sceneMonster.Add(mon);
				
				// Entries in the starting partition spawn right away as first-born; for the others
				// only the character model is requested, and LoadMonsterInPartition spawns them
				// later.
				if(mon.iPartition != partition)
				{
					AssetManager.characterDownloader.LoadCharacterBase(baseMon.strModel);
				}
				else
					LoadMonster(mon, true, -1, new Vector3(), false);
                  
               }

               Debuger.Log("scene " + scene + " monster = " + sceneMonster.Count);
               re = true;
           }
           catch (System.Exception ex)
           {
               // After an exception, entries already added stay in sceneMonster and monsters
               // already spawned are not undone, yet the method returns false.
               Debuger.Log(ex.ToString());
               re = false;
           }
       }
       file.Close();
	   return re;
    }
	
	/// <summary>
	/// Respawns by template id, not spawn id, using only the first matching scene entry; if no
	/// entry matches, nothing happens.
	/// </summary>
	public void ResetMonster(int monster)
	{
        foreach (SceneMonster mon in sceneMonster)
        {
			if(mon.iTemplateId == monster)
			{
				LoadMonster(mon, false, -1, new Vector3(), false);
				break;
			}
		}

	}

    /// <summary>
    /// Builds a spawn request from the template alone, for summons with no scene entry. The name
    /// and AI come from the template and the position from the argument, and no direction, serial
    /// number, event or patrol is set. Returns false for an unknown template id.
    /// </summary>
    private bool Summon(int tempId, Vector3 bornPos, int partiton)
    {
        if (!allMonster.ContainsKey(tempId)) 
            return false;
        BaseMonster mon = allMonster[tempId];

        if (mon == null) 
            return false;

        // Incrementing before use gives each request a new id from the same counter that scene
        // spawns use.
        iMonsterId++;
        MonsterRequest req = new MonsterRequest();
        req.bigType = EActorType.EMonster;
        req.isBrush = false;
        req.iActorId = iMonsterId;
        req.iTemplateId = tempId;
        req.strName = mon.strName;
        req.strIcon = mon.strIcon;
        req.strModelName = mon.strModel;
        req.smallType = mon.iMidType;
        req.iLevel = mon.iLevel;
        req.iMaxHp = mon.iMaxHP;
        req.iCurrHp = req.iMaxHp;
        req.fRecoveryHP = mon.fRecoveryHP;
        req.fRecoveryTime = mon.fRecoveryTime;
        req.iAttack = mon.iAttack;
        req.fDefense = mon.fDefense;
        req.fAttInterval = mon.fAttInterval;
        req.fSpeed = mon.fMoveSpeed;
        req.fMinCritHurtRange = mon.fMinCritHurtRange;
        req.fMaxCritHurtRange = mon.fMaxCritHurtRange;
        req.fCritRatio = mon.fCritRatio;
        req.fMinHurtRange = mon.fMinHurtRange;
        req.fMaxHurtRange = mon.fMaxHurtRange;
        req.fAlert = mon.fAlert;
        req.bornPos = bornPos;
        req.iCamp = (byte)mon.iCamp;
		req.fFigure = mon.fRadius;
		// Only the x component of scale is taken from fScale.
		req.scale.x = mon.fScale;
        req.visualScale = mon.fVisualScale;
		req.skinColor = mon.skilColor;
		req.blindVisual = mon.iBlindVisual;
		req.isHaveSlowMotion = mon.isHaveSlowMotion;
		req.iDeathType =mon.iDieType;
		req.iDeathVisual = mon.iDieVisual;
		req.deathDis = mon.fDieDist;
		req.materialType=mon.iMatrType;
		req.chaseSpeed=mon.fChaseSpeed;
        req.strAi = mon.strAiScript;       
        req.chaseRadius = mon.fChase;
        req.partition = partiton;

        req.skills = new int[7];
        req.skills[0] = mon.iFirSkill;
        req.skills[1] = mon.iSecSkill;
        req.skills[2] = mon.iThiSkill;
        req.skills[3] = mon.iFouSkill;
        req.skills[4] = mon.iFifSkill;
        req.skills[5] = mon.iSixSkill;
        req.skills[6] = mon.iSevSkill;
        req.strAi = mon.strAiScript;
		

        // Skill visuals are requested here because this path does not pass through
        // LoadSceneMonsterFromDat, where scene templates get theirs.
        Control.skillManager.LoadSkillVisual(mon.iFirSkill, EAssetType.ENormal);
        Control.skillManager.LoadSkillVisual(mon.iSecSkill, EAssetType.ENormal);
        Control.skillManager.LoadSkillVisual(mon.iThiSkill, EAssetType.ENormal);
        Control.skillManager.LoadSkillVisual(mon.iFouSkill, EAssetType.ENormal);
        Control.skillManager.LoadSkillVisual(mon.iFifSkill, EAssetType.ENormal);
        Control.skillManager.LoadSkillVisual(mon.iSixSkill, EAssetType.ENormal);
        Control.skillManager.LoadSkillVisual(mon.iSevSkill, EAssetType.ENormal);
        Control.assetManager.SetActorBornAsset(req);

        return true;
    }

    /// <summary>
    /// Combines a scene entry with its template. Stats and visuals come from the template; name,
    /// position, direction, partition, serial number, event, patrol and boss flag come from the
    /// entry. partiton overrides the partition when it is not -1, and pos replaces the position
    /// only when changerPos is true. Returns false only for an unknown template.
    /// </summary>
    private bool LoadMonster(SceneMonster mon, bool isFirstBorn, int partiton = -1, Vector3 pos = new Vector3(), bool changerPos = false)
    {   
        if (!allMonster.ContainsKey(mon.iTemplateId)) 
            return false;
        BaseMonster baseMon = allMonster[mon.iTemplateId];

        if (baseMon == null) 
            return false;

        iMonsterId++;
        MonsterRequest req = new MonsterRequest();
        req.bigType = EActorType.EMonster;
        req.isBrush = false;
        req.iActorId = iMonsterId;
        req.iTemplateId = mon.iTemplateId;
        req.strName = mon.strName;
        req.strIcon = baseMon.strIcon;
        req.strModelName = baseMon.strModel;
        req.smallType = baseMon.iMidType;
        req.iLevel = baseMon.iLevel;
        req.iMaxHp = baseMon.iMaxHP;
        req.iCurrHp = req.iMaxHp;
        req.fRecoveryHP = baseMon.fRecoveryHP;
        req.fRecoveryTime = baseMon.fRecoveryTime;
        req.iAttack = baseMon.iAttack;
        req.fDefense = baseMon.fDefense;
        req.fAttInterval = baseMon.fAttInterval;
        req.fSpeed = baseMon.fMoveSpeed;
        req.fMinCritHurtRange = baseMon.fMinCritHurtRange;
        req.fMaxCritHurtRange = baseMon.fMaxCritHurtRange;
        req.fCritRatio = baseMon.fCritRatio;
        req.fMinHurtRange = baseMon.fMinHurtRange;
        req.fMaxHurtRange = baseMon.fMaxHurtRange;
        req.fAlert = baseMon.fAlert;
        req.bornPos = mon.bornPos;
        req.partition = mon.iPartition;
        req.bornDir = mon.dir;
        req.iCamp = (byte)baseMon.iCamp;
        req.serialNumber = mon.iSerialNumber;
		req.fFigure = baseMon.fRadius;
        req.scale.x = baseMon.fScale;
        req.visualScale = baseMon.fVisualScale;
		req.skinColor = baseMon.skilColor;
		req.blindVisual = baseMon.iBlindVisual;
		req.isHaveSlowMotion = baseMon.isHaveSlowMotion;
		req.iDeathType =baseMon.iDieType;
		req.iDeathVisual = baseMon.iDieVisual;
		req.deathDis = baseMon.fDieDist;
		req.materialType=baseMon.iMatrType;
		req.chaseSpeed=baseMon.fChaseSpeed;
        // This overwrites the false set above with the entry's partition-boss flag.
        req.isBrush = mon.isPartitionBoss;
        req.strEvent = mon.strEvent;
        req.strAi = mon.strAiScript; 
        req.strPatrol = mon.strPatrol;
        req.chaseRadius = baseMon.fChase;       

        req.skills = new int[7];
        req.skills[0] = baseMon.iFirSkill;
        req.skills[1] = baseMon.iSecSkill;
        req.skills[2] = baseMon.iThiSkill;
        req.skills[3] = baseMon.iFouSkill;
        req.skills[4] = baseMon.iFifSkill;
        req.skills[5] = baseMon.iSixSkill;
        req.skills[6] = baseMon.iSevSkill;

        // An entry with no AI script of its own falls back to the template's script.
        if (string.IsNullOrEmpty(mon.strAiScript))
            req.strAi = baseMon.strAiScript;

        if (partiton != -1)
        {
            req.partition = partiton;            
        }

        if (changerPos)
        {
            req.bornPos = pos;
        }

        // Only the initial scene load passes true, which sends the request to SetFirstBornAsset;
        // every later spawn goes through SetActorBornAsset.
        if (isFirstBorn)
            Control.assetManager.SetFirstBornAsset(req);
        else
            Control.assetManager.SetActorBornAsset(req);

        return true;
    }
	
	/// <summary>
	/// Only the spawn entries are cleared; the templates and the id counter are kept.
	/// </summary>
	public void ClearMonsterData()
	{
		sceneMonster.Clear();
	}
	
	//召唤怪物，目前用于召唤小怪，如大怪则需另作处理
	public bool SummonMonster(int monsterId, Vector3 pos,int partiton)
	{
        // A scene entry with the same template is preferred, so its AI, patrol and event are kept
        // while it is placed at pos in the given partition; the template is summoned directly only
        // if no entry matches.
        foreach (SceneMonster mon in sceneMonster)
        {
            if (mon.iTemplateId == monsterId)
            {
                return LoadMonster(mon, false, partiton, pos, true);
            }
        }
        return Summon(monsterId, pos, partiton);
	}

    //生成战利品 物品补遗
    public void ProduceAward(int monsterId, int partition,Vector3 pos)
    {
        // An unknown template id grants nothing.
        if(!allMonster.ContainsKey(monsterId))
            return;

        // The drop multiplier is 1 plus the player's extra-drop bonus; it scales the gold chance
        // and is also passed to every drop event.
        float drop_pro =1.0f+ PlayerManager.currRecord.GetAuxiliary(EAuxiliary.ExtraDropPro);
        BaseMonster mon = allMonster[monsterId];

        if (mon != null)
        {
            // Gold drops only when the amount is positive, with chance fProbGold × drop_pro: for
            // example 0.3 with a 0.5 bonus gives 0.45, and a product above 1 always drops.
            if (mon.iGold>0&&Random.value < mon.fProbGold*drop_pro)
            {
                Utils.DisplayDropGOLD(pos, mon.iGold);
            }
            float exp_pro = 1.0f + PlayerManager.currRecord.GetAuxiliary(EAuxiliary.ExtraExpRatio);
            // Experience is scaled by 1 plus the extra-experience bonus and then truncated, so 100
            // experience with a 0.25 bonus gives 125 and with 0.225 gives 122.
            Control.playerManager.ModifyExp((int)(mon.iExp*exp_pro), false);

            // Each event id is handled on its own at the death position; a template with no events
            // only logs an error.
            if (mon.iEvent != null && mon.iEvent.Length > 0)
            {
                foreach (int id in mon.iEvent)
                   Control.propsManager.HandleMilitaryEvent(id, pos, drop_pro, partition);
            }
            else
            {
                Debuger.LogError(mon.strName + "  NO Drop");               
            }
            
        }
    }
}
