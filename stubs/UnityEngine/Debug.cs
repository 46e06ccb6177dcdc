// Stand-in for UnityEngine.Debug (the engine is not available here): prints to the player's
// output, as Unity's console shows it.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Engine.Output.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Engine.Output.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Engine.Output.WriteLine("Error: " + message);
		}

		public static void LogException(Exception exception)
		{
			var trace = exception.StackTrace ?? string.Empty;
			int cut = trace.IndexOf('\n');
			Engine.Output.WriteLine("Exception: " + exception.GetType().Name + ": " + exception.Message + " " + (cut > 0 ? trace.Substring(0, cut) : trace).Trim());
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f)
		{
		}
	}
}
