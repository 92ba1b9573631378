/*
 * Buffer turns an Effect definition into a running buff record: it copies the effect's id,
 * affected attributes and tick settings, and derives its timings from them.
 */
using System;
using UnityEngine;

/// <summary>
/// buff对象类
/// </summary>
public class Buffer : BaseObject
{
    public int iRoleId;
    public int iCastId;
    public int iBufId;
    public EEffectType effectType;
    public byte skillType;
    public EMiliAttr firProperty;
    public EMiliAttr secProperty;
    public float fFirProValue;
    public float fSecProValue;
    public int iMechanic;
    public byte iMaxTime;
    public byte iCurTime;
    public string strName;
    public string strDirections;
    public float fInterval;
    public float fSurplusTime;
    public float fDuration;
    public float fAffectTime;
    public int iLastingVisual;
    public EffectHelper strLastingVisual;
    public MilitaryState script;
    public float fFirAffectValue;
    public float fSecAffectValue;
    public bool isAffSecPro;
    public int iLevel;
    public bool isRemoveWhenHurt;//无敌的效果

    /// <summary>
    /// 构造方法-接受Effect对像
    /// </summary>
    /// <param name="ef"></param>
    public Buffer(Effect ef)
    {
        // A null effect leaves every field at its default.
        if (ef == null)
        {
            return;
        }
        // The buff is flagged for removal on hurt only when the effect's smallType is EVulnerable.
        isRemoveWhenHurt = ef.smallType == (int)ESkillType2.EVulnerable;
        iBufId = ef.iEffectId;
        firProperty = ef.firProperty;
        secProperty = ef.secProperty;
        iMaxTime = ef.maxTimes;
        iMechanic = ef.mechanic;
        iCurTime = 0;
        fInterval = ef.fInterval;
        iLastingVisual = ef.iLastingVisual;
        // Total time is interval times tick count, e.g. 0.5 s and 6 ticks give 3 s; fAffectTime
        // matches it while no tick has run.
        fSurplusTime = fInterval * iMaxTime;
        fDuration = fInterval * iMaxTime;
        iCurTime = 0;
        fAffectTime = fInterval * (iMaxTime - iCurTime);
        isAffSecPro = ef.isHasSecAffect;//是否对第二属性起作用
    }
}
