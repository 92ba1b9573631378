//技能动作、发射器、子弹与镜头的类型

public enum ActionTriggerMode
{
    Auto,  // AttackStatus tests (int)triger_mode == 0
    /// <summary>
    /// Click is 1, so every value other than 0 is treated as not Auto.
    /// </summary>
    Click,
}

public enum EmitOriginRule
{
    /// <summary>
    /// Members are numbered from 0 in declaration order, so reordering them changes the number each
    /// name stands for.
    /// </summary>
    BaseOnSelf_Follow,
    BaseOnSelf_Static,
    BaseOnTarget,
    BaseOnPoint,
}

public enum EmitShape
{
    Square,
    /// <summary>
    /// Cube is declared later but shares Square's value 0, so ToString of 0 may give either name,
    /// and Circular stays 1.
    /// </summary>
    Circular,
    Cube = Square,  // the editor's 方形 is the box layout EmitBullet reads as Cube
}

public enum EmitMode
{
    Random,
    Spread,
}

public enum BulletTarget
{
    Self,
    Team,
    Enemy,
}

public enum PathType
{
    MasterBased,
    Static,
    Line,
    AutoTrack,
}

public enum CollisionShape
{
    Sphere,
    Square,
    Circular,
    Fan,
}

public enum HitAnim
{
    None,
    Fly,
    Stiff,
    Anim,
}

public enum HitEffectType
{
    Hurt,
}

public enum ShiftEffectType
{
    Shift,
}

public enum CameraAnimationType
{
    CAT_BASE,
    CAT_ROAM,
}

public enum CameraEvent
{
    NONE,
    BATTLE_BEGIN,
    BATTLE_END,
}
