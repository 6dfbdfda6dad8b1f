using System;

namespace Utils
{
    public static class TimeUtil
    {
        /// <summary>
        /// Seconds since 1970-01-01 UTC.
        /// </summary>
        public static int GetCurentUnixTimeStamp()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>
        /// mm:ss, minutes not capped at 60: 3725 gives "62:05". Negative seconds show as "00:00".
        /// </summary>
        public static string TimeFormatInMinSec(int seconds)
        {
            if (seconds < 0)
            {
                seconds = 0;
            }
            int min = seconds / 60;
            int sec = seconds % 60;
            return string.Format("{0:00}:{1:00}", min, sec);
        }

        /// <summary>
        /// True when the first timestamp falls on a later calendar day, in local time, than the
        /// second; a later time on the same day is not later.
        /// </summary>
        public static bool IsLater(int timestamp, int compareTimestamp)
        {
            DateTime day = DateTimeOffset.FromUnixTimeSeconds(timestamp).LocalDateTime.Date;
            DateTime compareDay = DateTimeOffset.FromUnixTimeSeconds(compareTimestamp).LocalDateTime.Date;
            return day > compareDay;
        }
    }
}
