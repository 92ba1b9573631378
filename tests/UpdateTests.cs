// Job 3: the update check and download against the update-server stand-in; the quit log to the web service.
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Servers;
using UnityEngine;
using Xunit;

public class UpdateTests : GameTest
{
    static readonly string updateFolder = Path.Combine(GameHost.ServersFolder, "update");

    // Boots with the update enabled (as config enableUpdate 1, and DOWNLOAD_URL url if given) up to the server's question, then clicks 确定.
    void AcceptUpdate(string url = null)
    {
        host.Frames(1);
        Config.enableUpdate = true;
        UpdateManager.DOWNLOAD_URL = url ?? UpdateManager.DOWNLOAD_URL;
        // Frames at a pace that leaves the check's request time to be answered before its 8 s (240 frames) run out.
        RunUntil(() => { Thread.Sleep(5); return Control.iGameStatus == Control.STATUS_CHECKVER; });
        Assert.True(DrawnLike("正在检测新版本资源"));
        RunUntil(() => { Thread.Sleep(5); return Drawn("发现新资源文件，是否进行更新?"); });
        Assert.True(host.Press("确定"));
    }

    [Theory]
    [InlineData(null)]
    [InlineData("http://127.0.0.1:8311/")]   // a DOWNLOAD_URL on another port
    public void UpdateDownloadsTheNewResources(string url)
    {
        using UpdateServer server = new UpdateServer(url ?? GameHost.ConfigValue("DOWNLOAD_URL"), updateFolder);
        AcceptUpdate(url);
        Assert.True(DrawnLike("下载："));
        RunUntil(() => Control.iGameStatus == Control.STATUS_LOGIN);
        host.Frames(2);
        foreach (string name in new[] { "au/ui/anjian", "au/ui/sg_yy_denglujiemian" })
            Assert.Equal(File.ReadAllText(Path.Combine(updateFolder, "res/android", name)), File.ReadAllText(Resource.S_DIR + name));
        Assert.Equal("2", PlayerPrefs.GetString("resourceVer"));
        Assert.False(Control.guiManager.IsHaveOpenGUI());
    }

    // An earlier update listed anjian with an older md5, and the file has since gone from the disk.
    [Fact]
    public void ALostFileThatChangedIsCountedOnce()
    {
        using UpdateServer server = new UpdateServer(GameHost.ConfigValue("DOWNLOAD_URL"), updateFolder);
        Directory.CreateDirectory(Resource.S_DIR + "client");
        File.WriteAllLines(Resource.S_DIR + "client/fl.dat", new[] { "1", "36", "au/ui/anjian", "0123456789abcdef0123456789abcdef", "36" });
        AcceptUpdate();
        Assert.Equal(2, Control.updateManager.GetMaxFileNum());
        Assert.Equal(68, Control.updateManager.GetMaxSendSize());
        RunUntil(() => Control.iGameStatus == Control.STATUS_LOGIN);
        Assert.Equal("2", PlayerPrefs.GetString("resourceVer"));
    }

    [Fact]
    public void MissingFileGivesTheErrorBox()
    {
        string folder = Path.Combine(saveDir, "server");
        foreach (string file in Directory.GetFiles(updateFolder, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith("anjian")))
        {
            string copy = Path.Combine(folder, Path.GetRelativePath(updateFolder, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        using UpdateServer server = new UpdateServer(GameHost.ConfigValue("DOWNLOAD_URL"), folder);
        AcceptUpdate();
        RunUntil(() => Drawn("更新失败，请检测网络连接是否正常！"));
        Assert.Equal("", PlayerPrefs.GetString("resourceVer"));
        Assert.NotEqual(Control.STATUS_LOGIN, Control.iGameStatus);
    }

    // Holds the request for anjian 12 s, past the game's 8 s wait.
    class StallingUpdateServer(string url, string folder) : UpdateServer(url, folder)
    {
        protected override void Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            if (request.Url.AbsolutePath.EndsWith("anjian")) Thread.Sleep(12000);
            base.Answer(request, response);
        }
    }

    [Fact]
    public void AStalledDownloadGivesTheErrorBoxAfterTheWait()
    {
        using UpdateServer server = new StallingUpdateServer(GameHost.ConfigValue("DOWNLOAD_URL"), updateFolder);
        AcceptUpdate();
        RunUntil(() => Drawn("更新失败，请检测网络连接是否正常！"));
        Assert.Equal("", PlayerPrefs.GetString("resourceVer"));
    }
}

public class WebServiceTests : GameTest
{
    [Fact]
    public void QuitLogReachesTheLogService()
    {
        using WebService service = StartWebService();
        RunUntil(() => Control.iGameStatus == Control.STATUS_LOGIN);
        EngineLoop.Quit();
        string quit = ((byte)NetManager.LogType.QUIT).ToString();
        Assert.True(SpinWait.SpinUntil(() => service.Logs.ToArray().Any(l => (string)l["type"] == quit), 5000));
    }
}
