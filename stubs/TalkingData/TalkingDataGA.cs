// Stand-in for the TalkingData Game Analytics SDK (Unity plugin, global namespace): no network; every call
// the game makes is kept in memory as an event record (TalkingDataGA.Events) for a test to read.
using System;
using System.Collections.Generic;

public sealed record TalkingDataEvent(string Call, params object[] Args);

public static class TalkingDataGA
{
    public static readonly List<TalkingDataEvent> Events = new List<TalkingDataEvent>();
    static readonly string deviceId = Guid.NewGuid().ToString("N");

    internal static void Record(string call, params object[] args) => Events.Add(new TalkingDataEvent(call, args));
    public static void OnStart(string appId, string channelId) => Record("OnStart", appId, channelId);
    public static void OnEnd() => Record("OnEnd");
    public static void OnKill() => Record("OnKill");
    public static string GetDeviceId() => deviceId;
    public static void OnEvent(string eventId, Dictionary<string, object> eventData) => Record("OnEvent", eventId, eventData);
}

public enum AccountType { REGISTERED }

public class TDGAAccount
{
    public static TDGAAccount SetAccount(string accountId)
    {
        TalkingDataGA.Record("SetAccount", accountId);
        return new TDGAAccount();
    }
    public void SetGameServer(string gameServer) => TalkingDataGA.Record("SetGameServer", gameServer);
    public void SetAccountType(AccountType type) => TalkingDataGA.Record("SetAccountType", type);
    public void SetAccountName(string accountName) => TalkingDataGA.Record("SetAccountName", accountName);
    public void SetLevel(int level) => TalkingDataGA.Record("SetLevel", level);
}

public static class TDGAVirtualCurrency
{
    public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType)
        => TalkingDataGA.Record("OnChargeRequest", orderId, iapId, currencyAmount, currencyType, virtualCurrencyAmount, paymentType);
    public static void OnChargeSuccess(string orderId) => TalkingDataGA.Record("OnChargeSuccess", orderId);
    public static void OnReward(double virtualCurrencyAmount, string reason) => TalkingDataGA.Record("OnReward", virtualCurrencyAmount, reason);
}

public static class TDGAItem
{
    public static void OnPurchase(string item, int number, double price) => TalkingDataGA.Record("OnPurchase", item, number, price);
    public static void OnUse(string item, int number) => TalkingDataGA.Record("OnUse", item, number);
}

public static class TDGAMission
{
    public static void OnBegin(string missionId) => TalkingDataGA.Record("OnBegin", missionId);
    public static void OnCompleted(string missionId) => TalkingDataGA.Record("OnCompleted", missionId);
    public static void OnFailed(string missionId, string cause) => TalkingDataGA.Record("OnFailed", missionId, cause);
}
