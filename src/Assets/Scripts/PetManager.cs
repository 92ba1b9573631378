/*
 * Small records for owned pets and for the costs tied to pets. DropPetNeed and CatchPetNeed each
 * name a resource by id. A positive id is an item counted in the package manager, and some
 * non-positive ids read or charge values on the current player record. One method checks the cost
 * and another charges it.
 */
using UnityEngine;

//宠物对象
public class HadPet{
    public int iPetId        = 0;    //宠物的Id(宠物文件中的id
    public int iLevel        = 0;    //宠物的等级
    public int iPos             = 0;    //宠物在背包中的位置
    public byte aiType       = 0;    //宠物的AI
}

///宠物需要的条件列表
public class DropPetNeed {
    public int iPropsId;
    public int iCount;
    
    public DropPetNeed(int id,int count) {
        iPropsId = id;
        iCount = count;
    }

    /// <summary>
    /// Positive ids count items; -1 reads iGold, -3 reads CurrTili and -101 reads iUsedGold. Any
    /// other non-positive id counts as 0, so it is met only when iCount is 0 or less.
    /// </summary>
    public bool MeetTheConditions() {
        int hasCount = 0;
                    
        //如果是道具
        if(iPropsId > 0) {
            hasCount = Control.packageManager.GetPropsNumByID(iPropsId);
        }else {//不是道具
            switch(iPropsId) {
                case(-1):
                    hasCount = PlayerManager.currRecord.iGold;
                    break;
                case(-3):
                    hasCount = PlayerManager.currRecord.CurrTili;
                    break;
                case(-101):
                    hasCount = PlayerManager.currRecord.iUsedGold;
                    break;
            }
        }   
        
        return hasCount >= iCount;         
    }

    /// <summary>
    /// Positive ids remove the items. For -1 and -3, a shortfall opens a StoreGUI instead of
    /// charging. Other non-positive ids, -101 included, change nothing.
    /// </summary>
    public void DoConditions() {
        
        //如果是道具
        if(iPropsId > 0) {
            Control.packageManager.DelProps(iPropsId,iCount);
            
        }else {//不是道具
            switch(iPropsId) {
                case(-1):
                    if(PlayerManager.currRecord.iGold < iCount) {
                        Control.guiManager.OpenGUI(new StoreGUI(1, false));
                    }else {
                        Control.playerManager.ModifyMoney(-iCount,true,true,string.Empty,(byte)MoneyType.Gold);
                    }
                    break;
                case(-3):
                    if(PlayerManager.currRecord.CurrTili < iCount) {
                        Control.guiManager.OpenGUI(new StoreGUI(2, false));
                    }else {
                        PlayerManager.currRecord.CurrTili -= iCount;
                    }
                    break;
            }
        }         
    }
}
public class CatchPetNeed {
    public int iPropsId;
    public int iCount;
    public float fPro;
    
    public Texture2D icon;
    public string strIcon;
    
    public bool canCatch;
    
    public CatchPetNeed(int props,int count,float pro) {
        iPropsId = props;
        iCount = count;
        fPro = pro;
        // Only the icon name is looked up here; the icon texture stays unset.
        strIcon = Control.propsManager.GetPropsIconName(props);
    }    
    
    /// <summary>
    /// Sets canCatch from the item count, or from gold for id -1. Any other non-positive id counts
    /// as 0.
    /// </summary>
    public void ComputeNeed() {
        int hasCount = 0;        
        if(iPropsId > 0) {
            hasCount = Control.packageManager.GetPropsNumByID(iPropsId);
        }else {
            switch(iPropsId) {
            case(-1):
                hasCount = PlayerManager.currRecord.iGold;
                break;
            }
        }
        canCatch = hasCount >= iCount;
    }
    
    /// <summary>
    /// Charges the cost without checking it first. Items go through UseProps here, while
    /// DropPetNeed uses DelProps.
    /// </summary>
    public void Do() {
        if(iPropsId > 0) {
            Control.packageManager.UseProps(iPropsId,iCount);
        }else {
            switch(iPropsId) {
            case(-1):
                Control.playerManager.ModifyMoney(-iCount,true,true,string.Empty,(byte)MoneyType.Gold);
                break;
            }
        }
    }
}
