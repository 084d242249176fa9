// Stand-in for the Unity engine's Time: game time advances 1/30 s a frame (scaled by timeScale); nothing reads the wall clock.
namespace UnityEngine
{
	public sealed class Time
	{
		internal const float frame = 1f / 30;
		internal static double now, real, fixedAcc;   // scaled game time, unscaled time, scaled time not yet run as fixed steps

		public static float time { get { return (float)now; } }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1;
		public static float realtimeSinceStartup { get { return (float)real; } }
	}
}
