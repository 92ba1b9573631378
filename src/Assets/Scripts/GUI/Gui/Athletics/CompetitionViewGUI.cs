/*
 * Builds the arena screen, which shows four generated opponents and lets the player pick one to
 * take its rank. LoadAthleticsData reads table rows into a static list and must run before Init,
 * whose HandleRobotInfo call walks that list. HandleRobotInfo picks the row whose self-rank range
 * holds the player's rank, fills the static robot array with random ranks, bodies, power and
 * equipment, and asks the asset manager for each model. SetModel takes a model by robot index,
 * dresses it with its equipment and refreshes the ModelView render targets that Window draws.
 * Window also draws stamina, gold, store and gift-pack buttons, all routed through GUIEvent.
 */
using UnityEngine;
using System.Collections.Generic;

public class AthleticsMainGUI : IGUI
{
	/// <summary>
	/// Number of opponent slots; the layout rects, model views and robot array all assume this many
	/// entries.
	/// </summary>
	const int MAX_BGCOUNT = 4;

	GuiData gData;
	GUIResource guiRes;

	Rect[] bgRect;
	Rect[] idRect;
	Rect[] rankRect;
	/// <summary>
	/// Gift-pack entries filled in Init by PayGiftBagGUI.GetPayPicture; Close frees their icons.
	/// </summary>
	public static PayUIData pay1 = null;
	public static PayUIData pay2 = null;


	/// <summary>
	/// Slot of the robot clicked in Window, read by GUIEvent case 10; -1 until a robot has been
	/// clicked.
	/// </summary>
	int iClickRobot = -1;

	private static List<AthleticsData> allAthleticesData;
	private static List<RobotData> allRobotData;
	private ModelView[] modelViews;
	/// <summary>
	/// robot and iPlayerRank are static, so the last opponents and the adopted rank carry over when
	/// the screen is closed and opened again.
	/// </summary>
	private static RobotData[] robot;
	private static int iPlayerRank = 0;

	public AthleticsMainGUI()
	{
	}

	public void Init()
	{

		gData = new GuiData ();
		gData.isShow = false;
		gData.id = 300;
		
		guiRes = new GUIResource ("AthleticsMainGUI");
		
		gData.x = (int)guiRes.ox;
		gData.y = (int)guiRes.oy;
		gData.width = guiRes.width;
		gData.height = guiRes.height;
		PayGiftBagGUI.GetPayPicture (ref pay1,ref pay2);

		//机器人的形象大小位置
		bgRect = new Rect[MAX_BGCOUNT];
		for (int i = 0; i < bgRect.Length; i++) {
			// Each slot repeats the template rect shifted right by rects[28].width; e.g. with
			// rects[15].x at 100 and a step of 250, slot 2 starts at x = 600. idRect and rankRect
			// use the same step.
			bgRect[i] = new Rect(guiRes.rects[15].x + guiRes.rects[28].width * i,guiRes.rects[15].y,guiRes.rects[15].width,guiRes.rects[15].height);
		}

		idRect = new Rect[MAX_BGCOUNT];
		for (int i = 0; i < idRect.Length; i++) {
			idRect[i] = new Rect(guiRes.rects[44].x + guiRes.rects[28].width * i,guiRes.rects[44].y,guiRes.rects[44].width,guiRes.rects[44].height);
		
		}

		rankRect = new Rect[MAX_BGCOUNT];
		for (int i = 0; i < rankRect.Length; i++) {
			rankRect[i] = new Rect(guiRes.rects[23].x + guiRes.rects[28].width * i,guiRes.rects[23].y,guiRes.rects[23].width,guiRes.rects[23].height);
		}

		modelViews = new ModelView[MAX_BGCOUNT];
		for (int i = 0; i < modelViews.Length; i++) {
			modelViews[i] = new ModelView(bgRect[i],null,0.5f,1.3f,ViewMode.RenderBufferMode);
		}

		// Opponents are generated again on every open from the stored rank; rank 0 on the first
		// open takes the first usable row.
		HandleRobotInfo (iPlayerRank);
	}


