/// <summary>
/// 层的掩码：会移动的对象（玩家、宠物、怪物、掉落），地面射线检测时忽略
/// </summary>
public class Layers
{
    /// <summary>
    /// Bit n of the mask stands for layer index n, and the four layer bits are OR-ed into one mask.
    /// </summary>
    public static int LAYER_MASK_DYNAMIC = (1 << Config.LAYER_PLAYER) | (1 << Config.LAYER_PARTNER)
        | (1 << Config.LAYER_MONSTER) | (1 << Config.LAYER_DROP);
}
