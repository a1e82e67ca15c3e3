/*
 * Extension methods that turn whole seconds into a TimeSpan and format a TimeSpan as clock text,
 * with any whole days folded into the hours.
 */
using System;

public static class TimeSpanUtil {
    public static TimeSpan AsTimeSpanFromSeconds(this int value) {
        return TimeSpan.FromSeconds(value);
    }

    /// <summary>
    /// The float is truncated toward zero, so 59.9 becomes 59 seconds.
    /// </summary>
    public static TimeSpan AsTimeSpanFromSeconds(this float value) {
        return AsTimeSpanFromSeconds((int)value);
    }

    /// <summary>
    /// Days are added to hours, so 1 day 2 h 3 min 4 s gives "26:03:04". Hours above 99 grow past
    /// two digits.
    /// </summary>
    public static string GetFormattedTime(this TimeSpan timespan) {
        var totalHours = timespan.Hours;
        if (timespan.Days > 0) {
            totalHours += timespan.Days * 24;
        }

        return $"{totalHours:D2}:{timespan.Minutes:D2}:{timespan.Seconds:D2}";
    }

    public static string GetLetterFormattedTime(this TimeSpan timespan) {
        var totalHours = timespan.Hours;
        var totalMinutes = timespan.Minutes;
        if (timespan.Days > 0) {
            totalHours += timespan.Days * 24;
        }

        // Under a minute shows only seconds, and under an hour shows minutes and seconds with two
        // spaces between them. Anything longer drops the seconds, so 3725 s gives "01h 02m".
        if (totalHours <= 0 && totalMinutes <= 0) {
            return $"{timespan.Seconds:D2}s";
        }

        if (totalHours <= 0 && totalMinutes > 0) {
            return $"{timespan.Minutes:D2}m  {timespan.Seconds:D2}s";
        }

        return $"{totalHours:D2}h {timespan.Minutes:D2}m";
    }

    public static string GetHourFormattedTime(this TimeSpan timespan) {
        var totalHours = timespan.Hours;
        if (timespan.Days > 0) {
            totalHours += timespan.Days * 24;
        }

        return $"{totalHours:D1}h ";
    }


    /// <summary>
    /// Hours and days are ignored here, so 1 h 5 min gives "05:00".
    /// </summary>
    public static string GetMinutesFormattedTime(this TimeSpan timespan) {
        return $"{timespan.Minutes.ToString().PadLeft(2, '0')}:{timespan.Seconds.ToString().PadLeft(2, '0')}";
    }
}
