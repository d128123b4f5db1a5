/*
 * Logging methods with empty bodies, so every message passed to them is discarded.
 */
using UnityEngine;
public class DebugEx : MonoBehaviour
{
    public static void Log(object o)
    {
    }
    public static void LogWarning(object o)
    {
    }

    public static void LogError(object o)
    {
    }
}
