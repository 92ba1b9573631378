/*
 * A bag item instance. It adds to the BaseProps template data a unique id, an origin, a current
 * stack count and per-instance flags. The copying constructor takes every template stat. For
 * equipment it reads the stack argument as the strengthen level and fixes the count at one.
 * CompareTo sets the order that AutoArrangePackage sorts by.
 */
using UnityEngine;
using System;

public class Props : BaseProps, IComparable
{
    public int iPropsId;	//道具的唯一标记
    public int iFromWhere;	//道具来源
    public int iCurStack;	//目前的数量
    public string strScript;//主动道具才有的脚本，这里保存的是脚本名，应该是取了PropsState

    public bool isCanBeUse;
    public int iEquipScore;	//战斗力
    public int iActor;
    public bool isTryUse;
    public bool hadLoadIconInPackage = false;   //图片是否加载了

    public Props()
    {
    }

    /// <summary>
    /// With a null template the constructor returns early and leaves every field at its default.
    /// </summary>
    public Props(BaseProps baseProps, int stack)
    {
        if (baseProps == null)      return;

        iTempleteId = baseProps.iTempleteId;
        iBigType = baseProps.iBigType;
        iMidType = baseProps.iMidType;
        iEffect = baseProps.iEffect;
        fEffectPro = baseProps.fEffectPro;

        strName = baseProps.strName;
        ComputeIconName(baseProps.strIconResource);
        ComputeModelName(baseProps.strModelResource);
        strDes = baseProps.strDes;
        iLevel = baseProps.iLevel;
        iGold = baseProps.iGold;

        iCurStack = stack;							// 数量传进来的
        iMaxStack = baseProps.iMaxStack;

        iStarLevel = baseProps.iStarLevel;
        iEquipQuality = baseProps.iEquipQuality;
        iPosition = baseProps.iPosition;   //装备部位
        iMaxStrengthen = baseProps.iMaxStrengthen; //最大强化等级###
        iCurStrengthen = baseProps.iCurStrengthen; //目前强化等级

        iHp = baseProps.iHp;
        fHpRec = baseProps.fHpRec;
        iAttack = baseProps.iAttack;
        fDefense = baseProps.fDefense;
        fMinHurtRange = baseProps.fMinHurtRange;  //### 最小攻击数值
        fMaxHurtRange = baseProps.fMaxHurtRange;  //最大攻击数值
        fMinCritHurtRange = baseProps.fMinCritHurtRange;
        fMaxCritHurtRange = baseProps.fMaxCritHurtRange;
        fCritRatio = baseProps.fCritRatio;
        fAttackInterval = baseProps.fAttackInterval;
        fMoveSpeed = baseProps.fMoveSpeed;  //### 移动速度

        strScript = string.Empty;

        // Equipment never stacks. This is why CreateProps passes the strengthen level as stack:
        // new Props(template, 3) for equipment gives iCurStack 1 and iCurStrengthen 3.
        if (this.iBigType == (int)PackagePropsType.EQUIP)   //装备
        {
            this.iCurStack = 1;
            this.iCurStrengthen = stack;
        }
    }

    /// <summary>
    /// Orders by big type ascending, then level descending, then star level descending. For
    /// example, two items of the same type at levels 10 and 20 sort with the level-20 item first. A
    /// non-Props argument compares as equal.
    /// </summary>
    public int CompareTo(object obj)
    {
        if (obj is Props)
        {
            Props tmp = (Props)obj;
            if (iBigType == tmp.iBigType)
            {
                if (iLevel == tmp.iLevel)
                {
                    return tmp.iStarLevel.CompareTo(this.iStarLevel);
                }
                return tmp.iLevel.CompareTo(this.iLevel);
            }
            return this.iBigType.CompareTo(tmp.iBigType);
        }
        else
        {
            return 0;
        }
    }
}
