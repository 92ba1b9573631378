// Helpers for the tests: each test starts the game from Control, as the host does, in a new data folder.
using System;
using System.IO;
using System.Linq;
using Servers;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string saveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    protected GameHost host;

    // The same seed for every test, so that chances (hits, drops, draws) fall the same way each run.
    protected GameTest()
    {
        UnityEngine.Random.seed = 1;
        host = new GameHost(saveDir);
    }

    // Starts the game again on the same data folder, as a second run of the program.
    protected void Restart()
    {
        host = new GameHost(saveDir);
    }

    // Runs frames until the condition holds; fails after maxFrames.
    protected void RunUntil(Func<bool> condition, int maxFrames = 600)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            if (condition()) return;
            host.Frames(1);
        }
        Assert.True(condition(), "condition not met; errors: " + string.Join("\n", EngineLoop.Errors.Select(e => e.ToString())));
    }

    protected void ClickStart()
    {
        RunUntil(() => Control.iGameStatus == Control.STATUS_LOGIN);
        host.Click(641, 594);
    }

    protected void PlayToGuideStage(bool started = false)
    {
        if (!started) ClickStart();
        for (int i = 0; i < 5; i++)
        {
            RunUntil(() => Drawn("继续"));
            host.Press("继续");
        }
        RunUntil(() => Control.iGameStatus == Control.STATUS_GAMELOOP && SceneManager.sceneData.iSceneID == 2001 && DrawnTexture("zd_touxiangkuang"));
    }

    // The web service on the config's URL, with its records in the data folder (as the host starts it).
    protected WebService StartWebService() => new WebService(GameHost.ConfigValue("NET_URL"), Path.Combine(GameHost.ServersFolder, "codes.txt"), Path.Combine(saveDir, "webservice.txt"));

    // A record as an earlier run saved it.
    protected void SaveRecord(string roles, string props)
    {
        PlayerPrefs.SetInt("finish_guide_fuben", 1);
        PlayerPrefs.SetString("playerattr_state", roles);
        PlayerPrefs.SetString("props_state", props);
        PlayerPrefs.SetString("crossing_state", "2101,3|2102,-1");
        PlayerPrefs.SetInt("curr_money_value", 777);
        PlayerPrefs.SetInt("tili_value", 40);
        PlayerPrefs.SetInt("max_tili", 50);
        PlayerPrefs.SetInt("recover_time", 1800);
        PlayerPrefs.SetInt("RemTiliTime", 1700);
        PlayerPrefs.SetInt("package_num", 20);
        PlayerPrefs.SetString("exit_time", DateTime.Now.ToString());
    }

    // Continues a saved record into the town (scene 1000) with its HUD drawn; change alters the saved values first.
    protected void StartInTown(string roles = "101,1,0", string props = "20001,3,3,1", int gold = 777, string crossings = "2101,3|2102,-1", string pets = null, System.Action change = null)
    {
        SaveRecord(roles, props);
        PlayerPrefs.SetInt("curr_money_value", gold);
        PlayerPrefs.SetString("crossing_state", crossings);
        if (pets != null) PlayerPrefs.SetString("pet_state", pets);
        change?.Invoke();
        ClickStart();
        RunUntil(() => Control.iGameStatus == Control.STATUS_GAMELOOP && SceneManager.sceneData.iSceneID == 1000 && DrawnTexture("zjm_dingbu"));
    }

    // The town HUD's 关卡 opens the stage map.
    protected void OpenMap()
    {
        host.Click(1190, 630);
        RunUntil(() => DrawnTexture("xgk_jinru"));
    }

    // The map's 进入 (where 关卡 was): the chosen stage loads with its fight HUD.
    protected void EnterStage(int scene)
    {
        host.Click(1190, 630);
        RunUntil(() => Control.iGameStatus == Control.STATUS_GAMELOOP && SceneManager.sceneData.iSceneID == scene && DrawnTexture("zd_touxiangkuang"));
    }

    // Drags the joystick (bottom-left zone) from its centre by (dx, dy) screen pixels for some frames.
    protected void Stick(float dx, float dy, int frames)
    {
        EngineLoop.TouchBegin(1, 170, 550);
        host.Frames(1);
        EngineLoop.TouchMove(1, 170 + dx, 550 + dy);
        host.Frames(frames);
        EngineLoop.TouchEnd(1);
        host.Frames(1);
    }

    protected PlayerState Me => PlayerManager.CurrControlPlayerState;
    protected bool DrawnTexture(string name) => GUIRecorder.Records.Any(r => r.Texture == name);
    protected bool Drawn(string text) => GUIRecorder.Records.Any(r => r.Text == text);
    protected bool DrawnLike(string part) => GUIRecorder.Records.Any(r => r.Text != null && r.Text.Contains(part));

    public void Dispose()
    {
        try { Directory.Delete(saveDir, true); } catch (IOException) { }
    }
}
