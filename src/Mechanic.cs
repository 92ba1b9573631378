/// <summary>
/// 游戏系统临时支持类,作为功能性接口,目前仅需要军队机制接口
/// </summary>
public class Mechanic {
    /// <summary>
    /// Bit flags, each a distinct power of two, so states combine with | and are tested with &amp;.
    /// </summary>
    public const int MECHANIC_NONE = 0;			//没有机制
    public const int MECHANIC_DINGSHEN = 1;		//定身
    public const int MECHANIC_JIAOXIE = 2;		//胶蝎
    public const int MECHANIC_CHENMO = 4;		//沉默
    public const int MECHANIC_WUMIAN = 8;		//物免
    public const int MECHANIC_MOMIAN = 16;		//魔免
    public const int MECHANIC_HUNSHUI = 32;		//昏睡
    public const int MECHANIC_JINMO = 64;		//禁魔
	
	/// <summary>
	/// 判断在该机制下是否可以施放技能
	/// </summary>
	/// <param name='curMechanic'>
	/// 	Current state.
	/// </param>
	/// <param name='skillType'>
	/// Skill type.
	/// </param>
    public static bool IsCanAct(int curMechanic, byte skillType) {//SkillType:4, 5物理, 6, 7魔法, 8技能
        // skillType 4 or 5 is blocked by HUNSHUI or CHENMO. Any other value is blocked by HUNSHUI
        // or JIAOXIE, and 6 or 7 also by DINGSHEN. E.g. curMechanic 6 (JIAOXIE | CHENMO) blocks
        // both groups. MECHANIC_JINMO is not checked here.
        bool act = true;
        if (skillType == 4 || skillType == 5)//物理
        {
            act = act && ((MECHANIC_HUNSHUI & curMechanic) == 0);
            act = act && ((MECHANIC_CHENMO & curMechanic) == 0);
        }
        else//魔法
        {
            act = act && ((MECHANIC_HUNSHUI & curMechanic) == 0);
            act = act && ((MECHANIC_JIAOXIE & curMechanic) == 0);
            if (skillType == 6 || skillType == 7)
            {
                act = act && ((MECHANIC_DINGSHEN & curMechanic) == 0);
            }
        }
        return act;
    }
	
    /// <summary>
    ///  判断在该机制下是否可以移动
    /// </summary>
    /// <param name='curMechanic'>
    /// Current state.
    /// </param>
    public static bool IsCanMove(int curMechanic) {
        // Only HUNSHUI and DINGSHEN stop movement.
        bool act = true;
        act = act && ((MECHANIC_HUNSHUI & curMechanic) == 0);
        act = act && ((MECHANIC_DINGSHEN & curMechanic) == 0);
        return act;
    }
	
	/// <summary>
	/// 判断在该机制下物理攻击是否免疫
	/// </summary>
	/// <param name='curMechanic'>
	/// Current mechanic.
	/// </param>
    public static bool IsPhysicalImmune(int curMechanic) {
        return (MECHANIC_WUMIAN & curMechanic) == 0 ? false : true;
    }
	
	/// <summary>
	/// 判断在该机制下魔法攻击是否免疫
	/// </summary>
	/// <param name='curMechanic'>
	/// Current mechanic.
	/// </param>
    public static bool IsMagicImmune(int curMechanic) {
        return (MECHANIC_MOMIAN & curMechanic) == 0 ? false : true;
    }
	
	/// <summary>
	/// 判断在该机制下技能是否是被禁止的
	/// </summary>
	/// <param name='curMechanic'>
	/// Current mechanic.
	/// </param>
    public static bool IsForbiddenSkill(int curMechanic) {
        return (MECHANIC_JINMO & curMechanic) == 0 ? false : true;
    }
	
	/// <summary>
	/// 判断在该机制下是否是无敌
	/// </summary>
	/// <param name='curMechanic'>
	/// Current mechanic.
	/// </param>
    public static bool IsInvincible(int curMechanic) {
        return ((MECHANIC_MOMIAN & curMechanic) != 0) && ((MECHANIC_WUMIAN & curMechanic) != 0);
    }
	
	/// <summary>
	///  判断在该机制下是否免疫了 【返回 -1 为未免疫， 返回 100为 完全免疫，返回 50 为 免疫闪避，返回 1 为 免疫普通 】
	/// </summary>
	/// <param name='curMechanic'>
	/// Current mechanic.
	/// </param>
	/// <param name='isMagicAttack'>
	/// Is magic attack.
	/// </param>
    public static int IsImmuneAttack(int curMechanic, bool isMagicAttack) {
        // Checked first, so having both immunities returns 100 rather than 50 or 1. 50 comes only
        // from a magic attack under MOMIAN, and 1 only from a physical attack under WUMIAN.
        if (IsInvincible(curMechanic)) {
            return 100;
        }
        else if(isMagicAttack) {
            if (IsMagicImmune(curMechanic)) {
                return 50; //免疫魔伤
            }
        } else {
            if (IsPhysicalImmune(curMechanic)) {
                return 1; //免疫物伤
            }
        }
        return -1;
    }
}
