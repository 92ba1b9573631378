/*
 * Runs an in-game store window and the purchase bookkeeping behind it. LoadStoreData reads a
 * binary store table into static lookups: tabbed store lists, a by-id map, the pay-bag map of
 * PayGiftBagGUI, and hooks on other GUIs. Init lays out the window. Draw and Action render a
 * horizontally scrolled row of items for the active tab each frame. Clicks go through GUIEvent to
 * BuyWupinById, which either starts a device payment or completes a gold purchase at once through
 * PurchaaseSucceeded. That method grants the goods, bumps per-item buy counters, charges the
 * player and fires a one-shot callback. Buy counters are saved to and restored from PlayerPrefs by
 * GetStoreState and InitStoreState.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Most state is static, so it is shared by every instance and by the static purchase path. The
/// store tab index, the scroll width and the loaded tables outlive any one window. Callers that
/// construct the window must still call Init before Open or Draw, because only Init creates the GUI
/// data and layout.
/// </summary>
public class StoreGUI : IGUI
{
    private const int STORE_PAY = 1890; // 商城支付

    public delegate void FinishBuyWupin(int id);

    private const int MAX_STORE_TYPE = 4;

    /// <summary>
    /// Recreated by Init and set to null by Close. Action and Draw check it for null, but GUIEvent
    /// and SetFoucs read it directly, so they must not run between Close and the next Init.
    /// </summary>
    private GuiData gData;
    private GUIResource guiRes;

    /// <summary>
    /// Created in Init over the clipped list area. Its SliderLeftRight result feeds sliderX.
    /// </summary>
    private SliderControl sliderControl;

    /// <summary>
    /// Total scrollable width of the current tab's row: the item count times wupinSpace, plus the
    /// gap between the first item slot and the list area's left edge. Init and the Switch event
    /// recompute it whenever the list changes.
    /// </summary>
    private static float sideWidth = 0f;
    private float sliderX = 0f;

    /// <summary>
    /// Zero-based store tab shown on screen. Tab i displays allData[i + 1], because store sub-type
    /// keys start at 1. ChangeType sets it to -1 for a moment to force a refresh.
    /// </summary>
    private static int curIndex = 0;

    /// <summary>
    /// Tab requested by a click or by ChangeType. The Switch event copies it into curIndex only
    /// when the two differ.
    /// </summary>
    private int curClickIndex = 0;
    /// <summary>
    /// Position in currSelectedList of the item whose buy button was pressed last. The Act event
    /// reads it.
    /// </summary>
    private int curNum = 0;

    /// <summary>
    /// Store-class records grouped by their iType value, each list kept in file order. LoadIcons,
    /// FreeIcons and the tab logic index it with keys 1..Count, so those keys are expected to exist
    /// without gaps.
    /// </summary>
    public static Dictionary<int, List<StoreData>> allData;
    /// <summary>
    /// Every record read from the table, keyed by id, whatever its big class. A later record with
    /// the same id replaces an earlier one. PurchaaseSucceeded and BuyWupinById only act on ids
    /// present here.
    /// </summary>
    public static Dictionary<int, StoreData> all;
    private List<StoreData> currSelectedList;

    /// <summary>
    /// Taken from the first record in the table and drawn as a footer label in the window.
    /// </summary>
    private static string serviceInfo;

    private Rect[] typeRect;
    private Rect[] selTypeRect;
    private Texture2D[] tagImg;
    private Texture2D[] selTagImg;

    /// <summary>
    /// Filled by PayGiftBagGUI.GetPayPicture during Init. The window draws them as two promo icons
    /// and opens gift-bag windows with their ids. Window reads their icon fields directly, so both
    /// must be non-null once Init has run.
    /// </summary>
    public static PayUIData pay1 = null;
    public static PayUIData pay2 = null;

    /// <summary>
    /// Backing field for Instance. Other code builds fresh instances with the constructors, and
    /// those are not stored here.
    /// </summary>
    public static StoreGUI instance;

    /// <summary>
    /// LoadStoreData points these at the record whose pay type matches. If no such record exists,
    /// they keep their previous value, which starts as null.
    /// </summary>
    public static StoreData skillFirst = null;
    public static StoreData taleEquip = null;
    public static StoreData talePet = null;
    public static StoreData buyNewRole = null;
    public static StoreData skillSecond = null;
    public static StoreData petRelive = null;

    /// <summary>
    /// Id of the record whose pay type is SuperPet. It stays 0 when the table has no such record.
    /// </summary>
    public static int bossPetStoreId = 0;

    /// <summary>
    /// Generated when a real-money payment starts. PurchaaseSucceeded reports it to Statistics when
    /// the payment completes.
    /// </summary>
    public static string CurrOrderId;

    /// <summary>
    /// One-shot callback passed to BuyWupinById. PurchaaseSucceeded calls it with the bought id and
    /// then clears it, so it fires at most once per stored callback.
    /// </summary>
    public static FinishBuyWupin succeededBuy = null;

    public StoreGUI()
    {
        curIndex = 0;
    }

    /// <summary>
    /// Only tabs 0 to 3 are accepted. Any other index returns early and leaves the static curIndex
    /// at whatever earlier window set it to. The second parameter is not read.
    /// </summary>
    public StoreGUI(int index, bool isPase = false)
    {
        if (index != 0 && index != 1 && index != 2 && index != 3)
        {
            return;
        }
        curIndex = index;
    }

    /// <summary>
    /// Lazily creates one shared instance on tab 0 on first access. It does not call Init.
    /// </summary>
    public static StoreGUI Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new StoreGUI();
            }

            return instance;
        }
    }

    /// <summary>
    /// Requires allData to have been filled by LoadStoreData and to contain key curIndex + 1;
    /// otherwise the dictionary lookup throws. It resets click and scroll state, so reopening
    /// starts at the left end of the row.
    /// </summary>
    public void Init()
    {
        gData = new GuiData();
        gData.isShow = false;
        gData.id = (int)EGUIDepth.Store;

        guiRes = new GUIResource("StoreGUI");

        gData.width = guiRes.width;
        gData.height = guiRes.height;
        // Tab artwork is picked by hand from the resource's rect and image tables. Entry i of
        // typeRect/tagImg is the normal look of tab i. Entry i of selTypeRect/selTagImg is its
        // selected look.
        typeRect = new Rect[MAX_STORE_TYPE];
        typeRect[0] = guiRes.rects[30];
        typeRect[1] = guiRes.rects[5];
        typeRect[2] = guiRes.rects[32];
        typeRect[3] = guiRes.rects[33];

        selTypeRect = new Rect[MAX_STORE_TYPE];
        selTypeRect[0] = guiRes.rects[4];
        selTypeRect[1] = guiRes.rects[3];
        selTypeRect[2] = guiRes.rects[6];
        selTypeRect[3] = guiRes.rects[8];

        selTagImg = new Texture2D[MAX_STORE_TYPE];
        selTagImg[0] = guiRes.images[4];
        selTagImg[1] = guiRes.images[3];
        selTagImg[2] = guiRes.images[6];
        selTagImg[3] = guiRes.images[8];

        tagImg = new Texture2D[MAX_STORE_TYPE];
        tagImg[0] = guiRes.images[30];
        tagImg[1] = guiRes.images[5];
        tagImg[2] = guiRes.images[32];
        tagImg[3] = guiRes.images[33];

        curClickIndex = -1;
        curNum = 0;
        sliderX = 0;

        // One item slot's width doubles as the horizontal step between items. Example: width 200
        // and a 5-item tab with the slot starting 20 to the right of the list area give sideWidth
        // = 5 * 200 + 20 = 1020.
        wupinSpace = guiRes.rects[28].width;
        sideWidth = allData[curIndex+1].Count * wupinSpace + (guiRes.rects[28].x - guiRes.rects[29].x);
        currSelectedList = allData[curIndex+1];
        // The slider's rectangle is the list area shifted by the window position. The slider
        // therefore works in screen space, while the drawing in Window uses window-local
        // coordinates.
        Rect sliderRect = new Rect(guiRes.rects[29].x + gData.x, guiRes.rects[29].y + gData.y, guiRes.rects[29].width, guiRes.rects[29].height);
        sliderControl = new SliderControl(sliderRect, Control.inputManager, gData);

        if (allData.Count > 0 && curIndex == 0)
        {
            sideWidth = allData[1].Count * wupinSpace + (guiRes.rects[28].x - guiRes.rects[29].x);
            currSelectedList = allData[1];
        }

        PayGiftBagGUI.GetPayPicture(ref pay1, ref pay2);

        LoadIcons();
    }

    static float wupinSpace = 0;

    /// <summary>
    /// Saves the buy counter of every store-tab item bought at least once as "id,count" pairs
    /// joined by '|'. Example: item 101 bought once and item 205 bought twice gives "101,1|205,2".
    /// Only allData is scanned, so pay-bag records that appear in no store tab are not saved here.
    /// When nothing has been bought, the key is left as it was and is not cleared.
    /// </summary>
    public static void GetStoreState()
    {
        StringBuilder sb = new StringBuilder();
        foreach (List<StoreData> list in allData.Values)
        {
            foreach (StoreData data in list)
            {
                if (data.iCurrBuyTime > 0)
                {
                    sb.Append(data.id + ",");
                    sb.Append(data.iCurrBuyTime + "|");
                }
            }
        }
        if (sb != null && sb.ToString() != string.Empty)
        {
            // Drops the trailing '|' that the loop appends after the last pair.
            string str = sb.ToString().Substring(0, sb.Length - 1);
            PlayerPrefs.SetString("Store", str);
        }
    }

    /// <summary>
    /// Restores the counters written by GetStoreState and reapplies the lasting bonuses of one-time
    /// items. allData must already be loaded. PlayerManager.currRecord must exist whenever a saved
    /// one-time item carries bonus values.
    /// </summary>
    public static void InitStoreState()
    {
        string str = PlayerPrefs.GetString("Store");

        if (str != string.Empty && str != null)
        {
            Dictionary<int, int> dic = new Dictionary<int, int>();
            string[] one = str.Split('|');
            for (int j = 0; j < one.Length; j++)
            {
                // For a two-field "id,count" pair, the inner loop runs exactly once. A piece with
                // fewer than two fields adds nothing. A parse failure or a repeated id throws
                // inside the try; it is logged, and only that pair is lost.
                string[] pair = one[j].Split(',');
                for (int i = 0; i < pair.Length - 1; ++i)
                {
                    try
                    {
                        dic.Add(int.Parse(pair[0]), int.Parse(pair[1]));
                    }
                    catch (Exception ex)
                    {
                        Debuger.LogError(ex.ToString());
                    }
                }
            }

            foreach (List<StoreData> list in allData.Values)
            {
                foreach (StoreData data in list)
                {
                    if (dic.ContainsKey(data.id))
                    {
                        data.iCurrBuyTime = dic[data.id];
                        // Any saved purchase count above zero marks a free item as already
                        // claimed. The free button then turns into a normal gold price.
                        if (data.iCurrBuyTime > 0)
                        {
                            data.isFree = false;
                        }
                        // One-time items bought earlier had their stat bonus granted by
                        // PurchaaseSucceeded. The bonus is applied again here on every load
                        // through ModifyAuxiliary. Records that are not one-time restore only
                        // their counter.
                        if (data.isOne)
                        {
                            // strValue holds "type,amount" pairs separated by '|'. The type is an
                            // EStoreValueType code. Example: a value of "2,0.5" whose code maps to
                            // HPRecover adds 0.5 to the extra HP-recovery ratio.
                            string[] valueType = data.strValue.Split('|');
                            for (int i = 0; i < valueType.Length; i++)
                            {
                                string[] value = valueType[i].Split(',');
                                for (int j = 0; j < value.Length - 1; ++j)
                                {
                                    try
                                    {
                                        // Only these five bonus types are reapplied. Other codes,
                                        // such as level, experience or stamina, are one-off
                                        // effects and are skipped.
                                        EStoreValueType eType = (EStoreValueType)(int.Parse(value[0]));
                                        if (eType == EStoreValueType.SkillCooling)
                                        {
                                            PlayerManager.currRecord.ModifyAuxiliary(EAuxiliary.ExtraSkillCold, float.Parse(value[1]));
                                        }
                                        else if (eType == EStoreValueType.HPRecover)
                                        {
                                            PlayerManager.currRecord.ModifyAuxiliary(EAuxiliary.ExtraRecHpRatio, float.Parse(value[1]));
                                        }
                                        else if (eType == EStoreValueType.DoubleEquip)
                                        {
                                            PlayerManager.currRecord.ModifyAuxiliary(EAuxiliary.ExtraDropPro, float.Parse(value[1]));
                                        }
                                        else if (eType == EStoreValueType.PetBattle)
                                        {
                                            PlayerManager.currRecord.ModifyAuxiliary(EAuxiliary.ExtraBattlePet, int.Parse(value[1]));
                                        }
                                        else if (eType == EStoreValueType.DoubleExperience)
                                        {
                                            PlayerManager.currRecord.ModifyAuxiliary(EAuxiliary.ExtraExpRatio, float.Parse(value[1]));
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Debuger.LogError(ex.ToString());
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads the store table from the data file and rebuilds allData, all and PayGiftBagGUI.allData
    /// from scratch. If the file check fails, nothing is touched and finish is left unchanged. On a
    /// read or parse error, the records loaded so far remain, and finish receives an error message
    /// for the caller to show.
    /// </summary>
    public static void LoadStoreData(ref string finish)
    {
        FileIO file = new FileIO("d", "ti_store.dat", true);
        if (file.CheckFile())
        {
            allData = new Dictionary<int, List<StoreData>>();
            PayGiftBagGUI.allData = new Dictionary<int, StoreData>();
            all = new Dictionary<int, StoreData>();
            try
            {
                // Record count is a short, followed by that many records. The field reads below
                // must stay in this exact order to match the binary layout.
                int num = file.GetShort();
                Debuger.LogWarning("ti_store.dat商城----count---" + num);
                for (int i = 0; i < num; i++)
                {
                    StoreData data = new StoreData();
                    data.id = file.GetInt();
                    data.iPayId = file.GetInt();
                    data.iBigClass = (EStoreBigType)file.GetByte();
                    data.iType = file.GetByte();
                    data.strName = file.GetString();
                    data.number = (EPayType)file.GetInt();
                    data.iRelation = file.GetInt();
                    data.strContent = file.GetString();
                    data.iContentFormat = file.GetInt();
                    data.strValue = file.GetString();
                    data.strDes = file.GetString();

                    data.strGlod = file.GetString();
                    data.isOne = file.GetBoolean();

                    //icon 
                    data.strIcon = file.GetInt();
                    data.strServiceInfo = file.GetString();

                    // strGlod encodes the price. "-1,50" is a gold price of 50. "-2,0" is a gold
                    // item that starts free to claim. A single number such as "6" is a real-money
                    // price, paid through the device SDK. Any other two-part prefix marks the item
                    // as gold and leaves glod at its default.
                    string[] splits = data.strGlod.Split(',');
                    if (splits.Length > 1)
                    {
                        if (int.Parse(splits[0]) == -1)
                        {
                            data.glod = int.Parse(splits[1]);
                        }
                        else if (int.Parse(splits[0]) == -2)
                        {
                            data.glod = int.Parse(splits[1]);
                            data.isFree = true;
                        }
                        data.isGlod = true;
                    }
                    else
                    {
                        data.glod = int.Parse(splits[0]);
                        data.isGlod = false;
                    }

                    if (i == 0)
                    {
                        serviceInfo = data.strServiceInfo;
                    }

                    // Records with a special pay type are also published to the GUI that sells
                    // them (relive, card flip, pet revive, boss pet, and so on). Those screens can
                    // then price or buy them without searching the table.
                    if (data.number == EPayType.SuperPet)
                    {
                        PayGiftBagGUI.iBossPet = int.Parse(data.strValue.Split(',')[0]);
                        bossPetStoreId = data.id;
                    }
                    else if (data.number == EPayType.HaoHuaBag)
                    {
                        FightGUI.pai = data;
                    }
                    else if (data.number == EPayType.SkillFirst)
                    {
                        skillFirst = data;
                    }
                    else if (data.number == EPayType.TaleEquip)
                    {
                        taleEquip = data;
                    }
                    else if (data.number == EPayType.TalePet)
                    {
                        talePet = data;
                        // For the TalePet record, each '|'-separated "petId,amount" piece
                        // contributes its first field to PetGUI.talePetIds, in the same order. A
                        // piece with no comma leaves its slot at 0.
                        string[] values = data.strValue.Split('|');
                        PetGUI.talePetIds = new int[values.Length];
                        for (int j = 0; j < values.Length; j++)
                        {
                            string[] dd = values[j].Split(',');
                            for (int k = 0; k < dd.Length - 1; ++k)
                            {
                                PetGUI.talePetIds[j] = int.Parse(dd[0]);
                            }
                        }
                    }
                    else if (data.number == EPayType.BuyRole)
                    {
                        buyNewRole = data;
                    }
                    else if (data.number == EPayType.SkillSecond)
                    {
                        skillSecond = data;
                    }
                    else if (data.number == EPayType.RoleRelive)
                    {
                        ReliveGUI.curStore = data;
                    }
                    else if (data.number == EPayType.SuperAware)
                    {
                        TrunCardGUI.curStore = data;
                    }
                    else if (data.number == EPayType.HP_Blood)
                    {
                        RelivePetGUI.curStore = data;
                    }
                    else if (data.number == EPayType.Pet_Relive)
                    {
                        petRelive = data;
                    }

                    // Store-class records fill the tab lists by sub-type. Pay-bag records go to
                    // the gift-bag map. Both kinds also land in all below.
                    if (data.iBigClass == EStoreBigType.Store)
                    {
                        if (!allData.ContainsKey(data.iType))
                        {
                            allData.Add(data.iType, new List<StoreData>());
                        }
                        allData[data.iType].Add(data);
                    }
                    else if (data.iBigClass == EStoreBigType.PayBag)
                    {
                        // Pay-bag content is "bgResId" or "bgResId|money1,money2". The resource id
                        // becomes the background icon name, and the optional pair fills the two
                        // money strings.
                        string[] xx = data.strContent.Split('|');

                        try
                        {
                            if (xx.Length > 1)
                            {
                                string[] yy = xx[1].Split(',');
                                if (yy.Length > 1)
                                {
                                    data.money1 = yy[0];
                                    data.money2 = yy[1];
                                }
                                data.strBgIcon = Resource.GetResName(int.Parse(xx[0]));
                            }
                            else
                            {
                                data.strBgIcon = Resource.GetResName(int.Parse(data.strContent));
                            }

                        }
                        catch (Exception)
                        {
                            // A pay-bag record whose content fails to parse is skipped completely.
                            // It is added neither to the gift-bag map nor to all, so later lookups
                            // by its id find nothing.
                            continue;
                        }

                        if (!PayGiftBagGUI.allData.ContainsKey(data.id))
                        {
                            PayGiftBagGUI.allData.Add(data.id, data);
                        }
                        else
                        {
                            PayGiftBagGUI.allData[data.id] = data;
                        }
                    }

                    if (!all.ContainsKey(data.id))
                    {
                        all.Add(data.id, data);
                    }
                    else
                    {
                        all[data.id] = data;
                    }
                }
            }
            catch (Exception e)
            {
                Debuger.Log("读取ti_store.dat时出错" + e.ToString());
                finish = "读取ti_store.dat时出错";
            }
        }
    }

    /// <summary>
    /// Returns null for an unknown id instead of throwing.
    /// </summary>
    public static StoreData GetStoreDataById(int id)
    {
        if (all.ContainsKey(id))
        {
            return all[id];
        }
        return null;
    }

    /// <summary>
    /// Loads a 60x60 icon for every store item that has none yet. Icon ids 0 and -1 mean no icon.
    /// Walking keys 1..allData.Count requires those keys to be present, or the lookup throws.
    /// </summary>
    private void LoadIcons()
    {
        if (allData.Count < 1)
        {
            return;
        }

        for (int i = 0; i < allData.Count; ++i)
        {
            foreach (StoreData data in allData[i + 1])
            {
                if (data.icon == null && data.strIcon != -1 && data.strIcon != 0)
                {
                    data.icon = Resource.GetIcon(Resource.GetResName(data.strIcon), 60, 60);
                }
            }
        }
    }

    /// <summary>
    /// Releases the icons loaded by LoadIcons and clears each reference, so the next LoadIcons
    /// loads them again. It must run while allData still holds the same records.
    /// </summary>
    private void FreeIcons()
    {
        if (allData.Count < 1)
        {
            return;
        }

        for (int i = 0; i < allData.Count; ++i)
        {
            foreach (StoreData data in allData[i + 1])
            {
                if (data.icon != null)
                {
                    Resource.FreeIcon(Resource.GetResName(data.strIcon));
                    data.icon = null;
                }
            }
        }
    }

    /// <summary>
    /// Shows the window. Outside dungeons and story guidance, it may also pop up a pay gift bag.
    /// The fixed key selects an entry in MainIntoGUI.payscene. The popup opens only if
    /// PayScene.CalculatePay returns an id that exists in the gift-bag map, and -1 means none.
    /// </summary>
    public void Open()
    {
        gData.isShow = true;

        if (!PlayerManager.IsInFuben && !GuideManager.isDoingStroy)
        {
            long key = 8117488189441;
            if (MainIntoGUI.payscene.ContainsKey(key))
            {
                int b = PayScene.CalculatePay(MainIntoGUI.payscene[key], true);
                if (b != -1 && PayGiftBagGUI.allData.ContainsKey(b))
                {
                    Control.guiManager.OpenGUI(new PayGiftBagGUI("商城系统弹框", b, false, 0, 4));
                }
            }
        }
    }

    /// <summary>
    /// Teardown order matters. Icons are freed and the buy counters of the store and the gift bags
    /// are saved first. Then gData is dropped, which makes Action and Draw no-ops, and the promo
    /// icons and window resources are released. guiRes is null afterwards, so no further drawing
    /// may happen until Init runs again.
    /// </summary>
    public void Close()
    {
        gData.isShow = false;
        FreeIcons();

        GetStoreState();
        PayGiftBagGUI.GetPayGiftBuyState();
        gData = null;

        if (pay1 != null)
        {
            Resource.FreeIcon(pay1.strIcon);
        }
        if (pay2 != null)
        {
            Resource.FreeIcon(pay2.strIcon);
        }

        if (guiRes != null)
        {
            guiRes.Free();
            guiRes = null;
        }
    }

    /// <summary>
    /// The row scrolls only while the window has focus. The slider turns drag input into a
    /// horizontal offset bounded by sideWidth.
    /// </summary>
    public void Action()
    {
        if (sliderControl != null && gData != null && gData.isFocus == true)
        {
            sliderX = sliderControl.SliderLeftRight(sideWidth);
        }
    }

    /// <summary>
    /// Clips drawing to the window rectangle. Everything in Window is therefore positioned relative
    /// to the window's top-left corner.
    /// </summary>
    public void Draw()
    {
        if (gData != null && gData.isShow)
        {
            GUI.BeginGroup(new Rect(gData.x, gData.y, gData.width, gData.height));
            Window(gData.id);
            GUI.EndGroup();
        }
    }

    /// <summary>
    /// Immediate-mode drawing, run every GUI pass. Buttons that raise an event usually return at
    /// once. The Close event frees guiRes, so continuing the frame after it would reach released
    /// resources.
    /// </summary>
    private void Window(int windowId)
    {
        GUI.DrawTexture(guiRes.rects[2], guiRes.images[2]);

        for (int i = 0; i < MAX_STORE_TYPE; ++i)
        {
            // The selected tab is drawn with its own artwork. The click area is always typeRect,
            // whether the tab is selected or not.
            if (i == curIndex)
            {
                GUI.DrawTexture(selTypeRect[i], selTagImg[i]);
            }
            else
            {
                GUI.DrawTexture(typeRect[i], tagImg[i]);
            }

            if (GUI.Button(typeRect[i], string.Empty, GUIStyle.none))
            {
                curClickIndex = i;
                GUIEvent((int)EGUIEvent.Switch);
            }
        }

        GUI.DrawTexture(guiRes.rects[9], guiRes.images[9]);

        if (GUI.Button(guiRes.rects[21], string.Empty, CommonStyle.returnButtonStyle))
        {
            GUIEvent((int)EGUIEvent.Close);
            return;
        }

        GUI.DrawTexture(guiRes.rects[31], guiRes.images[31]);
        GUI.DrawTexture(guiRes.rects[34], guiRes.images[34]);
        if (GUI.Button(guiRes.rects[35], string.Empty, CommonStyle.addButtonStyle))
        {
            GUIEvent((int)EGUIEvent.Label1);
            return;
        }

        GUI.DrawTexture(guiRes.rects[36], guiRes.images[31]);
        if (GUI.Button(guiRes.rects[37], string.Empty, CommonStyle.addButtonStyle))
        {
            GUIEvent((int)EGUIEvent.Label2);
            return;
        }

        GUI.DrawTexture(guiRes.rects[38], guiRes.images[38]);

        // Shows current and maximum stamina. The countdown to the next stamina point appears only
        // while stamina is below the maximum.
        GUI.Label(guiRes.rects[39], string.Format("{0}/{1}", PlayerManager.currRecord.CurrTili, Record.MAX_TILI), CommonText.str24middleStyles[0]);

        if (Record.MAX_TILI > PlayerManager.currRecord.CurrTili)
        {
            GUI.Label(guiRes.rects[43], string.Format("({0})", Utils.GetTimeFormat(FightGUI.timeTili, 5)), CommonText.str22middleStyles[9]);
        }

        GUI.Label(guiRes.rects[40], string.Empty + PlayerManager.currRecord.iGold, CommonText.str24middleStyles[5]);

        if (pay1.icon != null)
        {
            GUI.DrawTexture(guiRes.rects[41], pay1.icon);
            if (GUI.Button(guiRes.rects[41], string.Empty, GUIStyle.none))
            {
                GUIEvent((int)EGUIEvent.Act1);
                return;
            }

            Graphics.DrawRotateAroundTexture(guiRes.rects[41], CommonTexture.rotateImage1);
        }

        if (pay2.icon != null)
        {
            GUI.DrawTexture(guiRes.rects[42], pay2.icon);
            if (GUI.Button(guiRes.rects[42], string.Empty, GUIStyle.none))
            {
                GUIEvent((int)EGUIEvent.Act2);
                return;
            }

            Graphics.DrawRotateAroundTexture(guiRes.rects[42], CommonTexture.rotateImage2);
        }

        // Two nested groups make the scrolling row. The outer group clips to the list area. The
        // inner group is as wide as sideWidth and shifted left by sliderX, so items outside the
        // visible area are cut off.
        GUI.BeginGroup(guiRes.rects[29]);
        GUI.BeginGroup(new Rect(sliderX, 0, sideWidth, guiRes.rects[29].height));

        // The item templates are laid out in window coordinates. Subtracting the list area's
        // origin converts them into coordinates inside the groups.
        float dy = 0 - guiRes.rects[29].y;
        for (int i = 0; i < currSelectedList.Count; ++i)
        {
            // Each item is offset one slot width further right. Example: list area x = 100,
            // wupinSpace = 200, item 2 gives dx = -100 + 400 = 300, so a template placed at x =
            // 120 is drawn at 420 inside the inner group.
            float dx = 0 - guiRes.rects[29].x + i * wupinSpace;

            GUI.DrawTexture(new Rect(guiRes.rects[11].x + dx, guiRes.rects[11].y + dy, guiRes.rects[11].width, guiRes.rects[11].height), guiRes.images[11]);
            if (currSelectedList[i].icon != null)
            {
                GUI.DrawTexture(new Rect(guiRes.rects[15].x + dx, guiRes.rects[15].y + dy, guiRes.rects[15].width, guiRes.rects[15].height), currSelectedList[i].icon);
            }

            GUI.Label(new Rect(guiRes.rects[44].x + dx, guiRes.rects[44].y + dy, guiRes.rects[44].width, guiRes.rects[44].height), currSelectedList[i].strName, CommonText.str24middleStyles[0]);
            GUI.Label(new Rect(guiRes.rects[23].x + dx, guiRes.rects[23].y + dy, guiRes.rects[23].width, guiRes.rects[23].height), currSelectedList[i].strDes, CommonText.str22upperleftStyles[0]);
            // One-time items turn into a gray price button after the first purchase. The return
            // value of a gray button is ignored, so pressing it does nothing.
            if (currSelectedList[i].isOne)
            {
                if (currSelectedList[i].iCurrBuyTime >= 1)
                {
                    if (currSelectedList[i].isGlod)
                    {
                        GUI.Button(new Rect(guiRes.rects[19].x + dx, guiRes.rects[19].y + dy, guiRes.rects[19].width, guiRes.rects[19].height), string.Format("{0}金币", currSelectedList[i].glod), CommonStyle.buttonGrayStyle);
                    }
                    else
                    {
                        GUI.Button(new Rect(guiRes.rects[19].x + dx, guiRes.rects[19].y + dy, guiRes.rects[19].width, guiRes.rects[19].height), string.Format("{0}元", currSelectedList[i].glod), CommonStyle.buttonGrayStyle);
                    }
                }
                else
                {
                    // The label depends on how the item is paid. Gold items show their gold price.
                    // Free gold items show a free-claim label. Real-money items show their price
                    // in currency. Each of the three clickable forms records the item's position
                    // and raises the buy event.
                    if (currSelectedList[i].isGlod && !currSelectedList[i].isFree)
                    {
                        if (GUI.Button(new Rect(guiRes.rects[19].x + dx, guiRes.rects[19].y + dy, guiRes.rects[19].width, guiRes.rects[19].height), string.Format("{0}金币", currSelectedList[i].glod), CommonStyle.buttonStyle5))
                        {
                            curNum = i;
                            GUIEvent((int)EGUIEvent.Act);
                        }
                    }
                    else if (currSelectedList[i].isGlod && currSelectedList[i].isFree)
                    {
                        if (GUI.Button(new Rect(guiRes.rects[19].x + dx, guiRes.rects[19].y + dy, guiRes.rects[19].width, guiRes.rects[19].height), string.Format("免费领取"), CommonStyle.buttonStyle5))
                        {
                            curNum = i;
                            GUIEvent((int)EGUIEvent.Act);
                        }
                    }
                    else
                    {
                        if (GUI.Button(new Rect(guiRes.rects[19].x + dx, guiRes.rects[19].y + dy, guiRes.rects[19].width, guiRes.rects[19].height), string.Format("{0}元", currSelectedList[i].glod), CommonStyle.buttonStyle5))
                        {
                            curNum = i;
                            GUIEvent((int)EGUIEvent.Act);
                        }
                    }
                }
            }
            else
            {
                // Repeatable items in relation group -2 lock once their counter reaches 2.
                // PurchaaseSucceeded adds 2 to every such item when the stamina cap reaches 150.
                if (currSelectedList[i].iRelation == -2 && currSelectedList[i].iCurrBuyTime >= 2)
                {
                    if (currSelectedList[i].isGlod)
                    {
                        GUI.Button(new Rect(guiRes.rects[19].x + dx, guiRes.rects[19].y + dy, guiRes.rects[19].width, guiRes.rects[19].height), string.Format("{0}金币", currSelectedList[i].glod), CommonStyle.buttonGrayStyle);
                    }
                    else
                    {
                        GUI.Button(new Rect(guiRes.rects[19].x + dx, guiRes.rects[19].y + dy, guiRes.rects[19].width, guiRes.rects[19].height), string.Format("{0}元", currSelectedList[i].glod), CommonStyle.buttonGrayStyle);
                    }
                }
                else
                {
                    if (currSelectedList[i].isGlod && !currSelectedList[i].isFree)
                    {
                        if (GUI.Button(new Rect(guiRes.rects[19].x + dx, guiRes.rects[19].y + dy, guiRes.rects[19].width, guiRes.rects[19].height), string.Format("{0}金币", currSelectedList[i].glod), CommonStyle.buttonStyle5))
                        {
                            curNum = i;
                            GUIEvent((int)EGUIEvent.Act);
                        }
                    }
                    else if (currSelectedList[i].isGlod && currSelectedList[i].isFree)
                    {
                        if (GUI.Button(new Rect(guiRes.rects[19].x + dx, guiRes.rects[19].y + dy, guiRes.rects[19].width, guiRes.rects[19].height), string.Format("免费领取"), CommonStyle.buttonStyle5))
                        {
                            curNum = i;
                            GUIEvent((int)EGUIEvent.Act);
                        }
                    }
                    else
                    {
                        if (GUI.Button(new Rect(guiRes.rects[19].x + dx, guiRes.rects[19].y + dy, guiRes.rects[19].width, guiRes.rects[19].height), string.Format("{0}元", currSelectedList[i].glod), CommonStyle.buttonStyle5))
                        {
                            curNum = i;
                            GUIEvent((int)EGUIEvent.Act);
                        }
                    }
                }
            }
        }

        GUI.EndGroup();
        GUI.EndGroup();

        // The arrow hint is drawn after both groups are closed, so the list clipping does not cut
        // it off.
        sliderControl.DrawFlashingArrow(true);

        GUI.Label(guiRes.rects[20], serviceInfo, CommonText.str24middleStyles[7]);
    }

    public int CurrentClickButton()
    {
        return -1;
    }

    /// <summary>
    /// Left empty; this window shows no hint boxes.
    /// </summary>
    public void DrawHintBox(Rect targetposition, bool showme, HintType type)
    {

    }

    public GuiData GetGUIData()
    {
        return gData;
    }

    /// <summary>
    /// 购买成功后
    /// </summary>
    /// <param name="id">商城中的ID</param>
    public static void PurchaaseSucceeded(int id, bool isExchange = false, bool isSave = false)
    {
        if (all.ContainsKey(id))
        {
            try
            {
                // Most formats read strValue as '|'-separated "key,amount" pairs. The inner loops
                // with bound Length - 1 run once for a two-field pair and skip pieces without a
                // comma.
                switch (all[id].iContentFormat)
                {
                    case (int)EStoreFormat.Wupin:
                        string[] bb = all[id].strValue.Split('|');
                        for (int i = 0; i < bb.Length; i++)
                        {
                            string[] cc = bb[i].Split(',');
                            for (int j = 0; j < cc.Length - 1; ++j)
                            {
                                // 金币
                                if (int.Parse(cc[0]) == -1)
                                {
                                    Control.playerManager.ModifyMoney(int.Parse(cc[1]), false, true, string.Format("金币:{0}", all[id].strName));
                                }
                                else
                                {
                                    PropsManager.CreateProps(int.Parse(cc[0]), int.Parse(cc[1]), 0, false);
                                }
                            }
                        }
                        break;
                    case (int)EStoreFormat.Pet:
                        string[] dd = all[id].strValue.Split('|');
                        for (int i = 0; i < dd.Length; i++)
                        {
                            string[] ee = dd[i].Split(',');
                            for (int j = 0; j < ee.Length - 1; ++j)
                            {
                                // 玩家已经有该宠物，开启的宠物则升级宠物
                                if (PetGUI.GetPetData(int.Parse(ee[0])) != null)
                                {
                                    PetGUI.SetHadPet(int.Parse(ee[0]), 0, false, false);
                                    PetData data = PetGUI.GetPetData(int.Parse(ee[0]));
                                    PetGUI.ModifyLevelUpData(ref data);
                                }
                                else if (int.Parse(ee[0]) == -1)
                                {
                                    Control.playerManager.ModifyMoney(int.Parse(ee[1]), false, true, string.Format("金币:{0}", all[id].strName));
                                }
                                else
                                {
                                    PropsManager.CreateProps(int.Parse(ee[0]), int.Parse(ee[1]), 0, false);
                                }
                            }
                        }
                        break;

                    case (int)EStoreFormat.Other:
                        string[] ff = all[id].strValue.Split('|');
                        for (int i = 0; i < ff.Length; i++)
                        {
                            string[] gg = ff[i].Split(',');
                            for (int j = 0; j < gg.Length - 1; ++j)
                            {
                                // The first field is an EStoreValueType code, and the second is
                                // its amount. Stat bonuses accumulate through ModifyAuxiliary.
                                // Level, experience and skill grants act on the player directly.
                                EStoreValueType eType = (EStoreValueType)(int.Parse(gg[0]));
                                if (eType == EStoreValueType.RoleLevel)
                                {
                                    Control.playerManager.ModifyLevel(PlayerManager.CurrControlPlayer.iActorId, int.Parse(gg[1]));
                                }
                                else if (eType == EStoreValueType.SkillCooling)
                                {
                                    PlayerManager.currRecord.ModifyAuxiliary(EAuxiliary.ExtraSkillCold, float.Parse(gg[1]));
                                }
                                else if (eType == EStoreValueType.HPRecover)
                                {
                                    PlayerManager.currRecord.ModifyAuxiliary(EAuxiliary.ExtraRecHpRatio, float.Parse(gg[1]));
                                }
                                else if (eType == EStoreValueType.DoubleEquip)
                                {
                                    PlayerManager.currRecord.ModifyAuxiliary(EAuxiliary.ExtraDropPro, float.Parse(gg[1]));
                                }
                                else if (eType == EStoreValueType.PetBattle)
                                {
                                    PlayerManager.currRecord.ModifyAuxiliary(EAuxiliary.ExtraBattlePet, int.Parse(gg[1]));
                                    // Raising the battle-pet allowance refreshes the pet window if
                                    // it is open. Otherwise PetGUI recalculates through
                                    // IsCanBattlePet.
                                    PetGUI data = (PetGUI)Control.guiManager.FindGUI((int)EGUIDepth.Pet);
                                    if (data != null)
                                    {
                                        data.RefreshiExtraBattle();
                                    }
                                    else
                                    {
                                        PetGUI.IsCanBattlePet();
                                    }
                                }
                                else if (eType == EStoreValueType.DoubleExperience)
                                {
                                    PlayerManager.currRecord.ModifyAuxiliary(EAuxiliary.ExtraExpRatio, float.Parse(gg[1]));
                                }
                                else if (eType == EStoreValueType.Tili)
                                {
                                    // The stamina amount is "gain" or "gain:capIncrease". Example:
                                    // "30:10" adds 30 stamina and raises the cap by 10, clamped to
                                    // 150 and saved to PlayerPrefs.
                                    string[] split = gg[1].Split(':');

                                    // These early returns leave the whole method. The tip is
                                    // shown, but no counter is bumped, no payment is charged or
                                    // reported, and the callback is not called.
                                    if (split.Length < 2 && PlayerManager.currRecord.CurrTili >= Record.MAX_TILI)
                                    {
                                        Control.guiManager.OpenGUI(new TipsInfoGUI(1, 1, "体力已满，不需要再购买了"));
                                        return;
                                    }

                                    if (all[id].number == EPayType.Tili && PlayerManager.currRecord.CurrTili >= Record.MAX_TILI && PlayerManager.currRecord.CurrTili == 150)
                                    {
                                        Control.guiManager.OpenGUI(new TipsInfoGUI(1, 1, "体力已满，不需要再购买了"));
                                        return;
                                    }

                                    for (int k = 0; k < split.Length - 1; k++)
                                    {
                                        Record.MAX_TILI += int.Parse(split[1]);
                                        Record.MAX_TILI = Mathf.Clamp(Record.MAX_TILI, 0, 150);
                                        PlayerPrefs.SetInt("max_tili", Record.MAX_TILI);
                                    }

                                    PlayerManager.currRecord.ModifyTili(int.Parse(split[0]));

                                    // Once the cap reaches 150, every relation -2 item gets 2
                                    // added to its counter. Window then shows those items as gray
                                    // and unbuyable.
                                    if (Record.MAX_TILI == 150)
                                    {
                                        foreach (KeyValuePair<int, StoreData> data in all)
                                        {
                                            if (data.Value.iRelation == -2)
                                            {
                                                data.Value.iCurrBuyTime += 2;
                                            }
                                        }
                                    }
                                }
                                else if (eType == EStoreValueType.TiliRecover)
                                {
                                    // The speed-up applies only while the recovery interval is
                                    // still 1800, so buying it again later has no effect. Example:
                                    // factor 2 makes the interval 900 and halves the remaining
                                    // countdown. A new timer with the shortened time replaces the
                                    // old one.
                                    if (Record.REC_TILI_TIME == 1800)
                                    {
                                        if(gg.Length > 1)
                                        {
                                            Record.REC_TILI_TIME /= int.Parse(gg[1]);
                                        }

                                        PlayerPrefs.SetInt("recover_time", Record.REC_TILI_TIME);
                                        Control.eventTimerManager.Del(PlayerManager.autoTili);

                                        if(gg.Length > 1)
                                        {
                                            FightGUI.timeTili /= int.Parse(gg[1]);
                                        }

                                        PlayerManager.autoTili = new AutoRecTiliTimer((int)FightGUI.timeTili, false);
                                    }
                                }
                                else if (eType == EStoreValueType.Experience)
                                {
                                    Control.playerManager.ModifyExp(int.Parse(gg[1]));
                                }
                                else if (eType == EStoreValueType.Skill)
                                {
                                    // Passes false so that GetSkillRoleId returns the skill id,
                                    // the second part of the value, and not the actor id.
                                    int currSkillId = GetSkillRoleId(all[id], false);
                                    Control.playerManager.HandleGetSkill(PlayerManager.CurrControlPlayer.iActorId, currSkillId);
                                }
                            }
                        }
                        break;
                    case (int)EStoreFormat.Role:
                        string[] hh = all[id].strValue.Split('|');
                        for (int i = 0; i < hh.Length; i++)
                        {
                            string[] ii = hh[i].Split(',');
                            for (int j = 0; j < ii.Length - 1; ++j)
                            {
                                // Role records hold "x,actorId". Only the second field is used, as
                                // the actor to buy.
                                if (ii.Length > 1)
                                {
                                    if (Control.playerManager.BuyNewActor(int.Parse(ii[1])))
                                    {
                                        Control.guiManager.OpenGUI(new TipsInfoGUI(1, 1, "购买新角色成功"));
                                    }
                                }
                            }
                        }
                        break;
                    case (int)EStoreFormat.SuccessBuy:
                        // For a revive purchase, the role the player clicked becomes the current
                        // role in multi-role mode. Revival requires the role to be owned and
                        // revives to remain. With none left, the failure screen opens instead. The
                        // relive window closes in every case except the unowned-role return.
                        if (!ReliveGUI.isSingle && ReliveGUI.iClickRole != ReliveGUI.iCurRole)
                        {
                            ReliveGUI.iCurRole = ReliveGUI.iClickRole;
                        }
                        if (PlayerManager.CurrPlayers[ReliveGUI.iCurRole].iStatus == PlayerManager.RoleStatus.none)
                        {
                            Control.guiManager.OpenGUI(new TipsInfoGUI(1, 1, "该角色还未拥有，不能复活"));
                            return;
                        }
                        if (ReliveGUI.ReliveNum <= 0)
                        {
                            Control.guiManager.OpenGUI(new TipsInfoGUI(1, 2, "本次副本复活次数已使用完毕"));
                            Control.guiManager.OpenGUI(new FightFailGUI());
                        }
                        else
                        {
                            if (Control.playerManager.HandleRevival(PlayerManager.CurrPlayers[ReliveGUI.iCurRole].iActorId))
                            {
                                SuccessGUI.SetCurrentSuccessNum(ESuccessType.ERoleRelive, 1);
                                ReliveGUI.ReliveNum--;
                            }
                        }
                        Control.guiManager.CloseGUI((int)EGUIDepth.Relive);
                        break;
                    case (int)EStoreFormat.SuccessPet:
                        // Card-flip purchases add one bought award, recalculate the remaining
                        // flips and money, and save the award count.
                        TrunCardGUI.buyAward++;
                        TrunCardGUI.CalLastNum(true);
                        TrunCardGUI.ModiftMoney();
                        PlayerPrefs.SetInt("buy_customs", TrunCardGUI.buyAward);
                        break;
                    case (int)EStoreFormat.Buff:
                        // Buff records hold "x,count". The count is created as the HP buff item,
                        // and the first field is not used.
                        string[] jj = all[id].strValue.Split(',');
                        if (jj.Length > 1)
                        {                            
                            PropsManager.CreateProps(PropsManager.HP_BUFF.iTempleteId, int.Parse(jj[1]), 0, false);
                        }
                        break;
                    default:
                        break;
                }
                // Records with sub-type 0 are granted without the congratulation tip.
                if (all[id].iType != 0)
                {
                    Control.guiManager.OpenGUI(new TipsInfoGUI(1, 1, string.Format("恭喜获得{0}", all[id].strName)));
                }

                if (PayGiftBagGUI.allData == null || allData == null)
                {
                    return;
                }

                // Buying one record also counts as a purchase for every other record in the same
                // relation group, both gift bags and store items. Relation -1 means the record is
                // in no group. The bought record itself is counted once, below.
                foreach (KeyValuePair<int, StoreData> data in PayGiftBagGUI.allData)
                {
                    if (data.Value != all[id] && data.Value.iRelation == all[id].iRelation && all[id].iRelation != -1)
                    {
                        data.Value.iCurrBuyTime++;
                    }
                }

                foreach (List<StoreData> list in allData.Values)
                {
                    foreach (StoreData data in list)
                    {
                        if (data != all[id] && data.iRelation == all[id].iRelation && all[id].iRelation != -1)
                        {
                            data.iCurrBuyTime++;
                        }
                    }
                }

                all[id].iCurrBuyTime++;
            }
            catch (Exception e)
            {
                Debuger.Log(e.ToString());
            }

            if (!isExchange)
            {
                // Gold items deduct their price unless they were free. A free claim uses up the
                // free state, so the next purchase costs gold. Both cases log a gold payment to
                // the server. Real-money items only report the payment, reward and recharge
                // statistics.
                if (all[id].isGlod)
                {
                    if (!all[id].isFree)
                    {
                        Control.playerManager.ModifyMoney(-all[id].glod, false, true, all[id].strName);
                    }
                    else
                    {
                        all[id].isFree = false;
                    }
                    Control.netManager.SendLog(NetManager.LogType.Pay, 0, 1, all[id].glod, all[id].strName);
                }
                else
                {
                    Statistics.OnPay(true, CurrOrderId, all[id].strName, all[id].glod, 1, "SMS");
                    Statistics.OnReward(1, all[id].strName);
                    SuccessGUI.SetCurrentSuccessNum(ESuccessType.ERecharge, all[id].glod, false);
                    Control.netManager.SendLog(NetManager.LogType.Pay, 0, 2, all[id].glod, all[id].strName);
                }
            }

            // Refreshes the promo pictures. If the store window is not open, the item detail
            // window is closed. An open power-promotion window recalculates its suggested items.
            PayGiftBagGUI.ReLoadPic();

            StoreGUI gui = (StoreGUI)Control.guiManager.FindGUI((int)EGUIDepth.Store);
            if (gui == null)
            {
                Control.guiManager.CloseGUI((int)EGUIDepth.StoreClick);
            }

            PromotePowerGUI data2 = (PromotePowerGUI)Control.guiManager.FindGUI((int)EGUIDepth.PromotePower);
            if (data2 != null)
            {
                data2.CalShowWupin();
            }

            if(isSave)
            {
                GetStoreState();
            }

            if (succeededBuy != null)
            {
                succeededBuy(id);
                succeededBuy = null;
            }
        }
    }

    /// <summary>
    /// Reads a skill record's value "-11,actorId|skillId". With isSkillNum false it returns
    /// skillId. With true it returns actorId only when that is the controlled actor. Every other
    /// case returns -1. Example: "-11,3|2005" gives 2005, or gives 3 when actor 3 is in control.
    /// </summary>
    public static int GetSkillRoleId(StoreData sd, bool isSkillNum = true)
    {
        string[] sf = sd.strValue.Split(',');
        if (sf.Length >= 2 && int.Parse(sf[0]) == -11)
        {
            string[] sh = sf[1].Split('|');
            if (sh.Length > 1)
            {
                if (isSkillNum)
                {
                    if (int.Parse(sh[0]) == PlayerManager.CurrControlPlayer.iActorId)
                    {
                        return int.Parse(sh[0]);
                    }
                }
                else
                {
                    return int.Parse(sh[1]);
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// 购买请求 返回值表示是否成功执行了购买逻辑
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static bool BuyWupinById(int id, FinishBuyWupin succeed = null)
    {
        if (all.ContainsKey(id) && all[id] != null)
        {
            // Content format 1 needs at least 4 free bag slots. Format 7 is refused only when the
            // bag is full and holds none of the HP buff item, since those count onto an existing
            // stack. Both refusals ask the player to clear the bag.
            if (all[id].iContentFormat == 1 && Config.PACKAGE_SIZE - PackageManager.iCurPackageCount < 4)
            {
                Control.guiManager.OpenGUI(new QuestionGUI("背包已满，请及时清理",
                            new StoreQuestion(), null));
                return false;
            }
            if (all[id].iContentFormat == 7 && Control.packageManager.IsFull && Control.packageManager.GetPropsNumByID(PropsManager.HP_BUFF.iTempleteId) == 0)
            {
                Control.guiManager.OpenGUI(new QuestionGUI("背包已满，请及时清理",
                            new StoreQuestion(), null));
                return false;
            }

            // The callback is stored before the payment branch, so it is still set when a
            // real-money payment later reaches PurchaaseSucceeded.
            succeededBuy = succeed;
            if (!all[id].isGlod)
            {
                //调用SDK
                Control.guiManager.OpenGUI(new WaitForReqGUI(1));
                // Shows a waiting screen, starts the device payment with the record's pay id, and
                // records a new order id for the pay statistics.
                DeviceInterface.Pay(all[id].iPayId);
                CurrOrderId = Guid.NewGuid().ToString();
                Statistics.OnPay(false, CurrOrderId, all[id].strName, all[id].glod, 1, "SMS");
                return false;
            }

            // When a gold item is unaffordable and not free, the store is shown on tab 1. An open
            // window is switched, and otherwise a new window opens on that tab.
            if (all[id].glod > PlayerManager.currRecord.iGold && !all[id].isFree)
            {
                Control.guiManager.OpenGUI(new TipsInfoGUI(1, 1, "金币不够"));
                StoreGUI gui = (StoreGUI)Control.guiManager.FindGUI((int)EGUIDepth.Store);
                if (gui == null)
                {
                    Control.guiManager.OpenGUI(new StoreGUI(1, false));
                }
                else
                {
                    curIndex = 1;
                    gui.ChangeType(curIndex);
                }
                return false;
            }

            PurchaaseSucceeded(id);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Setting curIndex to -1 guarantees that the Switch event sees a difference, so the list,
    /// scroll offset and width are rebuilt even when index is already the current tab.
    /// </summary>
    public void ChangeType(int index)
    {
        curClickIndex = index;
        curIndex = -1;
        GUIEvent((int)EGUIEvent.Switch);
    }

    /// <summary>
    /// 各个界面事件的处理
    /// </summary>
    /// <param name="eventType">1--返回,2--购买 3--选框</param>
    public void GUIEvent(int eventType)
    {
        Control.guiManager.currentGUIStatusType = eventType;
        if (!gData.isFocus || !Control.inputManager.IsEnable)
        {
            return;
        }

        if (!Control.guideManager.CanTriggerUiEvent())
        {
            return;
        }

        if (eventType < 101)
        {
            Control.audioManager.PlayUISound("ui/anjian");
        }

        Control.guiManager.CloseGUI((int)EGUIDepth.Tips);
        switch (eventType)
        {
            case (int)EGUIEvent.Close:
                Control.guiManager.CloseGUI();
                break;
            case (int)EGUIEvent.Act:
                // Blocks stamina purchases at 150 stamina before any payment starts.
                // PurchaaseSucceeded has its own fullness checks.
                if (currSelectedList[curNum].number == EPayType.Tili && PlayerManager.currRecord.CurrTili >= 150)
                {
                    Control.guiManager.OpenGUI(new TipsInfoGUI(1, 1, "体力已满，不需要再购买了"));
                    return;
                }

                BuyWupinById(currSelectedList[curNum].id);
                break;
            // Switching tabs swaps the list for allData[curIndex + 1], scrolls back to the left
            // and recomputes the row width. Without the width update, the slider would scroll over
            // the old tab's length.
            case (int)EGUIEvent.Switch:
                if (curClickIndex != curIndex)
                {
                    curIndex = curClickIndex;
                    currSelectedList = allData[curIndex + 1];
                    sliderX = 0;
                    sideWidth = allData[curIndex + 1].Count * wupinSpace + (guiRes.rects[28].x - guiRes.rects[29].x);
                }
                break;
            // The two add buttons next to the currency bars jump to tabs 1 and 2 through the same
            // Switch path.
            case (int)EGUIEvent.Label1:
                curClickIndex = 1;
                GUIEvent((int)EGUIEvent.Switch);
                break;
            case (int)EGUIEvent.Label2:
                curClickIndex = 2;
                GUIEvent((int)EGUIEvent.Switch);
                break;
            case (int)EGUIEvent.Act1:
                Control.guiManager.OpenGUI(new PayGiftBagGUI("商城界面", pay1.id, false, 0, 4));
                break;
            case (int)EGUIEvent.Act2:
                Control.guiManager.OpenGUI(new PayGiftBagGUI("商城界面", pay2.id, false, 0, 4));
                break;
        }
    }

    /// <summary>
    /// Focus is passed on to the slider so that dragging stops whenever the window loses focus.
    /// </summary>
    public void SetFoucs(bool ok)
    {
        gData.isFocus = ok;
        if (sliderControl != null)
        {
            sliderControl.SetFoucs(ok);
        }
    }
}
