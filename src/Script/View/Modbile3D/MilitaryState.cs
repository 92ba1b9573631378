/*
 * Shared runtime behaviour for combat units: it keeps a Military data record for the unit and runs
 * a StateMachine. Action updates the overhead UI and the current state each frame, LateAction
 * updates the global recovery state, and Draw paints the name, prompt messages and speech bubble
 * when the head is on screen and near the controlled player. Hits go from PlayHit through
 * HandleHitAffect into ModifyProperty or into Buffer objects handed to the buffer manager, and
 * ModifyProperty raises toDie so callers can run DisplayDie. Movement uses either a NavMeshAgent
 * (DoWaypoint/StopDoWaypoint) or direct CharacterController steps (MoveToGoal). InitComponent must
 * run before InitData and before any per-frame call, because it creates stateMachine, promptToShow
 * and enemyInAlert.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// 所有军队的基类，例如玩家、宠物、怪物等
public class MilitaryState : ActorBehaviour, IMonoBehaviour
{
	// 离开战斗时间
	protected const float EXIT_BATTLE_TIME = 10.0f;
	// 提示间隔时间
	protected const float PROMPT_INTERVAL = 3.0f;

	// AI脚本
	protected AIBehaviour aiBehaviour;
	// 角色数据
	protected Military militaryData;
					 // 提示数据
	protected PromptMsg[] promptToShow;
	// 自动隐藏脚本
	protected RoleTransparent	autoTransparent;

	// 移动方向
	protected Vector3 moveDirection;

	// 最后的一次反应时间
	protected float lastReactionTime = 0.0f;
	// 是否显示名字
	protected bool isShowName = false;
	// 名字颜色（服务器级）
	protected Color myNameColor;
	// 名字矩形
	protected Rect myNameRect;
	// 玩家名可以查看信息的矩形
	protected Rect myNameClickRect;
	// 是否在战斗状态
	protected bool isInBattle = false;

	// 人物距离本地人物的距离
	protected float fDistWithLocalPlayer;
	// 本地人物物体
	protected Transform playerTrans;

	// 泡泡类
	protected MsgBubble msgBubble;

	// 保存危险列表
	protected List<long> enemyInAlert;

	// 强制可视状态，用来解决自身脚本不可视的状态下变化为可视状态的问题
	protected int iEnforceVisible;
	// 是否是隐藏状态
	protected bool isInvisible;

	// 最后的位置
	protected Vector3 lastPos;

	// 上一次的高度
	protected float fLastHeight;

	// 所在位置的停留次数
	protected int iStayCount;

	// 冲击效果的持续时间
	protected float fStrideEffectDuration;
	// 血条的显示状态
	protected bool isHeadVisibleToCamera;

	// 跳跃回避系数--怪物在飞跳跃的时候，宠物就会自动回避，该系数用来缓冲
	protected int iHeightDodge;

	// 出生位置
	protected Vector3 bornPos;
	// 战斗出生位置
	protected Vector3 battleBornPos;
	// 战斗出生方向
	protected Vector3 battleBornDir;

	// 宠物是否在待机状态下有出现在该范围
	protected bool isExistPet;

	// hp血条矩形
	protected Rect myHpRect;

	// 记录血的比例
	protected float hp;

	// 当前的机制
	protected int iCurrMechanic;

	// 是否正在路点中
	public bool isDoingWaypoint = false;

	// 寻路组件
	protected NavMeshAgent nma;

	// 头顶图片矩形
	protected Rect petHeadRect;

	/// <summary>
	/// True only during the 0.1 second window of ChangeMaterialColor, while the hit color is
	/// applied to the materials.
	/// </summary>
	protected bool isShowHitColor = false;

	// 战斗时间
	protected float fFightingTime = -1f;
	// 最后出现的提示索引
	protected int iLastPromptIndex = -1;

	// 队形机制是否能移动
	protected bool isCanMechanicMove = true;

	// 变身
	protected int iTransfiguration = -1;

	// 故事模式当前步骤ID
	protected int iStroyIndex = -1;

	// 初始化组件
	protected void InitComponent()
	{
		// Waypoint walking starts off; StopDoWaypoint only tears down the agent while this flag is
		// true.
		isDoingWaypoint = false;// 非路点行走
		// Assumes a CharacterController is already on the object; a slope limit of 90 degrees lets
		// it walk up any slope.
		controller = gameObject.GetComponent<CharacterController>();
		controller.slopeLimit = 90;
		// Five fixed prompt slots; a null entry is a free slot, and every prompt loop in this
		// class is hardcoded to 5 to match.
		promptToShow = new PromptMsg[5];
		enemyInAlert = new List<long>();
		// Action, LateAction, every state property and most public methods dereference
		// stateMachine, so nothing else may run before this.
		stateMachine = new StateMachine(this);
		
		myHpRect = new Rect();
		// The HP bar takes its size from the background texture scaled by the screen factors; if
		// that texture is missing, the rect stays zero-sized.
		if(Resource.militaryHpTexture[0] != null)
		{
			myHpRect.width = Resource.militaryHpTexture[0].width * Utils.imageScaleX;
			myHpRect.height = Resource.militaryHpTexture[0].height * Utils.imageScaleY;
		}
	}

	// 设置组件
	protected void CreateComponents()
	{
		// 导航组件
		nma = gameObject.AddComponent<NavMeshAgent>();
		// The agent turns and accelerates almost instantly, and it stays disabled until DoWaypoint
		// enables it; StopDoWaypoint disables it again, so it steers only while a waypoint is
		// active.
		nma.angularSpeed = 3600;
		nma.acceleration = 100;
		nma.enabled = false;

		float figureSize = militaryData.fFigure * militaryData.fSize;
		if(figureSize < 0.5f) figureSize = 0.5f;
		else if(figureSize >= 0.5f && figureSize <= 1.5f) figureSize = 1.0f;
		else figureSize = 2;

		// Reuses an existing RoleTransparent if there is one; Hide, Emerge and DestroySelf all go
		// through this component.
		autoTransparent = GetComponent<RoleTransparent>();
		if(autoTransparent == null) autoTransparent = gameObject.AddComponent<RoleTransparent>();
		autoTransparent.Init(militaryData.strModel, false);
	}

	// 自定义的初始化处理
	// 宠物的初始化数据来自军团，怪物的出生位置来自导航点
	public virtual void InitData(MilitaryRequest state)
	{
		// Caches the controlled player's transform so that FrameCountAction can measure distance
		// for the draw cutoff in IsHeadVisibleToCamera.
		playerTrans = PlayerManager.CurrControlPlayerTrans;

		// Stored only; the state passed in supplies nothing else here.
		bornPos = state.bornPos;

		// 其他组件初始化
		InitStart();

		// CreateComponents reads militaryData.fFigure, fSize and strModel, so militaryData must
		// already be assigned at this point.
		CreateComponents();
		// 以上重载方法使用
		stateMachine.SetGlobalState(new RecoverStatus(militaryData.fBaseRecoveryTime));

		// Every unit starts in the idle state once the recovery global state is installed.
		Idle();
	}

	// 切换操作游戏人物
	public void ChangeControlPlayer()
	{
		// Called after control switches to another character, so that distances are measured from
		// the new one.
		playerTrans = PlayerManager.CurrControlPlayerTrans;
	}

	// 绘制头顶信息
	protected bool Draw()
	{
		// Returns whether anything was drawn. The HP bar and the head image are drawn separately
		// by DrawHpRect and DrawHeadImage.
		if(IsHeadVisibleToCamera())
		{
			DrawPromptMsg();
			if(isShowName)
			{
				DrawName();
			}
			DrawBubble();
			return true;
		}
		return false;
	}

	// 每帧更新
	protected bool Action()
	{
		// UI visibility and prompt timers are updated before the state step; the method always
		// returns true.
		UpdateUIVisiable();
		stateMachine.UpdateCurrState();
		return true;
	}

	// 更新头顶界面的显示数据
	protected void UpdateUIVisiable()
	{
		// headCube is tested first, so a unit without a head object is never treated as visible
		// and keeps its last computed rects.
		isHeadVisibleToCamera = headCube != null && Utils.IsVisibleFromCamera(headCube.transform.position, Control.sceneManager.mainCamera);
		if(isHeadVisibleToCamera)
		{
			// Projects the head position through the main camera to place the name; the pet head
			// image is a fixed 42x42 rect scaled to the screen.
			myNameRect = Utils.GetStringRect(militaryData.strName, Control.sceneManager.mainCamera, headCube.transform.position, CommonText.str26middleStyles[0]);
			petHeadRect = Utils.GetRect(42f * Utils.scaleX, 42f * Utils.scaleY, Control.sceneManager.mainCamera, headCube.transform.position);
			// The click rect grows the name rect by one pixel on each side; for example, a name at
			// (50,30) sized 100x20 gives (49,29) sized 102x22.
			myNameClickRect = new Rect(myNameRect.x - 1, myNameRect.y - 1, myNameRect.width + 2, myNameRect.height + 2);
		}

		if(msgBubble != null)
		{
			msgBubble.Action();
		}

		// Counts down every frame with no floor, so after the effect ends the value becomes
		// negative.
		fStrideEffectDuration -= Time.deltaTime;

		// A prompt returning 2 has finished and frees its slot, and the last-prompt index is reset
		// so CalculateMsgInitPos never measures against a freed slot; a return of 3 asks for the
		// position to be computed again.
		for(int i = 0; i < 5; i++)
		{
			if(promptToShow[i] == null) continue;

			int result = promptToShow[i].Action();
			if(result == 2)
			{
				promptToShow[i] = null;
				if(iLastPromptIndex == i) iLastPromptIndex = -1;
			}
			else if(result == 3)
			{
				CalculateMsgInitPos(promptToShow[i], i);
			}
		}
	}

	// 延迟更新
	protected bool LateAction()
	{
		// The global state (set to RecoverStatus in InitData) does not tick while paused or dead,
		// so a dead unit does not regenerate.
		if(Control.Pause) return false;
		if(stateMachine.CurrentStatusType == EStatus.EDie) return false;

		stateMachine.UpdateGlobalState();
		return true;
	}

	public void HandlerEvent(int event_type, IMonoBehaviour sender)
	{
	}

	// 是否能够绘制血条
	protected bool IsHeadVisibleToCamera()
	{
		// Three gates apply: the head must be in the camera view, name display must not be
		// disabled, and the unit must be within 15 units of the controlled player. The distance is
		// refreshed only by FrameCountAction, so before its first run the default of 0 counts as
		// near.
		if(!isHeadVisibleToCamera) 
			return false;
		
		// 是否启用了非主窗口显示
		if(Config.isDisableShowName) 
			return false;
		
		// 过远的人物不进行绘制
		if(fDistWithLocalPlayer > 15.0f)
			return false;

		return true;
	}

	// 更改血条的位置
	protected void ModifyHpRect()
	{
		// Centers the bar on the name and sits it just above; for example, name x=100, width 60
		// and bar width 40 give bar x = 100+30-20 = 110.
		if(!IsHeadVisibleToCamera()) return;

		// x : 名字居中   y : 名字的顶端
		myHpRect.y = myNameRect.y - myHpRect.height;
		myHpRect.x = myNameRect.x + myNameRect.width / 2 - myHpRect.width / 2;
		
		// The fill ratio is current over max HP, for example 30/120 = 0.25; the clamp keeps HP
		// outside 0..max from over- or under-filling the bar.
		hp = (float)militaryData.iCurrHP / militaryData.iMaxHP;
		hp = Mathf.Clamp(hp, 0.0f, 1.0f);
	}

	// 绘制头部图片
	protected void DrawHeadImage()
	{
		if(!IsHeadVisibleToCamera()) return;
		// Drawn only under the same visibility and distance gates as the name.
		GUI.DrawTexture(petHeadRect, FightGUI.petHeadImage);
	}

	// 绘制名字，其他玩家都将被绘制
	protected void DrawName()
	{
		// Draws the name with the overhead name color and two text styles taken from CommonText.
		Graphics.DrawName(militaryData.strName, myNameRect, myNameColor, 
		                                  CommonText.str26middleStyles[0], 
		                                  CommonText.str26middleStyles[9]);
	}

	// 绘制提示文本
	protected void DrawPromptMsg()
	{
		// Each occupied slot draws itself; the positions were set earlier by CalculateMsgInitPos
		// and IncreasePromptMsg.
		for(int i = 0; i < 5; i++)
		{
			if(promptToShow[i] == null) continue;
			promptToShow[i].Draw();
		}
	}

	// 绘制泡泡
	protected void DrawBubble()
	{
		if(msgBubble != null)
		{
			// The bubble is anchored to the name rect, so it follows the name on screen.
			msgBubble.Draw(myNameRect);
		}
	}

	// 绘制自己的可view血条
	protected void DrawHpRect()
	{
		// The background is drawn at full width, then a GUI group hp*width wide clips the
		// foreground, which is drawn at full size so it is cropped rather than squashed. For
		// example, hp 0.25 on an 80-wide bar shows 20 pixels. It relies on ModifyHpRect having run
		// this frame.
		GUI.DrawTexture(myHpRect, Resource.militaryHpTexture[0]);
		GUI.BeginGroup(new Rect(myHpRect.x, myHpRect.y, hp * myHpRect.width, myHpRect.height), string.Empty);
		GUI.DrawTexture(new Rect(0, 0, myHpRect.width, myHpRect.height), Resource.militaryHpTexture[1]);
		GUI.EndGroup();
	}

	// 获取角色数据
	public BaseObject GetData()
	{
		// The unit data is exposed only as its BaseObject type.
		return militaryData;
	}

	// 返回当前的状态
	public EStatus CurrState
	{
		get {return stateMachine.CurrentStatusType;}
	}
	
	public EStatus LastState
	{
		get { return stateMachine.LastStatusType;}
	}

	public int ActorId
	{
		get { return militaryData.iActorId;}
	}

	public EActorType ActorType
	{
		get { return militaryData.iBigType;}
	}

	// 是否死亡
	public bool IsDead
	{
		get 
		{
			// The Unity null check makes a destroyed GameObject count as dead before the state
			// machine is read.
			if(gameObject == null) return true;
			return stateMachine.CurrentStatusType == EStatus.EDie;
		}
	}

	// 是否可视
	public bool IsVisible
	{
		get
		{
			// True if any skinned mesh child is rendered by any camera; a unit with no skinned
			// meshes always reports false.
			Renderer[] render = GetComponentsInChildren<SkinnedMeshRenderer>();
			foreach(Renderer renderer in render)
			{
				if(renderer.isVisible) return true;
			}
			return false;
		}
	}

	// 同步的服务器状态和军队状态--如玩家脚本和服务器双方血量的同步信息
	public void MessageControl(SyncState state)
	{
		// The reaction time is stamped before the dead filter, so ignored messages still count as
		// a reaction.
		if(state == null) return;

		lastReactionTime = Time.time;

		// 死亡状态下除复活、销毁多余物体以外的信息不再处理
		if(stateMachine.CurrentStatusType == EStatus.EDie 
			&& state.type != SyncState.SyncDataType.Revival
			&& state.type != SyncState.SyncDataType.DestroySelf)
			return;

		// While dead, only Revival and DestroySelf get this far. A Revival message must really be
		// a RevivalSync, otherwise the cast throws.
		switch(state.type)
		{
		case SyncState.SyncDataType.Die:

			break;

		case SyncState.SyncDataType.Revival:
			
			RevivalSync revial = (RevivalSync)state;
			DisplayRevival(revial);

			break;

		case SyncState.SyncDataType.DestroySelf:

			// A server request to remove the unit; the false argument is the die flag of
			// DestroySelf.
			DestroySelf(false);
			break;

		case SyncState.SyncDataType.SkillMove:

			break;
		}
	}

	// 宠物的选中状态
	public void SetSelected(bool select)
	{
		// Player characters ignore selection; every other type goes through the virtual
		// HandlerSelected.
		if(militaryData.iBigType == EActorType.EPlayer) 
		{
			return;
		}
			
		HandlerSelected(select);
	}

	// 处理战斗中的字样效果
	public void AddPromptMsg(PromptMsg msg)
	{
		// The message takes the first free slot; when all five are busy, it is dropped silently.
		for(int i = 0; i < 5; i++)
		{
			if(promptToShow[i] == null)
			{
				promptToShow[i] = msg;
				
				// 炫耀字样不需要重新设置Y坐标值
				if(promptToShow[i].state != 0)
				{
					// Messages with state 0 keep the position they were given; all others are
					// spaced against earlier prompts.
					CalculateMsgInitPos(promptToShow[i], i);
				}

				break;
			}
		}
	}

	// 处理玩家角色（人物和宠物）的某些机制不能移动
	public void SetMechanic(bool isAdd, int value)
	{
		// Only values that fit in one byte (0..255) are accepted; anything else is ignored with no
		// change.
		if(value >= 256 || value < 0)
			return;
		
		if(isAdd)
		{
			// Adding ORs the bits into the mask; for example, mask 0101 plus value 0010 gives
			// 0111.
			militaryData.iMechanic = militaryData.iMechanic | value;

			// If the added bits include move, park, control or die and the state machine allows an
			// interrupt, waypoint walking is cancelled and the unit goes idle at once.
			if(((value & (byte)EMechanicType.EMove) != 0) || 
			   ((value & (byte)EMechanicType.EPark) != 0) ||
			   ((value & (byte)EMechanicType.EControl) != 0) ||
			   ((value & (byte)EMechanicType.EDie) != 0))
			{
				if(stateMachine.CanBeStride(true))
				{
					StopDoWaypoint();
					Idle();
				}
			}
		}
		else 
		{
			// The non-add path replaces the whole mask with value instead of clearing bits from
			// it.
			militaryData.iMechanic = value;
		}

		// Movement permission is recomputed from the whole mask after either path; a unit that was
		// walking is stopped if it may no longer move.
		isCanMechanicMove = Mechanic.IsCanMove(militaryData.iMechanic);
		if(!isCanMechanicMove && stateMachine.CurrentStatusType == EStatus.EMove)
		{
			StopDoWaypoint();
			Idle();
		}
	}

	public int CurMechanic
	{
		get{return militaryData.iMechanic;}
	}

	public int CurrHp
	{
		get { return militaryData.iCurrHP;}
	}

	public int MaxHp
	{
		get {return militaryData.iMaxHP;}
	}

	// 设置名字的颜色
	public void SetNameColor(Color color)
	{
		myNameColor = color;
	}

	// 返回看向的位置
	public Vector3 ToLookPos()
	{
		// The look point is 1.5 units above the transform origin, which sits at the feet.
		return trans.position + Vector3.up * 1.5f;
	}

	public Vector3 GetPosition()
	{
		return trans.position;
	}
	
	// 处理被选中的效果，暂时只处理NPC
	protected virtual void HandlerSelected(bool isSelected)
	{
	}

	// 帧计数
	public virtual void FrameCountAction()
	{
		// Without a controlled player transform, the distance keeps its last value.
		if(playerTrans != null)
		{
			fDistWithLocalPlayer = Vector3.Distance(trans.position, playerTrans.position);
		}
	}

	// 每秒调用一次
	public void RecoveryHp()
	{
		// fRecoveryHP is a fraction of max HP per call; for example, 0.02 of 500 adds 10, and the
		// cast truncates to whole HP. Going through ModifyProperty means it is clamped at max and
		// does nothing while dead.
		if(militaryData.fRecoveryHP <= 0f)
			return;
		bool toDie = false;
		ModifyProperty(EMiliAttr.ECurHP, (int)(militaryData.fRecoveryHP * militaryData.iMaxHP), true, -1, ref toDie);
	}
	
	// 增加buff效果，buffer来自技能或者装备等
	public void DisplayBufEffect(Buffer buf, bool recover = false)
	{
		// With recover true, the buffer manager resets this unit's mechanics and the dead check is
		// skipped; otherwise a dead unit is left unchanged.
		if(buf == null) return;

		bool toDie = false;
		if(recover)
		{
			Control.bufferManager.ResetRoleMechanic(this, militaryData.iActorId);
		}
		else
		{
			if(IsDead) return;

			// 第一影响
			buf.fFirAffectValue += ModifyProperty(buf.firProperty, buf.fFirProValue, true, buf.iRoleId, ref toDie);
			// The value ModifyProperty really applied after clamping is added to fFirAffectValue.
			// A damage number is shown only for property indices below 3 and a value that is
			// nonzero after truncation, so 0.7 shows nothing. Green is used only for a cure buff
			// on current HP.
			if((int)buf.firProperty < 3 && Mathf.Abs((int)buf.fFirProValue) != 0)
			{
				ECombatColor color = ECombatColor.ERED;
				if(buf.effectType == EEffectType.ECureBuff)
				{
					if(buf.firProperty == EMiliAttr.ECurHP) color = ECombatColor.EGREEN;
				}
				else
				{
					color = ECombatColor.ERED;
				}
				
				CombatPromptMsg msg = new CombatPromptMsg(Mathf.Abs((int)buf.fFirProValue), false, color);
				AddPromptMsg(msg);
			}
			
			// 第二影响
			if(buf.isAffSecPro)
			{
				// The second property is optional and uses the same prompt and color rules as the
				// first.
				buf.fSecAffectValue += ModifyProperty(buf.secProperty, buf.fSecProValue, true, buf.iRoleId, ref toDie);
				if((int)buf.secProperty < 3 && Mathf.Abs((int)buf.fSecProValue) != 0)
				{
					ECombatColor color = ECombatColor.ERED;
					if(buf.effectType == EEffectType.ECureBuff)
					{
						if(buf.secProperty == EMiliAttr.ECurHP) color = ECombatColor.EGREEN;
					}
					else
					{
						color = ECombatColor.ERED;
					}
					
					CombatPromptMsg msg = new CombatPromptMsg(Mathf.Abs((int)buf.fSecProValue), false, color);
					AddPromptMsg(msg);
				}
			}
		}
	}

	// 修改角色的属性值
	// ref bool toDie 表示修改属性时出现角色死亡，根据返回值装备基础属性来决定
	// cast 表示释放buf或者debuf的Id
	public float ModifyProperty(EMiliAttr property, float value, bool isAdd, int cast, ref bool toDie)
	{
		// Returns the change actually applied after clamping, or 0 when dead or when the property
		// is not handled. For example, HP 90/100 plus 30 clamps to 100 and returns 10. toDie is
		// only ever set to true here, never reset.
		if(stateMachine.CurrentStatusType != EStatus.EDie)
		{
			float result = 0;
			switch (property)
			{
			case EMiliAttr.ECurHP:

				if(isAdd) 
				{
					result = militaryData.iCurrHP;
					// Negative adds are damage: they add hatred toward caster cast by the
					// truncated amount and, outside the guide dungeon, may trigger the partner HP
					// guide story.
					militaryData.iCurrHP += (int)Mathf.Round(value); 
					if(value < 0) 
					{
						if(aiBehaviour != null) 
						{
							// 添加仇恨值
							aiBehaviour.ModifyHatred(cast, Mathf.Abs((int)value));
						}

						// 如果不是新手副本
						if(SceneManager.sceneData.iSceneID != MainIntoGUI.GUIDE_FUBEN)
						{
							if(militaryData.iBigType == EActorType.EPartner)
							{
								if(!GuideManager.hadGuidePartnerUseHp)
									Control.guideManager.DoStroy(GuideManager.PARTNER_USE_HP);
							}
						}
					}
				}
				else 
				{
					militaryData.iCurrHP = (int)Mathf.Round(value);
				}
				
				// Current HP stays within 0..max no matter what was added or set.
				militaryData.iCurrHP = Mathf.Clamp(militaryData.iCurrHP, 0, militaryData.iMaxHP);
				
				result = militaryData.iCurrHP - result;
				
				if(militaryData.iCurrHP <= 0) 
					toDie = true;
				
				// The low-HP warning covers only the controlled character and turns on at or below
				// 30% of max, for example at 60 HP or less when max is 200.
				if(militaryData.iActorId == PlayerManager.CurrControlPlayer.iActorId)
				{
					if(militaryData.iCurrHP <= militaryData.iMaxHP * 0.3f)
					{
						Control.fightGUI.IsDeathWarning = true;
					}
					else
					{
						Control.fightGUI.IsDeathWarning = false;
					}
				}

				break;
			case EMiliAttr.EMaxHP:
				result = militaryData.iMaxHP;
				if(isAdd) militaryData.iMaxHP += (int)Mathf.Round(value);
				else militaryData.iMaxHP = (int)Mathf.Round(value);
				// All other attributes are floored at 0 but have no upper bound.
				militaryData.iMaxHP = Mathf.Max(militaryData.iMaxHP, 0);
				result = militaryData.iMaxHP - result;
				break;
			case EMiliAttr.ERecHP:
				result = militaryData.fRecoveryHP;
				if(isAdd) militaryData.fRecoveryHP += value;
				else militaryData.fRecoveryHP = value;
				militaryData.fRecoveryHP = Mathf.Max(militaryData.fRecoveryHP, 0);
				result = militaryData.fRecoveryHP - result;
				break;
			case EMiliAttr.EAttack:
				result = militaryData.iAttack;
				if(isAdd) 
				{
					militaryData.iAttack += (int)Mathf.Round(value);
				}
				else 
				{
					militaryData.iAttack = (int)Mathf.Round(value);
				}
				militaryData.iAttack = Mathf.Max(militaryData.iAttack, 0);
				result = militaryData.iAttack - result;
				break;
			case EMiliAttr.EDefense:
				result = militaryData.fDefense;
				if(isAdd) 
				{
					militaryData.fDefense += value;
				}
				else 
				{
					militaryData.fDefense = value;
				}
				militaryData.fDefense = Mathf.Max(militaryData.fDefense, 0);
				result = militaryData.fDefense - result;
				break;
			case EMiliAttr.EAttInter:
				result = militaryData.fAttackInterval;
				if(isAdd)
				{
					militaryData.fAttackInterval += value;
				}
				else 
				{
					militaryData.fAttackInterval = value;
				}
				militaryData.fAttackInterval = Mathf.Max(militaryData.fAttackInterval, 0.0f);
				result = militaryData.fAttackInterval - result;
				break;
			case EMiliAttr.EVelocity:
				result = militaryData.fMoveSpeed;
				if(isAdd)
				{
					militaryData.fMoveSpeed += value;
				}
				else 
				{
					militaryData.fMoveSpeed = value;
				}
				militaryData.fMoveSpeed = Mathf.Max(militaryData.fMoveSpeed, 0.0f);
				result = militaryData.fMoveSpeed - result;
				break;
			case EMiliAttr.ECritRatio:
				result = militaryData.fCritRatio;
				if(isAdd)
				{
					militaryData.fCritRatio += value;
				}
				else 
				{
					militaryData.fCritRatio = value;
				}
				militaryData.fCritRatio = Mathf.Max(militaryData.fCritRatio, 0);
				result = militaryData.fCritRatio - result;
				break;
			case EMiliAttr.ECritHurtRange:
				result = militaryData.fMaxCritHurtRange;
				if(isAdd)
				{
					militaryData.fMaxCritHurtRange += (int)Mathf.Round(value);
				}
				else 
				{
					militaryData.fMaxCritHurtRange = (int)Mathf.Round(value);
				}
				militaryData.fMaxCritHurtRange = Mathf.Max(militaryData.fMaxCritHurtRange, 0);
				result = militaryData.fMaxCritHurtRange - result;
				break;
			case EMiliAttr.EHurtRange:
				result = militaryData.fMaxHurtRange;
				if(isAdd)
				{
					militaryData.fMaxHurtRange += (int)Mathf.Round(value);
				}
				else 
				{
					militaryData.fMaxHurtRange = (int)Mathf.Round(value);
				}
				militaryData.fMaxHurtRange = Mathf.Max(militaryData.fMaxHurtRange, 0);
				result = militaryData.fMaxHurtRange - result;
				break;
			}
			return result;
		}
		return 0f;
	}

	public virtual void ResetIsShowName()
	{
	}
	
	// 当前被击中，受到的伤害值由技能决定
	public override void PlayHit(Hit hit, BulletHelper bullet)
	{
		// Dead or destroying units ignore hits. A monster with small type 4 also ignores bullets
		// of skill type 2 or higher and bullets cast by partners.
		if(stateMachine.CurrentStatusType == EStatus.EDie || stateMachine.CurrentStatusType == EStatus.EDestroy) 
			return;

		// 当被大招击中的时候--大招击中时不能产生冲击效果
		if(militaryData.iBigType == EActorType.EMonster && militaryData.iSmallType == 4)
		{
			// 被已攻击方式的大招冲击
			if(bullet.bulletEffect.skillType >= 2) 
			{
				return;
			}

			// 被同类大招攻击
			if(bullet.bulletEffect.castType == EActorType.EPartner)
			{
				return;
			}
		}

		bool toDie = false;
		// 核心逻辑处理
		if(PlayHit(bullet.bulletEffect, ref toDie) || toDie)
		{
			// 处理角色死亡以及冲击背景怪物动作下的情形--单只大螃蟹不作处理---暂时写死
			if(!(militaryData.iBigType == EActorType.EMonster && militaryData.iSmallType == 4))
			{
				stateMachine.PlayHit(bones, hit, bullet, toDie, true);
			}
		}
		else 
		{
			// 播放被击中特效
			if(hit.visual_effect.asset != null && hit.visual_effect.asset.Length > 0)
			{
				Transform parent = trans;
				if(bones.ContainsKey(hit.visual_effect.binding))
				{
					parent = bones[hit.visual_effect.binding];
				}
				EffectManager.Instance.PlayVisualEffect(parent, hit.visual_effect, 1f, -1);
			}
			
			//撞击时变色
			StartCoroutine(ChangeMaterialColor(hit.hit_color));
		}
		
		// Death handling runs after the hit reaction so the reaction can start first.
		if(toDie)
		{
			DisplayDie();
		}
	}

	IEnumerator ChangeMaterialColor(Color clr)
	{
		// The hit color is applied for 0.1 seconds, then SetMaterialColor is called again with the
		// second flag set to true.
		isShowHitColor = true;
		SetMaterialColor(clr, false);
		yield return new WaitForSeconds(0.1f);
		SetMaterialColor(clr, true);
		isShowHitColor = false;
	}

	// 播放受击效果--只有当血量为零的时候才会设置toDie为真，如果toDie为真，则Hit负责设置死亡事件
	protected bool PlayHit(BulletEffect bullet, ref bool toDie)
	{
		// A hit cast by the controlled player tells that player's state to handle battle.
		if(bullet.iCastRole == PlayerManager.CurrControlPlayer.iActorId && PlayerManager.CurrControlPlayerState != null)
		{
			PlayerManager.CurrControlPlayerState.HandleBattle();
		}

		bool haveSth = false;
		bool isStride = false;
		if(bullet.firEffect != null)
		{
			// An effect with probability 0 or less always fires; otherwise it fires when the roll
			// is at or below the probability, so 0.3 fires on about 30% of hits.
			if(bullet.fFirEffectPro <= 0 || UnityEngine.Random.value <= bullet.fFirEffectPro)
			{
				HandleHitAffect(bullet, bullet.firEffect, bullet.fFirEffectFirAffectValue, bullet.fFirEffectSecAffectValue, ref isStride, ref toDie);
				haveSth = true;
			}
		}
		
		if(bullet.secEffect != null)
		{
			if(bullet.fSecEffectPro <= 0 || UnityEngine.Random.value <= bullet.fSecEffectPro)
			{
				HandleHitAffect(bullet, bullet.secEffect, bullet.fSecEffectFirAffectValue, bullet.fSecEffectSecAffectValue, ref isStride, ref toDie);
				haveSth = true;
			}
		}
		
		if(bullet.thrEffect != null)
		{
			if(bullet.fThrEffectPro <= 0 || UnityEngine.Random.value <= bullet.fThrEffectPro)
			{
				HandleHitAffect(bullet, bullet.thrEffect, bullet.fThrEffectFirAffectValue, bullet.fThrEffectSecAffectValue, ref isStride, ref toDie);
				haveSth = true;
			}
		}
		
		// Extra effects have no probability roll; each one applies, paired by index with its value
		// arrays.
		if(bullet.extraEffect != null && bullet.extraEffect.Length > 0)
		{
			for(int i = 0; i < bullet.extraEffect.Length; i++)
			{
				HandleHitAffect(bullet, bullet.extraEffect[i], 
				                bullet.fExtraEffectFirAffectValue[i], bullet.fExtraEffectSecAffectValue[i], 
				                ref isStride, ref toDie);
				haveSth = true;
			}
		}
		
		// isStride is true if any effect applied asked for a stride reaction.
		return isStride;
	}
	
	/// <summary>
	/// Formula-based effects recompute their values from this unit's own data; otherwise the values
	/// carried by the bullet are used.
	/// </summary>
	protected void HandleHitAffect(BulletEffect hit, Effect ef, float firValue, float secValue, ref bool isStride, ref bool toDie)
	{
		if(hit == null || ef == null) return;
		
		// 动态技能
		if((int)ef.firFormula > (int)EFormulaType.EBEGIN)
		{
			firValue = AttackData.ComputeEffectValue((int)ef.firFormula, ef.fFirCardinal, ef.fFirVariable, militaryData);
		}
		
		if(ef.isHasSecAffect && (int)ef.secFormula > (int)EFormulaType.EBEGIN)
		{
			secValue = AttackData.ComputeEffectValue((int)ef.secFormula, ef.fSecCardinal, ef.fSecVariable, militaryData);
		}
		
		switch (ef.type)
		{
		case EEffectType.EHurt:
			// Damage applies only to property indices 0..2.
			if((byte)ef.firProperty > 2) return;
			// Example: base 100 with defense 0.2 gives 80; a non-crit roll of 0.2 gives 96; extra
			// hurt of 0.5 gives 144. Skill type below 2 uses the normal hit ranges, and other
			// types use the skill ranges.
			try 
			{
				// 防御力作用系数
				firValue *= (1 - militaryData.fDefense);
				// 是否暴击和最大暴击系数
				bool isCrit = false;
				if(hit.skillType < 2) 
				{
					isCrit = UnityEngine.Random.value <= hit.fCastCritRatio;
					firValue *= isCrit ?
						(1 + UnityEngine.Random.Range(hit.fCastMinCritRange, hit.fCastMaxCritRange)) :
							(1 + UnityEngine.Random.Range(hit.fCastMinHurtRange, hit.fCastMaxHurtRange));
				}
				else 
				{
					isCrit = UnityEngine.Random.value <= hit.fCastSkCritRatio;
					firValue *= isCrit ?
						(1 + UnityEngine.Random.Range(hit.fCastSkMinCritHurtRange, hit.fCastSkMaxCritHurtRange)) :
							(1 + UnityEngine.Random.Range(hit.fCastSkMinHurtRange, hit.fCastSkMaxHurtRange));
				}
				
				// 附加最大伤亡系数
				firValue *= (1 + hit.fExtraHurt);
				// Any damage below 1, including negative values from defense above 1, becomes 1.
				CheckHurtOrCure(ref firValue);
				
				if(ef.isHasSecAffect && (byte)ef.secProperty < 3)
				{
					secValue *= (1 - militaryData.fDefense);
					if(hit.skillType < 2) 
					{
						// The second value reuses the crit roll of the first, so both crit or
						// neither does.
						secValue *= isCrit ?
							(1 + UnityEngine.Random.Range(hit.fCastMinCritRange, hit.fCastMaxCritRange)) :
								(1 + UnityEngine.Random.Range(hit.fCastMinHurtRange, hit.fCastMaxHurtRange));
					}
					else 
					{
						secValue *= isCrit ?
							(1 + UnityEngine.Random.Range(hit.fCastSkMinCritHurtRange, hit.fCastSkMaxCritHurtRange)) :
							(1 + UnityEngine.Random.Range(hit.fCastSkMinHurtRange, hit.fCastSkMaxHurtRange));
					}
					
					// 附加最大伤亡系数
					secValue *= (1 + hit.fExtraHurt);
					CheckHurtOrCure(ref secValue);
				}
				CombatPromptMsg msg = new CombatPromptMsg(Mathf.Abs((int)firValue), isCrit,
					CombatPromptMsg.GetColor(false, hit.skillType, ef.firProperty));
				AddPromptMsg(msg);
				// After this call firValue holds the applied HP change, which is negative for
				// damage, and that value feeds the stride ratios.
				firValue = ModifyProperty(ef.firProperty, -firValue, true, hit.iCastRole, ref toDie);
				
				// 设置冲击值
				EActorType miliType = militaryData.iBigType;
				// A nonzero small type shifts the enum, for example big type plus 4, to pick the
				// stride rule for that subtype.
				if(militaryData.iSmallType > 0) 
					miliType = (EActorType)((int)militaryData.iBigType + militaryData.iSmallType);
				if(!isStride) isStride = Utils.IsStrided(miliType, firValue / (float)militaryData.iCurrHP, firValue / (float)militaryData.iMaxHP,
				                                         (float)militaryData.iCurrHP / (float)militaryData.iMaxHP);
				
				if(ef.isHasSecAffect)
				{
					msg = new CombatPromptMsg(Mathf.Abs((int)secValue), false,
					                          CombatPromptMsg.GetColor(false, hit.skillType, ef.secProperty));
					AddPromptMsg(msg);					
					secValue = ModifyProperty(ef.secProperty, -secValue, true, hit.iCastRole, ref toDie);
					
					// 设置冲击效果
					if(!isStride) isStride = Utils.IsStrided(miliType, firValue / (float)militaryData.iCurrHP, firValue / (float)militaryData.iMaxHP,
					                                         (float)militaryData.iCurrHP / (float)militaryData.iMaxHP);
				}

				// 能否被冲击
				if(isStride) isStride = stateMachine.CanBeStride(false);
				
				// 如果攻击方暴击了，直接屏幕震动
				if(isCrit && hit.iCastRole == PlayerManager.CurrControlPlayer.iActorId)
				{
					Control.fightGUI.DrawCritHit();
				}
			}
			catch(Exception ex)
			{
				// An exception is only logged; changes already applied before the failure remain.
				Debuger.Log(ex.ToString());
			}
				
			break;
		case EEffectType.ECure:
			if((byte)ef.firProperty > 2) return;

			// Healing is floored at 1, shown as a number, and applied directly.
			CheckHurtOrCure(ref firValue);
			
			CombatPromptMsg cureMsg = new CombatPromptMsg(Mathf.Abs((int)firValue), false, 
				                              CombatPromptMsg.GetColor(true, hit.skillType, ef.firProperty));
			AddPromptMsg(cureMsg);
			firValue = ModifyProperty(ef.firProperty, firValue, true, hit.iCastRole, ref toDie);
			
			if(ef.isHasSecAffect && (byte)ef.secProperty < 3 )
			{
				CheckHurtOrCure(ref secValue);
				cureMsg = new CombatPromptMsg(Mathf.Abs((int)secValue), false, 
				                          CombatPromptMsg.GetColor(true, hit.skillType, ef.secProperty));
				AddPromptMsg(cureMsg);
				secValue = ModifyProperty(ef.secProperty, secValue, true, hit.iCastRole, ref toDie);
			}
				
			break;
		case EEffectType.EHurtBuff:
			if((byte)ef.firProperty > 2) return;	// 属性大于2，都是人物效果
			try 
			{
				CheckHurtOrCure(ref firValue);
				if(ef.isHasSecAffect) CheckHurtOrCure(ref secValue);
				
				// Damage over time is not applied here; a Buffer carrying negated values is queued
				// with the buffer manager, with this unit as target and the bullet's caster.
				Buffer hurtBuf = new Buffer(ef);
				hurtBuf.effectType = EEffectType.EHurtBuff;
				hurtBuf.fFirProValue = -firValue;
				hurtBuf.iRoleId = militaryData.iActorId;
				hurtBuf.script = this;
				hurtBuf.skillType = hit.skillType;
				hurtBuf.iCastId = hit.iCastRole;
				if(hurtBuf.isAffSecPro) hurtBuf.fSecProValue = -secValue;
				
				Control.bufferManager.AddBuffer(hurtBuf);
			}
			catch(Exception ex)
			{
				Debuger.Log(ex.ToString());
			}
			
			break;
		case EEffectType.ECureBuff:
			if((byte)ef.firProperty > 2) return;
			
			// Heal over time works like the damage buffer but keeps positive values.
			Buffer cureBuf = new Buffer(ef);
			cureBuf.effectType = EEffectType.ECureBuff;
			cureBuf.fFirProValue = firValue;
			cureBuf.iRoleId = militaryData.iActorId;
			cureBuf.script = this;
			cureBuf.iCastId = hit.iCastRole;
			cureBuf.skillType = hit.skillType;
			if(cureBuf.isAffSecPro) cureBuf.fSecProValue = secValue;
			
			Control.bufferManager.AddBuffer(cureBuf);
			
			break;
		case EEffectType.EDeBuff:
			// A debuff on property indices 0..2 with no mechanic is skipped; a mechanic, or a
			// property index above 2, makes it a buffer.
			if((byte)ef.firProperty < 3 && ef.mechanic <= 0) return;	// 属性小于等于2，都是机制效果

			Buffer deBuf = new Buffer(ef);
			deBuf.effectType = EEffectType.EDeBuff;
			deBuf.fFirProValue = -firValue;
			deBuf.iRoleId = militaryData.iActorId;
			deBuf.skillType = hit.skillType;
			deBuf.script = this;
			deBuf.iCastId = hit.iCastRole;
			if(deBuf.isAffSecPro) deBuf.fSecProValue = -secValue;
			Control.bufferManager.AddBuffer(deBuf);
			
			break;
		case EEffectType.EGainBuff:
			// Same rule as the debuff, with positive values.
			if((byte)ef.firProperty < 3 && ef.mechanic <= 0)
				return;

			Buffer gainBuf = new Buffer(ef);
			gainBuf.effectType = EEffectType.EGainBuff;
			gainBuf.fFirProValue = firValue;
			gainBuf.iRoleId = militaryData.iActorId;
			gainBuf.skillType = hit.skillType;
			gainBuf.script = this;
			gainBuf.iCastId = hit.iCastRole;
			if(gainBuf.isAffSecPro) gainBuf.fSecProValue = secValue;

			Control.bufferManager.AddBuffer(gainBuf);
			
			break;
		}
	}
	
	// 统一对伤害和治愈属性值进行处理
	protected void CheckHurtOrCure(ref float value)
	{
		// Floors a hurt or cure amount at 1; for example, 0.4 or -5 becomes 1.
		if(value < 1) value = 1;
	}

	// 转动当前角色姿势
	protected void ChangeCurrentPos(Vector3 pos, bool needToIdle = true)
	{
		trans.position = pos;
		// fLastHeight is kept equal to the new position's height.
		fLastHeight = trans.position.y;

		// 状态转为空闲
		if(needToIdle && stateMachine.CurrentStatusType == EStatus.EMove)
			Idle();
	}

	protected Vector3 GetAbsTerrainPos(Vector3 pos)
	{
		// Snaps y to the terrain under pos. If no terrain is found, the controlled player's foot
		// height is used; if there is no player either, pos comes back as GetTerrainPos left it.
		if(!Utils.GetTerrainPos(ref pos, controller.height, EXIT_BATTLE_TIME))
		{
			// 如果宠物始终遇不到高地，就以玩家脚底板来算
			if(PlayerManager.CurrControlPlayerTrans != null)
				pos.y = PlayerManager.CurrControlPlayerTrans.position.y;
		}
		return pos;
	}

	// 绘制提示文本，将重置泡泡的数据
	public void DrawText(string content, Color color, float remainTime)
	{
		// The bubble is created lazily and then reused; each call replaces the text, color and
		// lifetime of the previous one.
		if(msgBubble == null)
		{
			msgBubble = new MsgBubble();
		}
		
		msgBubble.InitAttr(content, color, remainTime);
	}
	
	// 通过恢复血量和蓝量来进行激活
	public bool DisplayRecoveyHpByProp(float ratio)
	{
		// Fails when dead or already at full HP. Otherwise it adds ratio of max HP, for example
		// 0.25 of 400 = 100, and returns true even if clamping trims the amount.
		if(stateMachine.CurrentStatusType == EStatus.EDie) return false;
		if(militaryData.iCurrHP >= militaryData.iMaxHP) return false;

		bool toDie = false;
		ModifyProperty(EMiliAttr.ECurHP, militaryData.iMaxHP * ratio, true, -1, ref toDie);
		// 显示增加血量的效果
		Utils.DisplayAddHpEffect(trans);

		return true;
	}

	// 显示死亡时刻的效果--killer为-1表示是对方主动停止冲击让人物设置的死亡
	// 否则是技能或者buffer使人物是去了生命，killer为技能或者buffer的主人
	public virtual void DisplayDie(long killer = -1)
	{
		// Hatred is always cleared. Only units with a death visual are hidden instantly, play that
		// effect at ground level and are flagged for destroy sync; this method does not change the
		// state machine.
		Control.actorManager.ClearHatre(militaryData.iActorId);
		if(militaryData.iDeathVisual > 0)
		{
			Hide(false, 0);
			
			Vector3 pos = trans.position;
			Utils.GetTerrainPos(ref pos, 2.0f, EXIT_BATTLE_TIME);
			Control.skillManager.AddVisualEffect(militaryData.iDeathVisual, pos, -1f, VisualScale);
			
			Control.actorManager.SetDestroySyncState(militaryData.iActorId);
		}
	}
	
	// 角色复活动作--复活模式暂时直接确立为回城复活
	protected void DisplayRevival(RevivalSync revial)
	{
		// Only a dead unit can revive. Stats are reset to base values and the controller is
		// re-enabled before the unit moves.
		if(stateMachine.CurrentStatusType != EStatus.EDie) return;
		
		RecoverPlayerData();
		
		controller.enabled = true;
		
		// 设置复活位置
		Vector3 point = new Vector3(revial.pos.x, trans.position.y, revial.pos.y);
		trans.position = GetAbsTerrainPos(point);

		Idle();
	}

	// 完成当前的故事步骤
	public void FinishCurrStep()
	{
		// Reports the stored step index to the guide manager, then clears it so the same step is
		// not finished twice.
		Control.guideManager.FinishCurrSubStep(iStroyIndex);
		iStroyIndex = -1;
	}
	
	// 显示故事模式步骤
	public void DisplayStroyStep(ref GuideSubStep step)
	{
		if(step == null) return;

		iStroyIndex = step.iIndex;
		switch(step.type)
		{
		case GuideType.EMove:
			// A horizontal distance over 0.1 (squared 0.01) starts a move. The step speed
			// overwrites fMoveSpeed until RestoreFromStoryMode restores the base speed.
			Vector3 b = new Vector3(step.goal.x, trans.position.y, step.goal.y) - trans.position;
			if(b.sqrMagnitude > 0.01f)
			{
				militaryData.fMoveSpeed = step.fSpeed;
				stateMachine.Move(step.goal);
				stateMachine.isStroyStep = true;
			}
			else
			{
				// Already at the goal, the step is marked finished at once and the unit turns
				// toward the target actor if it exists.
				step.isFinish = true;
				GameObject obj = Control.actorManager.FindActor(step.iTargetId);
				if(obj != null)
					TurnTo(obj.transform.position);
			}
			break;
		
		case GuideType.ERotation:
			float rot = 0;
			GameObject target = Control.actorManager.FindActor(step.iTargetId);
			if(target != null)
			{
				Vector3 pos = target.transform.position;
				// With a target, rot is the unsigned angle between the facing direction and the
				// target (0..180). Without one, the yaw gap is wrapped into 0..360; for example,
				// goal 30 from 350 gives 40.
				rot = Vector3.Angle(pos - trans.position, trans.forward);
			}
			else 
			{
				rot  = Mathf.Repeat(step.goal.y - trans.eulerAngles.y, 360f);
			}
			
			if(rot <= 0)
			{
				step.isFinish = true;
			}
			else
			{
				stateMachine.isStroyStep = true;
				stateMachine.ChangeState(new RotationStatus(rot, step.fSpeed));
			}
			break;
			
		case GuideType.EAction:
			// The animation name is the text after the last underscore, so "npc_wave" plays "wave"
			// and a name with no underscore is used whole. The step finishes at once.
			int index = step.strAction.LastIndexOf("_");
			string name = step.strAction.Substring(index + 1);
			PlayAnimation(name);
			Control.guideManager.FinishCurrSubStep(step.iIndex);
			break;
		}
	}
	
	// 路点达到终点
	public bool WaypointToGoal(Vector3 goal)
	{
		// 当出现特殊情况时，导航组件不起作用
		if(nma == null || !nma.enabled) return true;
		
		// A missing or disabled agent counts as arrived, and an enabled one counts as arrived once
		// it is within 0.1 units.
		if(nma.remainingDistance < 0.1f) 
			return true;
		return false;
	}
	
	// 路点转换到目的地，直接进行方向移动
	public bool MoveToGoal(Vector3 start, Vector3 goal, float dis = 0, bool isFaceTarget = true)
	{
		// 方向变量
		moveDirection = goal - trans.position;
		
		// 方向变量向量太小，可以认为已经移动到了目的地
		if(moveDirection.sqrMagnitude - dis <= 0.01f)
		{
			// Returns true when the goal is reached, passed, or given up on; false means one more
			// step was taken.
			return true;
		}
		
		// 当起始方向和终点方向相反的时候，可认为已经超越了终点
		Vector3 direction = goal - start;
		direction.y = moveDirection.y;
		// A negative dot product between the remaining vector and start-to-goal means the unit has
		// passed the goal.
		if(Vector3.Dot(moveDirection, goal - start) < 0f)
			return true;
		
		// 角色在运动过程中，不能够被障碍物挡住--表示角色已运动到了另一个坐标系
		// 表示移动的时候没有遇到障碍物
		Vector3 dif = (trans.position - lastPos) / Time.deltaTime;
		dif.y = 0.0f;
		// Horizontal speed since lastPos under 1 unit/s for two calls in a row counts as stuck.
		// Within 5 units of the goal, a stuck unit reports arrival; farther away, only monsters
		// do, and other types keep walking.
		if(dif.magnitude < 1f)
		{
			iStayCount ++;
			if(iStayCount >= 2)
			{
				iStayCount = 0;
				// 大于5米限制距离可以设置为真--怪物除外
				if(moveDirection.magnitude - dis > 5.0f)
				{
					// 如果是怪物的话，卡住就卡住了，让其继续走
					if(militaryData.iBigType == EActorType.EMonster)
					{
						return true;
					}
				}
				else 
				{
					return true;
				}
			}
		}
		else 
		{
			// lastPos only moves while the unit is moving, so the next speed check measures from
			// the last point where it was moving.
			lastPos = trans.position;
			iStayCount = 0;
		}
		
		// 指向目标点
		moveDirection = moveDirection.normalized;
		moveDirection.y = 0;

		if(isFaceTarget)
		{
			if(!(militaryData.iBigType == EActorType.EMonster && militaryData.iSmallType == 4)) //除八爪鱼外的怪物都朝向目的点
			{
				trans.forward = moveDirection;
			}
		}
		// 添加重力作用
		moveDirection += Physics.gravity;
		
		moveDirection *= militaryData.fMoveSpeed * Time.deltaTime;
		
		// 执行移动
		controller.Move(moveDirection);
		
		return false;
	}

	// 重载方法实现不同的需求
	public virtual void FinishMoveToNextGoal()
	{
	}
	
	// 判断当前人物面对的观察目标
	protected bool IsPlayerFaceTarget(Transform target)
	{
		// Facing means the angle to the target is below Config.REQUEST_ATTACK_ANGLE.
		return IsPlayerFaceTarget(target.position);
	}

	protected bool IsPlayerFaceTarget(Vector3 goalPos)
	{
		return AngleWithTarget(goalPos) < Config.REQUEST_ATTACK_ANGLE;
	}

	// 销毁角色对象
	public virtual void DestroySelf(bool die)
	{
		// hack到人物
		if(this is PlayerState) return;

		// Player units are never destroyed here. Other units leave both actor registries first, so
		// lookups stop finding them while they fade.
		if(ActorManager.allActor.ContainsKey(militaryData.iActorId))
		{
			ActorManager.allActor.Remove(militaryData.iActorId);
			ActorManager.allActorScript.Remove(militaryData.iActorId);
		}
		// 先把碰撞盒删掉
		Collider[] cols = GetComponentsInChildren<Collider>();
		foreach(Collider col in cols)
		{
			col.enabled = false;
		}
		
		// 如果玩家没有下次进图的需求的时候才会渐变消失
		if(autoTransparent != null)
		{
			// With a transparency script, the object fades and is destroyed once hidden; otherwise
			// it is destroyed at once.
			autoTransparent.DestroyAfterHide = true;
			Hide(true, 0);
		}
		else Destroy(gameObject);
	}

	// 是否是一只怪物
	public bool IsMonster
	{
		get
		{
			return militaryData.iBigType == EActorType.EMonster;
		}
	}
	
	// 宠物是否在指定的范围内--暂时在怪物动作0下找
	public bool IsExistPet
	{
		get { return isExistPet;}
		set { isExistPet = value;}
	}

	// 隐藏游戏物体
	public virtual void Hide(bool isFade, float value = 0)
	{
		// Depends on autoTransparent from CreateComponents; calling it before then throws.
		autoTransparent.Hide(isFade, value, true);
	}

	// 显示游戏人物
	public virtual void Emerge(bool isFade, float value = 1)
	{
		autoTransparent.Emerge(isFade, value);
	}


	// 是否属于高低差规避
	public bool IsHeightDodge(float targetY, float targetHeight)
	{
		// 表示还没有接近
		if(Mathf.Abs(trans.position.y - targetY) >= targetHeight * 2.0f)
		{
			// 如果宠物如果自己所在的地方高地差距离人物太大的话
			// 那么宠物计算地表高度防止宠物在半空中行走
			// 该问题的原因在刚刚将出击允许跳跃范围太大造成的
			if(militaryData.iBigType == EActorType.EPlayer) 
				return true;
			
			// A vertical gap of at least twice the target height counts as not close; for example,
			// height 1.8 gives a 3.6 threshold. Players report dodging at once, while other units
			// first snap to terrain if off by more than 1 and then check again.
			Vector3 pos = trans.position;
			pos = GetAbsTerrainPos(pos);
			
			// 如果计算高度和自己所在的高度差距大于1---为防止怪物不在地面行走
			if(Mathf.Abs(pos.y - trans.position.y) > 1.0f)
			{
				ChangeCurrentPos(pos, false);
				// 校正以后还是没有接近
				if(Mathf.Abs(trans.position.y - targetY) >= targetHeight * 2.0f)
				{
					return true;
				}
				
				return false;
			}
			return true;
		}
			
		return false;
	}

	// 是否在冲击命中范围内
	public bool IsInHitRange(Vector3 origin, Vector3 forward, float radius, float angle)
	{
		// 计算角度
		Vector3 direction = trans.position - origin;
		direction.y = 0.0f;
		// The angle is the full cone width; for example, 90 degrees accepts a target 40 degrees
		// off, since 80 < 90. Otherwise rays from origin at the collider's center height are
		// tested against this unit's own controller within radius.
		if(Vector3.Angle(direction, forward) * 2.0f < angle)
			return true;
		
		// 检查两条射线
		origin.y = controller.collider.bounds.center.y;
		if(controller != null)
		{
			RaycastHit hitInfo;
			if(controller.Raycast(new Ray(origin, forward), out hitInfo, radius) || 
			   controller.Raycast(new Ray(origin, Quaternion.Euler(0.0f, angle * 0.5f, 0.0f) * forward), out hitInfo, radius) || 
			   controller.Raycast(new Ray(origin, Quaternion.Euler(0.0f, angle * 0.5f, 0.0f) * forward), out hitInfo, radius))
			{
				return true;
			}
		}
		
		return false;
	}

	// 更改提示的位置，以免造成叠加
	protected void CalculateMsgInitPos(PromptMsg msg, int i)
	{
		// Combat prompts keep their position and do not become the last prompt. Others that start
		// closer than PROMPT_INTERVAL below the last one push all other prompts; for example, a
		// gap of 1 pushes by 2.
		Rect rect = msg.CalculatePos(myNameClickRect, myHpRect.height);
		
		// 删除该位置
		if(msg.state == 2)
		{
			promptToShow[i] = null;
			return;
		}

		// 不进行位置更改
		if(msg.msgType == EMsgType.ECombat) 
			return;
		
		// 查找最后出现的提示
		if(iLastPromptIndex != -1 && promptToShow[iLastPromptIndex] != null)
		{
			float dif = rect.y - promptToShow[iLastPromptIndex].Bottom;
			if(dif < PROMPT_INTERVAL)
			{
				IncreasePromptMsg(PROMPT_INTERVAL - dif, i);
			}
		}
		// 最后出现的提示
		iLastPromptIndex = i;
	}

	// 增加提示的偏移量
	protected void IncreasePromptMsg(float dif, int index)
	{
		// 所有坐标相应的增加dif
		for(int i = 0; i < 5; i++)
		{
			// 最新的那个不改变位置
			if(i == index) continue;

			if(promptToShow[i] == null) continue;
			
			// The offset is handed to every other prompt's PosY setter, leaving the newest prompt
			// where it is.
			promptToShow[i].PosY = dif;
		}
	}

	// 恢复玩家的基本属性
	protected void RecoverPlayerData()
	{
		// Base values overwrite every modified stat, HP is refilled to base max, and the mechanic
		// mask is cleared.
		militaryData.iMaxHP = militaryData.iBaseMaxHP;
		militaryData.iCurrHP = militaryData.iMaxHP;
		militaryData.fRecoveryHP = militaryData.fBaseRecoveryHP;
		
		militaryData.iAttack = militaryData.iBaseAttack;
		militaryData.fDefense = militaryData.fBaseDefense;
		militaryData.fAttackInterval = militaryData.fBaseAttackInterval;
		militaryData.fMoveSpeed = militaryData.fBaseMoveSpeed;
		
		militaryData.fMinCritHurtRange = militaryData.fBaseMinCritHurtRange;
		militaryData.fMaxCritHurtRange = militaryData.fBaseMaxCritHurtRange;
		militaryData.fCritRatio = militaryData.fBaseCritRatio;
		
		militaryData.fMinHurtRange = militaryData.fBaseMinHurtRange;
		militaryData.fMaxHurtRange = militaryData.fBaseMaxHurtRange;
		
		// 清空机制状态
		militaryData.iMechanic = 0;
	}
	
	// 故事模式下让人物隐藏到某个地点
	public virtual void IntoStroyMode(Vector3 pos, Vector3 dir)
	{
		// 激活
		if(!gameObject.activeSelf) gameObject.SetActive(true);

		// 取消计时器活动
		Idle();

		// The unit is activated and set idle before being placed, so a running state does not move
		// it afterwards.
		trans.position = pos;
		trans.eulerAngles = dir;
	}

	// 故事模式下回复系统
	public virtual void RestoreFromStoryMode()
	{
		// 恢复行动速度
		militaryData.fMoveSpeed = militaryData.fBaseMoveSpeed;
	}

	// 技能计算
	public void ColdSkill(int skill, int pos, float coldTime)
	{
		// 对玩家
		if(militaryData.iBigType == EActorType.EPlayer)
		{
			// 装备导致技能缩减
			float ratio = PlayerManager.CurrControlPlayer.EquipmentAffect(EEffectType.EReduceSkillCold);
			// The reduction ratio comes from the controlled player's equipment; for example, 10
			// seconds with 0.2 becomes 8, and it is sent to GUI slot pos.
			coldTime *= (1 - ratio);

			Control.fightGUI.ColdSkill(pos, coldTime);
			return;
		}

		// 对宠物或者怪物
		if(aiBehaviour != null) 
			aiBehaviour.ColdSkill(skill, coldTime);
	}

	// 执行路点任务--表示走向某个位置
	public virtual bool DoWaypoint(Vector3 pos)
	{
		// 修改终点的记录坐标
		pos = GetAbsTerrainPos(pos);

		// The target is snapped to the terrain first. isDoingWaypoint is set only when
		// SetDestination succeeds; without an agent the call returns false.
		if(nma != null)
		{
			nma.enabled = true;
			nma.speed = militaryData.fMoveSpeed;
			if(nma.SetDestination(pos))
			{					
				isDoingWaypoint = true;
				return true;
			}
			Debuger.LogError(" ==NOT　POS============  " + gameObject.name);
		}

		return false;
	}

	// 停止当前的路点行走--表示已经走到了某个地点
	public virtual void StopDoWaypoint()
	{
		// Does nothing unless a waypoint is active, so repeated calls are harmless.
		if(nma != null && isDoingWaypoint)
		{
			if(nma.enabled)
			{
				nma.Stop();
			}
			
			nma.enabled = false;
			isDoingWaypoint = false;
		}
	}

	// 执行攻击动作
	public void Attack(AttackData att, List<AttackData> attQueue = null)
	{
		if(att == null)
		{
			// With no explicit attack, the queue's front entry is taken and removed; an empty or
			// null queue does nothing.
			if(attQueue == null || attQueue.Count <= 0) return;
			
			att = attQueue[0];
			attQueue.RemoveAt(0);
		}

		stateMachine.ChangeState(new AttackStatus(bones, att));
	}

	// 进入战斗状态 -- 怪物和宠物进入战斗后，会进行攻击动作
	public void EnterBattle()
	{
		// Only resets the battle timer to 10; the countdown happens outside this class.
		fFightingTime = EXIT_BATTLE_TIME;
	}

	// 是否在战斗状态
	public virtual bool IsInBattle
	{
		set 
		{
			// Setting the flag while staying re-enters idle, so the idle behaviour can react to
			// the new battle state.
			isInBattle = value;
			// 如果处于空闲状态
			if(stateMachine.CurrentStatusType == EStatus.EStay)
			{
				// 待机状态，进行动作更新
				Idle();
			}
		}
		get 
		{
			return isInBattle;
		}
	}

	// 军队的名字
	public string MyName
	{
		get {return militaryData.strName;}
	}

	// 立即执行空闲状态
	public void Idle()
	{
		// Always replaces the current state, even another idle one.
		stateMachine.ChangeState(new IdleStatus(0));
	}

	public float VisualScale
	{
		get {return militaryData.fVisualScale;}
	}

	// 从AI中传过来的特殊状态
	public void EnforceVisible(int visible)
	{
		// The value is stored whatever it is; only 1 and 2 act right away.
		iEnforceVisible = visible;

		// 1 为删除强制隐藏状态
		if(iEnforceVisible == 1)
		{
			Emerge(false);
		}
		// 2 红色的怪物AI中，发现了宠物会进入战斗，不能隐藏宠物
		// 然而要是发现了玩家则进行隐藏处理
		else if (iEnforceVisible == 2)
		{
			Hide(false);
		}
	}

	// 特定情况下，技能无法使用
	// 返回值如果为假，表示技能不能使用，冷却时间不被开启
	public bool IsSkillCanCast(SkillData skill, bool showWrong = true)
	{
		// The checks run in order and the first failure decides: state machine permission, then
		// the action mechanic for the skill type, then the forbidden-skill mechanic.
		bool isAllow = true;
		string text = string.Empty;

		// 状态机能力判断
		if(!stateMachine.IsCanAttackInCurrState())
		{
			text = "<color=" + Utils.ColorToHex(CommonText.textColors[(int)EColorType.ERed]) + ">当前状态下不可攻击!</color>";
			isAllow = false;
		}
		else if(!Mechanic.IsCanAct(militaryData.iMechanic, skill.bigType))
		{
			text = "<color=" + Utils.ColorToHex(CommonText.textColors[(int)EColorType.ERed]) + ">攻击限制中</color>";
			isAllow = false;
		}
		else if(Mechanic.IsForbiddenSkill(militaryData.iMechanic))
		{
			text = "<color=" + Utils.ColorToHex(CommonText.textColors[(int)EColorType.ERed]) + ">禁魔状态中</color>";
			isAllow = false;
		}

		return isAllow;
	}

	// 角色机制是否可以移动
	// 玩家的机制由服务器来控制--服务器会发送人物的机制状态
	// 宠物的机制由人物buffer决定
	public bool CanMechanicMove
	{
		get {return isCanMechanicMove;}
	}

	// 在攻击状态软性冲击后，能否开始移动
	public bool CanStrideInAttackStatus()
	{
		// （玩家）会继续攻击
		if(militaryData.iBigType == EActorType.EPlayer) return false;

		// 其他怪物（除中大型怪）会继续攻击
		if(militaryData.iBigType == EActorType.EMonster && militaryData.iSmallType >= 2) 
			return false;

		return true;
	}

	public float MoveSpeed
	{
		get { return militaryData.fMoveSpeed;}
	}

	public float FigureRadius
	{
		get { return controller.radius;}
	}

	public void SetCurrRoundStatus(bool finish)
	{
		// Uses Unity object truthiness, so a missing or destroyed AI script is skipped.
		if(aiBehaviour) 
			aiBehaviour.SetCurrRoundStatus(finish, -1);
	}

	public AIBehaviour AIScript
	{
		get { return aiBehaviour;}
	}
}
