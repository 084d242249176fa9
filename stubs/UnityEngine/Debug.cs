// Stand-in for the Unity engine's Debug: the log goes to standard output.
using System;

namespace UnityEngine
{
	public sealed class Debug
	{
		// a release player, as the game ships
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine(message);
		}
	}
}
