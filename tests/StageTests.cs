// Stages (jobs 22, 23, 29, 30, 32): the stage map, entering a stage, scene events and partitions, the
// stage award and the turn-card, the pause screen, and the rules they rest on.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class StageTests : GameTest
{
    // Pushes the joystick (bottom left) toward a place on the ground for a few frames.
    void Step(Vector3 to)
    {
        // Screen y grows downward, so world +z becomes a negative stick y.
        Vector3 way = (to - PlayerManager.CurrControlPlayerTrans.position).normalized * 100;
        Stick(way.x, -way.z, 6);
    }

    // Walks to the nearest living monster and taps the attack button next to it, until the condition holds.
    void Fight(Func<bool> until)
    {
        // At most 200 rounds of 6 frames; the assert below fails if the condition never held.
        for (int i = 0; i < 200 && !until(); i++)
        {
            Vector3 me = PlayerManager.CurrControlPlayerTrans.position;
            MilitaryState enemy = ActorManager.allActorScript.Values.Where(a => a is MonsterState && a.CurrHp > 0).OrderBy(a => Vector3.Distance(a.Transform.position, me)).FirstOrDefault();
            // Beyond 2.5 units it walks toward the monster; otherwise, or when none is alive, it
            // attacks.
            if (enemy != null && Vector3.Distance(enemy.Transform.position, me) > 2.5f) Step(enemy.Transform.position);
            else host.Touch(1180, 620);
            host.Frames(6);
        }
        Assert.True(until());
    }

    static GameObject Actor(long id) => ActorManager.allActor[id];
    /// <summary>
    /// Positions are floats, so they are compared within 0.01.
    /// </summary>
    static bool At(GameObject actor, float x, float z) => Mathf.Abs(actor.transform.position.x - x) < 0.01f && Mathf.Abs(actor.transform.position.z - z) < 0.01f;
    static GameObject Event(int id) => Control.sceneManager.sceneEvents[id].gameObject;
    int Count(string texture) => GUIRecorder.Records.Count(r => r.Texture == texture);
    /// <summary>
    /// The text at this rect reads "stars earned/…" for the chapter shown.
    /// </summary>
    string ChapterStars() => GUIRecorder.Records.Last(r => r.Rect == new Rect(880, 20, 100, 48)).Text;

    [Fact]
    public void TheMapPlacesTheStagesWithStarsPowerAndStamina()
    {
        // A -1 marks a stage that is open but not cleared, so chapter 2 starts at 0 stars and
        // chapter 1 has 3 + 2 = 5.
        StartInTown(crossings: "2101,3|2102,2|2201,-1");
        OpenMap();
        Assert.Contains(GUIRecorder.Records, r => r.Texture == "icon_yaoshengu" && r.Rect == new Rect(270, 310, 100, 100));
        Assert.StartsWith("0/", ChapterStars());
        Assert.True(Drawn("第2章") && Drawn("40/50") && Drawn("推荐战力：300") && Drawn("妖神谷"));
        host.Click(50, 360);
        host.Frames(1);
        Assert.Contains(GUIRecorder.Records, r => r.Texture == "icon_qingshilin" && r.Rect == new Rect(270, 310, 100, 100));
        Assert.Contains(GUIRecorder.Records, r => r.Texture == "icon_qingshilin_2" && r.Rect == new Rect(718, 238, 100, 100));
        Assert.StartsWith("5/", ChapterStars());
        Assert.True(Drawn("第1章") && Drawn("推荐战力：100") && !DrawnTexture("icon_yaoshengu"));
        Assert.Equal(6, Count("xgk_xingxing"));
        // The centre of the 2102 icon at (718, 238, 100, 100).
        host.Click(768, 288);
        host.Frames(1);
        Assert.True(Drawn("推荐战力：150"));
        EnterStage(2102);
        // 40 stamina before entering, 5 spent.
        Assert.Equal(35, PlayerManager.currRecord.CurrTili);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void EnteringSpendsStaminaAndSpawnsEveryoneInPlace()
    {
        StartInTown(crossings: "2101,-1", pets: "701,1,0,0");
        OpenMap();
        EnterStage(2101);
        Assert.Equal(35, PlayerManager.currRecord.CurrTili);
        Assert.True(At(Actor(101), 0, 0) && Actor(101).activeSelf && PlayerManager.CurrControlPlayerState != null);
        Assert.True(At(Actor(701), -3, 0));
        Assert.True(At(Actor(1500000001), 3, 10) && At(Actor(1500000002), -3, 10));
        Assert.True(At(Event(21011), 6, 6) && Event(21011).activeSelf);
        Assert.True(DrawnTexture("jn_pugong") && DrawnTexture("zanting"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AStageThatCannotBeEnteredSpendsNothing()
    {
        StartInTown(crossings: "2101,-1", change: () => PlayerPrefs.SetInt("tili_value", 3));
        OpenMap();
        host.Click(1190, 630);
        host.Frames(2);
        Assert.True(Drawn("体力不足，是否前往商城购买？"));
        host.Press("取消");
        host.Frames(2);
        // An unknown scene id is refused: the scene stays 1000 and the stamina stays 3.
        Assert.False(Control.sceneManager.LoginScene(9999));
        host.Frames(5);
        Assert.Equal(1000, SceneManager.sceneData.iSceneID);
        Assert.Equal(3, PlayerManager.currRecord.CurrTili);
        Assert.True(DrawnTexture("xgk_jinru") && !Drawn("体力不足，是否前往商城购买？"));
    }

    [Fact]
    public void AClearedPartitionOpensItsDoorStartsTheNextAndThePortalMovesOn()
    {
        StartInTown(crossings: "2101,3|2102,3|2201,-1");
        OpenMap();
        EnterStage(2201);
        Assert.True(Event(22011).activeSelf && !Event(22012).activeSelf && !Event(22013).activeSelf);
        Fight(() => SceneManager.sceneData.iCurrPartition == 2);
        Assert.False(Event(22011).activeSelf);
        Assert.True(Event(22013).activeSelf);
        // Waits until the next partition's monster exists and is counted in iSurpMonster[2].
        RunUntil(() => ActorManager.allActor.ContainsKey(1500000003) && Control.actorManager.iSurpMonster[2].Count == 1);
        for (int i = 0; i < 60 && !Drawn("确认前往妖神谷深处"); i++) Step(Event(22013).transform.position);
        Assert.True(Drawn("确认前往妖神谷深处"));
        // 40 - 6 for 2201; 2202 is not charged until 确定 is pressed.
        Assert.Equal(34, PlayerManager.currRecord.CurrTili);
        host.Press("确定");
        RunUntil(() => Control.iGameStatus == Control.STATUS_GAMELOOP && SceneManager.sceneData.iSceneID == 2202 && DrawnTexture("zd_touxiangkuang"));
        // 34 - 6 = 28.
        Assert.Equal(28, PlayerManager.currRecord.CurrTili);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ClearingAStageAwardsStarsUnlocksTheNextAndDealsCardsThatReturnLeaves()
    {
        StartInTown(crossings: "2101,3|2102,3|2201,-1");
        OpenMap();
        EnterStage(2201);
        Fight(() => SceneManager.hadFinishFuben);
        RunUntil(() => Drawn("战斗成功"));
        Assert.True(Drawn("奖励：  <color=yellow>500</color>") && DrawnLike("时间：  00:00:"));
        Assert.Equal(3, Count("jl_xingxing"));
        Assert.Equal("2101,3|2102,3|2201,3|2202,-1", PlayerPrefs.GetString("crossing_state"));
        // 777 at the start plus the 500 award; monster drops may add more, hence >=.
        Assert.True(PlayerPrefs.GetInt("curr_money_value") >= 777 + 500);
        // The id must be the first field of an entry, so it may not match inside another number.
        Assert.Matches("(^|\\|)(10005|20002),", PlayerPrefs.GetString("props_state"));
        RunUntil(() => Drawn("返回"));
        Assert.True(Drawn("0.5万金币") && Drawn("1万金币") && Drawn("6元") && DrawnTexture("fp_beimian"));
        int gold = PlayerManager.currRecord.iGold;
        host.Press("返回");
        RunUntil(() => Drawn("1000金币") || Drawn("2000金币"));
        // The buy-all button is grey here, so clicking it grants nothing and gold stays as it was
        // read before 返回.
        Assert.Contains(GUIRecorder.Records, r => r.Kind == "Button" && r.Texture == "huiannniu" && r.Rect.Contains(new Vector2(510, 560)));
        host.Click(510, 560);
        RunUntil(() => !Drawn("返回"));
        Assert.Equal(gold, PlayerManager.currRecord.iGold);
        Assert.Equal(1, PlayerPrefs.GetInt("noBuy_customs"));
    }

    [Fact]
    public void BoughtCardsGiveTheGoldTheyRead()
    {
        StartInTown(crossings: "2101,3|2102,3|2201,-1");
        OpenMap();
        host.Click(50, 360);    // chapter 1
        host.Frames(1);
        host.Click(320, 360);   // 1-1
        EnterStage(2101);
        Fight(() => SceneManager.hadFinishFuben);
        RunUntil(() => Drawn("返回"));
        // Waits until every drop has been collected, so the gold stops changing before it is read.
        RunUntil(() => UnityEngine.Object.FindObjectOfType(typeof(DropState)) == null);
        // Card faces count 万 as 10000, for example 0.5万金币 → 5000.
        int gold = PlayerManager.currRecord.iGold + (int)GUIRecorder.Records.Where(r => r.Text != null && r.Text.EndsWith("万金币")).Sum(r => float.Parse(r.Text.Replace("万金币", "")) * 10000);
        // Makes the billing answer with success.
        AndroidJavaObject.PayResult = "ok";
        host.Click(510, 560);   // 购买全部奖励, paid
        RunUntil(() => Drawn("1000金币") || Drawn("2000金币"));
        Assert.Equal(gold + (Drawn("1000金币") ? 1000 : 2000), PlayerManager.currRecord.iGold);   // the four cards as they read, and the fifth
    }

    [Fact]
    public void TheStarsComeFromTheFastestTimeBracketReached()
    {
        StartInTown();
        FubenAwardGUI award = new FubenAwardGUI(0, 2201);
        // Stage id in the high 32 bits plus the bracket reached: 150 falls in bracket 150, 151 in
        // 9999, and 10000 in none (-1).
        Assert.Equal((2201L << 32) + 150, award.GetFubenAwardKey(2201, 150));
        Assert.Equal((2201L << 32) + 9999, award.GetFubenAwardKey(2201, 151));
        Assert.Equal(-1, award.GetFubenAwardKey(2201, 10000));
    }

    [Fact]
    public void PauseContinuesRestartsOnlyWhenConfirmedAndLeavesForTheTown()
    {
        StartInTown(crossings: "2101,-1");
        OpenMap();
        EnterStage(2101);
        RunUntil(() => DrawnTexture("zb_kaishi"));
        // Pauses only after the zb_kaishi banner has shown and zb_di is gone.
        RunUntil(() => !DrawnTexture("zb_di"));
        host.Click(1242, 40);
        host.Frames(2);
        Assert.True(Drawn("继续战斗") && Drawn("商    城") && Control.Pause);
        host.Press("继续战斗");
        host.Frames(2);
        Assert.False(Drawn("继续战斗") || Control.Pause);
        host.Click(1242, 40);
        host.Frames(2);
        // A cancelled restart must not reset the fight time.
        float fightTime = Control.fightGUI.fFightTime;
        host.Press("重新开始");
        host.Frames(2);
        Assert.True(DrawnLike("重新开始需要消耗"));
        host.Press("取消");
        host.Frames(2);
        Assert.True(Drawn("离开副本") && !DrawnLike("重新开始需要消耗"));
        // Cancelling spends no stamina and keeps the monsters in place.
        Assert.Equal(35, PlayerManager.currRecord.CurrTili);
        Assert.True(ActorManager.allActor.ContainsKey(1500000001), "a"); Assert.True(Control.fightGUI.fFightTime >= fightTime, fightTime + " " + Control.fightGUI.fFightTime);
        host.Press("商    城");
        host.Frames(2);
        Assert.NotNull(Control.guiManager.FindGUI(GUIDef.GUI_StoreGUI));
        Control.guiManager.CloseGUI();
        host.Frames(2);
        host.Press("离开副本");
        RunUntil(() => Control.iGameStatus == Control.STATUS_GAMELOOP && SceneManager.sceneData.iSceneID == 1000 && DrawnTexture("zjm_dingbu"));
        Assert.Equal(35, PlayerManager.currRecord.CurrTili);
        Assert.Empty(EngineLoop.Errors);
    }
}
