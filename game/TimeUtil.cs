using System;

/// <summary>
/// Times in Unix milliseconds. The server time comes from the host (message 4497) and then runs on
/// with the real clock.
/// </summary>
public class TimeUtil
{
    private static readonly string[] UNITS = { "H", "M", "S" };

    private static long sServiceTimestamp;
    private static long sServiceTimestampSetAt;

    public static long serviceTimestamp
    {
        set
        {
            sServiceTimestamp = value;
            sServiceTimestampSetAt = TimerManager.GetTimeSinceBoot();
        }
    }

    /// <summary>
    /// 0 while the server time is not known.
    /// </summary>
    public static long GetServiceTimestamp()
    {
        if (sServiceTimestamp == 0)
        {
            return 0;
        }
        return sServiceTimestamp + TimerManager.GetTimeSinceBoot() - sServiceTimestampSetAt;
    }

    public static long GetCurrentTimeStamp()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    public static void RequestServerTime()
    {
        AppUtils.SendHostMessage(GameConstants.MSG_GET_SERVER_TIME, 0, 0);
    }

    /// <summary>
    /// The unitCount most significant of hours, minutes and seconds, from the first that is not 0:
    /// 11100 s gives "3H05M", 270 s "4M30S", 45 s "0M45S".
    /// </summary>
    public static string GetFormatTimeStr(long seconds, int unitCount = 2)
    {
        long[] values = { seconds / 3600, seconds / 60 % 60, seconds % 60 };
        int first = 0;
        while (first < UNITS.Length - unitCount && values[first] == 0)
        {
            first++;
        }
        string text = values[first] + UNITS[first];
        for (int i = first + 1; i < first + unitCount; i++)
        {
            text += values[i].ToString("00") + UNITS[i];
        }
        return text;
    }

    /// <summary>
    /// "mm:ss", e.g. 125000 ms gives "02:05".
    /// </summary>
    public static string SimpleFormatMinute(long ms)
    {
        long seconds = ms / 1000;
        return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
    }

    /// <summary>
    /// Hours and minutes, or only seconds under a minute: "3H05M", "45M", "30S".
    /// </summary>
    public static string SimpleFormatTime(long ms)
    {
        long seconds = ms / 1000;
        if (seconds < 60)
        {
            return seconds + "S";
        }
        if (seconds < 3600)
        {
            return seconds / 60 + "M";
        }
        return GetFormatTimeStr(seconds);
    }
}
