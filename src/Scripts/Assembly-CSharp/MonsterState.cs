/*
 * Drives a monster actor on top of MilitaryState: Awake sets the monster layer and name flag, and
 * InitData builds Monster data and attaches an AIBehaviour that is registered by actor id in
 * ActorManager.allAiScript. Each frame, Update counts down a short click-selection timer. OnGUI
 * uses that timer to draw a head HP bar, or draws a boss HP bar for small type 3. FrameCountAction
 * hides or shows the monster by distance and reports whether the local player is inside its alert
 * range. DisplayDie withdraws that alert, records the death, fires scene events and slow motion,
 * and then runs the base death.
 */
using UnityEngine;
using System;

public class MonsterState : MilitaryState 
{
	protected float fSelectedTime = 0;		//  player select this  state    for how long

	public MonsterState()
	{
	}

	void Awake()
	{
		// Layer must be set before awake. Because needed at RendererCutter->Awake
		InitComponent();
		gameObject.layer = Config.LAYER_MONSTER;
		isShowName = Config.isShowMonsterName;
	}

	void Start()
	{
        lastPos = trans.position;
		Camp = CampType.Monster;
	}

	// Update is called once per frame
	void Update ()
	{
		// The selection timer counts down only on frames where Action() returns true.
		if (Action())
		{
			fSelectedTime -= Time.deltaTime;

			if (fSelectedTime > 0f)
			{
				ModifyHpRect();
			}

			// Once the half-second selection window set by HandlerSelected runs out, a living
			// monster's name visibility goes back to the config setting.
			if (fSelectedTime <= 0f && !IsDead && isShowName != Config.isShowMonsterName)
			{
				isShowName = Config.isShowMonsterName;
			}
		}
	}

	void LateUpdate()
	{
		LateAction();
	}

	void OnGUI()
	{
		if (IsHeadVisibleToCamera())
		{
			DrawPromptMsg();
			DrawBubble();

			if (stateMachine.CurrentStatusType == EStatus.EDie || stateMachine.CurrentStatusType == EStatus.EDestroy)
				return;

			// Small type 3 is treated as a boss here and in the alert calls: it gets no name or
			// click HP bar, only the fight GUI's boss bar.
			if (militaryData.iSmallType != 3)
			{
				if (isShowName)
				{
					DrawName();
				}
				// draw hp bar when player clicked it
				if (fSelectedTime > 0)
				{
					DrawHpRect();
				}
			}
			else
			{
				Control.fightGUI.DrawBossHP(militaryData.iCurrHP, militaryData.iMaxHP, militaryData.strName);
			}
        }
	}

	public void InitData(MonsterRequest state)
	{
		militaryData = new Monster(state);
		base.InitData(state);

		Camp = CampType.Monster;

        // set ai behaviour
		aiBehaviour = gameObject.AddComponent<AIBehaviour>();
        aiBehaviour.Init(state, (Monster)militaryData, this, stateMachine);
        ActorManager.allAiScript.Add(militaryData.iActorId, aiBehaviour);

        myNameColor = Utils.GetMonsterNameColor(militaryData);

        Idle();
	}

	public override void FrameCountAction()
	{
		// Add for cut map
		base.FrameCountAction();

        if (stateMachine.CurrentStatusType == EStatus.EDie || stateMachine.CurrentStatusType == EStatus.EDestroy)
            return;

		// With iEnforceVisible at 0, visibility follows distance: beyond 25 units the monster
		// hides, and within that it fades back in over 1 second unless it is invisible.
		if (iEnforceVisible == 0)
		{
			if (fDistWithLocalPlayer > 25f)
			{
				Hide(true, 0);
			}
			else if (!isInvisible)
			{
                Emerge(true, 1f);
			}
		}

        // Small type 4 never takes part in alerts. For the others, for example with fAlertRange 8
        // and a distance of 5, the monster is added to the player's alert set, and past 8 it is
        // removed.
        if (militaryData.iSmallType != 4)
        {
            if (fDistWithLocalPlayer <= militaryData.fAlertRange)
            {
                PlayerManager.CurrControlPlayerState.TriggerAlert(militaryData.iActorId, militaryData.iSmallType == 3, true);
            }
            else
                PlayerManager.CurrControlPlayerState.TriggerAlert(militaryData.iActorId, militaryData.iSmallType == 3, false);
        }
	}

    // This function is to trigger the character selected event.
	protected override void HandlerSelected(bool isSelected)
	{
		if (!isSelected)
			return;

		fSelectedTime = 0.5f;
	}

	public override void ResetIsShowName()
	{
        isShowName = Config.isShowMonsterName;
	}

	public override void DisplayDie(long killer = -1)
	{
        Vector3 pos = trans.position;
        // The death position is snapped to the terrain before it is recorded.
        Utils.GetTerrainPos(ref pos, 2, 10);

        PlayerManager.CurrControlPlayerState.TriggerAlert(militaryData.iActorId, militaryData.iSmallType == 3, false);
        Control.actorManager.RecordDieMonster(militaryData.iActorId, militaryData.iTemplateId, 
            militaryData.iPartition, militaryData.iSmallType, pos);

		// deal the event when monster died.
		if (militaryData.strEvent !=null)
		{
			// For example "12|40" triggers scene events 12 and then 40. A piece that is not
			// numeric throws, is logged, and does not stop the remaining ids.
			string[] strs = militaryData.strEvent.Split('|');

			if (strs != null && strs.Length > 0)
			{ 
				for (int i=0;i < strs.Length;i++)
				{

					try
					{
						int id = int.Parse(strs[i]);
						Control.sceneManager.TriggerEvent(id);
						
					}
					catch (Exception e)
					{
						Debuger.Log(e.ToString());
					}
					
				}
			}
		}

        // once a miniboss that designed a slow motion death, the system will recognize
        // the action and execute when the miniboss dead.
        if (militaryData.isHaveSlowMotion)
        {
            Control.sceneManager.DisplaySlowMotion();
        }


        // The base death handling runs last, after the alert, record, events and slow motion.
        base.DisplayDie(killer);
	}
}
