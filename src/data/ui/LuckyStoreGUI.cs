/*
 * Runs a lucky-draw wheel screen: a static loader reads prize rows from a data file into allLucky,
 * keeps only the rows of the highest round in data, and takes the gold and ticket prices from the
 * first row's cost string. Init lays out twelve ring slots, resolves each prize's name, icon and
 * description through LoadIcon, and restores the draw count and draw history from PlayerPrefs.
 * Clicking draw (event 20) picks the target slot with CalculateLuckyTime, charges the player and
 * sets isAward to 0. Action then moves a highlight round the ring, fast and then slowing, and when
 * it stops on the target it saves the count, appends the history and fires event 2 to grant the
 * prize. Close frees icons and nulls gData, so Init must run again before the screen is reused.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Prize category of a row, read from the data file as an int. LoadIcon resolves Role and Pet rows
/// specially and treats every other value, including out-of-range ones, the way it treats Prop and
/// Other.
/// </summary>
public enum LuckyType
{
    Prop,
    Pet,
    Role,
    Other,
}

/// <summary>
/// One prize slot on the ring. id is the prize (-1 means gold, with number as the amount), id2 is
/// the alternative prize swapped in once the draw count passes iNeedChangeIcon, and the fields
/// ending in 2 hold that alternative's display data.
/// </summary>
public class LuckyData
{
    public int id;
    public int index;
    public int number;
    public LuckyType iMore;
    /// <summary>
    /// Prop form of the alternative prize; LoadIcon sets it only for Pet rows whose id2 resolves to
    /// a prop.
    /// </summary>
    public BaseProps prop2;
    public Player role;
    public PetData pet;
    public int id2;
    public string strName;
    /// <summary>
    /// Only rows sharing the highest round value in the file are put on the ring.
    /// </summary>
    public int round;
    /// <summary>
    /// In before-mode weighting only rows with type 0 take part.
    /// </summary>
    public int type;
    /// <summary>
    /// Read from curLucky in CalculateLuckyTime: while the draw number is at or below it, fixed
    /// results from strLeiJi and the before-weights apply.
    /// </summary>
    public int ivalue;
    public int befordWeight;
    public int afterWeight;
    /// <summary>
    /// Comma-separated draw numbers at which this slot is forced, e.g. "3,10" makes the 3rd and
    /// 10th draws land here while they are within ivalue.
    /// </summary>
    public string strLeiJi;
    /// <summary>
    /// Only parsed on the first row: '|'-separated "kind,amount" pairs, where kind -1 sets the gold
    /// price and any other kind sets the ticket price.
    /// </summary>
    public string strConsume;
    public string strIcon;
    public Texture2D icon;
    public string strIcon2;
    public Texture2D icon2;
    public BaseProps prop;
    public string strName2;
    public int iNeedChangeIcon;
    public string strDes;
	public string strDes2;
}

public class LuckyStoreGUI:IGUI
{
    /// <summary>
    /// Ring size. Window draws data[i] into wupinRect[i], so the ring holds at most twelve prizes;
    /// the value is also reused as the rects index for the first pay picture.
    /// </summary>
    private const int MAX_WUPIN_COUNG = 12;
    private GuiData gData = null;
    private GUIResource guiRes;

    /// <summary>
    /// Filled by PayGiftBagGUI.GetPayPicture in Init and freed and nulled in Close; Window reads
    /// their icon without a null check, so it relies on Init having run.
    /// </summary>
    public static PayUIData pay1;
    public static PayUIData pay2; 

    /// <summary>
    /// Prize the next or current spin will award; set by CalculateLuckyTime or CalWeight and read
    /// when the spin lands and in event 2.
    /// </summary>
    private LuckyData curLucky;
    /// <summary>
    /// True when the cost string has a non-gold entry; it turns on the ticket payment choice in
    /// Window.
    /// </summary>
    private static bool isTwo = false;
    private static int iGlod;
    private static int iNum;
    /// <summary>
    /// Payment mode: 0 pays gold, 1 pays tickets. Events 21 and 22 set it, and Window resets it to
    /// 0 when ticket payment is not offered.
    /// </summary>
    private int daoJi = 0;
    /// <summary>
    /// Static, so the loaded rows outlive any one screen instance; data is the highest-round subset
    /// shown on the ring.
    /// </summary>
    static List<LuckyData> allLucky = null;
    static List<LuckyData> data = null;
    /// <summary>
    /// Slot rect per ring position, in the order the highlight travels; numberRect holds the
    /// matching quantity label positions.
    /// </summary>
    Rect[] wupinRect; 
    Rect[] numberRect;

    /// <summary>
    /// Slot currently highlighted during a spin; Action wraps it from 11 back to 0.
    /// </summary>
    private int curIndex;
    /// <summary>
    /// Countdown in seconds until the highlight advances one slot.
    /// </summary>
    private float fTime;
    /// <summary>
    /// Target slot index the spin must stop on, chosen by CalculateLuckyTime.
    /// </summary>
    private int wupin;
    /// <summary>
    /// Spin state: -1 idle, 0 speeding up and holding top speed, 1 slowing down and looking for the
    /// target.
    /// </summary>
    private int isAward = -1;
    /// <summary>
    /// Step interval during phase 0, cut by 0.08 after each step: 0.10, then about 0.02, then
    /// negative, after which steps use fAward.
    /// </summary>
    private float fSpeed = 0.10f;
    private float fAward = 0.01f;
    /// <summary>
    /// Step interval during phase 1; it grows by 0.02 per step until it reaches fStopSpeed, then by
    /// 0.01 per step until the target is hit.
    /// </summary>
    private float fEndSpeed = 0.02f;
    private float fStopSpeed = 0.1f;
    /// <summary>
    /// How long top speed lasts; it only counts down by the frame time on frames that take a step.
    /// </summary>
    private float fAwardTime = 0.3f;
    /// <summary>
    /// Number of draws, persisted under "luckyStore_count"; during a pick it equals the ordinal of
    /// the draw being made.
    /// </summary>
    private int luckyTime;
    /// <summary>
    /// History entries joined with '.' and URL-escaped before being saved under
    /// "luckyStore_content".
    /// </summary>
    private string content;
    /// <summary>
    /// Slot last clicked in Window; event 3 copies it into iSelectProp to show that prize's
    /// details.
    /// </summary>
    private int iClickProp;
    private int iSelectProp = -1;
    private BaseProps selectProp;


    private List<LuckyNotice> selfDigNotice; //抽奖记录
    private Slide selfDigNoticeSlide; //滚动条类型滑动面板
    /// <summary>
    /// History entries in "name*number" form, loaded in Init and added to as each spin lands.
    /// </summary>
    public List<string> arrContent;
    private float fDigNoticeWidth; //记录内容宽度
    /// <summary>
    /// Four star offsets relative to a slot's top-left corner, built in Init.
    /// </summary>
    public Rect[] startRects;
    /// <summary>
    /// Static loader that fills allLucky, data and the price fields from ti_luckyStore.dat. finish
    /// is set only when reading throws. If the file check fails, nothing is changed.
    /// </summary>
    public static void LoadLuckyData(ref string finish)
        {
            FileIO fIO = new FileIO("d", "ti_luckyStore.dat", true);

            if (fIO.CheckFile())
            {
                try
                {
                     allLucky = new List<LuckyData>();
                     data = new List<LuckyData>();
                    // Layout: a short row count, then per row id, number, category, id2, round, a
                    // type byte, ivalue, iNeedChangeIcon, before and after weights, and two
                    // strings, read in exactly this order.
                    int count = fIO.GetShort();
                    Debuger.LogWarning("ti_luckyStore.dat商城----count---" + count);
                    List<int> arrRound = new List<int>();
                    for (int i = 0; i < count; i++)
                    {
                        LuckyData da = new LuckyData();
                        da.id = fIO.GetInt();
                        da.number = fIO.GetInt();
                        da.iMore = (LuckyType)fIO.GetInt();
                        da.id2 = fIO.GetInt();
                        da.round = fIO.GetInt();
                        da.type = fIO.GetByte();

                        da.ivalue = fIO.GetInt();
                        da.iNeedChangeIcon = fIO.GetInt();
                        da.befordWeight = fIO.GetInt();
                        da.afterWeight = fIO.GetInt();
                        da.strLeiJi = fIO.GetString();
                        da.strConsume = fIO.GetString();
                        // The prop lookup is kept as a default; LoadIcon may replace or clear it
                        // later.
                        da.prop = Control.propsManager.GetBaseProps(da.id);
                        if (!arrRound.Contains(da.round))
                        {
                            arrRound.Add(da.round);
                        }
                        // Prices come from the first row only. For "-1,100|7,1" the first pair
                        // sets iGlod to 100 and the second sets iNum to 1 and isTwo to true; a
                        // pair that fails to parse is logged and skipped.
                        if (i == 0)
                        {
                            isTwo = false;
                            string[] str = da.strConsume.Split('|');
                            for (int j = 0; j < str.Length; j++)
                            {
                                string[] str1 = str[j].Split(',');
                                try
                                {
                                    if (int.Parse(str1[0]) == -1)
                                    {
                                        if (str1.Length > 1)
                                        {
                                            iGlod = int.Parse(str1[1]);
                                        }
                                    }
                                    else
                                    {
                                        if (str1.Length > 1)
                                        {
                                            iNum = int.Parse(str1[1]);
                                        }
                                        isTwo = true;
                                    }
                                } 
                                catch (System.Exception ex)
                                {
                                    Debuger.Log(ex.ToString());
                                }
                            }
                        }
                        if (!allLucky.Contains(da))
                        {
                            allLucky.Add(da);
                        }
                    }
                    // Sorting ascending and then reversing leaves the largest round first, e.g.
                    // rounds {1,3,2} give turn 3; -1 stays only when no rows were read.
                    int turn = -1;
                    if (arrRound != null)
                    {
                        if (arrRound.Count > 0)
                        {
                            arrRound.Sort();
                            arrRound.Reverse();
                            turn = arrRound[0];
                        }
                    }
                    // Only rows of that highest round go onto the ring, and index records each
                    // row's position in allLucky.
                    for (int i = 0; i < allLucky.Count; i++)
                    {
                        if (turn == -1)
                        {
                            break;
                        }
                        if (allLucky[i].round == turn)
                        {
                            if (!data.Contains(allLucky[i]))
                            {
                                allLucky[i].index = i;
                                data.Add(allLucky[i]);
                            }
                            else
                            {
                                allLucky[i].index = i;
                                data[i] = allLucky[i];
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // Rows read before the failure stay in allLucky; data may be empty, and Window
                    // then draws nothing.
                    Debuger.Log("读取ti_luckyStore.dat时出错" + ex.ToString());
                    finish = "读取ti_luckyStore.dat时出错";
                } 
             }
        }

    /// <summary>
    /// Fills names, icons and descriptions for each ring row, plus the alternative (…2) fields,
    /// then swaps in the alternative for rows whose threshold the saved draw count has already
    /// passed. Role rows are filled only when id2 matches a current player; Pet rows only when id
    /// resolves to a pet.
    /// </summary>
    public void LoadIcon()
    {
        if (data == null || data.Count < 1)
        {
            return;
        }
        // Re-reads the raw saved count, so a count of 0 stays 0 here even though
        // CalculateLuckyTime lifts it to 1.
        luckyTime = PlayerPrefs.GetInt("luckyStore_count");

        for (int i = 0; i < data.Count; i++)
        {
            if (data[i].iMore == LuckyType.Role)
            {
                foreach (Player person in PlayerManager.CurrPlayers)
                {
                    if (data[i].id2 == person.iActorId)
                    {
                        data[i].strIcon2 = person.strIcon;
                        data[i].icon2 = person.texPhoto;
                        data[i].strName2 = person.strName;
						data[i].strDes2 = person.strDes;

                        // The primary prize of a Role row is looked up as a prop first, then as a
                        // pet, then as a player actor id.
                        BaseProps prop = Control.propsManager.GetBaseProps(data[i].id);
                        if (prop != null)
                        {
                            data[i].prop = prop;
                            data[i].strName = prop.strName;
                            data[i].strIcon = prop.IconName(-1);
                            data[i].icon = Resource.GetIcon(data[i].strIcon, 60, 60);
                            data[i].strDes = Control.propsManager.GetBaseProps(data[i].id).strDes;
                        }
                        else if (PetGUI.GetPetData(data[i].id) != null)
                        {
                            PetData pe = PetGUI.GetPetData(data[i].id);
							data[i].strName = pe.strName;
                            data[i].strIcon = pe.strIcon;
                            data[i].icon = Resource.GetIcon(data[i].strIcon, 60, 60);
                            data[i].strDes = pe.strDes;
                        }
                        else
                        {
                            foreach (Player person2 in PlayerManager.CurrPlayers)
                            {
                                if (person2.iActorId == data[i].id)
                                {
                                    data[i].strName = person2.strName;
                                    data[i].strIcon = person2.strIcon;
                                    data[i].icon = person2.texPhoto;
					                data[i].strDes = person2.strDes;
                                }
                            }
                        }
                    }
                }
            }
            else if (data[i].iMore == LuckyType.Pet)
            {
                if (PetGUI.GetPetData(data[i].id) != null)
                {
                    PetData pe = PetGUI.GetPetData(data[i].id);
                    data[i].strIcon = pe.strIcon;
                    data[i].strName = pe.strName;
                    data[i].icon = Resource.GetIcon(data[i].strIcon, 60, 60);
					data[i].strDes = pe.strDes;
                    // The alternative of a Pet row is tried as a pet, then a prop (which sets
                    // prop2), then a player.
                    PetData pe2 = PetGUI.GetPetData(data[i].id2);
                    if (pe2 != null)
                    {
                        data[i].strIcon2 = pe2.strIcon;
                        data[i].icon2 = Resource.GetIcon(data[i].strIcon2, 60, 60);
                        data[i].strName2 = pe2.strName;
					    data[i].strDes2 = pe2.strDes;
                    }
                    else
                    {
                        BaseProps prop = Control.propsManager.GetBaseProps(data[i].id2);
                        if (prop != null)
                        {
                            data[i].prop2 = prop;
                            data[i].strIcon2 = prop.strIcon;
                            data[i].icon2 = Resource.GetIcon(data[i].strIcon2, 60, 60);
                            data[i].strName2 = prop.strName;
					        data[i].strDes2 = prop.strDes;
                        }
                        else
                        {
                            foreach (Player person2 in PlayerManager.CurrPlayers)
                            {
                                if (person2.iActorId == data[i].id2)
                                {
                                    data[i].strIcon2 = person2.strIcon;
                                    data[i].icon2 = person2.texPhoto;
                                    data[i].strName2 = person2.strName;
					                data[i].strDes2 = person2.strDes;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // A row with id -1 is a gold prize; the "-1" icon name is what Window checks to
                // label the amount in units of ten thousand.
                if (data[i].id != -1)
                {
                    BaseProps prop = Control.propsManager.GetBaseProps(data[i].id);
                    data[i].strIcon = prop.IconName(-1);
                    data[i].strName = prop.strName;
                    data[i].icon = Resource.GetIcon(data[i].strIcon, 60, 60);
					data[i].strDes = prop.strDes;
                }
                else
                {
                    data[i].strIcon = "-1";
                    data[i].icon = guiRes.images[43];
                }
            }
            // Example: with iNeedChangeIcon 5 and a saved count of 6 the slot shows its
            // alternative; a threshold of 0 or less never swaps.
            if (luckyTime > data[i].iNeedChangeIcon && data[i].iNeedChangeIcon > 0)
            {
                data[i].strIcon = data[i].strIcon2;
                data[i].icon = data[i].icon2;
                data[i].strName = data[i].strName2;
				data[i].strDes = data[i].strDes2;
                // For non-Other rows the detail popup follows the swap: prop becomes prop2, or is
                // cleared if there is no prop2, so the original item's frame and info no longer
                // show.
                if (data[i].iMore != LuckyType.Other)
                {
                    if (data[i].prop != null && data[i].prop2 == null)
                    {
                        data[i].prop = null;
                    }
                    else if (data[i].prop2 != null)
                    {
                        data[i].prop = data[i].prop2;
                    }
                }
            }
        }
    }

	public void Init()
	{
        // A fresh GuiData is needed on every Init because Close nulls it.
        gData= new GuiData(); 
        gData.isShow = false;
		gData.id = 265;

		guiRes = new GUIResource("LuckyStoreGUI", true, -1, -1);

		gData.x = (int)guiRes.ox; 
		gData.y = (int)guiRes.oy;
		gData.width = guiRes.width;
		gData.height = guiRes.height;
        // Default target slot until a draw picks one.
        wupin = 6;
        fTime = fSpeed;
        curIndex = 0;
        wupinRect = new Rect[MAX_WUPIN_COUNG];
        numberRect = new Rect[MAX_WUPIN_COUNG];
        // Maps ring positions to layout rects so that index order follows the highlight's path
        // round the ring.
        wupinRect[0] = guiRes.rects[31];
        wupinRect[1] = guiRes.rects[18];
        wupinRect[2] = guiRes.rects[19];
        wupinRect[3] = guiRes.rects[21];
        wupinRect[4] = guiRes.rects[29];
        wupinRect[5] = guiRes.rects[28];
        wupinRect[6] = guiRes.rects[30];
        wupinRect[7] = guiRes.rects[26];
        wupinRect[8] = guiRes.rects[25];
        wupinRect[9] = guiRes.rects[24];
        wupinRect[10] = guiRes.rects[23];
        wupinRect[11] = guiRes.rects[22];

        numberRect[0] = guiRes.rects[44];
        numberRect[1] = guiRes.rects[53];
        numberRect[2] = guiRes.rects[54];
        numberRect[3] = guiRes.rects[55];
        numberRect[4] = guiRes.rects[56];
        numberRect[5] = guiRes.rects[57];
        numberRect[6] = guiRes.rects[58];
        numberRect[7] = guiRes.rects[59];
        numberRect[8] = guiRes.rects[60];
        numberRect[9] = guiRes.rects[61];
        numberRect[10] = guiRes.rects[62];
        numberRect[11] = guiRes.rects[63];

        // Runs before LoadIcon and sets the initial target, curLucky and luckyTime; LoadIcon then
        // reloads luckyTime from PlayerPrefs.
        CalculateLuckyTime();
        // Each star starts at the rects[74] position and moves left by one rects[70] width per
        // star, then is made relative to the first slot so Window can add it to any slot's corner.
        startRects = new Rect[4];
        for (int i = 0; i < startRects.Length; i++)
        {
            startRects[i] = guiRes.rects[74];
            startRects[i].x -= guiRes.rects[70].width * i;
        }
        for (int i = 0; i < startRects.Length; i++)
        {
            startRects[i].x -= guiRes.rects[31].x;
            startRects[i].y -= guiRes.rects[31].y;
        }
        LoadIcon();

        //文字广播
        content = PlayerPrefs.GetString("luckyStore_content");
        content = WWW.UnEscapeURL(content);
        // Example: "A*1.B*2" splits into two entries; empty pieces from doubled or trailing dots
        // are dropped, and an empty saved string yields an empty list.
        string[] con = content.Split('.');
        if (con.Length > 1)
        {
            arrContent = new List<string>();
            foreach (string str in con)
            {
                if (str != string.Empty)
                {
                    arrContent.Add(str);
                }
                
            }
        }
        else
        {
            if (con[0] != string.Empty)
            {
                arrContent = new List<string>(con);
            }
            else
            {
                arrContent = new List<string>();
            }
        }
        PayGiftBagGUI.GetPayPicture(ref pay1, ref pay2);

        selfDigNotice = new List<LuckyNotice>(); //滚动条形式滑动(抽奖记录)
        // The slide area is given in screen coordinates by adding the window origin, while drawing
        // happens inside the window's group.
        selfDigNoticeSlide = new Slide(new Rect(guiRes.rects[45].x + gData.x, guiRes.rects[45].y + gData.y, guiRes.rects[45].width, guiRes.rects[45].height), Control.inputManager, -1, SlideType.UpDown, 1000);
        fDigNoticeWidth = guiRes.rects[45].width;
        // Builds the history views and saves the history; it returns early when there are no
        // entries.
        AddNotice();
    }

    /// <summary>
    /// Chooses wupin and curLucky for the coming draw. A saved count of 0 is treated as 1, so the
    /// first draw is draw 1.
    /// </summary>
    public void CalculateLuckyTime()
    {
        if (data == null || data.Count < 1)
        {
            return;
        }
        luckyTime = PlayerPrefs.GetInt("luckyStore_count");
        if (luckyTime == 0)
        {
            luckyTime = 1;
        }
        if (curLucky == null)
        {
            curLucky = data[0];
        }
        // The threshold is read from curLucky, which is data[0] the first time and afterwards the
        // last prize picked.
        if (luckyTime <= curLucky.ivalue)
        {
            int index = 0;
            LuckyData luDa = null;
            for (int i = 0; i < data.Count; i++)
            {
                // Every slot is scanned; continue only moves to the next number, so if several
                // slots list the same draw number the last one wins. Example: slot 4 with "3,10"
                // on draw 3 makes wupin 4.
                string[] str = data[i].strLeiJi.Split(',');
                for (int j = 0; j < str.Length; j++)
                {
                    try
                    {
                        if (luckyTime == int.Parse(str[j]))
                        {
                            luDa = data[i];
                            index = i;
                            continue;
                        }
                    }
                    catch (System.Exception e)
                    {
                        // A non-numeric entry is logged and the rest of the list is still checked.
                        Debuger.LogError(e.ToString());
                    }
                }
            }
            if (luDa != null)
            {
                curLucky = luDa;
                wupin = index;
            }
            else
            {
                wupin = CalWeight();
            }
        }
        else
        {
            // Past the threshold every row takes part with its after-weight.
            wupin = CalWeight(false);
        }
        
    }
    /// <summary>
    /// Weighted random pick of a slot that also sets curLucky. In before-mode only type 0 rows
    /// count, using befordWeight; otherwise every row counts with afterWeight.
    /// </summary>
    public int CalWeight(bool isBefore = true)
    {
        int weight = 0;
        for (int i = 0; i < data.Count; i++)
        {
            if (isBefore)
            {
                if (data[i].type == 0)
                {
                    weight += data[i].befordWeight;
                }
            }
            else
            {
                weight += data[i].afterWeight;
            }
        }
        // Example: weights 2, 0, 3 give a total of 5 and a roll from 1 to 5; a roll of 3 leaves 1,
        // then 1, then -2, so index 2 is picked. Rows with zero weight can never be picked.
        int random = UnityEngine.Random.Range(1, weight + 1);
        for (int i = 0; i < data.Count; i++)
        {
            if (isBefore)
            {
                if (data[i].type == 0)
                {
                    random -= data[i].befordWeight;
                }
            }
            else
            {
                random -= data[i].afterWeight;
            }
            
            if (random <= 0)
            {
                curLucky = data[i];
                return i;
            }
        }
        // Reached when no row brings the roll to zero or below, e.g. when the total weight is 0.
        return 0;
    }


	public void Open()
	{
   		// Only makes the window visible; Init must already have run.
   		gData.isShow = true;
	}

	public void Close()
	{
		gData.isShow = false;
        // Nulling gData makes Action and Draw do nothing until Init runs again.
        gData = null;
        if (pay1 != null)
        {
            Resource.FreeIcon(pay1.strIcon);
            pay1 = null;
        }
		if (pay2 != null)
		{
			Resource.FreeIcon(pay2.strIcon);
			pay2 = null;
		}
        // Pet icons are left in place while the screen found by id is open (which screen depends
        // on IsInFuben); if the lookup or cast throws, the icon is freed anyway.
        foreach (LuckyData da in data ?? new List<LuckyData>())
        {
            if (da.iMore == LuckyType.Pet)
            {
                try
                {
                    if (PlayerManager.IsInFuben)
                    {
                        StrengthenAllGUI p = (StrengthenAllGUI)Control.guiManager.FindGUI(264);
                        if (p != null)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        PetGUI petGui = (PetGUI)Control.guiManager.FindGUI(201);
                        if (petGui != null)
                        {
                            continue;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            if (da != null)
            {
                if (da.icon != null)
                {
                    Resource.FreeIcon(da.strIcon);
                    da.icon = null;
                }
            }
            if (da.icon2 != null)
            {
                Resource.FreeIcon(da.strIcon2);
                da.icon2 = null;
            }
        }
        if (guiRes != null)
        {
            guiRes.Free(); guiRes = null;
        }
	}

	/// <summary>
	/// Advances the spin once per frame while the window is shown and focused; the history slider
	/// keeps updating even when idle.
	/// </summary>
	public void Action()
	{
        if (gData == null || !gData.isShow || !gData.isFocus)
            return;
        selfDigNoticeSlide.Update(); //滚动条
		// Phase 0: each time fTime runs out the highlight moves one slot; once fSpeed has gone
		// negative, steps come every fAward seconds until fAwardTime is used up and phase 1
		// starts.
		if (isAward == 0)
		{
			if (fTime >= 0)
			{
				fTime -= Time.deltaTime;
			}
			else
			{
				if (fSpeed >= 0)
				{
					fSpeed -= 0.08f;
					fTime = fSpeed;
				}
				else
				{
					fTime = fAward;
					if (fAwardTime > 0)
					{
						fAwardTime -= Time.deltaTime;
						if (fAwardTime <= 0)
						{
							isAward = 1;
						}
					}
				}
				curIndex++;
				if(curIndex == wupinRect.Length)
				{
					curIndex = 0;
				}
			}
		}
		else if (isAward == 1)
		{
			if (fTime >= 0)
			{
				fTime -= Time.deltaTime;
			}
			else
			{
				curIndex++;
				if(curIndex == wupinRect.Length)
				{
					curIndex = 0;
				}
				// With the 0.02 steps the interval goes about 0.04, 0.06, 0.08, 0.10; only after
				// that can the spin stop, and it keeps slowing by 0.01 per step until it reaches
				// the target.
				if (fEndSpeed < fStopSpeed)
				{
					fEndSpeed += 0.02f;
					fTime = fEndSpeed;
				}
				else if (curIndex == wupin)
				{
					// Timing fields go back to their starting values so the next spin plays the
					// same way.
					fSpeed = 0.1f;
					fTime = fSpeed;
					fEndSpeed = 0.02f;
					fAwardTime = 0.3f;
                    luckyTime++;
                    PlayerPrefs.SetInt("luckyStore_count", luckyTime);
                    // The history entry is added before AddNotice rebuilds and saves the list.
                    arrContent.Add(string.Format("{0}*{1}.", curLucky.strName, curLucky.number));
                    AddNotice(true, true);
					IsChangeIcon();
                    Debuger.LogError("次数" + luckyTime + "===" + curLucky.id);
					// isAward must be -1 before GUIEvent(2), because GUIEvent returns without
					// acting while a spin is in progress.
					isAward = -1;
                    GUIEvent(2);
				}
				else
				{
					fEndSpeed += 0.01f;
					fTime = fEndSpeed;
				}
			}
		}
	}
	/// <summary>
	/// Applies the alternative prize on the draw that takes the count one past a slot's threshold,
	/// e.g. threshold 5 swaps when the count becomes 6, matching the luckyTime &gt; threshold rule
	/// LoadIcon uses on later opens.
	/// </summary>
	public void IsChangeIcon()
	{
        if (data == null || data.Count < 1)
        {
            return;
        }
		foreach (LuckyData da in data)
		{
			if (da.iNeedChangeIcon > 0 && da.iNeedChangeIcon == (luckyTime - 1))
			{
				da.icon = da.icon2;
			    da.strName = da.strName2;
				da.strDes = da.strDes2;
				if(da.iMore != LuckyType.Other)
				{
					if(da.prop != null && da.prop2 == null)
					{
						da.prop = null;
					}
					else if(da.prop2 != null)
					{
						da.prop = da.prop2;
					}
				}
			}
		}
	}
    /// <summary>
    /// Rebuilds one text view per history entry, saves the joined history, resizes the slider to
    /// the total height of the views and scrolls to the newest entry.
    /// </summary>
    public void AddNotice(bool isClear = true,bool isAdd = false)
    {
        if (arrContent.Count < 1)
        {
            return;
        }
        if(isClear)
        {
            selfDigNotice.Clear();
        }
        content = string.Empty;
        // Empty entries still get a view but are left out of the saved string; each kept entry is
        // followed by '.'.
        for (int k = 0; k < arrContent.Count; k++)
        {
            LuckyNotice dn2 = new LuckyNotice();
            dn2.wupinName = new List<string>();
            dn2.wupinName.Add(arrContent[k]);
            dn2.BuildTextView(fDigNoticeWidth);
            selfDigNotice.Add(dn2);
            if (arrContent[k] == string.Empty)
            {
                continue;
            }
            content += arrContent[k] + ".";
        }
        if (!isClear)//取消最后一个符号
        {
            content = content.Substring(0, content.Length - 1);
        }
        // Drops the final character before escaping; when isClear is false, one more character has
        // already been removed just above.
        content = content.Substring(0, content.Length - 1);
        content = WWW.EscapeURL(content);
        PlayerPrefs.SetString("luckyStore_content", content);
        selfDigNoticeSlide.MaxLength = GetDigNoticeSlideLength(selfDigNotice);
        selfDigNoticeSlide.MoveToBottom();
    }

	public void Draw()
	{
        // The group puts the window origin at gData.x and gData.y, so every rect in Window is
        // relative to it.
        if (gData != null && gData.isShow)
        {
            GUI.BeginGroup(new Rect(gData.x, gData.y, gData.width, gData.height));
            Window(gData.id);
            GUI.EndGroup();
        }
    }

    private void Window(int windowId)
    {
        // With no prizes loaded nothing is drawn, not even the back button.
        if (data == null || data.Count < 1)
        {
            return;
        }
        GUI.DrawTexture(guiRes.rects[2], guiRes.images[2]);
        if (GUI.Button(guiRes.rects[3], string.Empty, CommonStyle.returnButtonStyle))
        {
            GUIEvent(1);
            return;
        }
        GUI.DrawTexture(guiRes.rects[4], guiRes.images[4]);
        GUI.DrawTexture(guiRes.rects[5], guiRes.images[5]);
		if(GUI.Button(guiRes.rects[6],string.Empty,CommonStyle.addButtonStyle))
		{
			GUIEvent(13);
		}

        GUI.DrawTexture(guiRes.rects[7], guiRes.images[4]);
		if(GUI.Button(guiRes.rects[9],string.Empty,CommonStyle.addButtonStyle))
		{
			GUIEvent(14);
		}
        GUI.DrawTexture(guiRes.rects[8], guiRes.images[8]);
        // Gold and stamina readouts; the stamina refill timer is shown only while stamina is below
        // the maximum.
        GUI.Label(guiRes.rects[10], PlayerManager.currRecord.iGold + string.Empty, CommonText.str24middleStyles[5]);
        GUI.Label(guiRes.rects[11], string.Format("{0}/{1}", PlayerManager.currRecord.CurrTili, Record.MAX_TILI), CommonText.str24middleStyles[0]);
        if (Record.MAX_TILI > PlayerManager.currRecord.CurrTili)
        {
            GUI.Label(guiRes.rects[43], string.Format("({0})", Utils.GetTimeFormat(FightGUI.timeTili, 5)), CommonText.str22middleStyles[9]);
        }
        // Each pay picture is a clickable button with a rotating highlight; a click returns at
        // once so the rest of the frame is not drawn.
        if (pay1.icon != null)
        {
            GUI.DrawTexture(guiRes.rects[MAX_WUPIN_COUNG], pay1.icon);
            if (GUI.Button(guiRes.rects[MAX_WUPIN_COUNG], string.Empty, GUIStyle.none))
            {
                GUIEvent(18);
                return;
            }
            Graphics.DrawRotateAroundTexture(guiRes.rects[MAX_WUPIN_COUNG], CommonTexture.rotateImage1);
        }
        if (pay2.icon != null)
        {
            GUI.DrawTexture(guiRes.rects[13], pay2.icon);
            if (GUI.Button(guiRes.rects[13], string.Empty, GUIStyle.none))
            {
                GUIEvent(19);
                return;
            }
            Graphics.DrawRotateAroundTexture(guiRes.rects[13], CommonTexture.rotateImage2);
        }
		GUI.DrawTexture(guiRes.rects[14],guiRes.images[14]);
        GUI.DrawTexture(guiRes.rects[15], guiRes.images[15]);
        GUI.DrawTexture(guiRes.rects[16], guiRes.images[16]);
        GUI.DrawTexture(guiRes.rects[38], guiRes.images[38]);
        GUI.DrawTexture(guiRes.rects[50], guiRes.images[5]);
        GUI.DrawTexture(guiRes.rects[40], guiRes.images[40]);
        GUI.Label(guiRes.rects[51], string.Empty + iGlod, CommonText.str20leftStyles[5]);
        GUI.Label(guiRes.rects[41], "抽奖说明：", CommonText.str20leftStyles[10]);
        GUI.Label(guiRes.rects[42], string.Format("1、每次抽奖消耗{0}金币或者{1}抽奖券。\n2、集齐10个碎片可在商城兑换终极装备和绝世神宠。", iGlod, iNum), CommonText.str20leftStyles[10]);

        // The two payment images swap places to show which of gold or ticket is chosen; the ticket
        // line shows the cost against the tickets owned.
        if (isTwo)
        {
            if (daoJi == 0)
            {
                GUI.DrawTexture(guiRes.rects[36], guiRes.images[36]);
                GUI.DrawTexture(guiRes.rects[37], guiRes.images[37]);
            }
            else if (daoJi == 1)
            {
                GUI.DrawTexture(guiRes.rects[65], guiRes.images[37]);
                GUI.DrawTexture(guiRes.rects[64], guiRes.images[36]);
            }
            GUI.DrawTexture(guiRes.rects[39], guiRes.images[38]);
            GUI.Label(guiRes.rects[52], string.Format("抽奖券{0}/{1}", iNum, PropsManager.Draw_Rolls.iCurStack), CommonText.str20leftStyles[5]);
            if (GUI.Button(guiRes.rects[66], string.Empty, GUIStyle.none))
            {
                GUIEvent(21);
            }
            if (GUI.Button(guiRes.rects[67], string.Empty, GUIStyle.none))
            {
                GUIEvent(22);
            }
        }
        else
        {
            daoJi = 0;
        }
        if (GUI.Button(guiRes.rects[34], string.Empty, CommonStyle.buttonStyle3))
        {
            GUIEvent(20);
        }
        // Slots whose prop is equipment (iBigType 1) get a quality frame and iStarLevel+1 stars
        // instead of a number label, so a star level above 3 would go past the four startRects.
        for (int i = 0; i < data.Count; ++i)
        {
            GUI.DrawTexture(wupinRect[i], CommonTexture.PropsBGSquare);
            if (data[i].icon != null)
            {
                GUI.DrawTexture(wupinRect[i], data[i].icon);
            }
            if (GUI.Button(wupinRect[i], string.Empty, UnityEngine.GUIStyle.none))
            {
			    iClickProp = i;
                GUIEvent(3);
            }
			if(data[i].prop != null && data[i].prop.iBigType == 1)
			{
				GUI.DrawTexture(wupinRect[i],CommonTexture.PropsColorBGSquare[data[i].prop.iEquipQuality]);
				if(data[i].prop.iBigType == 1)
				{
			        for (int j = 0; j < data[i].prop.iStarLevel + 1; j++)
			        {
			        	GUI.DrawTexture(new Rect(wupinRect[i].x + startRects[j].x,wupinRect[i].y + startRects[j].y, startRects[j].width, startRects[j].height), 
			                            CommonTexture.PropsColorStarSquare[data[i].prop.iStarLevel]);             
			        }
				}
			}
            else if (data[i].strIcon == "-1")
            {
                // Gold is shown in units of ten thousand with integer division, e.g. 50000 shows
                // as 5 and 9999 as 0.
                GUI.Label(numberRect[i], data[i].number / 10000 + "万", CommonText.str20rightStyles[0]);
            }
            else
            {
                GUI.Label(numberRect[i], data[i].number + string.Empty, CommonText.str20rightStyles[0]);//数量
            }
        }
        // Drawn after all slots so the highlight stays on top of the slot it marks.
        GUI.DrawTexture(wupinRect[curIndex], CommonTexture.LuckyAward);
        GUI.Label(guiRes.rects[46], string.Format("抽奖记录:"), CommonText.str24leftStyles[5]);

        ShowSelfDigNotice();    //显示抽奖记录
	}
    /// <summary>
    /// Draws the history as a vertical stack clipped to rects[45]. Each view starts at the bottom
    /// of the one before it.
    /// </summary>
    private void ShowSelfDigNotice()
    {

        if ((selfDigNotice == null) || (selfDigNotice.Count <= 0))
        {
            return;
        }
        // Inside the group this offset cancels the group origin: the first view lands at x 0 and y
        // equal to the slider's current position.
        Vector2 selfDigPos = new Vector2(-guiRes.rects[45].x, selfDigNoticeSlide.CurrSlidePos - guiRes.rects[45].y);
        GUI.BeginGroup(guiRes.rects[45]);
        for (int i = 0; i < selfDigNotice.Count; i++)
        {
            if (selfDigNotice[i] == null)
            {
                continue;
            }
            if (selfDigNotice[i].textView == null)
            {
                continue;
            }
            Rect viewRect = new Rect();
            if (i == 0)
            {
                viewRect = new Rect(guiRes.rects[45].x + selfDigPos.x, guiRes.rects[45].y + selfDigPos.y, guiRes.rects[45].width, guiRes.rects[45].height);
            }
            if (i > 0)
            {
                viewRect = selfDigNotice[i - 1].textView.RealRect;
                viewRect.y += viewRect.height;

            }
            selfDigNotice[i].textView.SetStartPos(viewRect.x, viewRect.y);
            selfDigNotice[i].textView.Draw();
        }
        GUI.EndGroup();

    }
    

    /// <summary>
    /// Always returns -1, since this screen reports no button.
    /// </summary>
    public int CurrentClickButton()
    {
        return -1;
    }

    public void DrawHintBox(Rect targetposition, bool showme, HintType type)
    {
    }

    /// <summary>
    /// Null after Close.
    /// </summary>
    public GuiData GetGUIData()
    {
        return gData;
    }

    /// <summary>
    /// Records eventType as the current status before any checks, so it is set even when the event
    /// is then ignored for lack of focus, disabled input or the guide.
    /// </summary>
    public void GUIEvent(int eventType)
    {
        Control.guiManager.currentGUIStatusType = eventType;

        if (!gData.isFocus || !Control.inputManager.IsEnable)
			return;
        if (!Control.guideManager.CanTriggerUiEvent())
            return;
		// Events numbered below 101 play the click sound.
		if(eventType < 101)
		{
			Control.audioManager.PlayUISound("ui/anjian", false);
		}
        Control.guiManager.CloseGUI(4);
		// While a spin is running every event, including back and prize grant, only shows the busy
		// tip.
		if(isAward == 0 || isAward == 1)
		{
			Control.guiManager.OpenGUI(new TipsInfoGUI(1,1,"正在抽奖"));
			return;
		}
        switch (eventType)
        {
            case 1://返回
            {
                Control.guiManager.CloseGUI();
                break;
            }
            case 2://抽奖获得的奖励
            {
                // Gold prizes add number to the money; Pet rows give the pet with the id; every
                // other row, Role included, creates number copies of the item with the id.
                if (curLucky.id == -1)
                {
                    Control.playerManager.ModifyMoney(curLucky.number, false, true, "金币:幸运商城抽奖", 1);
                }
                else if (curLucky.iMore == LuckyType.Pet)
                {
					PetGUI.SetHadPet(curLucky.id, 0, false, true);
                }
                else
                {
                  	PropsManager.CreateProps(curLucky.id, curLucky.number, 0,false);
                }
                break;
            }
			case 3://点击查看所获得物品信息
			{
				iSelectProp = iClickProp;
				// The gold slot shows only its amount in units of ten thousand; other slots show
				// the icon, name, description and prop, which may have been swapped by the
				// alternative prize.
				if(data[iSelectProp].id == -1)
				{
					Control.guiManager.OpenGUI(new WuPingSellGUI(3,null,null,data[iSelectProp].number/10000 + "万金币",null));
				}
				else
				{
					Control.guiManager.OpenGUI(new WuPingSellGUI(2,data[iSelectProp].icon,data[iSelectProp].strName,
					                                             data[iSelectProp].strDes,data[iSelectProp].prop));
				}

				break;
			}
            case 13://点击体力不足加体力
            {
                Control.guiManager.OpenGUI(new StoreGUI(1, false));
                break;
            }
            case 14://点击金币不足加金币
            {
                Control.guiManager.OpenGUI(new StoreGUI(2, false));
                break;
            }
            case 18:
                {
                    Control.guiManager.OpenGUI(new PayGiftBagGUI("幸运商城", LuckyStoreGUI.pay1.id, false,0,4));
                    break;
                }
            case 19:
                {
                    Control.guiManager.OpenGUI(new PayGiftBagGUI("幸运商城", LuckyStoreGUI.pay2.id, false,0,4));
                    break;
                }
            case 20://点击抽奖
            {
                // The target is picked before payment is checked, so it is recomputed on every
                // click even if the draw does not start.
                CalculateLuckyTime();
                if (isAward == -1)
                {
                    if (daoJi == 0)
                    {
                        if (iGlod > PlayerManager.currRecord.iGold)
                        {
                            Control.guiManager.OpenGUI(new TipsInfoGUI(1, 1, "金币不够"));
                            Control.guiManager.OpenGUI(new StoreGUI(1, false));
                        }
                        else
                        {
                            Control.playerManager.ModifyMoney(-iGlod, false, true, "幸运商城抽奖", 1);
                            // Moving from -1 to 0 starts phase 0 in Action.
                            isAward++;
                        }
                    }
                    else if(daoJi == 1)
                    {
                        if (iNum > PropsManager.Draw_Rolls.iCurStack)
                        {
                            Control.guiManager.OpenGUI(new TipsInfoGUI(1, 1, "抽奖券不够"));
                        }
                        else
                        {
                            // Ticket mode spends the ticket through UseBuffProp and then starts
                            // the spin the same way.
                            Control.propsManager.UseBuffProp(4, null, 1, false);
                            isAward++;
                        }
                    }
                }
                else if (isAward == 0 || isAward == 1)
			    {
				    Control.guiManager.OpenGUI(new TipsInfoGUI(1,1,"正在抽奖"));
			    }

                break;
            }
            case 21:
                {
                    daoJi = 0;
                    break;
                }
            case 22:
                {
                    daoJi = 1;
                    break;
                }
        }
    }

    /// <summary>
    /// Focus also turns the history slider on and off, so it does not scroll while another screen
    /// has focus.
    /// </summary>
    public void SetFoucs(bool ok)
    {
        gData.isFocus = ok;
        selfDigNoticeSlide.Enable = ok;
    }
    /// <summary>
    /// Total height of all history views, skipping null entries and entries without a view; 0 for a
    /// null or empty list. This becomes the slider's scroll length.
    /// </summary>
    private float GetDigNoticeSlideLength(List<LuckyNotice> notices)
    {
        if ((notices == null) || (notices.Count < 1))
        {
            return 0;
        }
        float length = 0;
        foreach (LuckyNotice du in notices)
        {
            if (du == null)
            {

                continue;
            }
            if (du.textView == null)
            {
                continue;
            }
            length += du.textView.RealRect.height;
        }
        return length;
    }
}
