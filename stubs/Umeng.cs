// Stand-in of the analytics SDK (Umeng.Analytics): keeps the app key and channel and writes the channel.
using System;

namespace Umeng
{
    public static class Analytics
    {
        public static string appKey, channelId;

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Analytics.appKey = appKey;
            Analytics.channelId = channelId;
            Console.WriteLine("analytics: " + channelId);
        }
    }
}
