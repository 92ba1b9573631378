/*
 * Drives a player-controlled actor. InitData registers it with the player manager, builds a combo
 * cache for each quick-slot base skill, fetches a move skill and installs a global recovery state.
 * Each living frame, Update advances the state machine and, when input is enabled, turns joystick
 * input or a ground click into a move. DischargeSkill steps through each skill's combo chain
 * within a timing window and starts an attack through the state machine. TriggerAlert keeps the
 * set of monsters in alert range and toggles IsInBattle, which also sets IsInBattle on every
 * partner. HandleBattle and LateUpdate keep a hit counter that times out. DisplayDie and
 * DisplayRevival manage the relive GUI and the data reset.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Unity adds a CharacterController when this component is added to an object that lacks one.
/// </summary>
[RequireComponent(typeof(CharacterController))]
public class PlayerState : MilitaryState 
{
	private Vector3 movement;
	private Vector3 targetLocation;

	private float storeTime;
	private float stroeJoystickX;
	private float stroeJoystickY;
	/// <summary>
	/// Makes the stop and idle transition run only once per joystick release, not on every idle
	/// frame.
	/// </summary>
	private int doOnece = 0;
	private float X;
	private float Y;

	private Dictionary<int, ActionSkill> actionSkills;
	private int lastSelectedSkill;
	private float lastAttackTime;
	/// <summary>
	/// The combo window. DischargeSkill overwrites it with the skill's click_valid_time, and
	/// ModifyAttackTime overwrites it with the given time.
	/// </summary>
	private float BATTER_ATTACK_TIME = 0.5f;	// 牛叉设定技能动作之间的连招时间间隔
	private const float BATTER_ATTACK_EXTRA_TIME = 0.5f;	// 牛叉设定技能动作之间的连招时间的缓冲

	/// <summary>
	/// The value is -1 after the 10-second timeout and 1 or more during a hit streak.
	/// </summary>
	private int	iBattleCount;
	private float lastHitTime;

	// skill for move, it must be public, use for move stop
	public static Skill		moveSkill;

	public PlayerState()
	{
	}
	
	void Awake () 
	{
		InitComponent();

		gameObject.layer = Config.LAYER_PLAYER;
		myNameColor = new Color(1,1,1);
	}

	public override bool IsInBattle
	{
		get
		{
			return base.IsInBattle;
		}
		set
		{
			// Every partner in PlayerManager.partners takes the same battle flag.
			base.IsInBattle = value;
			
			foreach (PartnerState p in PlayerManager.partners)
			{
				p.IsInBattle = value;
			}
		}
	}

	#region  JUDGE
	
	public bool CanChangePlayer
	{
		get
		{
			// The controlled player cannot be changed while it is attacking or being hit.
			return stateMachine.CurrentStatusType != EStatus.EAttack && stateMachine.CurrentStatusType != EStatus.EHit;
		}
	}

	#endregion

	#region ADD_KEY

	public void InitData(BornSync state)
	{
		Camp = CampType.Player;
		
		InitStart();
		
		// 当事人状态 存储 player id中
		Control.playerManager.SetPlayerStateAndTrans(state.iActorId,this ,transform,ref militaryData);
		
		// This must follow SetPlayerStateAndTrans, which fills militaryData by ref.
		militaryData.fRecoveryHP += PlayerManager.currRecord.GetAuxiliary(EAuxiliary.ExtraRecHpRatio);

		CreateComponents();
		
		// 复活的时候用到  
		bornPos = SceneManager.sceneData.bornPos;
		
		InitActionSkills(((Player)militaryData).skillItems);
		
		// 走路速度
		if (nma != null)
			nma.speed = militaryData.fMoveSpeed;
		
		// 移动技能 做了个特殊处理
		SkillData skillData = Control.skillManager.GetSkillData(180801);
		
		moveSkill = Control.skillManager.GetSkill(skillData);
		
		// The recovery status is installed as the global state, separate from the current state.
		stateMachine.SetGlobalState(new RecoverStatus(militaryData.fBaseRecoveryTime));
		
		Idle();
	}
	
	public void EnterFight(bool enter)
	{
		if (isShowHitColor)
		{
			// Any hit tint is cleared before the object is activated or deactivated.
			SetMaterialColor(Color.white, true);
			isShowHitColor = false;
		}
		
		// 清理仇恨
		Control.actorManager.ClearHatre(militaryData.iActorId);
		
		gameObject.SetActive(enter);
	}
	
	private void InitActionSkills(QuickItems[] quickSkillItems)
	{
		actionSkills =  new Dictionary<int, ActionSkill>();
		for (int i=0;i < quickSkillItems.Length;i++)
		{
			// 基础技能
			int id = quickSkillItems[i].iBaseSkillID;
			// Duplicate base ids in the quick slots share one combo cache.
			if (!actionSkills.ContainsKey(id))
			{
				ActionSkill actionSkill = new ActionSkill(id);	// 功能技能的缓存数据
				actionSkills.Add(id, actionSkill);
			}
		}
	}
	
	// 自己的头顶系统信息
	private void OnGUI()
	{
		
		DrawPromptMsg();
		
		if (isShowName)
		{
			DrawName();
		}
		
		DrawBubble();
	}
	#endregion
	
	// Update
	private void Update () 
	{
		// A dead player skips the state update and all input.
		if (stateMachine.CurrentStatusType == EStatus.EDie) return;
		
		// The state machine still updates when input is disabled, because the input check comes
		// after it.
		stateMachine.UpdateCurrState();

		UpdateUIVisiable();
		
		if (!Control.inputManager.IsEnable) return;

		// Joystick values below 0.01 on both axes count as released.
		if (Mathf.Abs(InputManager.moveJoystick.position.x) < 0.01 && 
		    Mathf.Abs(InputManager.moveJoystick.position.y) < 0.01)
		{
			if (doOnece == 0)
			{
				targetLocation = trans.position;
				doOnece = 1;
				stroeJoystickX = 0;
				stroeJoystickY = 0;
				
				// This is a bit test: Idle runs only if the current status has no EAttack bit.
				if ((stateMachine.CurrentStatusType & EStatus.EAttack) == 0)
				Idle();
			}

			// A pending ground hit made while a GUI is open, outside the input limit area, is
			// dropped.
			if (!InputManager.isInLimitArea && Control.sceneManager.isHasRay && Control.guiManager.IsHaveOpenGUI())
			{
				Control.sceneManager.isHasRay = false;
				return;
			}
			if (Control.sceneManager.isHasRay && !Control.inputManager.GetMouseButtonUp(0))	// 点击地面: 下一帧, 界面按钮已处理过这次点击
			{
				Control.sceneManager.isHasRay = false;
				if (!SceneManager.isTouchGUIButton && isCanMechanicMove && stateMachine.IsCanMoveInCurrState())
				{
					targetLocation = Control.sceneManager.hit.point;
					TouchMove();
				}
			}
		}
        else if (isCanMechanicMove && stateMachine.IsCanMoveInCurrState())
        {
            StopDoWaypoint();
			
            X = InputManager.moveJoystick.position.x;
            Y = InputManager.moveJoystick.position.y;
            // The joystick direction is turned into camera space and flattened, and the move
            // target is 5 units ahead in that direction.
            movement = Control.sceneManager.mainCameraScript.transform.TransformDirection(
                                new Vector3(InputManager.moveJoystick.position.x, 0, InputManager.moveJoystick.position.y));
			
            movement.y = 0;
            movement.Normalize();
            
            doOnece = 0;
            targetLocation = trans.position + movement * 5f;
            
            // The stored joystick values update at most every 0.2 s when an axis changes by more
            // than 0.1. Otherwise storeTime is refreshed every 0.5 s.
            if (Mathf.Abs(X - stroeJoystickX) > 0.1 || Mathf.Abs(Y - stroeJoystickY) > 0.1)
            {
                if (Time.time - storeTime >= 0.2)
                {
                    stroeJoystickX = X;
                    stroeJoystickY = Y;
                    storeTime = Time.time;
                }
            }
            else if (Time.time - storeTime >= 0.5)
            {
                storeTime = Time.time;
            }

			JoyMove(targetLocation);
        }
	}
	
	// LateUpdate
	private void LateUpdate()
	{
		LateAction();
		
		// After 10 s without a hit, the counter becomes -1 and the GUI is told.
		if (Time.realtimeSinceStartup - lastHitTime > 10f && iBattleCount > 0)
		{
			iBattleCount = -1;
			Control.fightGUI.ModifyBattleNumber(iBattleCount);
		}
	}

	/// <summary>
	/// 处理战斗次数
	/// </summary>
	public void HandleBattle()
	{
		// For example, the first hit sets 1, and hits within 10 s give 2 and then 3. After the
		// timeout sets -1, the next hit restarts at 1. A gap over 10 s before LateUpdate resets
		// leaves the count unchanged.
		if(iBattleCount <= 0)
		{
			iBattleCount = 1;
		}
		else if(Time.realtimeSinceStartup - lastHitTime <= 10f)
		{
			iBattleCount++;
		}

		Control.fightGUI.ModifyBattleNumber(iBattleCount);
			

		//show battle number;
		lastHitTime = Time.realtimeSinceStartup;
	}

	private void TouchMove()
	{
		Vector3 temp = targetLocation - trans.position;
		temp.y = 0;
		// Targets within 0.1 units horizontally are ignored.
		if (temp.sqrMagnitude <= 0.01f)
		{
			return;
		}

		// 移动
		stateMachine.Move(targetLocation);
	}
	
	private void JoyMove(Vector3 targetPos)
	{
		stateMachine.Move(targetLocation);
	}
	
	// UNUSED
	private void FaceJoystick()
	{
		Vector3 temp = new Vector3(X, 0, Y);
		if (temp.magnitude > 0.1)
		{
			trans.forward = temp.normalized;
		}
	}
	
	public void TriggerAlert(long monsterId, bool isBoss, bool isIn)
	{
		if (isIn)
		{
			if (!enemyInAlert.Contains(monsterId))
			{
                // IsInBattle turns on only when the first monster enters an empty set, and
                // duplicate ids are ignored.
                if (enemyInAlert.Count == 0)
                {
                    IsInBattle = true;
                }
				enemyInAlert.Add(monsterId);
			}
		}
		else
		{
			if (enemyInAlert.Contains(monsterId))
			{
				enemyInAlert.Remove(monsterId);
			}
			
			// Any "out" call with an empty set clears IsInBattle, even for an id that was never
			// added.
			if (enemyInAlert.Count <= 0)
			{
                IsInBattle = false;
			}
		}
	}
	
	#region ATTACK

	public void DischargeSkill(int index)
	{
		if (index < 0 || index >= PlayerManager.CurrQuickSkillItems.Length) 
			return;

		// 主角的技能 
		int skillId = PlayerManager.CurrQuickSkillItems[index].iBaseSkillID;
		int targetSkill = PlayerManager.CurrQuickSkillItems[index].iTargetSkill; //特殊技能
		
		// Once the combo window has passed, every chain restarts and the state machine's attack
		// queue is cleared.
		if((Time.time - lastAttackTime) > BATTER_ATTACK_TIME)
		{
			ClearActionsData();
		}

		if (actionSkills.ContainsKey(skillId))
		{
			int id = actionSkills[skillId].GetCorrectSkill();
			
			// Switching to another skill restarts the previous skill's chain.
			if (skillId != lastSelectedSkill && actionSkills.ContainsKey(lastSelectedSkill))
			{
				actionSkills[lastSelectedSkill].Clear();

			}
			
			lastSelectedSkill = skillId;

			// When the chain yields the base skill, iTargetSkill is used instead. For example,
			// with the chain [100, 101, 102], presses 1, 2, 3 and 4 cast the target skill, 101,
			// 102 and then the target skill again.
			if (skillId == id)
			{
				id = targetSkill;
			}

			DischargeSkill(Control.skillManager.GetSkillData(id), index);
		}
	}

	private void DischargeSkill(SkillData skill, int index)
	{
		if (skill != null) 
		{
			 if (IsSkillCanCast(skill, true))
			{
				
				AttackData data = new AttackData(militaryData, skill, Camp);

				if(data.currSkill == null)
				{
					Debuger.LogError(" null skillData = "+data.iSkillId);
					return;
				}

				data.iEquipPos = index;

				FindTarget(data.currSkill, ref data);

				// AffectAttack gets the time since the last attack. A result of 0 records the time
				// and window, a positive result steps the chain back, and a negative result starts
				// a new AttackStatus.
				int i = stateMachine.AffectAttack(ref data, (Time.time - lastAttackTime));
                if (i >= 0)
                {
                    if (i != 0)
                    {
                        actionSkills[lastSelectedSkill].RemoveBattleSkillAffect();
                    }
                    else
                    {
                        lastAttackTime = Time.time;
						BATTER_ATTACK_TIME = data.click_valid_time;
                    }
				}
				else
				{
					StopDoWaypoint();
					stateMachine.ChangeState(new AttackStatus(bones, data));
				}
			}
			else
			{
				// A skill that cannot be cast rolls the chain back one step, so the next press
				// retries it.
				actionSkills[lastSelectedSkill].RemoveBattleSkillAffect();
			}
		}
	}

	public void ModifyAttackTime(float attTime)
	{
		lastAttackTime = Time.time;
		BATTER_ATTACK_TIME = attTime;
	}

	#endregion
	
	public override void FinishMoveToNextGoal()
	{
		FinishCurrStep();
	}
	
	public void DisplayRevival()
	{
		if (stateMachine.CurrentStatusType != EStatus.EDie) return;
		
		// 数据初始化
		Control.playerManager.ResetPlayersData(militaryData.iActorId, true);
		
		// The relive effect and the GUI close apply only to the controlled player.
		if(militaryData.iActorId == PlayerManager.CurrControlPlayer.iActorId)
		{
			Utils.DisplayReliveEffect(trans);
			Control.guiManager.CloseAllGUI();
		}
		
		ResetIsShowName();

        isCanMechanicMove = Mechanic.IsCanMove(militaryData.iMechanic);

		SetMaterialColor(Color.red, true);
		
		Idle();
	}
	
	public override void RestoreFromStoryMode()
	{
		base.RestoreFromStoryMode();
		
		// The object is deactivated after the base story-mode restore.
		gameObject.SetActive (false);
	}
	
	

	public override void DisplayDie(long killer=-1)
	{
		Control.fightGUI.IsDeathWarning = false;
		Control.bufferManager.ClearBuffers(militaryData.iActorId);
		
		// The relive GUI opens only in a fuben with none already open, and only when switching to
		// another controlled player fails.
		if(Control.guiManager.FindGUI(GUIType.RELIVEGUI) == null)
		{
			if(PlayerManager.IsInFuben )
			{
				Control.guiManager.CloseAllGUI();
				
				ReliveGUI relive;
				
				if(Control.playerManager.GetPlayerCount() == true)
				{
					relive = new ReliveGUI(0,false);
				}
				else
				{
					relive = new ReliveGUI(0,true);
				}

				if(!Control.playerManager.ChangeControlPlayerByIndex(-1))
				{
					Control.guiManager.OpenGUI(relive);
				}
			}
		}
	}

	public void ClearActionsData()
	{
		foreach (ActionSkill actionSkill in actionSkills.Values)
		{
			actionSkill.Clear();
		}

		stateMachine.ClearAttackQueue();
	}

	/// <summary>
	/// Holds one base skill's chain: the base id followed by up to three action skills. An iIndex
	/// of -1 means no step has been taken yet.
	/// </summary>
	private class ActionSkill
	{
		private List<int> actionSkills;
		private int iIndex;

		public ActionSkill(int skillId)
		{
			SkillData skillData = Control.skillManager.GetSkillData(skillId);
			// Missing skill data leaves the list null, so GetCorrectSkill returns -1.
			if (skillData == null)
				return;
			actionSkills = new List<int>();
			actionSkills.Add(skillData.iSkillId);
			if (skillData.iFirActionSkill > 0)
			{
				actionSkills.Add(skillData.iFirActionSkill);
			}
			if (skillData.iSecActionSkill > 0)
			{
				actionSkills.Add(skillData.iSecActionSkill);
			}
			if (skillData.iThrActionSkill > 0)
			{
				actionSkills.Add(skillData.iThrActionSkill);
			}
			iIndex = -1;
		}

		public int GetCorrectSkill()
		{
			// 第几个动作自动向下查找
			if (actionSkills == null || actionSkills.Count < 1)
			{
				return -1;
			}
			
			iIndex++;
			// The index wraps with a modulo; with 3 entries, an iIndex of 3 gives entry 0.
			return actionSkills[iIndex % actionSkills.Count];
		}

		public void RemoveBattleSkillAffect()
		{
			// The step back is clamped at 0, so a rollback from the first step sends the next
			// press to entry 1.
			iIndex--;
			if (iIndex < 0)
			{
				iIndex = 0;
			}
		}

		public void Clear()
		{
			iIndex = -1;
		}
	}
}
