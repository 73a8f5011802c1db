// Stand-in for the Umeng analytics SDK: Analytics keeps every event it is given in Events, in order.
using System.Collections.Generic;

namespace Umeng
{
    public static class Analytics
    {
        /// <summary>The events given to Event, in order; label is null for Event(eventId).</summary>
        public static readonly List<(string id, string label)> Events = new List<(string id, string label)>();
        /// <summary>The channel id given to StartWithAppKeyAndChannelId.</summary>
        public static string ChannelId;

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) { ChannelId = channelId; }
        public static void Event(string eventId) { Events.Add((eventId, null)); }
        public static void Event(string eventId, string label) { Events.Add((eventId, label)); }
        public static void onPause() { }
        public static void onResume() { }
        public static void onKillProcess() { }
    }
}
