// Stand-in for the Unity engine (UnityEngine): the console log. Messages go to EngineHost.LogMessage, which the host shows.
using System;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static void Log(object message) { EngineHost.RaiseLog(LogType.Log, message); }
		public static void LogWarning(object message) { EngineHost.RaiseLog(LogType.Warning, message); }
		public static void LogError(object message) { EngineHost.RaiseLog(LogType.Error, message); }
		public static void LogException(Exception exception) { EngineHost.RaiseLog(LogType.Exception, exception); }
	}
}
