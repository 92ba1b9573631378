/// <summary>
/// A stage record: star count, time, gold and a description.
/// </summary>
public class FubenStar {
    public int iCrossId;
    public int iTime;
    public int iStarNum;
    public int iGlod;
    public string strDes;
}
