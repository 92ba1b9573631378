/*
 * Offers a trial of a store item through a single button that either starts a trial of the actors,
 * equipment or pets listed in the store entry or cancels a running one. The constructor writes the
 * state, pay id and store entry into static fields. Init parses the entry's value into trial ids
 * in iTrys and closes id 57, its own id, when there is no entry or no id. GUIEvent chooses start
 * or cancel from bState and the kind from bType, and Close finishes a guide step when a guide
 * index was given.
 */
using UnityEngine;

public class TryGUI : IGUI
{
    private GUIResource guiRes;
    private GuiData gdata;
    private string strCancelBtn;
    private string strOKBtn;


    /// <summary>
    /// Static, so the state, type and ids outlive this screen until the next constructor or Init
    /// overwrites them.
    /// </summary>
    public static StoreData storeData = null;
    //当前状态
    public static byte bState = 0;
    //类型
    public static byte bType = 0;
    //IDS
    public static int[] iTrys = null;
    //付費id
    public static int iPayId;
    /// <summary>
    /// -1 means no guide step; any other value makes Close report that step finished.
    /// </summary>
    private int iGuideIndex;

    public TryGUI(byte state, int payId, StoreData store, int guideIndex = -1)
    {
        bState = state;
        iPayId = payId;
        storeData = store;
        iGuideIndex = guideIndex;
    }
    #region IGUI 成员
    public void Init()
    {
        gdata = new GuiData();
        this.gdata.isShow = false;
        this.gdata.id = 57;

        guiRes = new GUIResource("TryGUI", true, 0, 0);
        this.gdata.width = guiRes.width;
        this.gdata.height = guiRes.height;
        this.gdata.x = (Screen.width - this.gdata.width) / 2.0f;
        this.gdata.y = (Screen.height - this.gdata.height) / 2.0f;

        // Closing here returns before iTrys is rebuilt, so it keeps its previous static value.
        if (storeData == null)
        {
            Control.guiManager.CloseGUI(57);
            return;
        }

        bType = (byte)storeData.iContentFormat;
        //读取一次表
        string[] strArrayTemp = storeData.strValue.Split('|');
        System.Collections.Generic.List<int> iTempList = new System.Collections.Generic.List<int>();
        System.Collections.Generic.List<int> iTempList2 = new System.Collections.Generic.List<int>();
        if (strArrayTemp != null && strArrayTemp.Length > 0)
        {
            foreach (string p in strArrayTemp)
            {
                try
                {
                    string[] temp = p.Split(',');
                    int i = int.Parse(temp[0]);
                    if (i > 0)
                    {
                        iTempList.Add(int.Parse(temp[0]));
                        if (temp.Length > 1)
                        {
                            iTempList2.Add(int.Parse(temp[1]));
                        }
                    }
                    else if (temp.Length > 1)
                    {
                        iTempList.Add(int.Parse(temp[1]));
                    }

                }
                catch (System.Exception)
                {
                }
            }
        }
        iTrys = iTempList.ToArray();

        if (iTrys.Length < 1)
        {
            Control.guiManager.CloseGUI(57);
            return;
        }
    }

    private void Free()
    {
        if (guiRes != null)
        {
            guiRes.Free();
            guiRes = null;
        }
        this.gdata = null;
    }


    public void Open()
    {
        this.gdata.isShow = true;
    }

    public void Close()
    {
        Free();

        if (iGuideIndex != -1)
        {
            Control.guideManager.FinishCurrSubStep(iGuideIndex);
        }
    }


    public void Action()
    {

    }

    public void Draw()
    {
        if (gdata != null && gdata.isShow)
        {
            GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
            QuestionWindow(gdata.id);
            GUI.EndGroup();
        }
    }


    private void QuestionWindow(int windowId)
    {
        GUI.DrawTexture(guiRes.rects[2], guiRes.images[2]);

        if (GUI.Button(guiRes.rects[5], string.Empty, CommonStyle.buttonStyle5))
        {
            GUIEvent(0);
            return;
        }
        GUI.DrawTexture(guiRes.rects[11], guiRes.images[9]);
    }
    #endregion
    #region 其他方法
    public int CurrentClickButton() { return -1; }
    public void DrawHintBox(Rect targetposition, bool showme, HintType type) { }

    public GuiData GetGUIData() { return gdata; }

    //事件触发函数
    public void GUIEvent(int eventType)
    {
        Control.guiManager.currentGUIStatusType = eventType;

        // Without focus the event is recorded but ignored.
        if (!gdata.isFocus) return;

        if (eventType < 101)
            Control.audioManager.PlayUISound("ui/anjian", false);

        //确认取消操作
        if (eventType == 0)
        {
            // A nonzero bState cancels the current trial for actors (type 4) or equipment (type
            // 1). Zero starts one: the first id for an actor, or all ids for equipment (type 1) or
            // pets (type 2).
            if (bState != 0)
            {
                if (bType == 4)
                {
                    Control.playerManager.CancelTryUseActor(true);
                }
                else if (bType == 1)
                {
                    //通知服务器取消试玩
                    Control.equipmentManager.CancelTryUseEquipments(-1);
                }
            }
            else
            {
                if (bType == 4)
                {
                    Control.playerManager.TryUseActor(iTrys[0]);
                }
                else if (bType == 1)
                {
                    Control.equipmentManager.TryUseEquipments(iTrys, -1);
                }
                else if (bType == 2)
                {
                    PetGUI.TryUsePet(iTrys);
                }
            }
            // Called after either branch, even when bType matched none of the handled kinds.
            Control.guiManager.CloseGUI();
        }
        else if (eventType == 2)
        {
            // Event 2 buys the item with the stored pay id; QuestionWindow itself raises only
            // event 0.
            StoreGUI.BuyWupinById(iPayId, null);
            Control.guiManager.CloseGUI();
        }
    }


    // 设置焦点标志
    public void SetFoucs(bool ok) { gdata.isFocus = ok; }


    public void TryUseActor()
    {

    }

    public void TryUseEquipment()
    {

    }

    #endregion
}
