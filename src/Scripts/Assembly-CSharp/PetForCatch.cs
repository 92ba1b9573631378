/*
 * Runs a catchable pet shown in the world. When the local player is within CATCH_DIS, no GUI is
 * open and slow motion is off, OnGUI draws an animated hand button that opens CatchPetGUI with the
 * catch requirements and the remaining tries. BeginToCatch selects a requirement and starts a
 * timed catch, and OnGUI draws the progress bar. At 100% it rolls the requirement's chance:
 * success marks the pet in PetGUI and destroys this object, while failure uses up a try and either
 * reopens the GUI or, when no tries are left, destroys the pet. The catch state is static, so all
 * instances share it, and currPetForCatch marks the one instance that runs the catching branch.
 * InitData must run first to load the requirements, tries and button size.
 */
using UnityEngine;
using System;

public class PetForCatch : MilitaryState
{
	public PetForCatch()
	{
	}

	/// <summary>
	/// CATCH_TIME is both the catch duration and the length of the STATE_CATCHED wait.
	/// </summary>
	const float CATCH_TIME = 5f;
	const float CATCH_DIS = 3;
	const int STATE_WAIT = 1;
	const int STATE_CATCHING = 2;
	const int STATE_CATCHED = 3;


	private Vector3 clickPosition;
	private float startUseTime;
	private Rect handRect;
	/// <summary>
	/// Static, so every PetForCatch shares one state: each Awake and InterruptCatch reset it for
	/// all instances.
	/// </summary>
	private static int iCatchState;
    private float fWaitServer;
	private float fpsTime;
	/// <summary>
	/// The hand button cycles through frameCount frames, advancing fps times per second.
	/// </summary>
	private float fps = 4;
	private int frameCount = 4;
	private int nowFrame;

	// 捉宠物需求
	private CatchPetNeed[] catchNeed;
	private CatchPetNeed currCatchNeed;
	/// <summary>
	/// Decremented once per completed catch attempt, whether it succeeds or fails.
	/// </summary>
	private int iSurCatchTime;	// 还有几次机会
	private int iMaxCatchTime;


	/// <summary>
	/// The current capture.
	/// </summary>
	public static PetForCatch	currPetForCatch;

	void Awake ()
	{
		// Layer must be set before awake. Because needed at RendererCutter->Awake
		InitComponent();
		
		gameObject.layer = Config.LAYER_PARTNER;
		iCatchState = STATE_WAIT;
        fWaitServer = CATCH_TIME;

	}

	void Update()
	{
		if (!Action()) return;

		// The anchor is the top centre of the name rect. The HP rect and hand rect keep their own
		// sizes and are placed just above it.
		clickPosition.x = myNameRect.x + myNameRect.width / 2.0f;
		clickPosition.y = myNameRect.y - myNameRect.height;
		myHpRect = new Rect(clickPosition.x - myHpRect.width*0.5f, 
			clickPosition.y - myHpRect.height, 
			myHpRect.width, 
			myHpRect.height);

		handRect = new Rect(clickPosition.x - handRect.width*0.5f, 
			clickPosition.y-handRect.height, 
			handRect.width, 
			handRect.height);

		// 等待服务器的反应
		if (iCatchState == STATE_CATCHED)
		{
			// While in STATE_CATCHED, the state falls back to STATE_WAIT after CATCH_TIME seconds,
			// and the timer is rearmed for the next wait.
			fWaitServer -= Time.deltaTime;

			if (fWaitServer <= 0)
			{
				fWaitServer = CATCH_TIME;
                // 时间到了，很遗憾，没送到
				iCatchState = STATE_WAIT;
            }
		}
	}

	void LateUpdate()
	{
		LateAction();
	}

