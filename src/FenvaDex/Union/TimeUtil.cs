/*
 * Converts between DateTime and Unix timestamps. The current time comes out as milliseconds since
 * 1970 UTC, and a timestamp turns back into a local DateTime for formatting.
 */
#region

using System;

#endregion

namespace FenvaDex.Union
{
    public static class TimeUtil
    {
        /// <summary>
        ///     获取当前时间戳
        /// </summary>
        /// <returns></returns>
        public static string GetTimeStamp()
        {
            return GetTimeStampLong().ToString();
        }

        /// <summary>
        ///     获取当前Long时间戳
        /// </summary>
        /// <returns></returns>
        public static long GetTimeStampLong()
        {
            return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds);
        }

        /// <summary>
        ///     时间戳转指定格式时间
        /// </summary>
        /// <param name="timeStamp">时间戳</param>
        /// <param name="dateFormate">时间格式</param>
        /// <returns></returns>
        public static string TimeStampToFormateDate(long timeStamp, string dateFormate)
        {
            return GetDateTime(timeStamp).ToString(dateFormate);
        }

        // 时间戳转为C#格式时间
        public static DateTime GetDateTime(long timeStamp)
        {
            // The epoch is shifted to local time first, so the returned DateTime is local.
            DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            // The input is read as milliseconds, as GetTimeStampLong makes them, at 10,000 ticks per
            // millisecond, so a timestamp of 60000 becomes 600,000,000 ticks, one minute after the epoch.
            long lTime = timeStamp * TimeSpan.TicksPerMillisecond;
            TimeSpan toNow = new TimeSpan(lTime);

            return dateTimeStart.Add(toNow);
        }
    }
}
