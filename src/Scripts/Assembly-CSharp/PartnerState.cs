using UnityEngine;
using System;

/// <summary>
/// Partner actor. fSelectedTime is -1 when not selected and positive while the clicked hp bar
/// shows.
/// </summary>
public class PartnerState : MilitaryState 
{
	public string			strBraveAI;				// brave ai of the pet
	public string			strTimidAI;				// timid ai of the pet
	public byte				bCurrAiType;			// current ai type of the pet
	public bool isBodyVisibleToCamera;

	private bool isMandatoryStealth = false;
	private float fSelectedTime = 0;		//  player select this  state    for how long

	private string strCurrAiType;
	public bool isTryUse;

	public PartnerState()
	{
	}

	void Awake()
	{
		// Layer must be set before awake. Because needed at RendererCutter->Awake
		InitComponent();
		gameObject.layer = Config.LAYER_PARTNER;
		lastReactionTime = Time.time;

		isShowName = Config.isShowOtherPlayerName;
		myNameColor = new Color(0.43f, 0.63f, 0.47f);
		// -1 means "not selected". Update skips the countdown for it.
		fSelectedTime = -1;

		Camp = CampType.Player;
	}
	void Start()
	{
		
	}

	// Update is called once per frame
	void Update ()
	{
		if (Action())
		{
			if (fSelectedTime != -1)
			{
				fSelectedTime -= Time.deltaTime;

				// draw hp bar when player clicked it
				ModifyHpRect();

				// A dead partner is not reset to -1 and keeps counting down. The hp bar still
				// draws only while the time is positive.
				if (fSelectedTime <= 0f && !IsDead)
				{
					fSelectedTime = -1;
				}
			}
		}
	}

	void LateUpdate()
	{
		LateAction();
	}

	void OnGUI()
	{
		
		if (stateMachine.CurrentStatusType != EStatus.EDie)
		{
			if(!IsHeadVisibleToCamera()) return;
            
			DrawHeadImage();
			
			if (fSelectedTime > 0)
			{
				DrawHpRect();
			}
		}
	}
	
	public void InitData(PetRequest state)
	{
		militaryData = new Partner(state);
		base.InitData(state);
		strBraveAI = state.strBraveAI;
		strTimidAI = state.strTimidAI;
		bCurrAiType = state.bCurrAiType;
		isTryUse = state.isTryUse;
		
		// 0 selects the timid script and any other value selects the brave one. The AI below is
		// created after this so it gets the chosen script.
		if (bCurrAiType == 0)
		{
			militaryData.strAiScript = strTimidAI;
		}
		else
		{
			militaryData.strAiScript = strBraveAI;
		}



		// 	try add ai after all inited
		aiBehaviour = gameObject.AddComponent<AIBehaviour>();
		aiBehaviour.Init(state, (Partner)militaryData, this, stateMachine);
		ActorManager.allAiScript.Add(militaryData.iActorId, aiBehaviour);

		militaryData.texPhoto = Resource.GetIcon(militaryData.strIcon, 60, 60, false);

		Partner p = (Partner)militaryData;
		// The label follows the same rule as the script choice: the first string goes with the
		// timid script.
		strCurrAiType = state.bCurrAiType == 0 ? "胆小" : "勇敢";

		// Decay ratios scale stats once at init. Int stats truncate, e.g. iMaxHP 999 * 0.5 = 499.
		MilitaryDecay decay = Utils.GetActorDecay(p.iActorId, EActorType.EPartner);
		if (decay != null)
		{
			p.iMaxHP   = (int)(p.iMaxHP   * decay.fMaxHPRatio);
			p.fRecoveryHP *= decay.fRecoveryHPRatio;
			p.fRecoveryTime *= decay.fRecoveryTimeRatio;
			p.iAttack = (int)(p.iAttack * decay.fAttackRatio);
			p.fDefense *= decay.fDefenseRatio;
			p.fCritRatio *= decay.fCritRatio;
			p.fSkCritRatio *=decay.fSkCritRatio;
		}

		Control.playerManager.AddPartnerState(this);
	}

	public void ChangeMaster(PlayerState state)
	{
		if (aiBehaviour != null)
			aiBehaviour.ModifyMaster(state);
	}

	// if the ai type of partner is changed, do this function
	public void ModifyAiType()
	{
		// Toggles the type. Any non-zero value counts as brave and becomes 0.
		if (bCurrAiType == 0)
		{
			bCurrAiType = 1;
			militaryData.strAiScript = strBraveAI;
			strCurrAiType = "勇敢";
		}
		else
		{
			bCurrAiType = 0;
			militaryData.strAiScript = strTimidAI;
			strCurrAiType = "胆小";
		}
		// try add ai after all inited
		if (aiBehaviour != null)
		{
			aiBehaviour.ModifyAi(militaryData.strAiScript);
		}

		PetGUI.ModifyPetAi(militaryData.iActorId, bCurrAiType);
	}
	
	public override void FrameCountAction()
	{
		base.FrameCountAction();
		
		if (stateMachine.CurrentStatusType == EStatus.EDie|| stateMachine.CurrentStatusType == EStatus.EDestroy) return;
		
		// Partners hide at exactly 25 units too. Mandatory stealth also blocks re-showing.
		if (fDistWithLocalPlayer >= 25f)
		{
            Hide(true, 0);
		}
		else if(!isInvisible&&!isMandatoryStealth)
		{
            Emerge(true, 1f);
		}
	}
	
	public override void ResetIsShowName()
	{
		base.ResetIsShowName();
		
		isShowName = Config.isShowOtherPlayerName;
	}

	/// <summary>
	/// Gets from the ai type of current .
	/// </summary>
	/// <value>The type of the ai from current.</value>
	public string CurrAiType {
				get {
						return strCurrAiType;
				}
		}
	/// <summary>
	/// Gets from  detail iamge's texture
	/// </summary>
	/// <value>The image of the photo.</value>
	public Texture2D TexPhoto
	{
        get { return militaryData.texPhoto; }
	}

    void OnDestroy()
    {
        // Releases the icon taken with GetIcon in InitData.
        Resource.FreeIcon(militaryData.strIcon);
    }

    /// <summary>
    /// Returns false unless dead. Data is restored before the name reset and Idle.
    /// </summary>
    public bool DisplayRevival()
	{
		if (stateMachine.CurrentStatusType != EStatus.EDie) return false;

		Utils.DisplayReliveEffect(trans);
	
		RecoverPlayerData();

		ResetIsShowName();

		Idle();

		return true;
	}	
}
