// Pets (jobs 35, 36): managing pets in PetGUI, catching the pet a boss drops, and the rules they rest on.
// The arena (job 41) cannot be reached: nothing in the game opens AthleticsMainGUI.
using System.Linq;
using UnityEngine;
using Xunit;

public class PetTests : GameTest
{
    // Continues a record (role 101 at level 2, stage 2102 open, its tutorial seen) into the town.
    void StartWithPets(string props, string pets, int gold) => StartInTown("101,2,30", props, gold, pets: pets, change: () => PlayerPrefs.SetString("guide_state", "21020001,0"));

    /// <summary>
    /// Waits for both names, so later clicks at fixed list positions land on rows that are drawn.
    /// </summary>
    void OpenPets()
    {
        host.Click(80, 640);
        RunUntil(() => Drawn("小虎") && Drawn("灵燕"));
    }

    void ClickTexture(string prefix)
    {
        // Takes the last matching record, the one drawn most recently, and clicks the centre of
        // its rect.
        GUIRecord button = GUIRecorder.Records.Last(r => r.Kind == "Button" && r.Texture != null && r.Texture.StartsWith(prefix));
        host.Click(button.Rect.x + button.Rect.width / 2, button.Rect.y + button.Rect.height / 2);
    }

    // Enters stage 2102 from the map and fights its monsters, weakened to 1 HP (the fight is the fight's job),
    // until the stage is cleared; the boss 虎魄 drops 灵燕; the clear's gift bag is closed and the pet's hand tapped.
    void CatchScreenAfterTheBoss()
    {
        OpenMap();
        EnterStage(2102);
        // ModifyProperty takes a ref flag; its value is not read here.
        bool toDie = false;
        foreach (MonsterState monster in ActorManager.allActorScript.Values.OfType<MonsterState>())
            monster.ModifyProperty(EMiliAttr.ECurHP, 1, false, 0, ref toDie);
        // The touch stays down between begin and end, so the stick stays pushed; moving it 100 px
        // up walks toward +z.
        EngineLoop.TouchBegin(1, 170, 550);
        host.Frames(1);
        EngineLoop.TouchMove(1, 170, 450);
        RunUntil(() => PlayerManager.CurrControlPlayerTrans.position.z > 9, 300);
        EngineLoop.TouchEnd(1);
        // At most 80 attack taps, 8 frames apart; the loop stops as soon as the stage is finished.
        for (int i = 0; i < 80 && !SceneManager.hadFinishFuben; i++)
        {
            host.Touch(1180, 620);
            host.Frames(8);
        }
        // The gift bag is closed only once the camera animation is over.
        RunUntil(() => !Control.cameraAnimationManager.IsPlayingAnimaion && DrawnTexture("guanbi"));
        ClickTexture("guanbi");
        RunUntil(() => DrawnTexture("shou_1"));
        // The prefix matches whichever shou_ frame is drawn by the time of the click.
        ClickTexture("shou_");
        RunUntil(() => Drawn("请选择消耗道具进行捕捉"));
    }

