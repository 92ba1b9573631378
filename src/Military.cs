/*
 * The data model for a battle unit. Most stats come in pairs: fBase or iBase fields hold template
 * values, and the matching current fields hold working values that Monster.InitRealAttr resets
 * from them. The request constructor copies only the actor id, model name, name, big type and
 * birth position, and every other stat keeps its default until a subclass or caller fills it.
 * ProcessPatrol turns a patrol string into ground points that end at the birth position.
 */
using UnityEngine;

/// <summary>
/// 游戏系统军队数据类
/// </summary>
public class Military : BaseObject {
    //基础属性
    public float fBaseMoveSpeed = 5.0f;					 //移动速度
    public int iBaseMaxHP;                               //最大生命恢复
    public float fBaseRecoveryHP;                        //单位时间生命恢复
    public float fBaseRecoveryTime;                      //生命恢复时间
    public int iBaseAttack;                              //攻击力
    public float fBaseDefense;                           //防御力(抗击)
    public float fBaseCritRatio;                         //暴击几率 
    public float fBaseSkCritRatio;                       //技能暴击几率
    public float fBaseMinCritHurtRange;                  //暴几浮动最小值
    public float fBaseMaxCritHurtRange;                  //暴击浮动最大值
    public float fBaseMinHurtRange;                      //普通浮动最小值
    public float fBaseMaxHurtRange;                      //普通浮动最大值
    public float fBaseSkMinCritHurtRange;                //技能暴击浮动最小值
    public float fBaseSkMaxCritHurtRange;                 //技能暴击浮动最大值
    public float fBaseSkMinHurtRange;                    //技能浮动最小值
    public float fBaseSkMaxHurtRange;                    //技能毫动最大值
    /// <summary>
    /// This default of 3, and the 5.0 for move speed, hold unless a constructor overwrites them.
    /// Monster replaces both from its request.
    /// </summary>
    public float fBaseAttackRange = 3f;                     //攻击距离
    public float fBaseAttackInterval;                    //攻击间隔

    //表现属性
    public float fSize = 1f;                                   //模型大小
    public float fFigure = 1f;                                 //转身速度系数，值越大，转身越快   
    public float fFigureRadius = 1.0f;                           //模型半径
    /// <summary>
    /// Stays at 1 unless set. Monster takes it from the request's visualScale.
    /// </summary>
    public float fVisualScale = 1.0f;

    //游戏属性
    public float fBaseAlertRange;                       //警觉范围
    public float fBaseChaseSpeed;                        //追击速度
    public float fBaseChaseRadius;                       //追踪半径

    /// <summary>
    /// Monster fills this straight from the request, separately from iMaxHP, and the two are not
    /// compared here.
    /// </summary>
    public int iCurrHP;                                      //当前hp
    public int iMaxHP;                                       //最大生命恢复
    public float fRecoveryHP;                                //单位时间生命恢复
    public float fRecoveryTime;                              //生命恢复时间
    public int iAttack;                                      //攻击力
    public float fDefense;                                   //防御力(抗击)
    public float fAttackInterval;                            //攻击间隔
    public float fMoveSpeed;                                 //移动速度
    public float fCritRatio;                                 //暴击几率 
    public float fSkCritRatio;                               //技能暴击几率
    public float fMinCritHurtRange;                          //暴几浮动最小值
    public float fMaxCritHurtRange;                          //暴击浮动最大值
    public float fMinHurtRange;                              //普通浮动最小值
    public float fMaxHurtRange;                              //普通浮动最大值
    public float fSkMinCritHurtRange;                        //技能暴击浮动最小值
    public float fSkMaxCritHurtRange;                        //技能暴击浮动最大值
    public float fSkMinHurtRange;                            //技能浮动最小值
    public float fSkMaxHurtRange;                            //技能毫动最大值
    public float fAttackRange;                               //攻击距离
    public int iMechanic;                                    //机制
    public float fAlertRange;                               //警觉范围
    public float fChaseSpeed;                                //追击速度
    public float fChaseRadius;                               //追踪半径

    public int iActorId;                                        //角色id          
    public EActorType iBigType;                                   //角色类型
    public int iSmallType;                                       
    public int iTemplateId;                                    //角色模板id
    public byte profession;
    public string strModel;                                    //模型
    public int iModelId;                          //模型索引
    public Vector3 bornPos;                                    //出生位置
    public string strName;                                      //名字
    public string strIcon;                                      //图标
    public Texture2D texPhoto;                                  //照片
    public string strEvent;                                    //事件id
    public bool isInATeam;                                     //影响组队
    public bool isHaveSlowMotion;                              //是否有慢动作显现
    public int iCritDeathType;                                 //临界死亡表现
    public int iDeathVisual;                                   //死亡表现
    public float fDeathDis;                                      //死亡距离
    public int  iMaterialType; 
    public string strDes;                                      //描述
    public int iPartition;                   //分区
    public string strAiScript;           //脚本
    /// <summary>
    /// Stays null until ProcessPatrol finds at least one valid point. After that it holds the
    /// parsed points followed by the birth position.
    /// </summary>
    public Vector3[] patrols;             //巡逻点

    /// <summary>
    /// 构造函数
    /// </summary>
    public Military() {

    }

    /// <summary>
    ///  构造函数
    /// </summary>
    /// <param name="state">MilitaryRequest 状态</param>
    public Military(MilitaryRequest state) {
        // Only these five fields come from the request. All base and current stats keep their
        // field defaults here.
        iActorId = state.iActorId;
        strModel = state.strModelName;
        strName = state.strName;
        iBigType = state.bigType;
        bornPos = state.bornPos;
    }
	
	/// <summary>
	/// 随机路径
	/// </summary>
	/// <param name='pa'>巡逻路径点</param>
	/// <param name='bornPos'>出生点，也是巡逻路径的起点</param>
    public void ProcessPatrol(string pa, Vector3 bornPos) {
        // A null string leaves patrols untouched. An empty string also ends with no points and no
        // change, because its only piece has no comma.
        if (pa == null) {
           return;
        }
        // The format is "x,z|x,z|...", with y always 0. Example: "1,2|3,4" and birth position B
        // give [(1,0,2), (3,0,4), B].
        string[] ss = pa.Split('|');
        Vector3[] ptl = new Vector3[ss.Length];
        int idx = 0;
        for (int i = 0; i < ss.Length; i++) {
            string[] tmpptl = ss[i].Split(',');
            // Pieces with fewer than two comma parts are skipped, and parts after the second are
            // ignored. float.Parse throws FormatException on non-numeric text and reads numbers
            // using the current culture.
            if (tmpptl.Length > 1) {
                ptl[idx] = new Vector3(float.Parse(tmpptl[0]), 0, float.Parse(tmpptl[1]));
                idx++;
            }
            
        }
        if (idx > 0) {
            // ptl was sized for every piece, so patrols is trimmed to the idx valid points plus
            // one extra slot.
            patrols = new Vector3[idx + 1];
            for (int i = 0; i < idx; i++) {
                patrols[i] = ptl[i];
            }
            // The birth position goes last, so the route ends back at the start.
            patrols[idx] = bornPos;
        }
    }
}
