/*
 * Static wrappers that call Java methods on the current Unity Android activity. Each call fetches
 * UnityPlayer.currentActivity again and invokes a method by its exact, case-sensitive name, such
 * as GetNetworkType or getWifiConnect. They work only in an Android player whose activity defines
 * these methods; no other platform is handled.
 */
using System;
using UnityEngine;

public class DeviceInterface
{
    public static string GetSDDir()
    {
        // The initial value is always replaced by the Java return value.
        string dir = System.String.Empty;
        AndroidJavaClass clasType = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject objActivity = clasType.GetStatic<AndroidJavaObject>("currentActivity");
        dir = objActivity.Call<string>("getSDcardPath");
        return dir;
    }

    public static bool GetNetworkConnect()
    {
        bool flag = false;
        AndroidJavaClass clasType = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject objActivity = clasType.GetStatic<AndroidJavaObject>("currentActivity");
        string netname = objActivity.Call<string>("GetNetworkType");
        // Any reply other than exactly "NO-CONNECT" counts as connected, including an empty
        // string.
        if (netname.Equals("NO-CONNECT"))
        {
            flag = false;
        }
        else
        {
            flag = true;
        }
        return flag;
    }

    public static bool GetWifiConnect()
    {
        bool flag = false;
        AndroidJavaClass clasType = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject objActivity = clasType.GetStatic<AndroidJavaObject>("currentActivity");
        flag = objActivity.Call<bool>("getWifiConnect");
        return flag;
    }

    public static string GetDeviceID()
    {
        // Replaced by the activity's GetDeviceID result whenever the call returns.
        string deviceID = "123321123";
        AndroidJavaClass clasType = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject objActivity = clasType.GetStatic<AndroidJavaObject>("currentActivity");
        deviceID = objActivity.Call<string>("GetDeviceID");
        return deviceID;
    }

    public static void Pay(int id)
    {
        AndroidJavaClass clasType = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject objActivity = clasType.GetStatic<AndroidJavaObject>("currentActivity");
        // The id is passed as the single argument of the Java pay method; nothing is returned to
        // the caller.
        objActivity.Call("pay", new object[] { id });
    }

    public static void MoreGames()
    {
        AndroidJavaClass clasType = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject objActivity = clasType.GetStatic<AndroidJavaObject>("currentActivity");
        objActivity.Call("moreGames");
    }

    public static string GetChannelID()
    {
        // Replaced by the result of getChannelName.
        string channelID = "0";
        AndroidJavaClass clasType = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject objActivity = clasType.GetStatic<AndroidJavaObject>("currentActivity");
        channelID = objActivity.Call<string>("getChannelName");
        return channelID;
    }

    public static void ExitSDK()
    {
        AndroidJavaClass clasType = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject objActivity = clasType.GetStatic<AndroidJavaObject>("currentActivity");
        objActivity.Call("exitSDK");
    }

}
