/// <summary>
/// 定时器：endTime秒（真实时间）后调用OnTimeUp，isRemove为false时按当前endTime重新计时
/// </summary>
public class EventTimer
{
    public int endTime;
    public bool isRemove;
    public bool isDonnotDel;        // 切换场景时不删除
    /// <summary>
    /// Real seconds that EventTimerManager.Update has added since the timer last fired; set back to
    /// 0 when it reaches endTime.
    /// </summary>
    internal float passTime;

    public EventTimer(int endTime, bool isRemove)
    {
        this.endTime = endTime;
        this.isRemove = isRemove;
    }

    public virtual void OnTimeUp()
    {
    }
}
