/*
 * A plain data record with no behaviour of its own. It carries up to three effects, each with a
 * trigger chance and two affect values, plus the caster's type and role, extra hurt and extra
 * effects, a hurt cap, the caster's normal and skill crit chances and hurt ranges, and a skill
 * type byte.
 */
using UnityEngine;

public class BulletEffect {
    public Effect firEffect;
    public Effect secEffect;
    public Effect thrEffect;
    public float fFirEffectPro;
    public float fSecEffectPro;
    public float fThrEffectPro;
    public float fFirEffectFirAffectValue;
    public float fFirEffectSecAffectValue;
    public float fSecEffectFirAffectValue;
    public float fSecEffectSecAffectValue;
    public float fThrEffectFirAffectValue;
    public float fThrEffectSecAffectValue;
    
    public EActorType castType;			//施法者类型
    public int iCastRole;				//施法者职业
	
    public float fExtraHurt;			//额外的伤害
    public Effect [] extraEffect;		//额外的效果
    public float [] fExtraEffectFirAffectValue;
    public float [] fExtraEffectSecAffectValue;
	
    public int iMaxHurt;			//伤害最大值

    public float fCastCritRatio;         //暴击几率
    public float fCastSkCritRatio;       //技能暴击几率
    public float fCastMinCritRange;     //暴击范围最小值
    public float fCastMaxCritRange;     //暴几率范围最大值
    public float fCastMinHurtRange;     //普通范围最小值
    public float fCastMaxHurtRange;     //普通范围最大值
    public float fCastSkMinCritHurtRange;  //技能暴击浮动最小值
    public float fCastSkMaxCritHurtRange;  //技能暴击浮动最大值
    public float fCastSkMinHurtRange;       //技能浮动最小值
    public float fCastSkMaxHurtRange;       //技能毫动最大值

    public byte skillType;
}
