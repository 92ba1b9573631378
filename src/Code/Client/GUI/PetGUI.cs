/*
 * Keeps the pet roster in static lists loaded from data files and player preferences, and draws a
 * singleton IMGUI screen for browsing, unlocking, levelling and deploying pets.
 * LoadAllPetDataFromDat must run first. It restores owned pets from the "pet_state" preference,
 * fills allPet from the pet table, merges per-level stats through ModifyLevelUpData, and reads the
 * player-level-to-slot table. SaveHadPet writes owned pets back in the same format. Init sorts
 * allPet, loads icons and view models and selects the first row; Draw and Action run each frame,
 * and buttons route through GUIEvent. Close frees everything and sets isGetNewPet when a slot is
 * free or new pets are unseen.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Singleton screen object; its static members also serve other code without an instance, while the
/// instance fields are only valid between Init and Close.
/// </summary>
public class PetGUI : IGUI
{

	#region 属性
	//最大携带技能数量
	private const int MAX_SKILL_COUNT = 2;
	//合宠类GUI_ID
	private const int PETGUI_ID = 1889;
	/// <summary>
	/// Neither id constant is read anywhere in this class.
	/// </summary>
	private const int ROLE_UI_ID = 1889;
	//界面数据
	private GuiData gdata;
	//GUI数据管理 
	private GUIResource guiRes;
	//本身的对象实例
	private static PetGUI petGUI;
	//当前选中的英雄
	private PetData selectedPet;
	//当前点击的技能索引
	private int iClickSkill;
	//查看的技能索引
	private int iSelectSkill;
	//当前点击的角色索引
	private int iClickPet;
	//当前选择的宠物
	private int iSelectedPet = -1;
	//当前携带技能的绘制位置
	private Rect[] petSkillRect;
	//角色形象
	private ModelView modelView;

	/// <summary>
	/// 是否获得新宠物通知标记
	/// </summary>
	public static bool isGetNewPet = false;
	//携带宠物栏位上下高度
	private float wupinSpace = 0;
	//拖动条
	private SliderControl sliderControl;
	//拖动偏移
	private float sliderY = 0f;
	//侧边区域总宽度
	private float sideWidth = 0f;
	//可许出养宠物的玩家等级
	private static int[] playerLevel;
	//玩家等级对应的可许出养宠物数量
	private static int[] hadPetPos;
	//宠物升级数据
	private static Dictionary<int, List<PetLevelUpData>> petLevelUpData;
	//下一阶段的玩家等级
	private int iNextLevel;
	/// <summary>
	/// Slot count at the next level threshold, filled by ModifyPetPosInfo together with iNextLevel
	/// and iCurrPosCount.
	/// </summary>
	private int iNextPosCount;
	/// <summary>
	/// 当前允许出战位
	/// </summary>
	/// <value>当前的出战位.</value>
	private int iCurrPosCount;
	/// <summary>
	/// 额外增加的宠物上阵位置，为商城购买获得.
	/// </summary>
	/// <value>The I extra battle.</value>
	private int iExtraBattle;

	//宠物出战区域科技按钮
	public static PayUIData pay1, pay2;
	//升级特效
	private GameObject levelUpEffect;
	//获得新宠物图标
	private Texture2D getNewPetImage1;
	
	//所有宠物，包括伙伴
	public static List<PetData> allPet = new List<PetData>();
	//宠物和伙伴身上携带的宠物
	private static List<PetData> battlePet = new List<PetData>();
	//新获得的英雄
	public static List<PetData> GetNewPet = new List<PetData>();
	//栏位背景发光材质
	public static Material logoEffectMat = null;
	//教程中获得的宠物列表
	public static int[] talePetIds;
	//当前激活的Pet(两种情况下改动，角色首次登录或"休息"已激活pet)
	public static PetData firstPet = null;

	//出战位置检查使用的数据
	private static int iCurCount;
	/// <summary>
	/// Static copies of the slot figures so IsCanBattlePet can run without a screen instance; they
	/// do not touch the instance fields.
	/// </summary>
	private static int iNextLeve;
	private static int iNextCount;
	private static int iExtraCount;

	#endregion

	/// <summary>
	/// Private so instances come only from Instance().
	/// </summary>
	private PetGUI()
	{
	}

	#region 静态方法
	/// <summary>
	/// Writes each owned pet as "guid,level,pos,aiType", with records joined by "|". For example,
	/// two owned pets give "3,2,1,0|5,1,-1,1", and unowned pets are skipped. When allPet is empty
	/// it returns before writing, so the stored value stays unchanged. LoadAllPetDataFromDat parses
	/// exactly this layout.
	/// </summary>
	public static void SaveHadPet()
	{
		if (allPet == null || allPet.Count < 1)
		{
			return;
		}
		string str = string.Empty;
		foreach (PetData p in allPet)
		{
			if (!p.isHad)
			{
				continue;
			}
			// Adds the separator only between records, never before the first.
			if (str != string.Empty)
			{
				str += "|";
			}
			str += string.Format("{0},{1},{2},{3}", p.iGuid, p.iLevel, p.iPos, p.bCurrAiType);
		}
		PlayerPrefs.SetString("pet_state", str);
	}
	
	/// <summary>
	/// Rebuilds allPet in display order: firstPet, then deployed pets in battlePet order, then
	/// other owned pets, then unowned ones. The Contains checks keep each pet once. Any stored list
	/// index, such as iSelectedPet, can point at a different pet afterwards, so callers recompute
	/// it with IndexOf.
	/// </summary>
	public void SetHavePetOrder()
	{
		if (allPet == null || allPet.Count < 1)
		{
			return;
		}
		List<PetData> sortPet = new List<PetData>();
		sortPet.Add(firstPet);
		if (battlePet != null && battlePet.Count > 0)
		{
			foreach (PetData p in battlePet)
			{
				if (!sortPet.Contains(p))
				{
					sortPet.Add(p);
				}
			}
		}
		foreach (PetData p in allPet)
		{
			if (p.isHad && !sortPet.Contains(p))
			{
				sortPet.Add(p); 
			}
		}
		foreach (PetData p in allPet)
		{
			if (!p.isHad && !sortPet.Contains(p))
			{
				sortPet.Add(p);
			}
		}
		// Replaces the list reference, so code still holding the old list keeps the old order.
		allPet = sortPet;
	}

	/// <summary>
	/// Returns 0 for a null or empty list.
	/// </summary>
	public static int GetBattlePetCount()
	{
		if (battlePet == null || battlePet.Count < 1)
		{
			return 0;
		}
		return battlePet.Count;
	}

	/// <summary>
	/// Returns the live list itself, so a caller's Add or Remove changes the deployment state
	/// directly.
	/// </summary>
	public static List<PetData> GetBattlePets()
	{
		return battlePet;
	}

	/// <summary>
	/// Membership is by reference, so it only matches PetData objects taken from allPet.
	/// </summary>
	public static bool IsBattlePet(PetData pet)
	{
		if (battlePet == null || battlePet.Count < 1)
		{
			return false;
		}
		if (battlePet.Contains(pet))
		{
			return true;
		}
		return false;
	}
	
	//加载所有宠物和伙伴的数据
	public static void LoadAllPetDataFromDat()
	{
		//加载玩家已掌握的宠物ID和已掌握宠物状态
		List<HadPet> hadLst = new List<HadPet>();
		// Unity's PlayerPrefs.GetString returns an empty string when the key is missing. Splitting
		// that yields one empty record, which fails the four-field check below, so a fresh player
		// starts with no owned pets.
		string hadPets = PlayerPrefs.GetString("pet_state");
		if (hadPets != null)
		{
			string[] hads = hadPets.Split('|');
			if (hads != null || hads.Length >= 1)
			{
				foreach (string one in hads)
				{
					if (one == null)
					{
						continue;
					}
					string[] oneHad = one.Split(',');
					// Records with fewer than four comma-separated fields are skipped.
					if (oneHad == null || oneHad.Length < 4)
					{
						continue;
					}
					// A parse failure in any field drops that whole record silently, while the
					// other records still load.
					try
					{
						HadPet onePet = new HadPet();
						onePet.iPetId = int.Parse(oneHad[0]);
						onePet.iLevel = int.Parse(oneHad[1]);
						onePet.iPos = int.Parse(oneHad[2]);
						onePet.aiType = byte.Parse(oneHad[3]);
						hadLst.Add(onePet);
					}
					catch (Exception)
					{
					}
				}
			}
		}
		
		// Clearing both lists makes a reload replace every pet and deployment. PetData objects
		// held elsewhere are no longer part of the roster.
		allPet.Clear();
		battlePet.Clear();
		//加载动态加载宠物升级数据
		if (petLevelUpData == null)
		{
			// The level table loads once per process: the dictionary is created before reading, so
			// later calls skip this block even if the read failed or was partial.
			petLevelUpData = new Dictionary<int, List<PetLevelUpData>>();
			FileIO file = new FileIO("d", "ti_chongwu_dengji.dat", true);
			if (file.CheckFile())
			{
				try
				{
					// Each record is a pet id followed by the level fields in a fixed order. The
					// reads must stay in the order the file was written, or every later field
					// shifts.
					int datCount = file.GetShort();
					for (int i=0; i<datCount; i++)
					{
						int petId = file.GetInt();
						PetLevelUpData data = new PetLevelUpData();
						data.iLevel = file.GetInt();
						data.iFight = file.GetInt();
						
						data.iHp = file.GetInt();
						data.fRecoveryHpTime = file.GetInt();
						data.fRecoveryHp = file.GetFloat();
						
						data.iAttack = file.GetInt();
						data.fAttackInter = file.GetFloat();
						data.fDefense = file.GetFloat();
						
						data.fCritRatio = file.GetFloat();
						
						data.fMinHurtRange = file.GetFloat();
						data.fMaxHurtRange = file.GetFloat();
						
						data.fMinCritHurtRange = file.GetFloat();
						data.fMaxCritHurtRange = file.GetFloat();
						data.SetSkills(file.GetString().Split(','));
						
						data.iUpdateMoney = file.GetInt();
						// Several levels of one pet are appended in file order; ModifyLevelUpData
						// scans that list front to back.
						if (!petLevelUpData.ContainsKey(petId))
						{
							petLevelUpData.Add(petId, new List<PetLevelUpData>());
						}
						petLevelUpData[petId].Add(data);
					}
				}
				catch (Exception exp)
				{
					// An exception ends the read, and the rows read before it stay in the
					// dictionary.
					Debuger.Log(exp.ToString());
				}
			}
			file.Close();
		}
		
		//加载动态加载宠物数据
		FileIO fileStream = new FileIO("d", "ti_chongwu.dat", true);
		if (fileStream.CheckFile())
		{
			try
			{
				// Pet table: a short count, then one record per pet. Its field order must match
				// the GetInt, GetFloat and GetString sequence below exactly.
				int dataCount = fileStream.GetShort();
				
				for (int i = 0; i < dataCount; i++)
				{
					PetData pet = new PetData();
					pet.iGuid = fileStream.GetInt();
					pet.strName = fileStream.GetString();
					// Icon and model are stored as resource ids and resolved to names here.
					pet.strIcon = Resource.GetResName(fileStream.GetInt());
					pet.strModel = Resource.GetResName(fileStream.GetInt());
					pet.fPos_Y = fileStream.GetFloat();
					pet.fPos_Z = fileStream.GetFloat();
					pet.strTimidAI = fileStream.GetString();
					pet.strBraveAI = fileStream.GetString();
					pet.iLevel = fileStream.GetInt();
					pet.fMoveSpeed = fileStream.GetFloat();
					pet.fScale = fileStream.GetFloat();
					pet.iBlindVisual = fileStream.GetInt();
					pet.fVisualScale = fileStream.GetFloat();
					pet.bMaxOther = fileStream.GetByte();
					
					// Colour channels are stored on a 0-255 scale and divided down for Unity's 0-1
					// Color, so 255 becomes 1.0 and 51 becomes 0.2.
					pet.skilColor = new Color(fileStream.GetFloat() / 255, fileStream.GetFloat() / 255, fileStream.GetFloat() / 255, fileStream.GetFloat() / 255);
					pet.SetSkills(fileStream.GetString().Split(','));
					// The field has the form "text,button|sceneId". "Catch,Go|12" gives strGet
					// "Catch", btnDes "Go" and petSceneId 12. Without a "|" part, petSceneId keeps
					// its default. With fewer than two comma parts, strGet and btnDes stay unset.
					string[] strs = fileStream.GetString().Split('|');
					if (strs.Length > 1)
					{
						pet.petSceneId = int.Parse(strs[1]);
					}
					String[] cons = strs[0].Split(',');
					if (cons.Length > 1)
					{
						pet.strGet = cons[0];
						pet.btnDes = cons[1];
					}
					pet.bGetNeedType = fileStream.GetByte();
					pet.iGetNeedValue = fileStream.GetInt();
					
					pet.ComputeDropNeed(fileStream.GetString().Split('|')); //兼容掉落条件逻辑
					pet.fDropPro = fileStream.GetFloat();
					pet.iCatchTime = fileStream.GetByte();
					pet.ComputeCatchNeed(fileStream.GetString().Split('|')); //兼容计数条件逻辑
					
					pet.strDes = fileStream.GetString();
					// Saved state overrides the table's level. A saved position of 0 or more marks
					// the pet deployed, so battlePet follows pet-table order, not save order.
					for (int k=0;k<hadLst.Count;k++)
					{
						if (hadLst[k].iPetId == pet.iGuid)
						{
							pet.isHad = true; 
							pet.iLevel = hadLst[k].iLevel;
							pet.iPos = hadLst[k].iPos;
							pet.bCurrAiType = hadLst[k].aiType;
							if (pet.iPos >= 0)
							{
								battlePet.Add(pet);
							}
							break;
						}
					}
					// Applies the stats of the current level and the costs of the next one,
					// without loading skill icons.
					ModifyLevelUpData(ref pet, false);
					allPet.Add(pet);
					// The first table record becomes firstPet, which SetHavePetOrder always places
					// at the front of allPet.
					if (i == 0)
					{
						firstPet = pet;
					}
				}
			}catch(Exception exp){
				Debuger.Log(exp.ToString());
			}
			
		}
		fileStream.Close();
		
		hadLst.Clear();
		
		//宠物上阵位置数据
		FileIO hadPosFile = new FileIO("d", "ti_chongwu_shangzhen.dat", true);
		if (hadPosFile.CheckFile())
		{
			try
			{
				// Slot table: pairs of shorts giving a minimum player level and a slot count.
				// ModifyPetPosInfo relies on the levels being ascending.
				int posCount = hadPosFile.GetShort();
				playerLevel = new int[posCount];
				hadPetPos = new int[posCount];
				for (int i=0; i<posCount; i++)
				{
					playerLevel[i] = hadPosFile.GetShort();
					hadPetPos[i] = hadPosFile.GetShort();
				}
			}
			catch (Exception exp)
			{
				Debuger.Log(exp.ToString());
			}
		}
		hadPosFile.Close();
	}

	//检验是否掉落宠物
	public static void HandlePetDrop(int petId, Vector3 bornPos)
	{
		// Decides whether the pet with petId appears at bornPos. An owned pet never drops. Every
		// drop condition must pass before any is applied. The random roll comes last, so
		// conditions are consumed even when the roll then fails.
		if (allPet == null)
		{
			return  ;
		}
		
		foreach (PetData pet in allPet)
		{
			if (pet.iGuid != petId) 
			{
				continue;
			}
			
			if (pet.isHad)
			{
				return  ;
			}
			
			if (pet.dropNeed != null && pet.dropNeed.Length > 0)
			{
				foreach (DropPetNeed need in pet.dropNeed)
				{
					if (!need.MeetTheConditions())
					{
						return ;
					}
				}
				
				// The conditions are applied only after the first loop has checked all of them, so
				// a failing condition consumes none.
				foreach (DropPetNeed need in pet.dropNeed)
				{
					need.DoConditions();  //处理掉落条件
				}
			}

			// Random.value lies in [0,1] and the pet spawns when the roll is at most fDropPro.
			// With fDropPro 0.3, a roll of 0.25 spawns it and 0.4 does not. A pet with no catch
			// attempts never spawns.
			if (UnityEngine.Random.value > pet.fDropPro || (pet.iCatchTime) <= 0)
			{
				return ;
			}
			ViewModelRequest request = new ViewModelRequest();
			request.iGUI = (int)GUIType.FIGHT;
			
			request.iActorId = pet.iGuid;
			request.strName = pet.strName;
			request.catchNeed = pet.catchNeed;
			request.bornPos = bornPos;
			request.scale = new Vector3(pet.fScale, pet.fScale, pet.fScale);
			request.iCatchTime = pet.iCatchTime;
			request.strModelName = pet.strModel;
			Control.assetManager.SetActorBornAsset(request);
			// Stops after the first pet with this id.
			break;
		}
	}

	//调整宠物数据
	public static void ModifyLevelUpData(ref PetData pet, bool needToLoadIcon = false)
	{
		if (pet == null)
		{
			return ;
		}
		
		// petLevelUpData is null until LoadAllPetDataFromDat runs, so that load must come first.
		// Pets without level rows keep their table stats.
		if(!petLevelUpData.ContainsKey(pet.iGuid))
		{
			return ;
		}
		// count tracks the two rows wanted, the current level and the next. For a pet at level 3
		// with rows 1 to 5, row 3 fills the stats (count 1) and row 4 fills the iUp fields and
		// cost (count 0), ending the scan. The rows can be in any order.
		int count = 2;
		foreach (PetLevelUpData data in petLevelUpData[pet.iGuid])
		{
			if (data.iLevel == pet.iLevel)
			{
				count--;
				pet.iLevel = data.iLevel;
				pet.iMaxHP = data.iHp;
				pet.fRecoveryHpTime = data.fRecoveryHpTime;
				pet.fRecoveryHp = data.fRecoveryHp;
				pet.iTotalScore = data.iFight;
				pet.iAttack = data.iAttack;
				pet.fAttackInter = data.fAttackInter;
				pet.fDefense = data.fDefense;
				pet.fCritRatio = data.fCritRatio;
				pet.fMinHurtRange = data.fMinHurtRange;
				pet.fMaxHurtRange = data.fMaxHurtRange;
				pet.fMinCritHurtRange = data.fMinCritHurtRange;
				pet.fMaxCritHurtRange = data.fMaxCritHurtRange;
				pet.SetSkills(data.hadSkills, needToLoadIcon);				
				// Unowned pets stop after the current row, so their iUp fields and iUpMoney are
				// not refreshed.
				if (!pet.isHad)
				{
					break;
				}
			}
			// When no next row exists, as at the top level, the iUp fields keep their earlier
			// values. After levelling from 4 to a top level of 5, iUpLevel stays 5, and
			// DrawLevelUpNeed then shows the max-level button.
			if (data.iLevel == pet.iLevel+1)
			{
				pet.iUpLevel = data.iLevel;
				pet.iUpMaxHP = data.iHp;
				
				pet.iUpAttack = data.iAttack;
				pet.fUpDefense = data.fDefense;
				pet.fUpCritRatio = data.fCritRatio;
				pet.fUpMinHurtRange = data.fMinHurtRange;
				pet.fUpMaxHurtRange = data.fMaxHurtRange;
				pet.fUpMinCritHurtRange = data.fMinCritHurtRange;
				pet.fUpMaxCritHurtRange = data.fMaxCritHurtRange;
				
				pet.iUpMoney = data.iUpdateMoney;
				count--;
			}
			if (count <= 0)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Sets the AI type of the first pet with this id; an unknown id changes nothing. It does not
	/// save.
	/// </summary>
	public static void ModifyPetAi(int guid, byte type)
	{
		if (allPet == null)
		{
			return ;
		}
		
		foreach (PetData pet in allPet)
		{
			if (pet.iGuid != guid)
			{
				continue;
			}
			pet.bCurrAiType = type;
			break;
		}
	}

	/// <summary>
	/// Sums combat scores of owned pets whose iPos is 0 or more. Deployment is judged from iPos
	/// here, not from battlePet membership.
	/// </summary>
	public static int GetPetTotalScore()
	{
		if (allPet == null)
		{
			return 0;
		}
		int total = 0;
		foreach (PetData pet in allPet)
		{
			if (pet.isHad && pet.iPos >= 0)
			{
				total += pet.iTotalScore;
			}
		}
		return total;
	}

	/// <summary>
	/// 根据玩家等级，调整玩家可出战的宠物位置
	/// </summary>
	public static void ModifyPetPosInfo(ref int currPos, ref int nextLevel, ref int nextPos)
	{
		// Picks the highest threshold at or below the player level and reports the following
		// threshold as next. With levels [1,10,20], slots [1,2,3] and player level 12: row 0 gives
		// current 1, next 10/2; row 1 gives current 2, next 20/3; row 2 is skipped. At the last
		// row, next equals current. If no threshold is reached, or the table is missing, the ref
		// values stay unchanged.
		if (playerLevel == null)
		{
			return  ;
		}
		int level = PlayerManager.CurrLevel;
		int levelCopy = 0;
		for (int i=0; i<playerLevel.Length; i++)
		{
			// The levelCopy test ignores rows whose level is not above the last one taken.
			if (level >= playerLevel[i] && levelCopy < playerLevel[i])  //key正序存储
			{
				currPos = hadPetPos[i];
				levelCopy = playerLevel[i];
				
				nextLevel = playerLevel[i];
				nextPos = hadPetPos[i];
				if (playerLevel.Length > i+1)
				{
					nextLevel = playerLevel[i+1];
					nextPos = hadPetPos[i+1];
				}
			}
		}
	}
	
	//载入试用宠物
	public static void TryUsePet(int[] pets)
	{
		// For each id, spawns the matching pet as a trial partner (isTryUse) at its current table
		// or saved stats. CancelUsePet later removes partners flagged this way.
		for (int k=0; k<pets.Length; k++)
		{
			foreach (PetData pet in allPet)
			{
				if (pet.iGuid != pets[k]) 
				{
					continue;
				}
				foreach (PartnerState part in PlayerManager.partners)
				{
					if (part.ActorId != pets[k]) 
					{
						continue;
					}
				}
				PetRequest request = new PetRequest();
				request.iActorId = pet.iGuid;
				request.isTryUse = true;
				request.bigType = EActorType.EPartner;
				
				request.strName = pet.strName;
				request.strIcon = pet.strIcon;
				request.strModelName = pet.strModel;
				
				request.iLevel = pet.iLevel;
				request.iMaxHp = pet.iMaxHP;
				request.iCurrHp = pet.iMaxHP;
				request.iAttack = pet.iAttack;
				request.fDefense = pet.fDefense;
				
				
				// lBrushCast is set to the actor id of the controlled player.
				request.lBrushCast = PlayerManager.CurrControlPlayer.iActorId;
				if (PlayerManager.CurrControlPlayerTrans != null)
				{
					request.bornPos = PlayerManager.CurrControlPlayerTrans.position;
				}
				else
				{
					// Before the player transform exists, the scene's spawn point is used instead.
					request.bornPos = SceneManager.sceneData.bornPos;  //降级处理,在玩家初始化前宠物无法获得坐标索引位置
				}
				
				request.strTimidAI = pet.strTimidAI;
				request.strBraveAI = pet.strBraveAI;
				request.bCurrAiType = pet.bCurrAiType;
				// Speed, chase radius and alert range are fixed values here, not taken from the
				// pet table.
				request.fSpeed = 5;
				request.chaseRadius = 15;
				request.fAlert = 15;
				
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
				
				request.blindVisual = pet.iBlindVisual;
				request.visualScale = pet.fVisualScale;
				
				request.scale = new Vector3(pet.fScale, pet.fScale, pet.fScale);
				request.skinColor = pet.skilColor;
				
				// Skill visuals and the blind visual are requested before the spawn request is
				// queued.
				if (request.skills != null)
				{
					foreach (int id in request.skills)
					{
						Control.skillManager.LoadSkillVisual(id, EAssetType.ENormal);
					}
				}
				Control.skillManager.LoadVisual(request.blindVisual, EAssetType.ENormal);
				Control.assetManager.SetActorBornAsset(request);
				break;
			}
		}
	}

	/// <summary>
	/// Marks each trial partner for destroy sync; other partners are untouched.
	/// </summary>
	public static void CancelUsePet()
	{
		foreach (PartnerState part in PlayerManager.partners)
		{
			if (part.isTryUse)
			{
				Control.actorManager.SetDestroySyncState(part.ActorId);
			}
		}
	}
	#endregion

	#region Public
	/// <summary>
	/// Lazy singleton. Free clears petGUI, so the next call after Close builds a new object whose
	/// fields are empty until Init runs.
	/// </summary>
	public static PetGUI Instance()
	{
		if (petGUI == null)
		{
			petGUI = new PetGUI();
		}
		return petGUI;
	}

	/// <summary>
	/// Linear search by id. It returns null when nothing matches, which the boss-pet checks rely on
	/// when iBossPet names no pet.
	/// </summary>
	public static PetData GetPetData(int id)
	{
		if (allPet != null)
		{
			foreach (PetData info in allPet)
			{
				if (info.iGuid == id)
				{
					return info;
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Like GetPetData, but it also returns null for a pet that is not owned.
	/// </summary>
	public static PetData GetHadPetData(int id)
	{
		if (allPet != null)
		{
			foreach (PetData info in allPet)
			{
				if (info.iGuid == id && info.isHad)
				{
					return info;
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// 激活宠物
	/// </summary>
	/// <param name="id">伙伴Id</param>
	/// <param name="value"></param>
	/// <param name="isLogin">如果是在模型载入指定的locationGUI中激活，则代表是角色初始化过程中激活；否则为在gameloop中进行掌握</param>
	public static void SetHadPet(int id, int value = 0, bool isLogin = false, bool isPrompt = true)
	{
		// Marks the pet owned at level 1 and undeployed. An already owned pet returns at once,
		// before any cost or prompt. An unknown id still runs the tutorial check below and then
		// returns.
		if (allPet != null)
		{
			PetData _data = null;
			foreach (PetData info in allPet)
			{
				if (info.iGuid == id)
				{
					if (info.isHad)
					{
						return;
					}
					info.isHad = true;
					info.iLevel = 1;
					info.iPos = -1;
					_data = info;
					break;
				}
			}

			//新手无尽引导 
			bool talePet = false;
			// talePetIds must be set before this runs. Once no listed tutorial pet remains
			// unowned, the tutorial-pet store purchase is completed. This repeats on each later
			// call that gets past the ownership check.
			for (int i = 0; i < talePetIds.Length; i++)
			{
				foreach (PetData pet in allPet)
				{
					if (talePetIds[i] == pet.iGuid && !pet.isHad)
					{
						talePet = true;
					}
				}
			}
			if (!talePet)
			{
				StoreGUI.PurchaaseSucceeded(StoreGUI.talePet.id, true, true);
			}
			
			if (_data == null)
			{
				return;
			}
			// The global new-pet flag is raised only when no screen instance exists; an open
			// screen shows the badge instead.
			if (petGUI == null)
			{
				isGetNewPet = true;
			}
			
			// Loads level-1 stats with skill icons, because the pet may now be displayed.
			ModifyLevelUpData(ref _data, true);
			
			// GetNewPet drives the "new" badge in DrawAllPet; ClickPet and the deploy and rest
			// events remove entries from it.
			if (GetNewPet == null)
			{
				GetNewPet = new List<PetData>();
				GetNewPet.Add(_data);
			}
			else
			{
				GetNewPet.Add(_data);
			}
			
			//扣除花费
			if (value > 0)
			{
				Control.playerManager.ModifyMoney(-value, true, false, "得到宠物", 1);
			}
			
			//是否在gameloop中激活掌握的伙伴
			if (Control.iGameStatus == Control.STATUS_GAMELOOP)
			{
				//弹出领取道具
				List<Props> prop = new List<Props>();
				Props p = new Props();
				p.strName = _data.strName;
				p.iCurStack = 1;
				p.strIcon = _data.strIcon;
				p.iStarLevel = 0;
				prop.Add(p);
				GetPropsTipsGUI.Instance.SetShowProps(prop);
			}

			// A login unlock opens the full new-pet screen. Otherwise a short tip appears if
			// isPrompt is set; the two never both open.
			if (isLogin)
			{
				Control.guiManager.OpenGUI(new GetNewPetGUI(_data, false));
			}
			else if (isPrompt)
			{
				Control.guiManager.OpenGUI(new TipsInfoGUI(1, 2, "恭喜获得新宠物 " +  _data.strName));
			}
		}
	}
	
	/// <summary>
	/// 设置模型
	/// </summary>
	/// <param name="index">索引</param>
	/// <param name="ob">模型</param>
	public void SetModel(int index, GameObject ob)
	{
		// index is a pet guid, not a list position. The view is updated only when that pet is the
		// one on display.
		foreach (PetData info in allPet)
		{
			if (info.iGuid == index)
			{
				info.model = ob;
				if (selectedPet != null && info.iGuid == selectedPet.iGuid)
				{
					modelView.SetModel(info.model, info.fPos_Y, info.fPos_Z, 0);
				}
				break;
			}
		}
	}

	/// <summary>
	/// 商城购买宠物
	/// </summary>
	/// <param name="petId">游戏中宠物ID</param>
	/// <param name="level">宠物等级</param>
	public static void ModifySelfPets(int petId, int level)
	{
		// Sets the new level and then charges iUpMoney. That value still holds the cost computed
		// for the old level's next row, which is this upgrade. For level 3 to 4, the row-4 cost is
		// charged, and ModifyLevelUpData then loads the row-5 cost.
		if (allPet == null)
		{
			return ;
		}
		
		PetData pet = null;
		for (int i=0; i<allPet.Count; i++)
		{
			if (allPet[i].iGuid == petId)
			{
				allPet[i].iLevel = level;
				pet = allPet[i];
				break;
			}
		}
		Control.playerManager.ModifyMoney(-pet.iUpMoney, true, false, "购买宠物", 1);
		ModifyLevelUpData(ref pet, true);
	}
	
	//修改选择的角色后，展示的模型应进行调整
	public void ModifyShowModel()
	{
		// Requires selectedPet and modelView, both set in Init.
		modelView.SetModel(selectedPet.model, selectedPet.fPos_Y, selectedPet.fPos_Z, 0);
	}
	#endregion

	#region 继承
	public void Init()
	{
		// The window is centred: a 1280 screen and an 800 window give x = 240.
		gdata = new GuiData();
		gdata.isShow = false;
		gdata.id = (int)GUIType.PET;
		
		guiRes = new GUIResource("PetGUI", true, 0, 0);
		gdata.width = guiRes.width;
		gdata.height = guiRes.height;
		gdata.x = (Screen.width - gdata.width) * 0.5f;
		gdata.y = (Screen.height - gdata.height) * 0.5f;

		// Row height comes from rect 56, and the scrollable height is that height times the pet
		// count.
		wupinSpace = guiRes.rects[56].height;
		sideWidth = allPet.Count * wupinSpace;
		sliderControl = new SliderControl(new Rect(guiRes.rects[55].x + gdata.x, guiRes.rects[55].y + gdata.y, guiRes.rects[55].width, guiRes.rects[55].height), 
				                               Control.inputManager, gdata, guiRes.rects[18].width, 0);
		//进入GUI后首先排序一次伙伴
		SetHavePetOrder();

		//技能图标位置
		petSkillRect = new Rect[2];
		// Each skill slot after the first is shifted by the gap between rects 34 and 37. If rect
		// 37 is at x 100 and rect 34 at x 180, the slots sit at 100 and 180. petSkillRect is
		// allocated with a fixed length of 2, so it must change together with MAX_SKILL_COUNT.
		for (int i=0; i<MAX_SKILL_COUNT; i++)
		{
			petSkillRect[i] = guiRes.rects[37];
			petSkillRect[i].x = petSkillRect[i].x + (guiRes.rects[34].x - guiRes.rects[37].x)*i;
		}
		// An empty object used only as the position for the level-up effect.
		levelUpEffect = new GameObject();
		levelUpEffect.transform.position = new Vector3(0f, 0.52f, -1.83f);
		modelView = new ModelView(guiRes.rects[57], null, 0.5f, 1.3f, ViewMode.RenderBufferMode);

		LoadIcons();
		LoadObjects();

		// Skill 1 is preselected, and DrawLevelUpNeed indexes hadSkillItems with it, so a shown
		// pet needs at least two skill items.
		iClickSkill = 1;
		if (allPet.Count > 0)
		{
			iSelectedPet = 0;
			selectedPet = allPet[0];
			ModifyLevelUpData(ref selectedPet, true);
			modelView.SetModel(selectedPet.model, selectedPet.fPos_Y, selectedPet.fPos_Z, 0);
		}

		isGetNewPet = false;

		//基础出战宠物信息
		ModifyPetPosInfo(ref iCurrPosCount, ref iNextLevel, ref iNextPosCount);
		iExtraBattle = (int)PlayerManager.currRecord.GetAuxiliary(EAuxiliary.ExtraBattlePet);

		PayGiftBagGUI.GetPayPicture(ref pay1, ref pay2);

		//预加载新宠物标记图片
		getNewPetImage1 = (Texture2D)Resources.Load("UI/ui_new_001", typeof(Texture2D));
	}

	/// <summary>
	/// Re-reads purchased extra slots from the record without rebuilding the screen.
	/// </summary>
	public void RefreshiExtraBattle()
	{
		iExtraBattle = (int)PlayerManager.currRecord.GetAuxiliary(EAuxiliary.ExtraBattlePet);
	}

	/// <summary>
	/// Static check usable without an instance. It sets isGetNewPet when deployed pets are fewer
	/// than base plus extra slots, and it never clears the flag.
	/// </summary>
	public static void IsCanBattlePet()
	{
		if (PlayerManager.currRecord == null)
		{
			return ;
		}
		
		iExtraCount = (int)PlayerManager.currRecord.GetAuxiliary(EAuxiliary.ExtraBattlePet);
		ModifyPetPosInfo(ref iCurCount, ref iNextLeve, ref iNextCount);
		if (battlePet != null && battlePet.Count < iCurCount + iExtraCount)
		{
			isGetNewPet = true;
		}
		else if (battlePet == null)
		{
			isGetNewPet = true;
		}
	}
	
	/// <summary>
	/// Loads 60x60 portraits only where missing. Skill icons at 84x84 are requested again on each
	/// call for items that have an icon name.
	/// </summary>
	private void LoadIcons()
	{
		if (PropsManager.Pet_Debris.icon == null)
		{
			PropsManager.Pet_Debris.icon = Resource.GetIcon(PropsManager.Pet_Debris.strIcon, 60, 60, false, false);
		}
		
		if (allPet.Count <= 0)
		{
			return  ;
		}
		
		foreach (PetData pet in allPet)
		{
			if (pet.texPhoto == null && pet.strIcon != null && pet.strIcon != string.Empty)
			{
				pet.texPhoto = Resource.GetIcon(pet.strIcon, 60, 60, false, false);
			}
			if (pet.hadSkillItems != null)
			{
				foreach (QuickItems item in pet.hadSkillItems)
				{
					if (item.strIcon == null)
					{
						continue;
					}
					item.texPicture = Resource.GetIcon(item.strIcon, 84, 84, false, false);
				}
			}
		}
	}
	
	/// <summary>
	/// Frees only icons that are loaded, and nulls the references so LoadIcons reloads them next
	/// time.
	/// </summary>
	private void FreeIcons()
	{
		if (PropsManager.Pet_Debris.icon != null)
		{
			Resource.FreeIcon(PropsManager.Pet_Debris.strIcon);
			PropsManager.Pet_Debris.icon = null;
		}
		if (pay1 != null)
		{
			Resource.FreeIcon(pay1.strIcon);
			pay1.icon = null;
		}
		if (pay2 != null) 
		{
			Resource.FreeIcon(pay2.strIcon);
			pay2.icon = null;
		}
		if (allPet.Count <= 0)
		{
			return  ;
		}
		
		foreach (PetData pet in allPet)
		{
			if (pet.texPhoto != null)
			{
				Resource.FreeIcon(pet.strIcon);             //图标批量释放
				pet.texPhoto = null;
			}
			if (pet.hadSkillItems != null)
			{
				foreach (QuickItems item in pet.hadSkillItems)
				{
					if (item.strIcon == null || item.texPicture == null)
					{
						continue;
					}
					Resource.FreeIcon(item.strIcon);   //批量释放
					item.texPicture = null;
				}
			}
		}
	}
	
	/// <summary>
	/// Queues a view-model request for every pet. pet.model is assigned in SetModel, not here.
	/// </summary>
	private void LoadObjects()
	{
		if (allPet.Count <= 0)
		{
			return ;
		}
		
		foreach (PetData pet in allPet)
		{
			ViewModelRequest request = new ViewModelRequest();
			request.iActorId = pet.iGuid;
			request.strName = pet.strName;
			request.strModelName = pet.strModel;
			
			request.bigType = EActorType.EViewModel;
			request.iGUI = (int)GUIType.PET;
			request.skinColor = pet.skilColor;
			
			request.scale = new Vector3(pet.fScale, pet.fScale, pet.fScale);
			Control.assetManager.SetActorBornAsset(request);
		}
	}
	
	/// <summary>
	/// Destroys the view models. The model references stay on PetData until SetModel replaces them.
	/// </summary>
	private void FreeObjects()
	{
		if (allPet.Count <= 0)
		{
			return ;
		}
		
		foreach (PetData pet in allPet)
		{
			if (pet.model == null)
			{
				continue;
			}
			GameObject.Destroy(pet.model);
		}
	}
	
	private void Free()
	{
		// Clearing petGUI makes SetHadPet see no screen and makes Instance build a new one.
		petSkillRect = null;
		petGUI = null;
		Resources.UnloadAsset(getNewPetImage1);
		getNewPetImage1 = null;
		FreeIcons();
		FreeObjects();
		if (modelView != null)
		{
			modelView.Free();
			modelView = null;
		}
		GameObject.Destroy(levelUpEffect);
	}
	
	public void Open()
	{
		gdata.isShow = true;
		// Saves the scene ambient light and forces white so the view model renders fully lit.
		// Close restores it, so Open and Close must be paired.
		Utils.currAmbientLight = RenderSettings.ambientLight;
		RenderSettings.ambientLight = Color.white;
		
		if (!GuideManager.isDoingStroy)
		{
			// Outside the story guide, a gift-bag popup is offered under this fixed key, only when
			// CalculatePay returns an id other than -1.
			long key = 8113193222145;
			if (MainIntoGUI.payscene.ContainsKey(key))
			{
				int resultId = PayScene.CalculatePay(MainIntoGUI.payscene[key], true);
				if (resultId != -1)
				{
					Control.guiManager.OpenGUI(new PayGiftBagGUI("宠物系统弹框", resultId, false, 0, 4));
				}
			}
		}
	}
	
	public void Close()
	{
		// Updates the total score on leaving, since levels or deployments may have changed.
		Control.playerManager.ModifyTotalScore();
		RenderSettings.ambientLight = Utils.currAmbientLight;
		
		if (battlePet != null)
		{
			// While the boss pet is deployed, free slots do not raise the flag, matching the badge
			// rule in QuestionWindow.
			if (!battlePet.Contains(GetPetData(PayGiftBagGUI.iBossPet)))  //无尽BOOS
			{
				if (battlePet.Count < iCurrPosCount + iExtraBattle)
				{
					isGetNewPet = true;
				}
			}
		}
		if (GetNewPet != null)
		{
			if (GetNewPet.Count > 0)
			{
				isGetNewPet = true;
			}
		}
		gdata.isShow = false;
		
		// Free runs before gdata is cleared; after this, Action returns early until Init runs
		// again.
		Free();
		logoEffectMat = null;
		gdata = null;
		if (guiRes != null)
		{
			guiRes.Free();
			guiRes = null;
		}
	}
	
	/// <summary>
	/// Per-frame update. The list scroll offset is read only while the window has focus.
	/// </summary>
	public void Action()
	{
		if (gdata == null)
		{
			return ;
		}
		if (gdata.isShow)
		{
			if (modelView != null)
				modelView.Update();

			if (sliderControl != null && gdata != null && gdata.isFocus == true)
			{
				sliderY = sliderControl.SliderUpDown(sideWidth, 0f, false);
			}
		}
	}
	
	public void Draw()
	{
		if (gdata.isShow)
		{
			// Every rect in guiRes is relative to the window origin, because drawing happens
			// inside this group.
			GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
			QuestionWindow(gdata.id);
			GUI.EndGroup();
		}
	}
	
	//角色信息GUI主显示窗口
	void QuestionWindow(int windowId)
	{
		GUI.DrawTexture(guiRes.rects[2], guiRes.images[2]);
		if (GUI.Button(guiRes.rects[3], string.Empty, CommonStyle.returnButtonStyle))
		{
			// Returns straight after closing, so nothing more is drawn with freed data in this
			// frame.
			GUIEvent((int)UIEvent.CLOSE);
			return ;
		}
		
		//商城的按钮
		GUI.DrawTexture(guiRes.rects[4], guiRes.images[4]);
		GUI.DrawTexture(guiRes.rects[5], guiRes.images[5]);
		if (GUI.Button(guiRes.rects[6], string.Empty, CommonStyle.addButtonStyle))
		{
			GUIEvent((int)UIEvent.PETGUI_MALL1);
		}
		GUI.DrawTexture(guiRes.rects[7], guiRes.images[4]);
		if (GUI.Button(guiRes.rects[9], string.Empty, CommonStyle.addButtonStyle))
		{
			GUIEvent((int)UIEvent.PETGUI_MALL2);
		}
		GUI.DrawTexture(guiRes.rects[8], guiRes.images[8]);
		GUI.Label(guiRes.rects[10], PlayerManager.currRecord.iGold + string.Empty, CommonText.str24middleStyles[5]);
		GUI.Label(guiRes.rects[11], string.Format("{0}/{1}", PlayerManager.currRecord.CurrTili, Record.MAX_TILI), CommonText.str24middleStyles[0]);
		// The stamina timer shows only while stamina is below the maximum.
		if (Record.MAX_TILI > PlayerManager.currRecord.CurrTili)
		{
			GUI.Label(guiRes.rects[43], string.Format("({0})", Utils.GetTimeFormat(FightGUI.timeTili, 5)), CommonText.str22middleStyles[9]);
		}
		//科技画中画盒子
		if (pay1.icon != null)
		{
			// Each picture-in-picture box is drawn only when its icon is loaded. An invisible
			// button over it opens the linked gift bag.
			GUI.DrawTexture(guiRes.rects[12], pay1.icon);
			if (GUI.Button(guiRes.rects[12], string.Empty, GUIStyle.none))
			{
				GUIEvent((int)UIEvent.PET_PAY_1);
				return ;
			}
			Graphics.DrawRotateAroundTexture(guiRes.rects[12], CommonTexture.rotateImage1);
		}
		if (pay2.icon != null)
		{
			GUI.DrawTexture(guiRes.rects[13], pay2.icon);
			if (GUI.Button(guiRes.rects[13], string.Empty, GUIStyle.none))
			{
				GUIEvent((int)UIEvent.PET_PAY_2);
				return ;
			}
			Graphics.DrawRotateAroundTexture(guiRes.rects[13], CommonTexture.rotateImage2);
		}

		GUI.DrawTexture(guiRes.rects[14], guiRes.images[14]);
		DrawAllPet();
		DrawLevelUpNeed();

		GUI.DrawTexture(guiRes.rects[46], guiRes.images[46]);
		if (battlePet != null)
		{
			// The slot-free marker shows only when the boss pet is not deployed and the count is
			// below base plus extra slots.
			if (!battlePet.Contains(GetPetData(PayGiftBagGUI.iBossPet)))  //无尽BOOS
			{
				if (battlePet.Count < iCurrPosCount + iExtraBattle)
				{
					Graphics.DrawBattleImage(guiRes.rects[46], guiRes.images[69]);
				}
			}
		}
		GUI.DrawTexture(guiRes.rects[65], guiRes.images[65]);
		GUI.DrawTexture(guiRes.rects[66], guiRes.images[65]);
		if (GUI.Button(guiRes.rects[47], string.Empty, CommonStyle.addButtonStyle))
		{
			GUIEvent((int)UIEvent.PETGUI_TIPS);
			return ;
		}
		if (selectedPet == GetPetData(PayGiftBagGUI.iBossPet))
		{
			GUI.Label(guiRes.rects[63], string.Format("此宠物只可单独出征"), CommonText.str20leftStyles[0]);
		}
		if (battlePet.Contains(GetPetData(PayGiftBagGUI.iBossPet)))
		{
			// With the boss pet deployed, the count is shown as full (for example 3/3), whatever
			// the list size.
			GUI.Label(guiRes.rects[49], string.Format("出征人数：<color=yellow>{0}/{1}</color>人", iCurrPosCount + iExtraBattle, iCurrPosCount + iExtraBattle), CommonText.str20middleStyles[0]);
		}
		else
		{
			GUI.Label(guiRes.rects[49], string.Format("出征人数：<color=yellow>{0}/{1}</color>人", battlePet.Count, iCurrPosCount + iExtraBattle), CommonText.str20middleStyles[0]);
		}
		// The hint adds the purchased extra slots to the next threshold's count.
		GUI.Label(guiRes.rects[50], string.Format("提示:英雄达到{0}级可以出征<color=yellow>{1}</color>人", iNextLevel, iNextPosCount + iExtraBattle), CommonText.str20middleStyles[0]);

		// A deployed pet gets an active rest button, an idle owned pet an active deploy button,
		// and an unowned pet two gray buttons whose clicks are ignored.
		if (selectedPet.isHad && battlePet.Contains(selectedPet))
		{
			if (GUI.Button(guiRes.rects[52], "休息", CommonStyle.buttonStyle1))
			{
				GUIEvent((int)UIEvent.UN_SELECT_PET);
			}
			GUI.Button(guiRes.rects[51], "出征", CommonStyle.buttonGrayStyle);
		}
		else if (selectedPet.isHad)
		{
			GUI.Button(guiRes.rects[52], "休息", CommonStyle.buttonGrayStyle);
			if (GUI.Button(guiRes.rects[51], "出征", CommonStyle.buttonStyle1))
			{
				GUIEvent((int)UIEvent.SELECT_PET);
			}
		}
		else
		{
			GUI.Button(guiRes.rects[52], "休息", CommonStyle.buttonGrayStyle);
			GUI.Button(guiRes.rects[51], "出征", CommonStyle.buttonGrayStyle);
		}
	}

	private void DrawAllPet()
	{
		// The outer group clips to the list area, and the inner group is moved by sliderY and is
		// sideWidth tall.
		GUI.BeginGroup(guiRes.rects[55]);
		GUI.BeginGroup(new Rect(0, sliderY, guiRes.rects[55].width, sideWidth));
		float sliderX;
		float sliderA;
		for (int i=0; i<allPet.Count; i++)
		{

			// Row rects are in window coordinates, so each is offset by minus the list origin plus
			// i rows. With a spacing of 90, row 2 is moved down 180.
			sliderX = -guiRes.rects[55].x;
			sliderA = (-guiRes.rects[55].y + i * wupinSpace);

			// The selected row uses the size of rects 15 and 19; other rows sit at the same place
			// with the size of rects 16 and 20.
			if (iSelectedPet == i)
			{
				GUI.DrawTexture(new Rect(guiRes.rects[15].x + sliderX, guiRes.rects[15].y + sliderA, guiRes.rects[15].width, guiRes.rects[15].height), guiRes.images[15]);
				GUI.DrawTexture(new Rect(guiRes.rects[19].x + sliderX, guiRes.rects[19].y + sliderA, guiRes.rects[19].width, guiRes.rects[19].height), allPet[i].texPhoto);
			}
			else
			{
				GUI.DrawTexture(new Rect(guiRes.rects[15].x + sliderX, guiRes.rects[15].y + sliderA, guiRes.rects[16].width, guiRes.rects[16].height), guiRes.images[16]);
				GUI.DrawTexture(new Rect(guiRes.rects[19].x + sliderX, guiRes.rects[19].y + sliderA, guiRes.rects[20].width, guiRes.rects[20].height), allPet[i].texPhoto);
			}
			if (!allPet[i].isHad)
			{
				GUI.Label(new Rect(guiRes.rects[24].x + sliderX, guiRes.rects[24].y + sliderA, guiRes.rects[24].width, guiRes.rects[24].height), string.Format("未解锁"), CommonText.str20leftStyles[5]);
			}
			else if (battlePet.Contains(allPet[i]))
			{
				GUI.Label(new Rect(guiRes.rects[58].x + sliderX, guiRes.rects[58].y + sliderA, guiRes.rects[58].width, guiRes.rects[58].height), string.Format("出征中"), CommonText.str20leftStyles[7]);
				GUI.Label(new Rect(guiRes.rects[24].x + sliderX, guiRes.rects[24].y + sliderA, guiRes.rects[24].width, guiRes.rects[24].height), string.Format("Lv.{0}", allPet[i].iLevel), CommonText.str20leftStyles[5]);
			}
			else
			{
				GUI.Label(new Rect(guiRes.rects[58].x + sliderX, guiRes.rects[58].y + sliderA, guiRes.rects[58].width, guiRes.rects[58].height), string.Format("休息中"), CommonText.str20leftStyles[0]);
				GUI.Label(new Rect(guiRes.rects[24].x + sliderX, guiRes.rects[24].y + sliderA, guiRes.rects[24].width, guiRes.rects[24].height), string.Format("Lv.{0}", allPet[i].iLevel), CommonText.str20leftStyles[5]);
			}
			GUI.Label(new Rect(guiRes.rects[22].x + sliderX, guiRes.rects[22].y + sliderA, guiRes.rects[22].width, guiRes.rects[22].height), string.Format("{0}", allPet[i].strName), CommonText.str20leftStyles[0]);
			//新英雄通知
			if (GetNewPet != null && GetNewPet.Contains(allPet[i]))
			{
				if (getNewPetImage1 != null)
				{
					GUI.DrawTexture(new Rect(guiRes.rects[15].x + sliderX, guiRes.rects[15].y + sliderA, guiRes.rects[16].width, guiRes.rects[16].height), getNewPetImage1);
				}
			}
			if (GUI.Button(new Rect(guiRes.rects[15].x + sliderX, guiRes.rects[15].y + sliderA, guiRes.rects[15].width, guiRes.rects[15].height), string.Empty, GUIStyle.none))
			{
				// A press counts only when the slider reports a click rather than a drag.
				if (sliderControl.IsClick)
				{
					iClickPet = i;
					GUIEvent((int)UIEvent.NEW_HERO_SELECT);
				}
			}
		}
		GUI.EndGroup ();
		GUI.EndGroup ();

		if (sliderControl.IsNeedDrawBar)
		{
			GUI.DrawTexture(guiRes.rects[17], guiRes.images[17]);
			GUI.Label(sliderControl.SliderBarRect(), string.Empty, CommonStyle.sliderBarStyle);
		}

		// Shows the model view's render target in rect 57, then lets the view draw.
		GUI.DrawTexture(guiRes.rects[57], modelView.RenderTarget);
		if (modelView != null)
		{
			modelView.Show();
		}
	}

	private void DrawLevelUpNeed()
	{
		// Slots skip normal attack skills, so index counts drawn slots while i indexes
		// hadSkillItems. With items [attack, fire, ice], fire is drawn in slot 0 with i=1 and ice
		// in slot 1 with i=2. iClickSkill and iSelectSkill hold item indices.
		for (int i=0; i<MAX_SKILL_COUNT; i++)
		{
			GUI.DrawTexture(petSkillRect[i], CommonTexture.SkillBGRound);
		}
		if (selectedPet.hadSkillItems != null)
		{
			int index = 0;
			for (int i=0; i<selectedPet.hadSkillItems.Length; i++)
			{
				if (index >= petSkillRect.Length)
				{
					break;
				}
				if (selectedPet.hadSkillItems[i].isNormalSkill)
				{
					continue; //不显示攻击技能
				}
				if (iClickSkill == i)
				{
					GUI.DrawTexture(petSkillRect[index], CommonTexture.SelectRound);
				}
				if (selectedPet.hadSkillItems[i].texPicture != null)
				{
					GUI.DrawTexture(petSkillRect[index], selectedPet.hadSkillItems[i].texPicture);
				}
				if (GUI.Button(petSkillRect[index], string.Empty, GUIStyle.none))
				{
					iSelectSkill = i;
					GUIEvent((int)UIEvent.SCROLLBAR_LEVEL);
				}
				index++;
			}
		}

		// Shows the name and description of the chosen item, indexed without a bounds check.
		GUI.Label(guiRes.rects[48], string.Format("{1}：{0}", selectedPet.hadSkillItems[iClickSkill].strDes, selectedPet.hadSkillItems[iClickSkill].strName), CommonText.str20leftStyles[10]);
		
		GUI.DrawTexture(guiRes.rects[21], guiRes.images[21]);
		GUI.DrawTexture(guiRes.rects[23], guiRes.images[23]);
		GUI.Label(guiRes.rects[27], string.Format("{0}", selectedPet.strName), CommonText.str22leftStyles[10]);
		GUI.Label(guiRes.rects[30], string.Format("战力:{0}", selectedPet.iTotalScore), CommonText.str30leftStyles[5]);
		GUI.Label(guiRes.rects[29], string.Format("{0}", selectedPet.strDes), CommonText.str20middleStyles[10]);
		if (selectedPet.isHad)
		{
			GUI.Label(guiRes.rects[31], string.Format("Lv.{0}", selectedPet.iLevel), CommonText.str30leftStyles[0]);
			// iUpLevel comes from the next-level row. At the top level no such row exists, so
			// iUpLevel is not above iLevel and the max-level button appears.
			if (selectedPet.iLevel < selectedPet.iUpLevel) //可以升级时
			{
				GUI.DrawTexture(guiRes.rects[32], guiRes.images[32]);
				GUI.Label(guiRes.rects[33], string.Format("Lv.{0}", selectedPet.iUpLevel), CommonText.str30leftStyles[5]);
				// Shows current value plus gain: HP 500 with next HP 560 reads "500 + 60".
				GUI.Label(guiRes.rects[35], string.Format("生命：{0} + <color={2}>{1}</color>", selectedPet.iMaxHP, selectedPet.iUpMaxHP - selectedPet.iMaxHP, Utils.ColorToHex(CommonText.textColors[5])), CommonText.str22leftStyles[0]);
				GUI.Label(guiRes.rects[36], string.Format("攻击：{0} + <color={2}>{1}</color>", selectedPet.iAttack, selectedPet.iUpAttack - selectedPet.iAttack, Utils.ColorToHex(CommonText.textColors[5])), CommonText.str22leftStyles[0]);
				// Defense is a fraction shown times 100 and floored; both values are floored
				// before subtracting. 0.125 shows as 12.
				GUI.Label(guiRes.rects[39], string.Format("防御：{0} + <color={2}>{1}</color>", Mathf.FloorToInt(selectedPet.fDefense * 100), Mathf.FloorToInt(selectedPet.fUpDefense * 100) - Mathf.FloorToInt(selectedPet.fDefense * 100), Utils.ColorToHex(CommonText.textColors[5])), CommonText.str22leftStyles[0]);
				GUI.Label(guiRes.rects[60], string.Format("需要花费 {0}", selectedPet.iUpMoney), CommonText.str24rightStyles[0]);
				GUI.DrawTexture(guiRes.rects[64], guiRes.images[5]);
				//升级按钮
				if (GUI.Button(guiRes.rects[61], "升级", CommonStyle.buttonStyle5))
				{
					GUIEvent((int)UIEvent.LEVEL);
				}
			}
			else
			{
				GUI.Label(guiRes.rects[35], string.Format("生命：{0}", selectedPet.iMaxHP), CommonText.str22leftStyles[0]);
				GUI.Label(guiRes.rects[36], string.Format("攻击：{0}", selectedPet.iAttack), CommonText.str22leftStyles[0]);
				GUI.Label(guiRes.rects[39], string.Format("防御：{0}", Mathf.FloorToInt(selectedPet.fDefense * 100)), CommonText.str22leftStyles[0]);
				GUI.Button(guiRes.rects[61], "已满级", CommonStyle.buttonGrayStyle);
			}
		}
		else if (!selectedPet.isHad)
		{
			GUI.Label(guiRes.rects[59], string.Format("Lv.{0}", selectedPet.iLevel), CommonText.str30leftStyles[0]);
			GUI.Label(guiRes.rects[35], string.Format("生命：{0}", selectedPet.iMaxHP), CommonText.str20leftStyles[0]);
			GUI.Label(guiRes.rects[36], string.Format("攻击：{0}", selectedPet.iAttack), CommonText.str20leftStyles[0]);
			GUI.Label(guiRes.rects[39], string.Format("防御：{0}", Mathf.FloorToInt(selectedPet.fDefense * 100)), CommonText.str20leftStyles[0]);
			//类型0为试用类型，1为活动成就类型，2为购买货币类型
			if (selectedPet.bGetNeedType == 2)  //购买货币类型
			{
				GUI.Label(guiRes.rects[60], string.Format("需要花费{0}元", selectedPet.iGetNeedValue), CommonText.str24middleStyles[0]);
				if (GUI.Button(guiRes.rects[61], "购买", CommonStyle.buttonStyle5))
				{
					GUIEvent((int)UIEvent.BUY_HERO);
				}
			}
			else if (selectedPet.petSceneId == -1)
			{
				GUI.Label(guiRes.rects[28], selectedPet.strGet, CommonText.str24middleStyles[10]);
				if (GUI.Button(guiRes.rects[61], string.Empty, CommonStyle.buttonStyle5))
				{
					GUIEvent((int)UIEvent.ACTIVE_HERO1);
				}
				GUI.Label(guiRes.rects[62], string.Format("{0}", selectedPet.btnDes), CommonText.str20middleStyles[0]);
			}
			else if (selectedPet.petSceneId == -2)
			{
				GUI.DrawTexture(guiRes.rects[68], guiRes.images[68]);
				if (PropsManager.Pet_Debris.icon != null)
				{
					GUI.DrawTexture(guiRes.rects[67], PropsManager.Pet_Debris.icon);
				}
				int txtIndex = 0;
				// The shard count is coloured by whether 10 have been collected.
				if (PropsManager.Pet_Debris.iCurStack < 10)
				{
					txtIndex = 7;
				}
				else
				{
					txtIndex = 1;
				}
				GUI.Label(guiRes.rects[44], string.Format("<color={1}>{0}</color> / 10", PropsManager.Pet_Debris.iCurStack, Utils.ColorToHex(CommonText.textColors[txtIndex])), CommonText.str24leftStyles[10]);
				if (GUI.Button(guiRes.rects[61], "兑换", CommonStyle.buttonStyle5))
				{
					GUIEvent((int)UIEvent.ACTIVE_HERO2);
				}
			}
			else
			{
				GUI.Label(guiRes.rects[28], selectedPet.strGet, CommonText.str24middleStyles[10]);
				if (GUI.Button(guiRes.rects[61], selectedPet.btnDes, CommonStyle.buttonStyle5))
				{
					GUIEvent((int)UIEvent.GOTO_PVE_MAIN);
				}
			}
		}
	}

	public int CurrentClickButton()
	{
		return -1;
	}
	
	public void DrawHintBox(Rect targetposition, bool showme, HintType type)
	{
	}
	
	public GuiData GetGUIData()
	{
		// Null after Close until Init runs again.
		return gdata;
	}

	//角色单击事件
	public void ClickPet()
	{
		// Reloads stats and the model only when the row changed. Callers set iSelectedPet to -1 to
		// force a refresh after reordering. The new badge of the shown pet is cleared on every
		// call.
		if (iClickPet != iSelectedPet)
		{
			iSelectedPet = iClickPet;
			iClickSkill = 1;
			selectedPet = allPet[iClickPet];
			ModifyLevelUpData(ref selectedPet, true);
			modelView.SetModel(selectedPet.model, selectedPet.fPos_Y, selectedPet.fPos_Z, 0);
		}
		if (GetNewPet != null && GetNewPet.Contains(selectedPet))
		{
			GetNewPet.Remove(selectedPet);
		}
	}
	
	/// <summary>
	/// 处理本界面的响应函数
	/// </summary>
	/// <param name='eventType'>
	/// ui事件类型
	/// </param>
	
	public void GUIEvent(int eventType)
	{
		// The status is recorded before the focus check, so even ignored events update it. Event
		// ids below 101 play the click sound.
		Control.guiManager.currentGUIStatusType = eventType;
		if (!gdata.isFocus)
		{
			return;
		}

		if (!Control.guideManager.CanTriggerUiEvent())
		{
			return ;
		}
		if (eventType < 101)
		{
			Control.audioManager.PlayUISound("ui/anjian", false);
		}
		
		switch (eventType)
		{
		case (int)UIEvent.CLOSE:
			Control.guiManager.CloseGUI();
			break;
		case (int)UIEvent.LEVEL:
			// A pet may not pass the player's level. Gold is checked against the upgrade cost, and
			// on shortage the store opens and the event returns.
			if (selectedPet.iLevel >= PlayerManager.CurrLevel)
			{
				Control.guiManager.OpenGUI(new TipsInfoGUI(1, 2, "宠物等级不能超过角色等级!"));
			}
			else
			{
				if (selectedPet.iUpMoney > PlayerManager.currRecord.iGold)
				{
					Control.guiManager.OpenGUI(new TipsInfoGUI(1, 2, "金币不足!"));
					Control.guiManager.OpenGUI(new StoreGUI(1));
					return ;
				}
				ModifySelfPets(selectedPet.iGuid, selectedPet.iLevel + 1);
				Utils.DisplayLevelUpEffect(levelUpEffect.transform, 1f, Config.LAYER_MODELUI);
				//升级宠物任务计数
				SuccessGUI.SetCurrentTaskNum(ETaskType.EStrongPet, 1, false);
			}
			break;
		case (int)UIEvent.NEW_HERO_SELECT:
			ClickPet();
			break;
		case (int)UIEvent.BUY_HERO:
			// SetHadPet charges iGetNeedValue itself, so this check only guards affordability.
			if (selectedPet.iGetNeedValue > PlayerManager.currRecord.iGold)
			{
				Control.guiManager.OpenGUI(new TipsInfoGUI(1, 2, "金币不足!"));
				Control.guiManager.OpenGUI(new StoreGUI(1));
				return ;
			}
			SetHadPet(selectedPet.iGuid, selectedPet.iGetNeedValue, false);
			SetHavePetOrder();
			break;
		case (int)UIEvent.ACTIVE_HERO:
			if (selectedPet.iGetNeedValue > PlayerManager.currRecord.iGold)
			{
				Control.guiManager.OpenGUI(new TipsInfoGUI(1, 2, "金币不足!"));
				Control.guiManager.OpenGUI(new StoreGUI(1));
				return ;
			}
			SetHadPet(selectedPet.iGuid, selectedPet.iGetNeedValue, false);
			SetHavePetOrder();
			break;
		case (int)UIEvent.GOTO_STORE:
			Control.guiManager.CloseGUI();
			Control.guiManager.OpenGUI(new StoreGUI(1));
			break;
		case (int)UIEvent.PETGUI_MALL1:
			Control.guiManager.OpenGUI(new StoreGUI(1));
			break;
		case (int)UIEvent.PETGUI_MALL2:
			Control.guiManager.OpenGUI(new StoreGUI(2));
			break;

		case (int)UIEvent.SCROLLBAR_LEVEL:
			// Switches the skill whose description is shown.
			if (iSelectSkill != iClickSkill)
			{
				iClickSkill = iSelectSkill;
			}
			break;
		case (int)UIEvent.SELECT_PET: //出征
			if (GetNewPet != null && GetNewPet.Contains(selectedPet))
			{
				GetNewPet.Remove(selectedPet);
			}
			if(battlePet != null)
			{
				// Deployment is refused while the boss pet is out or the base plus extra slots are
				// full. The boss pet itself needs an empty list.
				if (battlePet.Contains(GetPetData(PayGiftBagGUI.iBossPet)) || iCurrPosCount + iExtraBattle <= battlePet.Count)
				{
					Control.guiManager.OpenGUI(new TipsInfoGUI(1, 1, "出征宠物数量已满"));
					return ;
				}
			}
			if (selectedPet == GetPetData(PayGiftBagGUI.iBossPet) && battlePet.Count > 0)
			{
				Control.guiManager.OpenGUI(new TipsInfoGUI(1, 1, "此宠物只能单独出征"));
				return ;
			}
			if (battlePet == null || !battlePet.Contains(selectedPet))
			{
				battlePet.Add(selectedPet);
			}
			SetHavePetOrder();
			//出战处理
			selectedPet.iPos = 1;

			// After reordering, the row is found again by reference and reselected so the
			// highlight follows the pet.
			iClickPet = allPet.IndexOf(selectedPet);
			iSelectedPet = -1;
			ClickPet(); // 调整选择英雄
			break;
		case (int)UIEvent.UN_SELECT_PET: //休息
			if (GetNewPet != null && GetNewPet.Contains(selectedPet))
			{
				GetNewPet.Remove(selectedPet);
			}
			if(battlePet != null)
			{
				if (battlePet.Contains(selectedPet))
				{
					battlePet.Remove(selectedPet);
				}
			}
			SetHavePetOrder();
			//修改状态
			selectedPet.iPos = -1;

			iClickPet = allPet.IndexOf(selectedPet);
			iSelectedPet = -1;
			ClickPet(); // 调整选择英雄
			break;
		case (int)UIEvent.GOTO_PVE_MAIN: //前往活动关卡
			// Opens the scene only when it is available; otherwise a tip says the capture stage is
			// not yet open.
			if (MainIntoGUI.SelectCrossing(selectedPet.petSceneId))
			{
				Control.guiManager.OpenGUI(new MainIntoGUI(selectedPet.petSceneId));
			}
			else
			{
				Control.guiManager.OpenGUI(new TipsInfoGUI(1, 1, "捕捉关卡尚未开启"));
			}
			break;

		case (int)UIEvent.ACTIVE_HERO1: //解锁宠物
			// Gold unlock. SetHadPet charges the cost, and the row is then reselected at its new
			// position.
			if (selectedPet.iGetNeedValue > PlayerManager.currRecord.iGold)
			{
				Control.guiManager.OpenGUI(new TipsInfoGUI(1, 2, "金币不足!"));
				Control.guiManager.OpenGUI(new StoreGUI(1));
				return ;
			}
			SetHadPet(selectedPet.iGuid, selectedPet.iGetNeedValue, false);
			SetHavePetOrder();
			iClickPet = allPet.IndexOf(selectedPet);
			iSelectedPet = -1;
			ClickPet();
			if (GetNewPet != null && GetNewPet.Contains(selectedPet))
			{
				GetNewPet.Remove(selectedPet);
			}
			break;
		
		case (int)UIEvent.ACTIVE_HERO2: //通过碎片合成获得宠物
			// Needs 10 shards and consumes 10. The boss pet is granted through the store purchase
			// path when iBossPet is non-zero and matches. Other pets go through SetHadPet, which
			// also charges iGetNeedValue as money when it is positive.
			if (PropsManager.Pet_Debris.iCurStack < 10)
			{
				Control.guiManager.OpenGUI(new QuestionGUI("碎片不足，请移步幸运商城！", new IsIntoStoreQuestion()));
				return ;
			}
			Control.propsManager.UseBuffProp((int)EPBType.EPetDebris, null, 10, false);
			if (selectedPet.iGuid == PayGiftBagGUI.iBossPet && PayGiftBagGUI.iBossPet != 0)
			{
				StoreGUI.PurchaaseSucceeded(StoreGUI.bossPetStoreId, true, true);
			}
			else
			{
				SetHadPet(selectedPet.iGuid, selectedPet.iGetNeedValue, false);
			}
			SetHavePetOrder();
			iClickPet = allPet.IndexOf(selectedPet);
			iSelectedPet = -1;
			ClickPet();
			break;
		case (int)UIEvent.PETGUI_TIPS:
			Control.guiManager.OpenGUI(new StoreGUI(3));
			break;
		case (int)UIEvent.PET_PAY_1:
			// 科技画中画跳转
			Control.guiManager.OpenGUI(new PayGiftBagGUI("宠物界面", pay1.id, false, 0, 4));
			break;
		case (int)UIEvent.PET_PAY_2:
			// 科技画中画跳转
			Control.guiManager.OpenGUI(new PayGiftBagGUI("宠物界面", pay2.id, false, 0, 4));
			break;
		}
	}
	
	public void SetFoucs(bool ok)
	{
		// Focus also goes to the slider, so scrolling stops while another window is on top.
		gdata.isFocus = ok;
		if (sliderControl != null)
		{
			sliderControl.SetFoucs(ok);
		}
	}
	#endregion
}
