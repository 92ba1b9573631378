// Stand-in for the Unity engine (UnityEngine): the Android bridge, answering as a phone with no billing.
// Its callbacks reach the game on the next frame through SendMessage("DeviceCallback", ...).
using System;
using System.IO;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal AndroidJavaObject() { }

        // What the phone answers to pay ("fail" unless a test changes it).
        public static string PayResult { get; set; } = "fail";
        // The phone's sales channel ("104" shows the settings' About and more-games buttons).
        public static string ChannelName { get; set; } = "0";
        // The path last handed to InstallClient.
        public static string InstalledClient { get; internal set; }

        public void Call(string methodName, params object[] args)
        {
            // The payment takes a frame more than other calls: the game opens its wait window first.
            if (methodName == "pay") { string result = args[0] + ":pay:" + PayResult; EngineLoop.nextFrame.Add(() => Answer(result)); }
            else if (methodName == "exitSDK") Answer("0:exit:true");
            else if (methodName == "InstallClient") InstalledClient = (string)args[0];
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args) => (ReturnType)(methodName switch
        {
            "GetDeviceID" => DeviceId(),
            "GetNetworkType" => "WIFI",
            "getWifiConnect" => true,
            "getSDcardPath" => Application.persistentDataPath,
            "getChannelName" => ChannelName,
            _ => throw new NotSupportedException(methodName)
        });

        static object DeviceId()
        {
            string file = Path.Combine(Application.persistentDataPath, "DeviceID.txt");
            if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
            return File.ReadAllText(file);
        }

        static void Answer(string message) => EngineLoop.nextFrame.Add(() =>
        {
            foreach (GameObject go in EngineLoop.objects.ToArray())
                if (go && go.activeInHierarchy) go.SendMessage("DeviceCallback", message, SendMessageOptions.DontRequireReceiver);
        });
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
        public FieldType GetStatic<FieldType>(string fieldName) => (FieldType)(object)new AndroidJavaObject();
    }
}
