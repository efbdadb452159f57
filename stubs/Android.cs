// Stand-in for the Android bridge (AndroidJavaClass, AndroidJavaObject) and for the app's Java host
// activity: not Android. On "InitGamekeyValue" the activity answers one frame later, as the real one
// does through UnitySendMessage, with the keys in host_activity.json; on "callToShowAd" it prints
// the ad it would show. A rewarded result is sent by the host (HostActivity.AdFinished).
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public virtual void Call(string methodName, params object[] args) { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string className;
        public AndroidJavaClass(string className) { this.className = className; }
        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject
        {
            return className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" ? (T)(AndroidJavaObject)new HostActivity() : null;
        }
    }

    public class HostActivity : AndroidJavaObject
    {
        const string BridgeObject = "UnityAdsAndAdmob";
        static readonly string[] AdTypes = { "banner", "interstitial", "rewarded" };

        public override void Call(string methodName, params object[] args)
        {
            switch (methodName)
            {
                case "InitGamekeyValue":
                    var keys = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "host_activity.json"));
                    EngineHost.nextFrame.Add(() => UnitySendMessage(BridgeObject, "InitGamekeyValue", keys));
                    break;
                case "callToShowAd":
                    int type = (int)args[0];
                    Console.WriteLine("[Activity] showing ad: " + (type >= 0 && type < AdTypes.Length ? AdTypes[type] : type.ToString()));
                    break;
                default:
                    throw new MissingMethodException("activity has no method " + methodName);
            }
        }

        /// <summary>What the activity sends when a rewarded ad ends: "1" when it was watched.</summary>
        public static void AdFinished(string result) { UnitySendMessage(BridgeObject, "AdReward", result); }

        static void UnitySendMessage(string objectName, string method, string message)
        {
            var target = EngineHost.Roots.Select(r => r.gameObject).FirstOrDefault(g => g.name == objectName && g.activeInHierarchy);
            if (target != null) EngineHost.SendMessage(target, method, message);
        }
    }
}
