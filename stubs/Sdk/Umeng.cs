// Stand-in for the Umeng analytics SDK: Analytics keeps every event it is given in Events, and the
// app's pause, resume and kill notices in LifeCycle, in order.
using System.Collections.Generic;

namespace Umeng
{
    public static class Analytics
    {
        /// <summary>The events given to Event, in order; label is null for Event(eventId).</summary>
        public static readonly List<(string id, string label)> Events = new List<(string id, string label)>();
        /// <summary>The channel id given to StartWithAppKeyAndChannelId.</summary>
        public static string ChannelId;

        /// <summary>The life-cycle calls ("onPause", "onResume", "onKillProcess"), in order.</summary>
        public static readonly List<string> LifeCycle = new List<string>();

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) { ChannelId = channelId; }
        public static void Event(string eventId) { Events.Add((eventId, null)); }
        public static void Event(string eventId, string label) { Events.Add((eventId, label)); }
        public static void onPause() { LifeCycle.Add("onPause"); }
        public static void onResume() { LifeCycle.Add("onResume"); }
        public static void onKillProcess() { LifeCycle.Add("onKillProcess"); }
    }
}
