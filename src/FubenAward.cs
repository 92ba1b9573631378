/*
 * A stage reward and upgrade cost record, keyed by iCrossId. Reward items appear in several forms:
 * the fpData array and one single entry of the nested Wuping type, and five flat id, numRound and
 * photo groups, where the fifth stores its id as a string. Wuping holds one item's id, icon,
 * quantity text and number, name and two quality values.
 */
using UnityEngine;

public class FubenAward {
    public int iCrossId;
    public FubenAward.Wuping [] fpData;
    public int iStar;			//升级需要的星星
    public int iTime;			//升级需要的时间
    public int iGlod;			//升级需要的金钱
    
    public string wupin;
    public Texture2D icon;
    public FubenAward.Wuping one;
    public int iQuality;
    public string strIcon;
    public int iMoney;
    
    public int fpWupin1Id;
    public string fpWupin1NumRound;
    public int fpWupin1Photo;
    public int fpWupin2Id;
    public string fpWupin2NumRound;
    public int fpWupin2Photo;
    public int fpWupin3Id;
    public string fpWupin3NumRound;
    public int fpWupin3Photo;
    public int fpWupin4Id;
    public string fpWupin4NumRound;
    public int fpWupin4Photo;
    
    public int totalSmall;
    public int totalBig;
    
    public string fpWupin5Id;
    public string fpWupin5NumRound;
    public int fpWupin5Photo;
    
    public string noBuyFive;
    public string buyFive;
    public Props props;
    
    public class Wuping {
        public int id;
        public string strIcon;
        public Texture2D icon;
        public string numRound;
        public float num;
        public string strName;
        public int iQuality;			//颜色
        public int iEquipQuality;		//升灵
    }
}
