// The framework (jobs 2, 7, 8, 9): installing the packaged data, stamina over time, the window stack and
// its dialogs, music and sounds.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class FrameworkTests : GameTest
{
    /// <summary>
    /// This is true only while music is playing and its clip has the given name.
    /// </summary>
    static bool Music(string name) => Control.audioManager.musicSource.isPlaying && Control.audioManager.musicSource.clip.name == name;

    /// <summary>
    /// These are the AudioSources on the control object that are playing in this frame; the click
    /// sounds show up among them.
    /// </summary>
    AudioSource[] Playing => host.control.GetComponents<AudioSource>().Where(s => s.isPlaying).ToArray();

    [Fact]
    public void InstallCopiesThePackagedDataOnce()
    {
        RunUntil(() => DrawnLike("安装："));
        Assert.True(Drawn("正在安装资源，不会产生网络流量，请稍候...") && DrawnLike("M / "));
        // Installing ends on the login screen.
        RunUntil(() => Control.iGameStatus == Control.STATUS_LOGIN && DrawnTexture("kaishiyouxi"));
        string packaged = Path.Combine(GameHost.FindAssets(), "StreamingAssets");
        // Each installed copy must match the file packaged under StreamingAssets.
        foreach (string file in new[] { "d/ti_scene.dat", "bt/yaoguai.ai", "sk/100001" })
            Assert.Equal(File.ReadAllText(Path.Combine(packaged, file)), File.ReadAllText(Resource.S_DIR + file));
        // If install ran again after the restart, it would overwrite this change.
        File.WriteAllText(Resource.S_DIR + "sk/100001", "changed");
        Restart();
        // The assertion runs on every frame until login, so a single frame in the install state
        // fails the test.
        RunUntil(() => { Assert.NotEqual(Control.STATUS_INSTALL, Control.iGameStatus); return Control.iGameStatus == Control.STATUS_LOGIN; });
        Assert.Equal("changed", File.ReadAllText(Resource.S_DIR + "sk/100001"));
    }

    [Fact]
    public void StaminaRisesOnlineEveryPeriodUpToTheCap()
    {
        StartInTown(change: () => { PlayerPrefs.SetInt("recover_time", 10); PlayerPrefs.SetInt("RemTiliTime", 4); });
        // 40/50 is drawn with a countdown under ten seconds.
        Assert.True(Drawn("40/50") && DrawnLike("(00:00:0"));
        RunUntil(() => Drawn("45/50"), 200);
        Assert.True(DrawnLike("(00:00:") && PlayerPrefs.GetInt("tili_value") == 45);
        RunUntil(() => Drawn("50/50"), 400);
        host.Frames(400);
        // At the cap the value stays at 50 for 400 more frames, and no countdown is drawn.
        Assert.True(Drawn("50/50") && !DrawnLike("(00:"));
        Assert.Equal(50, PlayerPrefs.GetInt("tili_value"));
    }

    [Fact]
    public void StaminaCatchesUpOfflineButNeverPassesTheCap()
    {
        StartInTown(change: () => { PlayerPrefs.SetInt("tili_value", 10); PlayerPrefs.SetString("exit_time", DateTime.Now.AddHours(-1).ToString()); });
        // An hour offline brought 10 to 20, and the timer now counts down from the twenty-eighth
        // minute.
        Assert.True(Drawn("20/50") && DrawnLike("(00:28:"));
        Assert.Equal(20, PlayerPrefs.GetInt("tili_value"));
        EngineLoop.Quit();
        Restart();
        // At the 10 points an hour just seen, ten hours would go far past 50, so this tests the
        // cap.
        PlayerPrefs.SetString("exit_time", DateTime.Now.AddHours(-10).ToString());
        ClickStart();
        RunUntil(() => Control.iGameStatus == Control.STATUS_GAMELOOP && DrawnTexture("zjm_dingbu"));
        Assert.True(Drawn("50/50") && !DrawnLike("(00:"));
        Assert.Equal(50, PlayerPrefs.GetInt("tili_value"));
    }

    [Fact]
    public void DialogsCallTheirHandlersAndToastsCloseThemselves()
    {
        StartInTown();
        host.Click(45, 45);
        RunUntil(() => Drawn("确定要离开游戏?"), 5);
        // 510,455 is the refusing button, which closes the dialog without quitting.
        host.Click(510, 455);
        host.Frames(2);
        Assert.False(Drawn("确定要离开游戏?") || EngineLoop.QuitRequested);
        host.Click(1036, 46);
        // Press is retried until the settings window has drawn its 兑换 button; with the input left
        // empty, the press gives the toast below.
        RunUntil(() => host.Press("兑换"), 5);
        RunUntil(() => Drawn("输入内容不能为空"), 5);
        // The toast must close by itself within 60 frames, leaving the settings window open.
        RunUntil(() => !Drawn("输入内容不能为空"), 60);
        Assert.True(Drawn("设 置"));
        host.Execute("key Escape", Console.Out);   // the phone's back key
        RunUntil(() => Drawn("确定要离开游戏?"), 5);
        // 770,455 confirms, which requests the quit at once.
        host.Click(770, 455);
        Assert.True(EngineLoop.QuitRequested);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void OnlyTheTopWindowTakesInput()
    {
        RunUntil(() => Control.iGameStatus == Control.STATUS_LOGIN);
        // A field that is not a number in the scene table makes Start fail with an error dialog.
        File.WriteAllText(Resource.S_DIR + "d/ti_scene.dat", "1\n1000\tnot a number\n");
        ClickStart();
        RunUntil(() => Drawn("读取ti_scene时出错"), 5);
        // The device callback opens the quit dialog on top of the error dialog.
        host.control.SendMessage("DeviceCallback", "0:exit:true");
        RunUntil(() => Drawn("确定要离开游戏?"), 5);
        // Neither the error dialog's button at 640,455 nor the login start button at 641,594 may
        // react while the quit dialog is on top.
        host.Click(640, 455);
        host.Click(641, 594);
        host.Frames(2);
        Assert.True(Drawn("读取ti_scene时出错") && Drawn("确定要离开游戏?"));
        host.Click(510, 455);
        host.Frames(2);
        Assert.True(Drawn("读取ti_scene时出错") && !Drawn("确定要离开游戏?"));
        host.Click(640, 455);
        host.Frames(2);
        // With the quit dialog refused, the error dialog's button works and leaves no window open
        // and no quit requested.
        Assert.False(Control.guiManager.IsHaveOpenGUI() || EngineLoop.QuitRequested);
    }

    [Fact]
    public void MusicFollowsTheStateAndClicksSound()
    {
        RunUntil(() => Control.iGameStatus == Control.STATUS_LOGIN);
        host.Frames(20);
        // The login screen plays no music until Start is clicked.
        Assert.Null(Control.audioManager.musicSource.clip);
        host.Click(641, 594);
        RunUntil(() => Drawn("继续") && Music("ui/sg_yy_denglujiemian"), 30);
        // The click sound plays at full volume while sound is on.
        Assert.Contains(Playing, s => s.clip.name == "ui/anjian" && s.volume == 1);
        Assert.True(Control.audioManager.musicSource.loop);
        PlayToGuideStage(true);
        RunUntil(() => Music("bg/fuben"), 60);
    }

    [Fact]
    public void SoundOffPlaysNothing()
    {
        PlayerPrefs.SetInt("music", 0);
        PlayerPrefs.SetInt("soundeffect", 0);
        StartInTown();
        RunUntil(() => Music("bg/zhucheng"), 60);
        // With music off, the clip still plays, but at volume 0.
        Assert.Equal(0, Control.audioManager.musicSource.volume);
        host.Frames(60);
        host.Click(45, 45);
        Assert.Contains(Playing, s => s.clip.name == "ui/anjian");
        // With sound effects off, the click sound still plays, but every playing source has volume
        // 0.
        Assert.All(Playing, s => Assert.Equal(0, s.volume));
    }
}
