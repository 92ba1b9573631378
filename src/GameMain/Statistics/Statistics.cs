/*
 * Static front end for TalkingData game analytics: sessions, custom events, account, payments,
 * virtual currency, items and missions. Every reporting call does nothing while OnEnable(false) is
 * in effect, except GetDeviceID and SetLevel.
 */
using System.Collections.Generic;
using UnityEngine;

public class Statistics
{
    /// <summary>
    /// Set only by SetAccount; SetLevel does nothing until then.
    /// </summary>
    static private TDGAAccount account;

    static bool isEnable = true;
    public static void OnEnable(bool ok)
    {
        isEnable = ok;
    }

    public static void OnStart()
    {
        if (!isEnable)
            return;

        TalkingDataGA.OnStart("YOUR_TALKINGDATA_APP_ID", Config.CHANNEL_ID);
    }

    public static void OnEnd()
    {
        if (!isEnable)
            return;

        // Ends the session, then shuts the SDK down.
        TalkingDataGA.OnEnd();
        TalkingDataGA.OnKill();
    }

    public static string GetDeviceID()
    {
        return TalkingDataGA.GetDeviceId();
    }

    public static void OnEvent(string id, Dictionary<string,object> eventData)
    {
        if (!isEnable)
            return;
        Debuger.Log("Statistics, OnEvent--------------" + id);
        TalkingDataGA.OnEvent(id, eventData);
    }

    public static void SetAccount(string id, string server, string name)
    {
        if (!isEnable)
            return;

        account = TDGAAccount.SetAccount(id);

        if (account != null)
        {
            account.SetGameServer(server);
            account.SetAccountType(AccountType.REGISTERED);
            account.SetAccountName(name);
        }
    }

    public static void SetLevel(int level)
    {
        if (account != null)
        {
            account.SetLevel(level);
        }
    }

	public static void OnPay(bool status, string orderid, string name, int amount1, int amount2, string paytype)
	{
        if(!isEnable)
            return;

        // When status is false, a charge request is reported in CNY, with amount1 as the cash
        // amount and amount2 as the virtual currency. When true, success is reported by orderid
        // alone, so both calls need the same orderid.
        if (!status)
            TDGAVirtualCurrency.OnChargeRequest(orderid, name, amount1, "CNY", amount2, paytype);
        else
            TDGAVirtualCurrency.OnChargeSuccess(orderid);
    }

    public static void OnReward(double amount, string info)
    {
        if (!isEnable)
            return;

        TDGAVirtualCurrency.OnReward(amount, info);
    }

    public static void UseCoins(string name,int number,string coinname, double amount)
    {
        if (!isEnable)
            return;

        // Item name and coin name are combined, e.g. "Potion" and "Gold" give "Potion(Gold)".
        TDGAItem.OnPurchase(name + "(" + coinname + ")", number, amount);
    }

    public static void UseItem(string name,int number)
    {
        if (!isEnable)
            return;

        TDGAItem.OnUse(name, number);
    }

    public static void OnMission(int type,string name,string info="")
    {
        if (!isEnable)
            return;

        // Type 1 starts a mission, type 2 completes it, and any other value reports failure with
        // info as the reason.
        if (type == 1)
        {
            TDGAMission.OnBegin(name);
        }
        else if(type == 2)
            {
             TDGAMission.OnCompleted(name);
            }
        else
            {
            TDGAMission.OnFailed(name, info);
            }
    }
}