    [Fact]
    public void PetsAreLevelledSentOutExchangedAndSaved()
    {
        // In pet_state the third field is -1 for a resting pet, as the saved strings below show.
        StartWithPets("20001,3,3,1|20003,10,0,1", "701,1,-1,0", 9000);  // 小虎 bought (解锁)
        OpenPets();
        Assert.True(Drawn("休息中") && Drawn("未解锁") && Drawn("需要花费 1000"));
        host.Click(870, 660);                           // 出征
        RunUntil(() => Drawn("出征中") && Drawn("出征人数：<color=yellow>1/1</color>人"));
        host.Click(1180, 660);                          // 升级 for 1000
        // 9000 - 1000 = 8000 gold.
        RunUntil(() => Drawn("Lv.2") && Drawn("8000") && Drawn("战力:100"));
        // Lv.2 equals the role's level 2, so this is refused and the gold stays 8000.
        host.Click(1180, 660);                          // the pet has the role's level now
        RunUntil(() => Drawn("宠物等级不能超过角色等级!"));
        Assert.True(Drawn("8000") && Drawn("Lv.2"));

        host.Click(165, 285);                           // 灵燕 for 10 fragments
        RunUntil(() => Drawn("兑换") && DrawnLike(">10</color> / 10"));
        host.Click(1180, 660);
        RunUntil(() => Drawn("恭喜获得新宠物 灵燕"));
        Assert.Equal(0, PropsManager.Pet_Debris.iCurStack);
        host.Click(870, 660);                           // one battle slot at level 2
        RunUntil(() => Drawn("出征宠物数量已满"));
        host.Click(165, 165);                           // 小虎 rests, 灵燕 goes out
        host.Click(1030, 660);
        host.Click(165, 285);
        host.Click(870, 660);
        host.Click(45, 45);
        RunUntil(() => DrawnTexture("zjm_dingbu"));
        // Quit writes the record to PlayerPrefs, which the asserts below read.
        EngineLoop.Quit();
        Assert.Equal("701,2,-1,0|702,1,1,0", PlayerPrefs.GetString("pet_state"));
        Assert.Equal(8000, PlayerPrefs.GetInt("curr_money_value"));
        Assert.DoesNotContain("20003", PlayerPrefs.GetString("props_state"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TooFewFragmentsOrTooLittleGoldChangeNothing()
    {
        StartWithPets("20001,3,3,1|20003,5,0,1", "", 500);
        OpenPets();
        host.Click(165, 285);
        host.Click(1180, 660);                          // 兑换 灵燕 with 5 / 10
        RunUntil(() => Drawn("碎片不足，请移步幸运商城！"));
        host.Press("取消");
        host.Click(165, 165);
        // 3000 is more than the 500 held, so the store is opened instead.
        host.Click(1180, 660);                          // 解锁 小虎 for 3000
        RunUntil(() => Drawn("金币不足!") && Control.guiManager.GetCurrentGUI() is StoreGUI);
        Assert.Null(PetGUI.GetHadPetData(701));
        Assert.Null(PetGUI.GetHadPetData(702));
        Assert.Equal(500, PlayerManager.currRecord.iGold);
        Assert.Equal(5, PropsManager.Pet_Debris.iCurStack);
    }

    [Fact]
    public void TheBossDropsAPetThatIsCaughtAfterAFailedTry()
    {
        StartWithPets("20001,3,3,1", "701,1,-1,0", 9000);
        CatchScreenAfterTheBoss();
        Assert.True(Drawn("剩余3次捕捉机会 ") && Drawn("X100") && Drawn("X1"));
        // Read after the fight, since the monsters' drops have already been added.
        int before = PlayerManager.currRecord.iGold;    // with what the monsters dropped
        // catchNeed[0] is the gold way (X100); fPro 0 makes every throw fail and 1 makes it
        // succeed.
        CatchPetNeed gold = PetGUI.GetPetData(702).catchNeed[0];
        gold.fPro = 0;                                  // the test decides the throw
        host.Click(500, 470);
        RunUntil(() => DrawnLike("%"));
        RunUntil(() => Drawn("捕捉失败,是否继续捕捉?") && Drawn("剩余2次捕捉机会 "));
        // Each try costs 100, whether it fails or succeeds.
        Assert.Equal(before - 100, PlayerManager.currRecord.iGold);
        gold.fPro = 1;
        host.Click(500, 470);
        RunUntil(() => Drawn("恭喜获得新宠物 灵燕"));
        Assert.Equal(before - 200, PlayerManager.currRecord.iGold);
        Assert.NotNull(PetGUI.GetHadPetData(702));
        Assert.Null(PetForCatch.currPetForCatch);
        RunUntil(() => Drawn("战斗成功"));
        EngineLoop.Quit();
        Assert.Equal("701,1,-1,0|702,1,-1,0", PlayerPrefs.GetString("pet_state"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AGreyCatchDoesNothingAndFailedTriesLetThePetGo()
    {
        // 300 gold pays for exactly three tries at 100.
        StartWithPets("20001,3,3,1", "701,1,-1,0", 300);
        CatchScreenAfterTheBoss();
        GUIRecord fragments = GUIRecorder.Records.Last(r => r.Text == "捕捉");
        Assert.Equal("huiannniu", fragments.Texture);   // no 宠物碎片
        // The grey button takes no try: three are still left and no percent is drawn.
        host.Click(760, 470);
        host.Frames(5);
        Assert.True(Drawn("剩余3次捕捉机会 ") && !DrawnLike("%"));
        PetGUI.GetPetData(702).catchNeed[0].fPro = 0;
        int before = PlayerManager.currRecord.iGold;
        // Three failed tries: 2 and 1 left, then 机会用完了, for 3 × 100 = 300 gold.
        for (int left = 2; left >= 0; left--)
        {
            host.Click(500, 470);
            RunUntil(() => left > 0 ? Drawn("剩余" + left + "次捕捉机会 ") : Drawn("机会用完了,请下次继续"));
        }
        Assert.Equal(before - 300, PlayerManager.currRecord.iGold);
        Assert.Null(PetForCatch.currPetForCatch);
        Assert.Null(PetGUI.GetHadPetData(702));
    }
}
