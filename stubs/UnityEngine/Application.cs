// Stand-in for the Unity engine's Application: scene loads, quitting, the data paths of a desktop player.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public sealed class Application
	{
		const string companyName = "Game", productName = "Game";

		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static int targetFrameRate { get; set; } = -1;
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

		// As the Linux player: ~/.config/unity3d/<company>/<product>, made on first use.
		public static string persistentDataPath
		{
			get
			{
				string home = Environment.GetEnvironmentVariable("HOME") ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
				return Directory.CreateDirectory(Path.Combine(home, ".config", "unity3d", companyName, productName)).FullName;
			}
		}

		public static void LoadLevel(string name)
		{
			Engine.LoadScene(name);
		}

		// Progress rises over a few frames and holds at 0.9 until allowSceneActivation; then the scene loads and isDone is true.
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			AsyncOperation op = new AsyncOperation { scene = levelName };
			Engine.loads.Add(op);
			return op;
		}

		public static void Quit()
		{
			Engine.QuitRequested = true;
		}
	}
}
