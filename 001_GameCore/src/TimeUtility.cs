/// <summary>
/// Formats seconds as zero-padded minutes and seconds, for example 125 becomes 02:05.
/// </summary>
public class TimeUtility
{
    public static string GetMinutesAndSecondsFromSeconds(long seconds)
    {
        long secs = seconds % 60;

        return (seconds / 60).ToString("00") + ":" + secs.ToString("00");
    }
}
