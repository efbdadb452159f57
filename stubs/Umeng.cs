// Stand-in for the Umeng analytics SDK: each call prints one line instead of reaching the service.
using System;

namespace Umeng
{
    public static class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) { Console.WriteLine("[Umeng] start " + appKey + " " + channelId); }
        public static void SetLogEnabled(bool value) { Console.WriteLine("[Umeng] log " + value); }
        public static void Event(string eventId) { Console.WriteLine("[Umeng] event " + eventId); }
    }
}
