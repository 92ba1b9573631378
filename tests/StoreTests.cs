// The town's shop, gift bags, lucky draw, redeem codes, settings and notices (jobs 10, 11, 12, 19, 20, 21).
using System;
using System.IO;
using System.Linq;
using Servers;
using UnityEngine;
using Xunit;

public class StoreTests : GameTest
{
    void Click(float x, float y, Func<bool> then)
    {
        host.Click(x, y);
        RunUntil(then);
    }

    void OpenStore() => Click(220, 640, () => DrawnTexture("sc_beijing"));   // HUD 药店
    int Gold => PlayerManager.currRecord.iGold;
    static int InBag(int template) => Control.packageManager.GetPropsNumByID(template);

    [Fact]
    public void BuyingWithGoldGrantsTheItemAndSavesTheCounters()
    {
        StartInTown(gold: 3000);
        OpenStore();
        // 3000 - 2000 = 1000.
        Click(480, 555, () => Drawn("恭喜获得青铜剑"));   // 青铜剑 2000金币
        Assert.Equal(1000, Gold);
        Assert.Equal(1, InBag(10001));
        Click(200, 555, () => Drawn("恭喜获得血药x5"));   // 血药x5 500金币
        Assert.Equal(500, Gold);
        // 3 + 5 = 8.
        Assert.Equal(8, PropsManager.HP_BUFF.iCurStack);
        Click(55, 45, () => !DrawnTexture("sc_beijing"));  // back
        // The rows' buy counters, 5001 and 5002 bought once each, are saved by the time the store
        // is left.
        Assert.Equal("5001,1|5002,1", PlayerPrefs.GetString("Store"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TooLittleGoldOrAFullBagBuysNothing()
    {
        // 56 swords leave only 3 cells free in the bag.
        StartInTown(props: "20001,3,3,1|" + string.Join("|", Enumerable.Repeat("10001,1,0,1", 56)), gold: 300);
        OpenStore();
        Click(200, 555, () => Drawn("金币不够"));          // 血药x5 500金币
        RunUntil(() => Drawn("体力20点"));                  // the store turns to the stamina and gold tab
        Assert.Equal(300, Gold);
        Assert.Equal(3, PropsManager.HP_BUFF.iCurStack);
        Click(180, 130, () => Drawn("青铜剑"));
        Click(480, 555, () => Drawn("背包已满，请及时清理")); // 3 free cells: an item needs 4
        Click(510, 455, () => !Drawn("背包已满，请及时清理")); // 取消
        Assert.Equal(56, InBag(10001));
        Assert.Equal(300, Gold);
    }

    [Fact]
    public void AFreeRowCostsNothingAndStaminaStopsAtTheCap()
    {
        StartInTown(gold: 777);
        OpenStore();
        // The free row adds 2, for 3 + 2 = 5, and takes no gold.
        Click(760, 555, () => Drawn("恭喜获得免费血药x2")); // 免费领取
        Assert.Equal(777, Gold);
        Assert.Equal(5, PropsManager.HP_BUFF.iCurStack);
        Click(400, 130, () => Drawn("体力20点"));
        // 777 - 200 = 577; 40 + 20 is capped at 50.
        Click(200, 555, () => Drawn("50/50"));              // 体力20点 200金币, from 40/50
        Assert.Equal(577, Gold);
        // The refused buy takes no gold.
        Click(200, 555, () => Drawn("体力已满，不需要再购买了"));
        Assert.Equal(577, Gold);
        Assert.Equal(50, PlayerManager.currRecord.CurrTili);
    }

    [Fact]
    public void TheFreeRowIsClaimedOnceAlsoAfterARestart()
    {
        StartInTown(gold: 777);
        OpenStore();
        Click(760, 555, () => Drawn("恭喜获得免费血药x2"));
        // A second claim grants nothing: the stack stays at 5.
        Click(760, 555, () => Drawn("0金币"));              // now a grey button
        Assert.Equal(5, PropsManager.HP_BUFF.iCurStack);
        Click(55, 45, () => !DrawnTexture("sc_beijing"));
        // The claim is kept across a restart even though the record starts again from 777 gold and
        // 3 potions.
        Restart();
        StartInTown(gold: 777);
        OpenStore();
        Click(760, 555, () => Drawn("0金币"));
        Assert.Equal(3, PropsManager.HP_BUFF.iCurStack);
        Assert.Equal(777, Gold);
    }

    // The stamina "+" and the gold "+" open the second or the third tab, as the screen they are on has it.
    [Fact]
    public void TheStaminaAndGoldTabsBothSellStaminaAndGold()
    {
        StartInTown(gold: 777);
        OpenStore();
        Click(498, 44, () => Drawn("双倍经验"));           // the store's stamina "+": the third tab
        Click(200, 555, () => Drawn("50/50"));             // 体力20点 200金币
        Assert.Equal(577, Gold);
        Assert.True(Drawn("6元"));                         // 金币x10000
        Click(758, 44, () => !Drawn("双倍经验") && Drawn("体力20点") && Drawn("6元"));   // the gold "+": the second tab
    }

    [Fact]
    public void PayingMoneyWaitsForTheBillingThatFailsAndGrantsNothing()
    {
        StartInTown(gold: 3000);
        OpenStore();
        Click(400, 130, () => Drawn("6元"));                 // 金币x10000 for 6元
        Click(480, 555, () => Drawn("支付处理中.."));
        // Here the billing answers with a failure, so no gold, item or buy count is granted.
        RunUntil(() => Drawn("购买失败！") && !Drawn("支付处理中.."));
        Click(640, 455, () => !Drawn("购买失败！"));        // 确定
        Click(55, 45, () => DrawnTexture("zjm_dingbu"));
        Click(1185, 275, () => Drawn("10元"));              // HUD glass door: 豪华礼包
        Click(640, 505, () => Drawn("支付处理中.."));        // buy
        RunUntil(() => Drawn("购买失败！") && !Drawn("支付处理中.."));
        Assert.Equal(3000, Gold);
        Assert.Equal(3, PropsManager.HP_BUFF.iCurStack);
        Assert.Equal(0, StoreGUI.all[5005].iCurrBuyTime + StoreGUI.all[6001].iCurrBuyTime);
        Assert.Empty(EngineLoop.Errors);
    }

    void OpenLuckyStore() => Click(866, 46, () => DrawnTexture("xy_beijing"));   // HUD 转转宝箱

    [Fact]
    public void LuckyDrawChargesGoldAndGrantsTheGuaranteedPrize()
    {
        PlayerPrefs.SetInt("luckyStore_count", 3);   // two draws before: the third is sure to give 铁剑
        StartInTown(gold: 3000);
        OpenLuckyStore();
        Click(360, 345, () => Drawn("2000"));         // 抽奖: 1000 gold at once
        Click(360, 345, () => Drawn("正在抽奖"));
        RunUntil(() => DrawnLike("恭喜获得：铁剑*1"));
        Assert.Equal(1, InBag(10002));
        // Each draw raises the saved count, here from 3 to 4.
        Assert.Equal(4, PlayerPrefs.GetInt("luckyStore_count"));
        // The content is stored URL-escaped, with the newest prize first.
        Assert.StartsWith("铁剑*1", WWW.UnEscapeURL(PlayerPrefs.GetString("luckyStore_content")));
        Click(175, 185, () => Drawn("1万金币"));      // the gold prize's cell
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void LuckyDrawNeedsTheGoldOrATicket()
    {
        PlayerPrefs.SetInt("luckyStore_count", 3);
        StartInTown(props: "20001,3,3,1|40001,1,0,1", gold: 500);
        OpenLuckyStore();
        Click(360, 345, () => Drawn("金币不够") && DrawnTexture("sc_beijing"));   // and the store opens
        Click(55, 45, () => !DrawnTexture("sc_beijing"));
        // The ticket option's highlight is drawn at y 400.
        Click(810, 420, () => GUIRecorder.Records.Any(r => r.Texture == "xy_xuanzhong" && r.Rect.y == 400));  // pay with a ticket
        // The ticket goes from 1 to 0, and the gold is not touched.
        Click(360, 345, () => PropsManager.Draw_Rolls.iCurStack == 0);
        RunUntil(() => DrawnLike("恭喜获得：铁剑"));
        Click(360, 345, () => Drawn("抽奖券不够"));
        Assert.Equal(500, Gold);
        Assert.Equal(4, PlayerPrefs.GetInt("luckyStore_count"));
    }

    // Past the guaranteed draws (ti_luckyStore ivalue) a prize is drawn by its afterWeight: 40, 30, 20, 10.
    // Before them by its befordWeight, 40, 30, -, 20: 铁剑 (type 1) only comes from its guarantee.
    [Fact]
    public void PrizesAfterTheGuaranteesFollowTheWeights()
    {
        StartInTown(gold: 0);
        // A fixed seed makes the 4000 draws repeat exactly.
        UnityEngine.Random.seed = 7;
        int[] count = new int[4];
        LuckyStoreGUI lucky = new LuckyStoreGUI();
        for (int i = 0; i < 4000; i++) count[lucky.CalWeight(false)]++;
        // c / 40 is the percentage of 4000 draws, rounded to the nearest 5: for example 1612 →
        // 40.3 → 40.
        Assert.Equal(new[] { 40, 30, 20, 10 }, count.Select(c => (int)Math.Round(c / 40.0 / 5) * 5));
        int[] before = new int[4];
        for (int i = 0; i < 4000; i++) before[lucky.CalWeight()]++;
        // The before-weights sum to 90, so counts are scaled by 90/4000: for example 1778 → 40.0 →
        // 40.
        Assert.Equal(new[] { 40, 30, 0, 20 }, before.Select(c => (int)Math.Round(c * 90 / 4000.0 / 5) * 5));
    }

    void OpenSettings() => Click(1036, 46, () => Drawn("兑换"));   // HUD 兑换码

    void Redeem(string code, Func<bool> then, string submit = "click 850 265")
    {
        host.Click(600, 265);
        EngineLoop.TypeText(code);
        host.Frames(1);
        host.Execute(submit, TextWriter.Null);
        // The short sleep between frames gives the web service time to answer.
        RunUntil(() => { System.Threading.Thread.Sleep(2); return then(); });
    }

    [Fact]
    public void ACodeGrantsItsRewardsAndTheTogglesAreSaved()
    {
        using WebService service = StartWebService();
        StartInTown(gold: 777);
        OpenSettings();
        // 777 + 1000 = 1777.
        Redeem("XINSHOU888", () => Gold == 1777 && !Drawn("服务器通信中.."), "key Return");   // Enter submits like 兑换
        Assert.False(DrawnLike("新版本上线"));
        Assert.Equal(5, PropsManager.HP_BUFF.iCurStack);
        bool music = Config.GetIsMusic(), sound = Config.GetIsSoundEffect();
        host.Click(480, 430);
        host.Click(750, 430);
        // Each toggle flips its setting and saves it as 0 or 1.
        Assert.Equal(music ? 0 : 1, PlayerPrefs.GetInt("music"));
        Assert.Equal(sound ? 0 : 1, PlayerPrefs.GetInt("soundeffect"));
        Assert.Contains("\"bg/zhucheng\" volume 0 ", host.Audio());   // 音乐 off mutes the town's music at once
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ACodeRedeemedInOneRunIsRefusedInTheNext()
    {
        using (WebService service = StartWebService())
        {
            StartInTown(gold: 777);
            OpenSettings();
            Redeem("XINSHOU888", () => Gold == 1777 && !Drawn("服务器通信中.."));
        }
        // Nothing is typed, so the field still holds the code; the service has been disposed, so
        // the request fails and the gold stays the same.
        Redeem("", () => Drawn("服务器错误") && !Drawn("服务器通信中.."));   // the field keeps the code; the service is gone
        Assert.Equal(1777, Gold);
        Restart();
        using WebService again = StartWebService();
        StartInTown(gold: 777);
        OpenSettings();
        // The code's use is remembered across the restart and the new service instance.
        Redeem("XINSHOU888", () => Drawn("该兑换码未激活或已被使用"));
        Assert.Equal(777, Gold);
    }

    [Fact]
    public void AnEmptyOrUnknownCodeGrantsNothing()
    {
        using WebService service = StartWebService();
        StartInTown(gold: 777);
        OpenSettings();
        // Submitting with nothing typed is refused before any request is sent.
        Click(850, 265, () => Drawn("输入内容不能为空"));
        Redeem("NOSUCHCODE", () => Drawn("无效兑换码"));
        Assert.Equal(777, Gold);
        Assert.Equal(3, PropsManager.HP_BUFF.iCurStack);
    }

    [Fact]
    public void TheNoticeComesFromTheTableAndAboutFromTheChannel()
    {
        host.Execute("channel 104", TextWriter.Null);   // a phone of the channel that shows 关于
        StartInTown();
        OpenSettings();
        Click(420, 530, () => Drawn("新版本上线：妖神谷开放，快去挑战吧！"));   // 活动公告: the table's last row
        Click(100, 650, () => !DrawnLike("新版本上线") && Drawn("关于"));            // a click outside closes it
        Click(860, 530, () => DrawnLike("中文名称：追妖记"));                        // 关于
        Assert.Empty(EngineLoop.Errors);
    }
}
