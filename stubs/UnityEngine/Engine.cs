// Stand-in for the Unity engine's player loop: the hooks the start and the tests use to build scenes, run frames and press keys.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Engine
	{
		public static Action<string> SceneBuilder;
		public static string SceneName;
		public static bool QuitRequested;

		internal static readonly List<GameObject> objects = new List<GameObject>();   // live scene objects, in creation order
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
		internal static int frameCount, tick;
		internal const int FixedPhase = 0, UpdatePhase = 1, EndOfFramePhase = 2;
		static bool inFrame;
		static string pendingScene;

		// What Application.LoadLevel does: at once outside a frame, else at the end of the frame.
		public static void LoadScene(string name)
		{
			if (inFrame)
				pendingScene = name;
			else
				Load(name);
		}

		static void Load(string name)
		{
			foreach (GameObject root in Roots())
				if (!root.keep)
					Object.DestroyNow(root);
			SceneName = name;
			SceneBuilder?.Invoke(name);
		}

		public static void PressKey(KeyCode key)
		{
			keysPressed.Add(key);
		}

		public static void MarkBlank(GameObject go)
		{
			go.blank = true;
			foreach (Transform child in go.transform)
				MarkBlank(child.gameObject);
		}

		// What a source does now, as the start shows it: playing, paused or stopped.
		public static string AudioState(AudioSource source)
		{
			return source.isPlaying ? "playing" : source.paused ? "paused" : "stopped";
		}

		public static List<GameObject> Roots()
		{
			return objects.Where(o => !o.destroyed && o.transform.parent == null).ToList();
		}

		// One frame = 1/30 s of game time: Start, FixedUpdate, Update, coroutines, LateUpdate, end of frame, destroys, scene load.
		public static void Frame()
		{
			frameCount++;
			float step = Time.frame;
			Time.real += step;
			Time.now += step * Time.timeScale;
			Time.fixedAcc += step * Time.timeScale;
			keysDown = keysPressed;
			keysPressed = new HashSet<KeyCode>();
			AsyncOperation activated = null;
			inFrame = true;
			try
			{
				Time.deltaTime = step * Time.timeScale;
				for (int i = 0; i < behaviours.Count; i++)
				{
					MonoBehaviour b = behaviours[i];
					if (b.on && !b.started)
					{
						b.started = true;
						b.Send("Start");
					}
				}
				// fixed steps follow scaled time, so a paused game (timeScale 0) makes none
				for (; Time.fixedAcc >= step - 1e-6; Time.fixedAcc -= step)
				{
					Time.deltaTime = step;
					Broadcast("FixedUpdate");
					Resume(FixedPhase);
				}
				Time.deltaTime = step * Time.timeScale;
				Broadcast("Update");
				Resume(UpdatePhase);
				Broadcast("LateUpdate");
				Resume(EndOfFramePhase);
				while (pendingDestroy.Count > 0)
				{
					Object o = pendingDestroy[0];
					pendingDestroy.RemoveAt(0);
					Object.DestroyNow(o);
				}
				foreach (AsyncOperation op in loads)
				{
					op.progress = Math.Min(0.9f, op.progress + 0.3f);
					if (op.progress >= 0.9f && op.allowSceneActivation && activated == null)
						activated = op;
				}
				if (activated != null)
				{
					loads.Remove(activated);
					pendingScene = activated.scene;
				}
			}
			finally
			{
				inFrame = false;
			}
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				Load(name);
				if (activated != null)
				{
					activated.progress = 1;
					activated.isDone = true;
				}
			}
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.on && b.started)
					b.Send(message);
		}

		static void Resume(int phase)
		{
			tick++;
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && c.Ready(phase))
					c.Step();
		}
	}
}
