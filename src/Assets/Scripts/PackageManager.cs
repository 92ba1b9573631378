/*
 * Holds the player's bag as a static fixed-size array of Props, plus a dictionary from each item's
 * unique iPropsId to its slot. Adding an item fills the first empty slot and raises
 * iMaxPackageIndex, which is the upper bound most scans use. Removing an item only clears its
 * slot, and AutoArrangePackage later sorts and compacts the slots and rebuilds the dictionary. The
 * add and DelProps paths report stack changes to Control.propsManager.ModifyBuffPropCount, so the
 * special-item totals follow the bag. ComputePackageProp turns the contents into save records, and
 * the icon methods load and free icons page by page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PackageManager
{
    public static int iMaxPackageIndex = 0;     //记录最大坐标，自动整理后置0。是为了处理背包里有空的物品。

    /// <summary>
    /// Counts occupied slots, one per stack, not the summed quantity; IsFull and EmptyCount read
    /// it.
    /// </summary>
    public static int iCurPackageCount = 0;     //记录当前物品数量

    public static int iHadPackageCount;

	public static Props[] allPackageProps = new Props[Config.PACKAGE_SIZE];	//保存所有物品的数组

    public static int[] iEnumAttr = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 };
    public enum DataGrid { EQUIP_HP = 2, EQUIP_HPREC, EQUIP_ATTACK, EQUIP_DEFENCE, EQUIP_CRIT = 8, EQUIP_DMG_MAX_RANGE = 10, EQUIP_CRIT_MAX_RANGE = 12 }

    public static string[] strEnumQuality = { "白色", "绿色", "蓝色", "橙色" };  //物品品质

    public static string[] strEnumEquipQuality = { "白色", "绿色", "紫色", "橙色", "金色" };  //物品品质

    public static int[] iEnumPosition = { 0, 1, 2, 3 };

    public static string[] strEnumPosition = { "武器", "衣服", "戒指", "祥云" };  

	/// <summary>
	/// Maps iPropsId to slot index. Ids must be unique, because AddProps inserts with
	/// Dictionary.Add, which throws on a repeated key.
	/// </summary>
	private static Dictionary<int, int> link = new Dictionary<int, int>();	//为了快速查询物品
	
    /// <summary>
    /// Counts slots that hold the template, not units. For example, stacks of 99 and 5 of the same
    /// template return 2. Slots at or past iMaxPackageIndex are not checked.
    /// </summary>
    public int GetPropsNumByID(int propsId,int type=0)
    {
        int num = 0;
        for (int i = 0; i < iMaxPackageIndex; ++i)
        {            
            if (allPackageProps[i] != null && allPackageProps[i].iTempleteId == propsId)
            {                
                ++num;
            }
        }
        return num;
    }

    /// <summary>
    /// Collects the non-null slots and sorts them with Props.CompareTo: big type ascending, then
    /// level and star level descending. It writes them back from slot 0 onward and rebuilds link
    /// from the new positions.
    /// </summary>
    public void AutoArrangePackage()
    {
        List<Props> props = new List<Props>();
        for (int i = 0; i < iMaxPackageIndex; ++i)
        {
            if (allPackageProps[i] != null)     props.Add(allPackageProps[i]);
        }


        //根据价格排序
        props.Sort();

        link.Clear();
        //重新存储排序后的数据
        for (int i = 0; i < allPackageProps.Length; ++i)
        {
            // Slots past the sorted count are cleared, so no item is left in both its old and its
            // new slot.
            if (i >= props.Count)
            {
                allPackageProps[i] = null;
                continue;
            }
            allPackageProps[i] = props[i];
            int id = allPackageProps[i].iPropsId;
            if (!link.ContainsKey(id))  link.Add(id, i);
        }


        //属性重置
        iMaxPackageIndex = props.Count;
        iCurPackageCount = props.Count;
        props = null;
    }

    public void DiscardProps(Props props)
    {
        if (props == null)      return;

        DelProps(props.iPropsId, props.iCurStack);
    }

    /// <summary>
    /// Consumes num units of a template across stacks in slot order. If a stack covers the
    /// remainder, it is reduced and the loop stops; otherwise it is emptied and the rest carries
    /// on. For example, stacks of 3 and 10 with num 5 clear the first stack and leave the second at
    /// 8. Buff totals are not changed here; UseBuffProp adjusts them itself.
    /// </summary>
    public void UseProps(int template, int num = 1)
    {
        for (int i = 0; i < allPackageProps.Length; ++i)
        {
            if (allPackageProps[i] != null && allPackageProps[i].iTempleteId == template)
            {
                // Receives num as it stands at each matching stack, so the example above logs 5
                // and then 2.
                Statistics.UseItem(allPackageProps[i].strName, num);
                if (allPackageProps[i].iCurStack >= num)
                {
                    allPackageProps[i].iCurStack -= num;
                    if (allPackageProps[i].iCurStack <= 0)
                    {
                        link.Remove(allPackageProps[i].iPropsId);
                        allPackageProps[i] = null;
                        --iCurPackageCount;
                    }
                    break;
                }
                else
                {
                    link.Remove(allPackageProps[i].iPropsId);
                    num -= allPackageProps[i].iCurStack;
                    allPackageProps[i] = null;
                    --iCurPackageCount;
                }
            }
        }
    }

    /// <summary>
    /// Puts prop into the first empty slot with no stacking. Returns false and shows the bag-full
    /// tip when no slot is free. When tryUse is false, iActor is reset to -1.
    /// </summary>
    public bool AddProps(Props prop, bool init = false, bool tryUse = false)
    {
        if (!tryUse)    prop.iActor = -1;
        bool ret = false;
        for (int i = 0; i < allPackageProps.Length; ++i)
        {
            if (allPackageProps[i] == null)
            {
                // Raises the scan bound so that the loops limited by iMaxPackageIndex reach the
                // new slot.
                if (i >= iMaxPackageIndex)  iMaxPackageIndex = i + 1;

                // The icon is loaded now only if the slot is on the page the bag GUI is showing;
                // other slots get theirs from LoadPropsIcon.
                if (packageGUI != null && packageGUI.IsInCurrShowPage(i))
                {
                    prop.hadLoadIconInPackage = true;
                    prop.icon = Resource.GetIcon(prop.IconName(-1), 64, 64, false, false);
                }
                else
                {
                    prop.hadLoadIconInPackage = false;
                }

                prop.iFromWhere = (int)FromWhereType.package;           //1背包
                allPackageProps[i] = prop;
                link.Add(prop.iPropsId, i);
                ++iCurPackageCount;
                ret = true;
                Control.propsManager.ModifyBuffPropCount(prop.iTempleteId, prop.iCurStack);

                // Pickup tips are skipped while restoring saved items (init) and outside the main
                // game loop.
                if (!init && Control.iGameStatus == Control.STATUS_GAMELOOP)
                {
                    List<Props> tmpL = new List<Props>();
                    tmpL.Add(prop);
                    GetPropsTipsGUI.Instance.SetShowProps(tmpL);
                    UsePropsGUI.Instance.SetGuidProps(tmpL);
                }

                break;
            }
        }
        if (!ret)
        {
            Control.guiManager.OpenGUI(new TipsInfoGUI((int)TipsInfoType.NotInCombat, (int)TipsLocation.center, "背包已满，请及时清理"));
        }
        return ret;
    }

    /// <summary>
    /// Merges into existing stacks of the same template first. prop.iCurStack is passed by ref and
    /// shrinks to whatever did not fit. Only if something is left does the item take the next
    /// unique id from ID and occupy a new slot.
    /// </summary>
    public bool AddProps(Props prop, ref int ID, bool init = false)
    {
        string strName = CanAddSameTemplateProps(prop.iTempleteId, ref prop.iCurStack);
        if (strName != string.Empty)
        {
            // Here prop.iCurStack is the part merged into the last stack. Stacks filled earlier
            // were already counted inside CanAddSameTemplateProps. For example, adding 5 to stacks
            // at 97/99 and 50/99 counts 2 there and 3 here.
            Control.propsManager.ModifyBuffPropCount(prop.iTempleteId, prop.iCurStack);
            if (Control.iGameStatus == Control.STATUS_GAMELOOP)
            {
                List<Props> tmpL = new List<Props>();
                tmpL.Add(prop);
                GetPropsTipsGUI.Instance.SetShowProps(tmpL);
            }
            return true;
        }
        else
        {
            prop.iPropsId = ID;
            ++ID;
            // Calls the overload without tryUse, so iActor is reset to -1, and it counts only the
            // leftover stack.
            return AddProps(prop, init);
        }
    }

    /// <summary>
    /// Removes num units from the item whose unique id is props and clears its GUI selection. The
    /// slot and link entry go when the stack reaches zero or below. Returns false when the id is
    /// unknown.
    /// </summary>
    public bool DelProps(int props, int num = 1)
    {
        if (link.ContainsKey(props))
        {
            FreeSelectedState(props);
            int loc = link[props];
            if (allPackageProps[loc] != null)
            {
                // The total change is capped at what the stack holds: with 3 held and num 5, the
                // total drops by 3.
                Control.propsManager.ModifyBuffPropCount(allPackageProps[loc].iTempleteId, -Math.Min(num, allPackageProps[loc].iCurStack));

                allPackageProps[loc].iCurStack -= num;
                if (allPackageProps[loc].iCurStack <= 0)
                {
                    allPackageProps[loc] = null;
                    --iCurPackageCount;
                    link.Remove(props);
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Money is charged only when CreateProps returns an item; CreateProps itself has already put
    /// it in the bag.
    /// </summary>
    public bool BuyGoods(int goodsId, int num, int price)
    {
        Props prop = PropsManager.CreateProps(goodsId, num, 0);
        if (prop != null)
        {
            Control.playerManager.ModifyMoney((-1) * price, false, true, "购买物品", 1);
            Control.guiManager.OpenGUI(new TipsInfoGUI((int)TipsInfoType.NotInCombat, (int)TipsLocation.center, "购买成功,获得" + prop.strName + " *" + num));
            return true;
        }

        return false;
    }

    public bool SellProps(int goodsId, int num, int price)
    {
        // goodsId goes to DelProps, so it is matched against the unique iPropsId, not a template
        // id. Money is paid only after the removal succeeds.
        if (!DelProps(goodsId, num)) return false;

        Control.playerManager.ModifyMoney(price, false, true, "出售物品", 1);

        return true;
    }

    public bool IsFull
    {
        get
        {
            return iCurPackageCount >= Config.PACKAGE_SIZE;
        }
    }

    public int EmptyCount
    {
        get
        {
            return Config.PACKAGE_SIZE - iCurPackageCount;
        }
    }

    public static PackageGUI packageGUI;


    public static void FreePersonalData()
    {
        allPackageProps = new Props[Config.PACKAGE_SIZE];
        link.Clear();
        iCurPackageCount = 0;
    }


    /// <summary>
    /// page is 1-based with 12 slots per page (4 by 3), so page 2 covers slots 12 to 23. Slots that
    /// already have an icon are skipped.
    /// </summary>
    public void LoadPropsIcon(int page)
    {
        int result = (page - 1) * 4 * 3;
        for (int i = result; i < page * 4 * 3; ++i)
        {
            if (i >= iMaxPackageIndex)      break;

            if (allPackageProps[i] == null)     continue;

            if (allPackageProps[i].hadLoadIconInPackage)
            {
                continue;
            }
            else
            {
                allPackageProps[i].icon = Resource.GetIcon(allPackageProps[i].IconName(-1), 60, 60, false, false);
                allPackageProps[i].hadLoadIconInPackage = true;
            }
        }
    }

    /// <summary>
    /// Frees every loaded icon and clears the flag, so the next LoadPropsIcon call loads them
    /// again.
    /// </summary>
    public void FreePropsIcon()
    {
        for (int i = 0; i < allPackageProps.Length; ++i)
        {
            if (allPackageProps[i] == null) continue;

            if (allPackageProps[i].hadLoadIconInPackage)
            {
                allPackageProps[i].hadLoadIconInPackage = false;
                Resource.FreeIcon(allPackageProps[i].strCurrIcon);
            }
        }
    }

    public void FreeSelectedState(int propsId)
    {
        if (packageGUI != null) packageGUI.FreeSelectedState(propsId);
    }

    /// <summary>
    /// Tops up existing stacks of the template in slot order. If all of num fits, it returns that
    /// stack's name and leaves the total to the caller. If not, it returns string.Empty with num
    /// reduced to the leftover. Stacks already at or above iMaxStack are skipped.
    /// </summary>
    public string CanAddSameTemplateProps(int template, ref int num)
    {
        for (int i = 0; i < iMaxPackageIndex; ++i)
        {
            if (allPackageProps[i] == null) continue;
            if (allPackageProps[i].iTempleteId == template)
            {
                //相同模版的物品可叠加现有不一定<= 99
                int hadNum = allPackageProps[i].iMaxStack - allPackageProps[i].iCurStack;
                if (hadNum > 0)
                {
                    allPackageProps[i].iCurStack += num;
                    if (allPackageProps[i].iCurStack > allPackageProps[i].iMaxStack)
                    {
                        // Overflow example: a stack at 95/99 with num 10 ends at 99, num becomes
                        // 6, and the total rises by hadNum 4 before the scan moves on.
                        num = allPackageProps[i].iCurStack - allPackageProps[i].iMaxStack;
                        allPackageProps[i].iCurStack = allPackageProps[i].iMaxStack;
                        Control.propsManager.ModifyBuffPropCount(template, hadNum);
                    }
                    else
                    {
                        return allPackageProps[i].strName;
                    }
                }
            }
        }
        return string.Empty;
    }

    private bool CheckCanUseProps(Props props, Player player)
    {
        return true;
    }

    #region Save Data

    /// <summary>
    /// Appends one record per non-null, non-trial item in the whole array. iFrow 1 marks the item
    /// as coming from the bag.
    /// </summary>
    public void ComputePackageProp(ref List<HadProp> hadProp)
    {
        foreach (Props tmp in allPackageProps)
        {
            if (tmp == null || tmp.isTryUse)        
                continue;

            HadProp prop = new HadProp();
            prop.iTemplete = tmp.iTempleteId;
            prop.iFrow = 1; //背包
            prop.iCount = tmp.iCurStack;
            prop.iStrenLevel = tmp.iCurStrengthen;

            hadProp.Add(prop);
        }
    }

    #endregion

    /// <summary>
    /// Scans every slot for the unique id rather than looking it up in link; returns null when it
    /// is not found.
    /// </summary>
    public Props GetPropsByGuid(int guid)
    {
        if (allPackageProps == null)    return null;

        for (int i = 0; i < allPackageProps.Length; ++i)
        {
            if (allPackageProps[i] != null && allPackageProps[i].iPropsId == guid)
            {
                return allPackageProps[i];
            }
        }
        return null;
    }
}
