// The bag, selling, strengthening, the role show, the power advice and the strengthen screen (jobs 13-18, 37).
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class BagTests : GameTest
{
    /// <summary>
    /// Each record here is a template id, two fields that strengthening raises together, and a last
    /// field that is 101 for a piece worn by role 101 and 1 for a piece in the bag, as the
    /// props_state assertions below show; the three pieces fill slots 0, 1 and 3 of role 101,
    /// leaving slot 2 empty.
    /// </summary>
    const string Worn = "10001,0,0,101|10003,0,0,101|10005,0,0,101";

    // A tap on the role in the middle of the town opens the bag.
    void OpenBag()
    {
        host.Click(640, 380);
        // Waiting for this texture lets callers click into the bag without counting frames.
        RunUntil(() => DrawnTexture("bb_beijing"));
    }

    [Fact]
    public void TheBagPagesComparesAndWearsTheChosenPieceAndSavesIt()
    {
        StartInTown(props: "20001,3,3,1|10002,1,0,1|10006,1,0,1|" + Worn);
        OpenBag();
        // 攻击：60 is the role's attack with the worn set, and 1/5 is the page counter before any
        // paging.
        Assert.True(Drawn("攻击：60") && Drawn("1/5"));
        host.Click(930, 465);
        host.Frames(2);
        Assert.True(Drawn("2/5"));
        host.Click(730, 465);
        host.Click(730, 160);
        host.Frames(2);
        // The comparison shows the iron sword's 20 attack and +10 against the worn sword, the same
        // 10 that lifts the attack from 60 to 70 below.
        Assert.True(Drawn("铁剑Lv.0") && Drawn("攻击+20") && Drawn("+10"));
        host.Frames(15);
        // A second tap on the chosen cell after the pause wears the piece.
        host.Click(730, 160);
        host.Frames(2);
        Assert.True(Drawn("攻击：70"));
        Assert.Equal(10002, EquipmentManager.GetPlayerDressEquip(101, 0).iTempleteId);
        // The bag is closed before props_state is read.
        host.Click(45, 45);
        host.Frames(3);
        // The anchor (start or a pipe) and the trailing pipe match the whole record of the
        // taken-off sword, now with owner 1, and not a longer id that merely ends in 10001.
        Assert.Matches("(^|\\|)10001,0,0,1\\|", PlayerPrefs.GetString("props_state"));
        Assert.Contains("10002,0,0,101", PlayerPrefs.GetString("props_state"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void SellingTakesTheItemFromTheBagAndPaysItsPrice()
    {
        StartInTown(props: "20001,3,3,1|10002,1,0,1|" + Worn);
        OpenBag();
        host.Click(840, 160);
        host.Press("出售");
        RunUntil(() => Drawn("血药 x3") && Drawn("出售可获得150金币"));
        host.Press("出售");
        // The default gold of 777 plus the 150 for three potions gives 927.
        RunUntil(() => Drawn("927"));
        host.Click(730, 160);
        host.Frames(15);
        host.Click(730, 160);
        RunUntil(() => Drawn("攻击：70"));
        // Wearing the iron sword put the bronze sword 10001 back in the bag, and it is this piece
        // that is sold next.
        host.Click(730, 160);
        host.Press("出售");
        RunUntil(() => Drawn("青铜剑 x1") && Drawn("出售可获得200金币"));
        host.Press("出售");
        // 927 plus the bronze sword's 200 gives 1127.
        RunUntil(() => Drawn("1127"));
        // Selling the potions also empties the potion stack that the fight uses.
        Assert.Equal(0, PropsManager.HP_BUFF.iCurStack);
        Assert.DoesNotContain(PackageManager.allPackageProps, p => p != null && (p.iTempleteId == 20001 || p.iTempleteId == 10001));
        // The saved gold and props are read only after the loop has quit.
        EngineLoop.Quit();
        Assert.Equal(1127, PlayerPrefs.GetInt("curr_money_value"));
        Assert.DoesNotMatch("(^|\\|)(20001|10001),", PlayerPrefs.GetString("props_state"));
    }

    [Fact]
    public void StrengtheningChargesGoldRaisesTheLevelAndStopsAtTheTopOrWithoutGold()
    {
        StartInTown("101,1,0|102,1,0", Worn, 1400);
        OpenBag();
        host.Click(290, 190);
        host.Press("强化");
        // The first press only opens the pop-up; it charges nothing, and the gold is still 1400
        // until the next press.
        RunUntil(() => Drawn("需花费  300") && Drawn("Lv.1"));
        host.Press("强化");
        // Gold is 1400 minus 300 = 1100 and attack has risen from 60 to 65.
        RunUntil(() => Drawn("需花费  600") && Drawn("攻击：65") && Drawn("1100"));
        host.Press("强化");
        // 1100 minus 600 leaves 500; after two strengthenings the sword is at its top level, and
        // attack is 70.
        RunUntil(() => Drawn("已满级") && Drawn("攻击：70") && Drawn("500"));
        // At the top level the 强化 button is no longer drawn.
        Assert.DoesNotContain(GUIRecorder.Records, r => r.Text == "强化");
        host.Click(650, 90);     // outside the strengthen pop-up: it closes
        host.Click(285, 650);
        host.Frames(2);
        Assert.True(Drawn("火焰斩 Lv0：火焰伤害并有几率燃烧"));
        host.Click(120, 250);    // the other role's row
        host.Frames(2);
        Assert.False(Drawn("火焰斩 Lv0：火焰伤害并有几率燃烧"));
        host.Click(120, 150);
        host.Click(285, 650);
        host.Press("强化");
        RunUntil(() => Drawn("需花费  500"));
        host.Press("强化");
        // The skill costs 500, which takes the last 500 gold, and the next level is priced at
        // 1000.
        RunUntil(() => Drawn("需花费  1000") && Drawn("0"));
        host.Press("强化");
        // Window 254 is the same one that the gold and fragment shortfalls in the outfit tests
        // open, and the dialog above it says 金币不足！.
        RunUntil(() => Drawn("金币不足！") && Control.guiManager.FindGUI(254) != null);
        // Only the one paid strengthening reached skill slot 1.
        Assert.Equal(1, PlayerManager.CurrControlPlayer.skillItems[1].iCurrLevel);
        EngineLoop.Quit();
        // Both strengthening fields of the sword now read 2.
        Assert.Contains("10001,2,2,101", PlayerPrefs.GetString("props_state"));
        Assert.Contains("101002,1,", PlayerPrefs.GetString("skill_state"));
        Assert.Equal(0, PlayerPrefs.GetInt("curr_money_value"));
    }

    [Fact]
    public void AnOutfitBoughtWithGoldIsOfferedAndWorn()
    {
        StartInTown(props: Worn, gold: 6000);
        host.Click(1040, 640);
        RunUntil(() => Drawn("5000金币") && Drawn("铁甲 Lv.0"));
        host.Press("购买");
        RunUntil(() => Drawn("获得更好的装备 铁剑，是否装备？"));
        // 6000 minus the outfit's 5000 leaves 1000, and the outfit's armour and boots are shown
        // along with the sword.
        Assert.True(Drawn("1000") && Drawn("铁甲 x1") && Drawn("皮靴 x1"));
        // Accepting the offer wears the iron sword in slot 0.
        host.Press("装备");
        host.Frames(3);
        Assert.Equal(10002, EquipmentManager.GetPlayerDressEquip(101, 0).iTempleteId);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AnOutfitNeedsTheGoldOrTheFragments()
    {
        StartInTown(props: Worn);
        host.Click(1040, 640);
        RunUntil(() => Drawn("5000金币"));
        host.Press("购买");
        // The gold stays at the default 777 because the purchase was refused.
        RunUntil(() => Drawn("金币不够") && Control.guiManager.FindGUI(254) != null);
        Assert.Equal(777, PlayerManager.currRecord.iGold);
        // This closes window 254, and the outfit offer is still open beneath it.
        host.Click(55, 45);
        RunUntil(() => Control.guiManager.FindGUI(254) == null && Drawn("5000金币"));
        // This switches the offer to its fragment price.
        host.Click(650, 380);
        RunUntil(() => Drawn("10装备碎片"));
        host.Click(1080, 625);
        RunUntil(() => Drawn("碎片不足，请移步幸运商城！"));
        // Worn pieces are not counted in allPackageProps, so this shows that neither attempt added
        // anything to the bag.
        Assert.DoesNotContain(PackageManager.allPackageProps, p => p != null);
    }

    [Fact]
    public void AnOutfitRefusedForAFullBagCostsNothing()
    {
        // Fifty-seven spare swords on top of the worn set leave no room for the outfit's pieces,
        // so the purchase is refused before any gold is taken.
        StartInTown(props: string.Concat(Enumerable.Repeat("10002,1,0,1|", 57)) + Worn, gold: 6000);
        host.Click(1040, 640);
        RunUntil(() => Drawn("5000金币"));
        host.Press("购买");
        RunUntil(() => Drawn("背包已满，请及时清理"));
        Assert.Equal(6000, PlayerManager.currRecord.iGold);
    }

    [Fact]
    public void ALockedRoleShowsItsStatsAndSkills()
    {
        StartInTown(props: Worn);
        // This picks the locked role before the tap that opens its show.
        host.Click(350, 400);
        host.Click(640, 380);
        RunUntil(() => Drawn("幻月影") && Drawn("生命： 500") && Drawn("攻击： 50") && Drawn("月影斩:快速斩击"));
        // This pages to the role's next skill, which comes with its price of 20元.
        host.Click(820, 520);
        host.Frames(2);
        Assert.True(Drawn("回春术:持续恢复生命") && Drawn("20元"));
    }

    [Fact]
    public void TooLittlePowerAdvisesTheBagPetsAndStore()
    {
        StartInTown(props: Worn, crossings: "2101,3|2102,3|2201,3|2202,-1");
        host.Click(1190, 630);
        RunUntil(() => Drawn("推荐战力：1500"));
        host.Click(1190, 630);
        // The second tap on the stage, when power falls short of the 1500 shown, brings up the
        // advice dialog instead of entering.
        RunUntil(() => Drawn("温馨提示") && Drawn("强化装备可以提升战斗力"));
        Assert.True(Drawn("强化装备") && Drawn("培养宠物") && Drawn("前往商城"));
        host.Click(490, 380);
        RunUntil(() => DrawnTexture("bb_beijing"));
        // The advice dialog stays open beneath each window it opens, so after this close the next
        // option can be tapped at once.
        host.Click(45, 45);
        host.Click(640, 380);
        RunUntil(() => Control.guiManager.FindGUI(201) != null && DrawnLike("小虎"));
        host.Click(45, 45);
        host.Click(790, 380);
        RunUntil(() => Control.guiManager.FindGUI(254) != null && Drawn("装备碎片x10"));
        host.Click(55, 45);
        RunUntil(() => Drawn("温馨提示"));
        host.Press("确定");
        // 确定 enters stage 2202 in spite of the advice.
        RunUntil(() => Control.iGameStatus == Control.STATUS_GAMELOOP && SceneManager.sceneData.iSceneID == 2202 && DrawnTexture("zd_touxiangkuang"));
        Assert.Equal(34, PlayerManager.currRecord.CurrTili);
        Assert.Empty(EngineLoop.Errors);
    }

    // After a defeat in 2101 (the role walks up to the monsters and stands until it dies, then gives up reviving).
    [Fact]
    public void AfterADefeatTheStrengthenScreenLevelsPetsGearAndSkillsWithinGoldAndLevel()
    {
        // The arguments are the roles, the props, gold 1600, the crossings and the pet record, in
        // which the second field is the pet's level, as the saved pet_state at the end shows.
        StartInTown("101,2,0", Worn, 1600, "2101,-1", "701,1,-1,0");
        OpenMap();
        EnterStage(2101);
        EngineLoop.TouchBegin(1, 170, 550);
        host.Frames(1);
        EngineLoop.TouchMove(1, 170, 450);
        RunUntil(() => PlayerManager.CurrControlPlayerTrans.position.z > 9);
        EngineLoop.TouchEnd(1);
        // The wait allows up to 3000 frames for the role to die and for the revive offer to
        // appear.
        RunUntil(() => Drawn("取消"), 3000);
        host.Press("取消");
        RunUntil(() => Drawn("首页") && Drawn("小虎") && Drawn("需花费") && Drawn("1000"));
        host.Press("升级");
        // 1600 minus the pet's 1000 leaves 600.
        RunUntil(() => Drawn("升级成功") && Drawn("600") && Drawn("Lv.3"));
        Assert.True(Drawn("生命：400 + <color=#e1e166ff>100</color>") && Drawn("攻击：25 + <color=#e1e166ff>5</color>"));
        host.Press("升级");
        // The role is level 2, so the pet, now also level 2, cannot rise again, and no gold is
        // taken.
        RunUntil(() => Drawn("宠物等级不能超过角色等级!"));
        Assert.Equal(600, PlayerManager.currRecord.iGold);
        host.Click(580, 55);
        RunUntil(() => Drawn("布衣") && Drawn("300"));
        host.Press("强化");
        // 600 minus 300 for the cloth armour (10003, slot 1) leaves 300.
        RunUntil(() => Drawn("Lv.1") && Drawn("需花费") && Drawn("600") && DrawnLike("生命：75 + <color=#e1e166ff>25</color>"));
        Assert.Equal(300, PlayerManager.currRecord.iGold);
        host.Click(800, 55);
        RunUntil(() => Drawn("火焰斩") && Drawn("500"));
        host.Press("强化");
        // 300 gold is short of the skill's 500, so window 254 opens and the skill stays at level
        // 0.
        RunUntil(() => Drawn("金币不足！") && Control.guiManager.FindGUI(254) != null);
        host.Click(55, 45);
        RunUntil(() => Control.guiManager.FindGUI(254) == null);
        host.Press("首页");
        RunUntil(() => SceneManager.sceneData.iSceneID == 1000 && DrawnTexture("zjm_dingbu"));
        Assert.Equal(0, PlayerManager.CurrControlPlayer.skillItems[1].iCurrLevel);
        EngineLoop.Quit();
        Assert.Equal("701,2,-1,0", PlayerPrefs.GetString("pet_state"));
        Assert.Contains("10003,1,1,101", PlayerPrefs.GetString("props_state"));
        Assert.Equal(300, PlayerPrefs.GetInt("curr_money_value"));
    }

    /// <summary>
    /// An empty slot gives a null id, which string.Join writes as nothing, so the worn set reads
    /// 10001,10003,,10005.
    /// </summary>
    static string WornIds() => string.Join(",", Enumerable.Range(0, 4).Select(i => EquipmentManager.GetPlayerDressEquip(101, i)?.iTempleteId));

    // Stage 2102's story offers the 铁甲套装 to try (TryGUI); the trial ends when the stage is left.
    [Fact]
    public void TrialGearIsWornInTheStageCannotBeTakenOffAndEndsOnLeaving()
    {
        StartInTown(props: Worn);
        PlayerPrefs.SetInt("first_onecross", 1);
        OpenMap();
        host.Click(1190, 630);
        RunUntil(() => DrawnTexture("sy_di"));
        host.Click(640, 445);
        host.Frames(2);
        // The trial set replaces slots 0, 1 and 3, and slot 2 stays empty.
        Assert.Equal("10002,10004,,10006", WornIds());
        host.Click(75, 70);
        RunUntil(() => Drawn("攻击：70") && Drawn("生命：660"));
        host.Click(590, 300);
        host.Frames(15);
        // A second tap on a worn trial piece, which would take an own piece off, only draws a
        // refusal.
        host.Click(590, 300);
        host.Frames(2);
        Assert.True(Drawn("试穿装备无法换下!"));
        Assert.Equal("10002,10004,,10006", WornIds());
        host.Click(45, 45);
        host.Click(1242, 40);
        host.Frames(3);
        host.Press("离开副本");
        RunUntil(() => SceneManager.sceneData.iSceneID == 1000 && DrawnTexture("zjm_dingbu"));
        // On leaving, the own pieces are worn again and no trial piece is left in the bag.
        Assert.Equal("10001,10003,,10005", WornIds());
        Assert.DoesNotContain(PackageManager.allPackageProps, p => p != null);
        Assert.Empty(EngineLoop.Errors);
    }
}
