using UnityEngine;


// 技能数据
public class SkillData 
{
	public string strName;				// 技能名称
	public string strIcon;				// 技能图标
	public int iSkillId;				// 技能Id
	public int iResSkillId;				// 资源技能Id
	public float fColdTime;				// 技能冷却时间
	/// <summary>
	/// The physical/magic/skill split lives in bigType, not in these two enums.
	/// </summary>
	public EReleaseType releaseType;	// 释放类型（被动，主动）
	public ETargetType hitType;			// 技能类型（目标选择、自身选择）
	public string strDes;				// 技能描述
	
	public byte bigType;			// 类型：物理，魔法，技能
	
	public int iFirActionSkill;		// 正面技能视效
    public int iSecActionSkill;
    public int iThrActionSkill;

	/// <summary>
	/// Effect ids pair by position with fFirEffectPro, fSecEffectPro and fThrEffectPro.
	/// </summary>
	public int iFirEffect;			// 第一效果
	public int iSecEffect;			// 第二效果
    public int iThrEffect;

    public float fFirEffectPro;		// 第一效果触发概率
    public float fSecEffectPro;		// 第二效果触发概率
    public float fThrEffectPro;

    public int iMaxHurt;		//伤害最大值
    public bool canBeInterrupt;		//是否可以打断攻击
}