	public static void LoadAthleticsData(ref string finish)
	{
		// A missing file leaves the list empty, so HandleRobotInfo builds no robots.
		FileIO fio = new FileIO ("d", "ti_athletics.dat", true);
		allAthleticesData = new List<AthleticsData> ();
		if (fio.CheckFile ()) {
			try{
				int totalCount = fio.GetShort ();
				for (int i = 0; i < totalCount; i++) {
					// Fields are read in the exact order they are stored, one record per loop.
					AthleticsData bone = new AthleticsData();
					bone.id = fio.GetInt();
					bone.strSelfRank = fio.GetString();				
					bone.strRobotRank = fio.GetString();
					bone.strZYRobot1 = fio.GetString();
					bone.strZYRobot2 = fio.GetString();
					bone.strZYRobot3 = fio.GetString();
					bone.strZYRobot4 = fio.GetString();
					bone.strHYYRobot1 = fio.GetString();
					bone.strHYYRobot2 = fio.GetString();
					bone.strHYYRobot3 = fio.GetString();
					bone.strHYYRobot4 = fio.GetString();
					bone.iZmodelId = fio.GetInt();
					bone.iHmodelId = fio.GetInt();
					// Model names are resolved here from the two model ids, so later code uses
					// strZYModel and strHYYModel directly.
					bone.strZYModel = Resource.GetResName(bone.iZmodelId);
					bone.strHYYModel = Resource.GetResName(bone.iHmodelId);
					bone.strZYEquip = fio.GetString();
					bone.strHYYEquip = fio.GetString();
					bone.sHpAndAttack = fio.GetString();
					bone.fHpExtra = fio.GetFloat ();
					bone.fDefense = fio.GetFloat();
					bone.strDownRank = fio.GetString();
					bone.iDownRankTime = fio.GetInt();
					// AthleticsData does not override Equals, so Contains compares references and
					// each newly built record is added.
					if(!allAthleticesData.Contains(bone))
						allAthleticesData.Add (bone);
				}
			}catch(System.Exception e)
			{
				Debuger.LogError(e.ToString ());
				// finish is written only on a read error; records read before it stay in the list.
				finish = "ti_athletics.dat出错";
			}
		}
	}

	public void HandleRobotInfo(int rank)
	{
		allRobotData = new List<RobotData> ();
		int[] modelId = new int[4];
		foreach (AthleticsData data in allAthleticesData) {
			string[] selfRank = data.strSelfRank.Split('|');
			try{
				// A row matches when its "low|high" range holds the rank as low < rank <= high;
				// e.g. "100|200" takes ranks 101 to 200. Rank 0 matches any row that gets this
				// far, and the loop breaks on the first match.
				if(selfRank.Length > 1 || (selfRank.Length == 1 && rank == 0)){
					if((rank > int.Parse(selfRank[0]) && rank <= int.Parse(selfRank[1])) || rank == 0){
						// The previous robots' models are destroyed before robot is replaced.
						FreeObjects();
						string[] robotRank = data.strRobotRank.Split('|');
						string[] ZYRobotHp = new string[4]{data.strZYRobot1,data.strZYRobot2,data.strZYRobot3,data.strZYRobot4};
						string[] HYYRobotHp = new string[4]{data.strHYYRobot1,data.strHYYRobot2,data.strHYYRobot3,data.strHYYRobot4};
						robot = new RobotData[HYYRobotHp.Length];
						int[] iranks = new int[HYYRobotHp.Length];
						List<int> lstRanksource = new List<int>();
						// strRobotRank "a|b" gives the inclusive pool a..b minus the player's own
						// rank; e.g. "1|10" with rank 5 leaves nine ranks. Each robot draws one
						// and removes it, so no two share a rank, and the pool needs at least four
						// entries.
						for (int i = 0; i <= int.Parse(robotRank[1]) - int.Parse(robotRank[0]); i++) {
							lstRanksource.Add(int.Parse(robotRank[0]) + i);
						}
						if(lstRanksource.Contains(rank))
							lstRanksource.Remove(rank);
						for (int i = 0; i < robot.Length; i++) {						
							robot[i] = new RobotData();
							int rand = UnityEngine.Random.Range(0,lstRanksource.Count);
							robot[i].iRank = lstRanksource[rand];
							lstRanksource.RemoveAt(rand);
							int isZy = 0;
							// Random.Range on ints excludes the upper bound, so isZy is 0 to 100;
							// 51 to 100 picks the HuanYueYing body, 0 to 50 the ZhouYu body.
							isZy = UnityEngine.Random.Range(0, 101);
							string[] modelEquips;
							int[] equip;
							if (isZy > 50) {
								robot[i].bype = ERobotbyte.HuanYueYing;
								robot[i].strModel = data.strHYYModel;
								robot[i].iModelId = data.iHmodelId;
								modelEquips = data.strHYYEquip.Split ('|');
								string[] powers = HYYRobotHp[i].Split ('|');							
								if (powers.Length > 1) {
									// The +1 makes the upper power bound reachable; e.g. "300|500"
									// gives 300 to 500. A single value is used as is.
									robot[i].iPower = UnityEngine.Random.Range (int.Parse (powers [0]), int.Parse (powers [1]) + 1);
								} else {
									robot[i].iPower = int.Parse (powers [0]);
								}
							} else {
								robot[i].bype = ERobotbyte.ZhouYu;
								robot[i].strModel = data.strZYModel;
								robot[i].iModelId = data.iZmodelId;
								modelEquips = data.strZYEquip.Split ('|');
								string[] powers = ZYRobotHp[i].Split ('|');							
								if (powers.Length > 1) {
									robot[i].iPower = UnityEngine.Random.Range (int.Parse (powers [0]), int.Parse (powers [1]) + 1);
								} else {
									robot[i].iPower = int.Parse (powers [0]);
								}
							}
							//装备
							string[] elist = modelEquips [UnityEngine.Random.Range (0, modelEquips.Length)].Split (',');
							equip = new int[elist.Length];
							for (int j = 0; j < elist.Length; j++) {
								equip [j] = int.Parse (elist [j]);
							}
							robot [i].iEquip = equip;
							//hp,defence,attack
							string[] hpAndAttack = data.sHpAndAttack.Split(',');
							// With fHpExtra exactly 1, hp is power times the first factor times
							// 10, e.g. 300 * 5 * 10 = 15000; any other value scales the player's
							// TotalScore instead.
							if(data.fHpExtra == 1f){
								robot[i].iHp = robot[i].iPower * int.Parse(hpAndAttack[0]) * 10;
							}else{
								robot[i].iHp = (int)(PlayerManager.TotalScore * data.fHpExtra);
							}
							// Attack is set only when a second factor is given; otherwise it stays
							// 0.
							if(hpAndAttack.Length > 1){
								robot[i].iAttack = robot[i].iPower * int.Parse(hpAndAttack[1]);
							}
							robot[i].fDefense = data.fDefense;
							// index is the slot number, used as actor id in LoadObjects and
							// matched in SetModel.
							robot[i].index = i;
						}

						//生成模型
						LoadObjects();
						break;
					}
				}
			}catch(System.Exception e){
				// A parse error on one row is logged and the loop moves on to the next row.
				Debuger.LogError(e.ToString ());
			}
		}
	}



