/*
 * A scene trigger waits for the locally controlled player to come within fTriggerRadius. Then, by
 * iType, it loads monster partitions, starts a scene transfer or runs a story step. For these
 * three types it deactivates its own GameObject, which stops further Update calls. InitData parses
 * the request's transfer and partition strings into conveys and nextPartiton and captures the
 * player's transform; ChangeControlPlayer refreshes that transform when control moves to another
 * player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DrivingEventState : EventState {

    void Awake() {
        GetAnimationClip();
    }

    private SphereCollider box;

    void Start() {
        Utils.SetLayer(transform, Config.LAYER_EVENT);
    }

    private List<Convey> conveys;

    /// <summary>
    /// 下一批刷怪的partition
    /// </summary>
    private int[] nextPartiton;
    /// <summary>
    /// 触发任务id
    /// </summary>
    private int iTriggerEvent;
    private int iFrame = 0;
    private Transform localPlayer;

    # region load

    void Update() {
        iFrame++;
        // Nothing fires in the first five frames; after that the distance is checked every frame
        // while the player stays out of range.
        if (iFrame > 5 && localPlayer != null && Vector3.Distance(localPlayer.position, transform.position) <= fTriggerRadius) {
            switch (iType) {
                case EEventType.EBornMonster:
                    //生成指定怪物
                    if (nextPartiton != null && nextPartiton.Length > 0) {
                        foreach (int partition in nextPartiton) {
                            // A partition's monsters are loaded only when the scene manager's call
                            // returns true for it.
                            if (Control.sceneManager.LoadMonsterInPartition(partition)) {
                                Control.monsterManager.LoadMonsterInPartition(partition);
                            }
                        }
                    }
                    gameObject.SetActive(false);
                    break;

                case EEventType.EPortal:
                    DoConvey();
                    gameObject.SetActive(false);
                    break;
                case EEventType.EStroy:

                    Control.guideManager.DoStroy(iTriggerEvent);
                    gameObject.SetActive(false);
                    break;
            }
        }    
    }

    public override void InitData(EventRequest born) {
        base.InitData(born);

        SetCollider(born.radius);
        ProcessConveyPos(born.nextConvey);
        ProcessBornMonsterPartiton(born.nextPartition);
        iTriggerEvent = born.triggerEvent;
        // Captured once; if control switches, ChangeControlPlayer must be called or the trigger
        // keeps following the old player.
        localPlayer = PlayerManager.CurrControlPlayerTrans;
    }

    public override void ChangeState(byte state) {
        base.ChangeState(state);
    }

    private void SetCollider(float radius) {
    }

    private class Convey {
        public string strName;
        public int iSceneId;
        public bool isHadPos;
        public Vector3 pos;
    }

    /// <summary>
    /// Entries are separated by '|' and fields by ','. The first field is a scene id, and x, y, z
    /// are read only when there are more than three fields, so in "12,1.5,0,3|7" scene 12 gets a
    /// position and scene 7 does not. Entries with an empty first field are skipped, and a
    /// non-numeric field makes the parse throw.
    /// </summary>
    private void ProcessConveyPos(string convey) {
        if (convey == null) return;
        string[] strs = convey.Split('|');
        if (strs != null && strs.Length > 0) {
            conveys = new List<Convey>();
            for (int i = 0; i < strs.Length; i++) {
                string[] s = strs[i].Split(',');
                if (s != null && s.Length > 0 && s[0].Trim().Length > 0) {
                    Convey c = new Convey();
                    c.iSceneId = int.Parse(s[0]);
                    c.strName = Control.sceneManager.GetSceneName(c.iSceneId);
                    if (s.Length > 3) {
                        c.isHadPos = true;
                        c.pos.x = float.Parse(s[1]);
                        c.pos.y = float.Parse(s[2]);
                        c.pos.z = float.Parse(s[3]);
                    }
                    conveys.Add(c);
                }
            }
        }
    }

    /// <summary>
    /// Comma-separated ids; entries that fail to parse are dropped silently, so "3,x,5" yields {3,
    /// 5}.
    /// </summary>
    private void ProcessBornMonsterPartiton(string partitons) {
        if (partitons == null) return;
        string[] strs = partitons.Split(',');
        if (strs != null && strs.Length > 0) {
            List<int> list = new List<int>();
            for (int i = 0; i < strs.Length; i++) {
               try{
                   list.Add(int.Parse(strs[i]));
               }catch(Exception){}
            }
            nextPartiton = list.ToArray();
        }
    }
    /// <summary>
    /// 进入传送
    /// </summary>
    private void DoConvey() {
        if (conveys == null || conveys.Count < 1) return;
        // Picks one entry at random; with a single entry it is always that one.
        int i = UnityEngine.Random.Range(0, conveys.Count);
        if (conveys[i] != null) {
            // Scene id -1 ends the run through the player manager instead of asking the player to
            // confirm a transfer.
            if (conveys[i].iSceneId == -1) {
                Statistics.OnMission(2, string.Format("关卡:{0}", SceneManager.sceneData.strName), string.Empty);
                Control.playerManager.FreeGuidePlayerData();
                Control.playerManager.InitGame(false);
            } else {
                LoginSceneQuestion question = new LoginSceneQuestion(conveys[i].iSceneId);
                Control.guiManager.OpenGUI(new QuestionGUI("确认前往" + conveys[i].strName, question, null));
            }
        }
    }

    #endregion

    /// <summary>
    /// 当角色为独立监控器，角色更换后更改触发器作用监控
    /// </summary>
    public void ChangeControlPlayer() {
        localPlayer = PlayerManager.CurrControlPlayerTrans;
    }
}
