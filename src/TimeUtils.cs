using System;

public class TimeUtils
{
    /// <summary>
    /// Whole seconds, rounded down, as "mm:ss": 65 gives "01:05".
    /// </summary>
    public static string GetFormatCountDownStr(double seconds)
    {
        int total = (int)Math.Floor(seconds);
        return string.Format("{0:00}:{1:00}", total / 60, total % 60);
    }
}
