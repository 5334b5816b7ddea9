using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Time helpers. Server times are unix seconds; ITimerData stamps DateTime ticks.
/// </summary>
public static class ITimer
{
    #region Methods
    /// <summary>
    /// Unix seconds as local time in the given format, e.g. "HH:mm dd/MM/yyyy". The culture name
    /// ("" is the invariant culture) decides the separators the format's '/' and ':' give.
    /// </summary>
    public static string FormatTimeStampToLocalTime(long seconds, string format, string culture = "")
    {
        DateTime time = DateTimeOffset.FromUnixTimeSeconds(seconds).LocalDateTime;
        return time.ToString(format, CultureInfo.GetCultureInfo(culture));
    }

    /// <summary>
    /// A count of seconds in a format of "hh", "mm" and "ss" parts, two digits each. The largest
    /// part in the format takes the rest: 75 with "ss" is "75", with "mm:ss" it is "01:15". Each
    /// part may be followed by its unit text, e.g. "h", "m", "s".
    /// </summary>
    public static string GetTimeDisplay(long seconds, string format, string hourUnit = "", string minuteUnit = "", string secondUnit = "")
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        long hours = seconds / 3600;
        long minutes = seconds / 60;
        long secs = seconds;
        if (format.Contains("hh"))
        {
            minutes %= 60;
        }
        if (format.Contains("mm"))
        {
            secs %= 60;
        }
        else if (format.Contains("hh"))
        {
            secs -= hours * 3600;
        }
        return format
            .Replace("hh", hours.ToString("00") + hourUnit)
            .Replace("mm", minutes.ToString("00") + minuteUnit)
            .Replace("ss", secs.ToString("00") + secondUnit);
    }

    /// <summary>
    /// Whole seconds passed since the given DateTime.Now ticks.
    /// </summary>
    public static long GetTimePassInSeconds(long lastTicks)
    {
        return (DateTime.Now.Ticks - lastTicks) / TimeSpan.TicksPerSecond;
    }

    /// <summary>
    /// Seconds from now until the given unix seconds; negative once it has passed.
    /// </summary>
    public static long GetTimeDeltaFromNowInSeconds(long seconds)
    {
        return seconds - DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    /// <summary>
    /// start, start + step, ... below end; end itself too when includeEnd.
    /// </summary>
    public static List<long> GetTimeStampRangeInSeconds(long start, long end, long step, bool includeEnd)
    {
        List<long> range = new List<long>();
        for (long t = start; t < end || (includeEnd && t == end); t += step)
        {
            range.Add(t);
        }
        return range;
    }
    #endregion
}