	private void LoadObjects()
	{
		if (robot.Length < 1)
		{
			return;
		}
		for (int i = 0; i < robot.Length; ++i)
		{
			ViewModelRequest request = new ViewModelRequest();
			request.bigType = EActorType.EViewModel;
			// iActorId carries the slot index that SetModel later matches, and iGUI uses the same
			// 300 set as gData.id in Init.
			request.iActorId = robot[i].index;
			request.iGUI = 300;
			request.strModelName = robot[i].strModel;
			Control.assetManager.SetActorBornAsset(request);
		}
	}

	private void FreeObjects()
	{
		if(robot == null)
			return;
		for (int i = 0; i < robot.Length; ++i)
		{
			// Each model is destroyed and its reference cleared before new robots are generated or
			// the screen closes.
			Object.Destroy(robot[i].model);
			robot[i].model = null;
		}
	}

	public void SetModel(int index,GameObject ob)
	{
		if(robot == null)
			return;
		// Only the robot whose index matches gets the model and its equipment; then every view is
		// refreshed, including slots whose model is not set yet.
		foreach(RobotData r in robot){
			if(r.index == index){
				r.model = ob;
				UpdateExchangeEquip(r.iEquip,r.model,r.index);
			}
		}
		for (int i = 0; i < modelViews.Length; i++) 
		{
			modelViews[i].SetModel(robot[i].model,1.23f,-0.23f,0);
			modelViews[i].UpdateToView();
		}
	}

	public void UpdateExchangeEquip(int[] newEquip,GameObject go,int iModel)
	{
		
		foreach (int id in newEquip)
		{
			BaseProps props = Control.propsManager.GetBaseProps(id);
			EquipmentVisual equipVisual = SetPlayerDressEquip(props,iModel);
			Utils.ModifyEquipmentVisual(go,null,equipVisual);
		}
	}
	