	void OnGUI()
	{
		fpsTime   +=  Time.deltaTime;
		
		// With fps 4, every 0.25 s nowFrame steps 0, 1, 2, 3 and then wraps to 0. This runs even
		// when the pet is too far away to be drawn.
		if(fpsTime >= (1.0 / fps))
		{
			if(nowFrame >= frameCount-1)
			{
				nowFrame = 0;
			}
			else
			{
				nowFrame++;
			}
			fpsTime = 0f;
		}

		if (fDistWithLocalPlayer >= 25) return;

		 if (Draw())
		 {
		 if( fDistWithLocalPlayer < 15)
		 {
			// 没在捉，就处于待命状态
			if (iCatchState == STATE_WAIT)
			{
					// The button appears only within CATCH_DIS (3 units), which is nested inside
					// the broader 15-unit check.
					if (fDistWithLocalPlayer >= CATCH_DIS)
					{
						return;
					}
				if (SceneManager.isSlowMotion) return;

				if (PlayerManager.CurrControlPlayerState != null && PlayerManager.CurrControlPlayerState.IsDead) return;
				// This if has no braces, so the button is drawn only when no GUI is open.
				if (!Control.guiManager.IsHaveOpenGUI())
				if (GUI.Button(handRect, Resource.handTexture[nowFrame], CommonStyle.clickButtonStyle))
	            {
		            // Flagging the touch lets PlayerState.Update skip moving toward a ground hit
		            // for this tap.
		            SceneManager.isTouchGUIButton = true;

					if(!Control.guideManager.CanTriggerUiEvent()) return;

		            Control.guiManager.OpenGUI(new CatchPetGUI(this,catchNeed,iSurCatchTime,iMaxCatchTime));
	            }
			}

            // 捉的时候
            else if (iCatchState == STATE_CATCHING && currPetForCatch == this)
            {
                // For example, 2.5 s after BeginToCatch the percentage is 0.5, and the bar shows
                // "50.0%".
                float percentage = (Time.time - startUseTime) / CATCH_TIME;
                if (percentage >= 1f)
                {
                    percentage = 1f;
					
					iCatchState = STATE_WAIT;
                    // 百分比已经到100%，停止捉宠物
                    // 扣掉需求的物品后，判断是否捉住了，客户端也做一个界面的显示。

					if(currCatchNeed == null)
						return;

					// The try is spent before the roll.
					iSurCatchTime = iSurCatchTime - 1;

                    // The catch succeeds when Random.value <= fPro, so fPro 0.3 succeeds about 30%
                    // of the time.
                    if (UnityEngine.Random.value > currCatchNeed.fPro)
                    {
                    	// 失败时候 
                    	if( iSurCatchTime > 0)
                    	{
                    		Control.guiManager.OpenGUI(new CatchPetGUI(this,catchNeed,iSurCatchTime,iMaxCatchTime));
                    	}
                    	else
                    	{
                    		Control.guiManager.OpenGUI(new TipsInfoGUI(1,2, "机会用完了,请下次继续"));

                    		// Icons are freed before Destroy, so each GetIcon from InitData is
                    		// matched.
                    		LoadNeedIcon(false);
                    		Destroy(gameObject);

                    		if(currPetForCatch == this)
                    		{
                    			currPetForCatch = null;
                    		}

                    		PlayerManager.CurrControlPlayerState.Idle();


                    	}
                    }
                    else
                    {
                        // On success the pet is marked in PetGUI, this object is destroyed, and
                        // the player returns to idle.
                        PetGUI .SetHadPet(militaryData.iActorId,0);

                        LoadNeedIcon(false);
                        Destroy(gameObject);

                        if(currPetForCatch == this)
                        {
                            currPetForCatch = null;
                        }

                        PlayerManager.CurrControlPlayerState.Idle();
                    }

					// 先使用证明你又钱使用这些
					currCatchNeed.Do();
                }

                // The bar draws the background texture and then the fill clipped to the percentage
                // width; for example, a width of 100 at 40% shows 40 pixels of fill.
                GUI.DrawTexture(myHpRect, Resource.militaryHpTexture[0]);
                GUI.BeginGroup(new Rect(myHpRect.x, myHpRect.y, percentage * myHpRect.width, myHpRect.height));
                GUI.DrawTexture(new Rect(0, 0, myHpRect.width, myHpRect.height), Resource.militaryHpTexture[2]);
                GUI.EndGroup();
                GUI.Label(myHpRect, (percentage * 100f).ToString("F1") + "%", CommonText.str16middleStyles[0]);
            }


			}
			}

	}
	
