/*
 * Gates Unity's Debug logging with one shared level, 1 by default: any level above zero lets
 * messages through, and zero or less silences all three methods alike.
 */
using UnityEngine;

public class ZLog
{
    private static int debugLevel = 1;

    public static int getDebugLevel()
    {
        return debugLevel;
    }

    public static void setDebugLevel(int pDebugLevel)
    {
        debugLevel = pDebugLevel;
    }

    public static void Log(string msg)
    {
        if (debugLevel > 0)
            Debug.Log(msg);
    }

    public static void LogWarning(string msg)
    {
        if (debugLevel > 0)
            Debug.LogWarning(msg);
    }

    public static void LogError(string msg)
    {
        if (debugLevel > 0)
            Debug.LogError(msg);
    }
}