	public EquipmentVisual SetPlayerDressEquip(BaseProps equip,int iModel)
	{

		if (robot == null)
			return null;
		EquipmentVisual equipment = new EquipmentVisual();
		equipment.pos = equip.iPosition;
		// iModel is the robot's slot, so the equipment model name is chosen for that robot's body
		// model id.
		equipment.strModel = equip.ModelName (robot[iModel].iModelId);
		equipment.iLevel = equip.iLevel;
		equipment.effect = Control.skillManager.GetEffect(equip.iEffect);
		equipment.fEffectPro = equip.fEffectPro;
		return equipment;
	}

	public void Open()
	{
		gData.isShow = true;
	}
	
	public void Close()
	{
		if (pay1 != null) {
			Resource.FreeIcon (pay1.strIcon);
		}
		if (pay2 != null) {
			Resource.FreeIcon (pay2.strIcon);
		}
		// Robot data stays in the static array; only the models and views are released here.
		FreeObjects ();
		if (modelViews != null) 
		{
			for (int i = 0; i < modelViews.Length; i++) 
			{
				modelViews[i].Free();
				modelViews[i] = null;
			}
			modelViews = null;
		}
		gData.isShow = false;
		gData = null;
		if (guiRes != null) {
			guiRes.Free ();
			guiRes = null;
		}
	}
	
	public void Action()
	{
		if (modelViews != null) 
		{
			foreach (ModelView modelView in modelViews) 
			{
				modelView.Update();
			}
		}
	}
	
	public void Draw()
	{
		if (gData != null && gData.isShow) {
			GUI.BeginGroup(new Rect(gData.x, gData.y, gData.width, gData.height));
			Window(gData.id);
			GUI.EndGroup();
		}
		
	}
	
	void Window(int windowId)
	{
        GUI.DrawTexture(guiRes.rects[2], guiRes.images[2]);
        GUI.DrawTexture(guiRes.rects[9], guiRes.images[9]);
        // Each button handler returns right after GUIEvent, so nothing else is drawn in a frame
        // that changed screen state.
        if (GUI.Button(guiRes.rects[21], string.Empty, CommonStyle.returnButtonStyle))
        {
			GUIEvent(1);
            return;
        }

		GUI.DrawTexture(guiRes.rects[31],guiRes.images[31]);
		GUI.DrawTexture(guiRes.rects[34],guiRes.images[34]);
		if(GUI.Button(guiRes.rects[35],string.Empty,CommonStyle.addButtonStyle))
		{
			GUIEvent(6);
			return;
		}
		GUI.DrawTexture(guiRes.rects[36],guiRes.images[31]);
		if(GUI.Button(guiRes.rects[37],string.Empty,CommonStyle.addButtonStyle))
		{
			GUIEvent(7);
			return;
		}
		GUI.DrawTexture(guiRes.rects[38],guiRes.images[38]);

		GUI.Label(guiRes.rects[39],string.Format ("{0}/{1}", PlayerManager.currRecord.CurrTili, Record.MAX_TILI), CommonText.str24middleStyles [0]);
		// The countdown is shown only while CurrTili is below MAX_TILI.
		if (Record.MAX_TILI > PlayerManager.currRecord.CurrTili) {
			GUI.Label (guiRes.rects [43], string.Format ("({0})", Utils.GetTimeFormat (FightGUI.timeTili, 5)), CommonText.str22middleStyles[9]);
		}
		GUI.Label(guiRes.rects[40], "" + PlayerManager.currRecord.iGold, CommonText.str24middleStyles[5]);

		//充值礼包入口
		if (pay1.icon != null) {
			GUI.DrawTexture (guiRes.rects [41], pay1.icon);
			// The invisible button sits over the icon so the icon itself is clickable; the
			// rotating frame is drawn after it.
			if (GUI.Button (guiRes.rects [41], string.Empty, GUIStyle.none)) {		
				GUIEvent(8);
				return;
			}
			Graphics.DrawRotateAroundTexture(guiRes.rects[41],CommonTexture.rotateImage1);
		}
		if (pay2.icon != null) {
			GUI.DrawTexture (guiRes.rects [42], pay2.icon);
			if (GUI.Button (guiRes.rects [42], string.Empty, GUIStyle.none)) {

				GUIEvent(9);
				return;
			}
			Graphics.DrawRotateAroundTexture(guiRes.rects[42],CommonTexture.rotateImage2);
		}


		//其余机器人按排名依次排列
		if (robot == null || robot.Length < 1)
			return;
		// Slot i uses modelViews[i], bgRect[i], idRect[i] and rankRect[i], so robot.Length must
		// not exceed MAX_BGCOUNT.
		for (int i = 0; i < robot.Length; i++) {
			//机器人形象
			if(modelViews[i] != null){

				GUI.DrawTexture(bgRect[i],modelViews[i].RenderTarget);	
				if (GUI.Button (bgRect [i], string.Empty, GUIStyle.none)) {
					// iClickRobot is stored before GUIEvent so case 10 knows which robot's rank to
					// take.
					iClickRobot = i;					
					GUIEvent(10);
				}						
			}
			//玩家id			
			GUI.Label(idRect[i],string.Format ("玩家id:{0}",robot[i].id),CommonText.str30middleStyles[0]);
			//rank
			GUI.Label(rankRect[i],string.Format("战力：{0}\n排名：{1}",robot[i].iPower,robot[i].iRank),CommonText.str30middleStyles[0]);

		}

		if(GUI.Button(guiRes.rects[19],"刷新",CommonStyle.buttonStyle1))
		{
			// Refresh lowers the rank by 20, not below 0; e.g. 35 becomes 15 and 10 becomes 0,
			// which again takes the first usable row.
			iPlayerRank = Mathf.Max(0, iPlayerRank - 20);
			HandleRobotInfo(iPlayerRank);
		}
		GUI.Label(guiRes.rects[20],string.Format("我的战力:{0}   我的排名：{1}",PlayerManager.TotalScore,iPlayerRank),CommonText.str30middleStyles[0]);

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
		return gData;
	}
	