	//开始捉宠物
	public void BeginToCatch(int index)
	{
		// 开始动画:捉的动画

		if(catchNeed != null)
		{
			// An out-of-range index aborts the start. A null catchNeed still starts the catch,
			// with currCatchNeed left unchanged.
			if(index >= catchNeed.Length)
				return;

			currCatchNeed = catchNeed[index];
		}


		PlayerManager.CurrControlPlayerState.TurnTo(transform.position);
		PlayerManager.CurrControlPlayerState.PlayAnimation("yinchang", 1.0f, false);

		startUseTime = Time.time;
		iCatchState = STATE_CATCHING;

		// Only the instance stored here runs the catching branch in OnGUI.
		currPetForCatch = this;
	}

	public bool IsCatching
    {
        get { return iCatchState == STATE_CATCHING; }
    }

	public Rect CatchRect
	{
		get { return handRect; }
	}

	// 将碎片图片加载进来，碎片是捉宠的需求，非英雄殿]有需求碎片
	public void LoadNeedIcon(bool isLoad)
	{
		// Loading and freeing are paired by strIcon. Unloading skips entries without an icon, so
		// each free matches one load.
		if(catchNeed == null || catchNeed.Length < 1) return;

		if(isLoad)
		{
			for(int i = 0;i < catchNeed.Length;i++)
			{
				if(catchNeed[i] == null)continue;

				catchNeed[i].icon = Resource.GetIcon(catchNeed[i].strIcon, 60, 60, false);
			}
		}
		else
		{
			for(int i = 0;i < catchNeed.Length;i++)
			{
				if(catchNeed[i] == null || catchNeed[i].icon == null)continue;

				Resource.FreeIcon(catchNeed[i].strIcon);
				catchNeed[i].icon = null;
			}
		}
    }
	
	public void InitData(ViewModelRequest state)
	{
		
		InitStart();
		
        if (headCube != null)
        {
            // The head marker is capped at a local height of 2.
            if (headCube.transform.localPosition.y > 2)
            {
                headCube.transform.localPosition = new Vector3(0, 2, 0);
            }
   

        }


		trans = transform;

		militaryData = new Military(state);

		catchNeed = state.catchNeed;
		LoadNeedIcon(true);

		// The remaining tries start at the maximum from the request.
		iMaxCatchTime = state.iCatchTime;
		iSurCatchTime = state.iCatchTime;

		myNameColor = new Color(0.43f, 0.63f, 0.47f);

		ChangeCurrentPos(GetAbsTerrainPos(trans.position), true);

		if(Resource.handTexture[0] != null)
		{
			// The hand button is sized from the first animation frame, scaled for the screen. If
			// that frame is null, the rect stays at zero size.
			handRect.width = Resource.handTexture[0].width * Utils.imageScaleX;
			handRect.height = Resource.handTexture[0].height * Utils.imageScaleY;
			
		}

// 如果捉宠物对象为空，则捉宠对象等于自己，这时候捉宠按钮才会出现
		if(currPetForCatch == null)
		{
			currPetForCatch = this;
		}
	}

	/// <summary>
	/// Frames the count action.
	/// </summary>
	public override void FrameCountAction()
	{
		// Add for cut map
		base.FrameCountAction();
		
		// The pet hides beyond 25 units, and otherwise fades in over 0.5 s unless it is invisible.
		if (fDistWithLocalPlayer > 25)
		{
            Hide(true, 0);
		}
		else if(!isInvisible)
		{
            Emerge(true, 0.5f);
		}
	}
	
	/// <summary>
	/// Interrupts the catch.
	/// </summary>
	public static void InterruptCatch()
	{
		// Resets the shared state. A catch already in progress stops drawing its bar and never
		// reaches its roll.
		iCatchState = STATE_WAIT;
	}

	/// <summary>
	/// Enforces the change position.
	/// </summary>
	public void EnforceChangePos()
	{
		// Moves the pet one unit from the controlled player toward its birth position. If the two
		// positions match, Normalize gives a zero vector and the pet lands on the player.
		Vector3 temp = bornPos - PlayerManager.CurrControlPlayerTrans.position;
		temp.Normalize();
		
		trans.position = PlayerManager.CurrControlPlayerTrans.position + temp;
	}
}
