// The start (jobs 1, 4, 5, 6): boot to the login screen, a new game, continuing a saved game, saving and
// quitting, and the rules they rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests of boot, new game, continue, save on quit and a failing table load, which drive the game
/// with host frames and clicks and then check drawn text, textures, player state and PlayerPrefs
/// keys.
/// </summary>
public class StartTests : GameTest
{

    /// <summary>
    /// Finds the current player with the given actor id; First throws InvalidOperationException if
    /// no player has it.
    /// </summary>
    Player Role(int id) => PlayerManager.CurrPlayers.First(p => p.iActorId == id);

    [Fact]
    public void BootGoesThroughTheInstallToTheLoginScreen()
    {
        // The list starts with the status at entry, and only changes are appended, so the expected
        // sequence lists status changes in order rather than one value per frame.
        List<int> statuses = new List<int> { Control.iGameStatus };
        RunUntil(() =>
        {
            if (statuses.Last() != Control.iGameStatus) statuses.Add(Control.iGameStatus);
            // Stopping needs both the login status and the kaishiyouxi texture being drawn, so the
            // status alone is not enough.
            return Control.iGameStatus == Control.STATUS_LOGIN && DrawnTexture("kaishiyouxi");
        });
        Assert.Equal(new[] { 10, 11, 100, 30 }, statuses);
        Assert.True(DrawnTexture("denglubeijing") && DrawnTexture("logo"));
        // The point (641, 594) must lie inside the rectangle of at least one recorded Button.
        Assert.Contains(GUIRecorder.Records, r => r.Kind == "Button" && r.Rect.Contains(new Vector2(641, 594)));
    }

    [Fact]
    public void NewGameCreatesTheRecordAndPlaysTheStoryThenTheGuideStage()
    {
        ClickStart();
        RunUntil(() => Drawn("继续"));
        Assert.True(DrawnLike("自盘古开天地"));
        Assert.Equal(0, PlayerPrefs.GetInt("finish_guide_fuben", -1));
        // Equal rather than Contains: a new record writes exactly this string under this key.
        Assert.Equal("2101,-1", PlayerPrefs.GetString("crossing_state"));
        // Contains, because props_state holds several entries joined by "|".
        Assert.Contains("20001,5,5,1", PlayerPrefs.GetString("props_state"));
        PlayToGuideStage(true);
        Assert.True(Drawn("5000") && DrawnTexture("jn_pugong"));
        Assert.True(PlayerManager.currRecord.hadFinishGuideFuben);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ContinueRestoresTheRecordInTheTown()
    {
        // Saved entries are joined by "|" and their fields by ","; as the checks below show,
        // "101,2,30" gives player 101 level 2 and 30 experience.
        SaveRecord("101,2,30", "20001,3,3,1|10002,0,0,101");
        ClickStart();
        RunUntil(() => Control.iGameStatus == Control.STATUS_GAMELOOP && DrawnTexture("zjm_dingbu"));
        Assert.Equal(1000, SceneManager.sceneData.iSceneID);
        Assert.True(Drawn("777") && Drawn("40/50"));
        Assert.Equal(2, Role(101).Level);
        Assert.Equal(30, Role(101).iCurExperience);
        Assert.Equal(3, PropsManager.HP_BUFF.iCurStack);
        Assert.Equal(10002, EquipmentManager.GetPlayerDressEquip(101, 0).iTempleteId);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ContinueSkipsAMalformedSavedEntry()
    {
        // "102,two,0" has a non-numeric field, "oops" and "bad" have too few fields; the valid
        // entries around them must still load.
        SaveRecord("101,2,30|102,two,0|oops", "bad|20001,3,3,1");
        ClickStart();
        RunUntil(() => Control.iGameStatus == Control.STATUS_GAMELOOP && DrawnTexture("zjm_dingbu"));
        Assert.Equal(2, Role(101).Level);
        // The skipped entry leaves player 102 in its ENotHad status.
        Assert.Equal(EPlayerStatus.ENotHad, Role(102).iStatus);
        Assert.Equal(3, PropsManager.HP_BUFF.iCurStack);
    }

    [Fact]
    public void QuitSavesTheRecordAndTheNextRunContinues()
    {
        PlayToGuideStage();
        EngineLoop.Quit();
        Assert.Equal(1, PlayerPrefs.GetInt("finish_guide_fuben"));
        Assert.Equal("101,1,0", PlayerPrefs.GetString("playerattr_state"));
        Assert.Contains("101002,0,0,101", PlayerPrefs.GetString("skill_state"));
        Assert.Contains("10001,0,0,101", PlayerPrefs.GetString("props_state"));
        Assert.Equal(5000, PlayerPrefs.GetInt("curr_money_value"));
        Assert.Equal(50, PlayerPrefs.GetInt("tili_value"));
        // Restart keeps the PlayerPrefs written by Quit, so continuing reads the record saved
        // above.
        Restart();
        ClickStart();
        RunUntil(() => Control.iGameStatus == Control.STATUS_GAMELOOP && SceneManager.sceneData.iSceneID == 1000 && DrawnTexture("zjm_dingbu"));
        Assert.True(Drawn("5000"));
    }

    [Fact]
    public void QuitWithNoRecordSavesNothing()
    {
        // Start is never clicked, so no record exists when Quit runs.
        RunUntil(() => Control.iGameStatus == Control.STATUS_LOGIN);
        EngineLoop.Quit();
        Assert.False(PlayerPrefs.HasKey("playerattr_state") || PlayerPrefs.HasKey("tili_value"));
    }

    [Fact]
    public void ATableThatFailsToLoadStopsTheStartWithItsMessage()
    {
        RunUntil(() => Control.iGameStatus == Control.STATUS_LOGIN);
        // The table's second field is not a number, so loading ti_scene must fail when Start is
        // clicked.
        File.WriteAllText(Resource.S_DIR + "d/ti_scene.dat", "1\n1000\tnot a number\n");
        ClickStart();
        // A fixed 30 frames rather than RunUntil, because the expected outcome is that the status
        // never leaves login.
        host.Frames(30);
        Assert.True(Drawn("读取ti_scene时出错"));
        Assert.Equal(Control.STATUS_LOGIN, Control.iGameStatus);
        // Neither the story's 继续 nor finish_guide_fuben appears, so the failed load created no
        // record.
        Assert.False(Drawn("继续") || PlayerPrefs.HasKey("finish_guide_fuben"));
    }
}
