/*
 * A record of effect parameters. It holds two formula, property, base and variable groups, a
 * mechanic byte, a stack count, an interval, visual and action ids, movement values, and a trigger
 * chance. Clone returns null for null input; otherwise it returns a new Effect with every field
 * assigned from the source.
 */
using UnityEngine;

public class Effect {
    public int iEffectId;
    public string strName;
    public EEffectType type;
    public byte smallType;
    public short firFormula;                //第一公式索引
    public EMiliAttr firProperty;           //第一影响属性类型
    public float fFirCardinal, fFirVariable;   //第一基数，浮动
    public short secFormula;                //第二公式索引
    public EMiliAttr secProperty;           //第二影响属性类型
    public float fSecCardinal, fSecVariable;        //第二基数，浮动
    public byte mechanic;                   //机制
    public byte maxTimes;                   //叠加次数
    public float fInterval;                 //持续效果间隔
    public string strIcon;                  //图片
    public int iLastingVisual;              //持续视效
    public int iStartVisual;                //起始视效
    public int iEndVisual;                  //终点视效
    public float fInitVelocity;             //初速
    public float fAcceleration;             //精速
    public float fMaxDisplacement;          //最大位移距离
    public int iContinuedAction;			//持续效果动作
    public int iEndAction;					//结束效果动作
    public float fTriggerProbability;                   //触发概率
    public bool isHasSecAffect;
    
    
    /// <summary>
    /// This copies fields one by one, so a field later added to Effect must also be added here, or
    /// clones will hold its default.
    /// </summary>
    public static Effect Clone(Effect ef)
    {
        if (ef == null)
        {
            return null;
        }
        Effect effect = new Effect();
        effect.strName = ef.strName;
        effect.iEffectId = ef.iEffectId;
        effect.type = ef.type;
        effect.smallType = ef.smallType;
        effect.firFormula = ef.firFormula;
        effect.firProperty = ef.firProperty;
        effect.fFirCardinal = ef.fFirCardinal;
        effect.fFirVariable = ef.fFirVariable;
        effect.secFormula = ef.secFormula;
        effect.secProperty = ef.secProperty;
        effect.fSecCardinal = ef.fSecCardinal;
        effect.fSecVariable = ef.fSecVariable;
        effect.mechanic = ef.mechanic;
        effect.maxTimes = ef.maxTimes;
        effect.fInterval = ef.fInterval;
        effect.strIcon = ef.strIcon;
        effect.iLastingVisual = ef.iLastingVisual;
        effect.iStartVisual = ef.iStartVisual;
        effect.iEndVisual = ef.iEndVisual;
        effect.fInitVelocity = ef.fInitVelocity;
        effect.fAcceleration = ef.fAcceleration;
        effect.fMaxDisplacement = ef.fMaxDisplacement;
        effect.iContinuedAction = ef.iContinuedAction;
        effect.iEndAction = ef.iEndAction;
        effect.fTriggerProbability = ef.fTriggerProbability;
        effect.isHasSecAffect = ef.isHasSecAffect;
        return effect;
    }
}
