/*
 * Serializable data for a guide sequence. A GuideStep owns a list of GuideSubStep entries and a
 * list of step keys it may be joined to. Each GuideSubStep holds the configured values for one
 * action: actor, target, delays, talk text, camera path and touch gesture. Each sub-step also
 * holds NonSerialized runtime fields that record its progress. GuideActor and GuideActorBaseData
 * describe the actors that sub-steps refer to by id. Because the runtime fields are NonSerialized,
 * progress is never saved with the step data.
 */
using UnityEngine;
using System;

[System.Serializable]
public class GuideStep
{
    public System.Collections.Generic.List<GuideSubStep> subSteps;

    //该步骤可加入到已有的子步骤中 的 特定步骤, Step_Idx值
    public System.Collections.Generic.List<string> canJoinToSubStep;

    /// <summary>
    /// Both lists are created empty, so callers can add entries straight away without a null check.
    /// </summary>
    public GuideStep()
    {
        subSteps = new System.Collections.Generic.List<GuideSubStep>();

        canJoinToSubStep = new System.Collections.Generic.List<string>();
    }
}

[System.Serializable]
public class GuideSubStep
{
    public GuideType type;
    public int iActor;         //相关角色    
    public string Step_Type = string.Empty;  //当前待处理的步骤的特别type (同一个新手ID里面可能含有多个相同的type)
    public string strActorName = string.Empty;  //这个有使用地方
    public int iTargetId;           //相关Obj_Index
    public float fStartDelay;       //开始延时
    public float fEndDelay;         //完成延时
    public string strTalk;          //说话内容
    public Vector3 goal;            //坐标
    public float fDis;
    public float fSpeed = 5f;         // 移动速度    
    public float fAngle;            //面向角度
    public string strAction = string.Empty;         //动作名    
    public int iSkillId;            //技能ID
    public int iGUI;                //GUI ID
    public Rect clickRect;         //step-2返回按钮
    public bool needMark;                       // 需要按下去的按钮哪里有亮的表示. (具体参考 ActionClickTag 方法)
    public Texture2D flagTex;           //宫女手头的测试图片
    public float cameraMoveTime;          //移动相机时间
    public Vector3[] cameraMovePath;          //移动路劲，这里是两个路劲被连在一起用了。路径:Vector:路中方向:Vector
    public Vector3[] cameraMoveDir;

    //触屏变量
    public Vector2 start_move;//起始
    public Vector2 end_move;//目标
    public int iMoveCount;//移动次数

    public Rect clickTagRect;
    public string strTag;//提示的标注信息

    /// <summary>
    /// The fields from here to the end of the class are runtime state. They are left out of
    /// serialization, so a loaded sub-step begins with its initial values.
    /// </summary>
    [NonSerialized]
    public bool isStart = false;    //开始标记（确认已经生效）
    [NonSerialized]
    public int iActionIndex = 0;    //Action数组ID
    [NonSerialized]
    public bool isStartDelay = false;   //是否执行过开始延时函数
    [NonSerialized]
    public bool isEndDelay = false; //是否执行过结束延时函数
    [NonSerialized]
    public float fDelay = 0f;         //总延时
    [NonSerialized]
    public bool isFinish = false;       //已经执行完毕

    /// <summary>
    /// -1 means no transport point has been chosen yet; the constructor sets this again when it
    /// builds a sub-step.
    /// </summary>
    [NonSerialized]
    public int iTargetIndex = -1;            //传送点内部索引
    [NonSerialized]
    public string[] strActions;//动作名数组
    [NonSerialized]
    public string[] strTargets;//传送点名称数组
    [NonSerialized]
    public int iIndex;//第几个游荡轨迹点
    [NonSerialized]
    public int iCamerRoamIndex;//第几个摄像机漫游点

    //构造函数
    public GuideSubStep(GuideType type)
    {
        this.type = type;
        iTargetIndex = -1;
        // Each array starts with one empty string, so element 0 can be read before any real names
        // are assigned.
        strActions = new string[] { "" };//需要初始化
        strTargets = new string[] { "" };//需要初始化
    }
}

[System.Serializable]
public class GuideActor
{
    public int iActorId; // index id	
    public string strName;
    public string strModel;
    public string strIcon;      // icon 名字
    public Texture2D photo;
    public EActorType iBigType;
    public Transform trans;
    public MilitaryState script;
    public Vector3 bornPos;
    public Vector3 bornDir;
    public bool isLoad = false;
    public bool needLoadObject = true;
    public GuideActor() { }
};

public class GuideActorBaseData
{
    public int iActorId; // index id	
    public byte type; //1-Player 2-Pet 3-Monster 5-story actor
    public string strName;
    public string strModel;
    public string strIcon;      // icon 名字

    public GuideActorBaseData() { }
};