	public void GUIEvent(int eventType)
	{
		Control.guiManager.currentGUIStatusType = eventType;
		// currentGUIStatusType is set before the focus, input and guide checks, so it changes even
		// for ignored events.
		if (!gData.isFocus || !Control.inputManager.IsEnable)
			return;
		if(!Control.guideManager.CanTriggerUiEvent())
			return;
		if (eventType < 101) {
			Control.audioManager.PlayUISound ("ui/anjian");
		}
		Control.guiManager.CloseGUI (4);
		switch (eventType)
		{
		case 1:
		{
			Control.guiManager.CloseGUI();
			break;
		}
		case 6:
		{
			Control.guiManager.OpenGUI(new StoreGUI(1));
			break;
		}
		case 7:
		{
			Control.guiManager.OpenGUI(new StoreGUI(2));
			break;
		}
		case 8:
		{
				// Both gift-pack events open PayGiftBagGUI with a fixed source label and the
				// chosen pack's id.
				Control.guiManager.OpenGUI(new PayGiftBagGUI("竞技主界面",pay1.id));
			break;
		}
		case 9:
		{
				Control.guiManager.OpenGUI(new PayGiftBagGUI("竞技主界面",pay2.id));
				break;
			}
		case 10:
		{
			if(iClickRobot == -1)
				break;
			// The player takes the clicked robot's rank, and opponents are generated again around
			// it.
			iPlayerRank = robot[iClickRobot].iRank;
			HandleRobotInfo(iPlayerRank);
			break;
		}
		}
	}
	
	public void SetFoucs(bool ok)
	{
		gData.isFocus = ok;
	}
	


}
/// <summary>
/// One generated opponent; index is its slot and model is the GameObject set by SetModel.
/// </summary>
public class RobotData
{
	public int id;
	public int iPower;
	public int iHp;
	public int iAttack;
	public int iRank;
	public float fDefense;
	public int[] iEquip;
	public ERobotbyte bype;
	public GameObject model;
	public int iModelId;
	public string strModel;
	public int index;
}

/// <summary>
/// One row of ti_athletics.dat; strSelfRank and strRobotRank are "low|high" ranges, each robot
/// field a "min|max" power for its slot, and sHpAndAttack "hpFactor,attackFactor".
/// </summary>
public class AthleticsData
{
	public int id;
	public string strSelfRank;
	public string strRobotRank;
	public string strZYRobot1;
	public string strZYRobot2;
	public string strZYRobot3;
	public string strZYRobot4;
	public string strHYYRobot1;
	public string strHYYRobot2;
	public string strHYYRobot3;
	public string strHYYRobot4;
	public int iZmodelId;
	public int iHmodelId;
	public string strZYModel;
	public string strHYYModel;
	public string strZYEquip;
	public string strHYYEquip;
	public string sHpAndAttack;
	public float fHpExtra;
	public float fDefense;
	public string strDownRank;
	public int iDownRankTime;
}
