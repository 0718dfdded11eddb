/*
 * Formats second counts as zero-padded clock strings, with two digits per field at minimum.
 */
using UnityEngine;

public class TimeConverter
{
    public static string ConvertSecondsToHHMMorMMSS(long seconds)
    {
        // Only values above one hour use hours and minutes: 3661 gives 01:01, while exactly 3600
        // gives 60:00.
        if (seconds > 3600)
        {
            return ConvertSecondsToHHMM(seconds);
        }
        else
        {
            return ConvertSecondsToMMSS(seconds);
        }
    }

    public static string ConvertSecondsToHHMMSS(long seconds)
    {
        long h = seconds / 3600;
        seconds -= h * 3600;

        long m = seconds / 60;
        seconds -= m * 60;

        long s = seconds;

        // D2 pads to two digits but does not truncate, so 100 hours prints 100.
        return $"{h.ToString("D2")}:{m.ToString("D2")}:{s.ToString("D2")}";
    }

    public static string ConvertSecondsToHHMM(long seconds)
    {
        long h = seconds / 3600;
        long m = (seconds - (h * 3600)) / 60;

        return $"{h.ToString("D2")}:{m.ToString("D2")}";
    }

    public static string ConvertSecondsToMMSS(long seconds)
    {
        long m = seconds / 60;
        seconds = seconds % 60;

        long s = seconds;

        return $"{m.ToString("D2")}:{s.ToString("D2")}";
    }

    public static string ConvertSecondsToMMSSMillis(float seconds)
    {
        // Traced for 75.678: m is 1, the remainder is about 15.678, s is 15, and the floored
        // hundredths are 67, giving 01:15.67.
        long m = Mathf.FloorToInt(seconds / 60);
        seconds = seconds % 60;
        long s = Mathf.FloorToInt(seconds);
        long milliseconds = Mathf.FloorToInt((seconds - Mathf.Floor(seconds)) * 100);
        return $"{m.ToString("D2")}:{s.ToString("D2")}.{milliseconds.ToString("D2")}";
    }
}
