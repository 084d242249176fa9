// The start: loads the first scene, then reads commands from standard input, one a line:
// key NAME | click PATH | type PATH TEXT | wait SECONDS | show. End of input quits.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
	const int FramesPerSecond = 30;

	static void Main()
	{
		Engine.SceneBuilder = Scenes.Build;
		Engine.LoadScene("start");
		Run(1);
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			string[] parts = line.Split(' ', 2);
			string arg = parts.Length > 1 ? parts[1].Trim() : "";
			switch (parts[0])
			{
			case "key":
				if (!Enum.TryParse(arg, true, out KeyCode key))
				{
					Console.WriteLine("unknown key: " + arg);
					break;
				}
				Engine.PressKey(key);
				Run(3);
				break;
			case "click":
				Click(arg);
				break;
			case "type":
				string[] pt = arg.Split(' ', 2);
				InputField field = Find(pt[0])?.GetComponent<InputField>();
				if (field == null)
					Console.WriteLine("no input field at " + pt[0]);
				else
					field.text = pt.Length > 1 ? pt[1] : "";
				Run(1);
				break;
			case "wait":
				Run((int)Math.Round(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture) * FramesPerSecond));
				break;
			case "show":
				Show();
				break;
			default:
				Console.WriteLine("unknown command: " + parts[0]);
				break;
			}
		}
		Console.WriteLine(Engine.QuitRequested ? "quit" : "end of input");
	}

	static void Run(int frames)
	{
		for (int i = 0; i < frames && !Engine.QuitRequested; i++)
			Engine.Frame();
	}

	// A touch on the object at PATH (its root's name first), as the pointer of a touch screen gives it.
	static void Click(string path)
	{
		GameObject go = Find(path);
		if (go == null || !go.activeInHierarchy)
			Console.WriteLine("nothing to touch at " + path);
		else
			ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
		Run(3);
	}

	// Looks the path up without making blanks: only objects that exist answer.
	static GameObject Find(string path)
	{
		string[] names = path.Split('/');
		Transform t = Engine.Roots().Where(r => r && r.name == names[0]).Select(r => r.transform).LastOrDefault();
		for (int i = 1; i < names.Length && t != null; i++)
		{
			Transform next = null;
			foreach (Transform c in t)
				if (c.name == names[i] && (next == null || c.gameObject.activeSelf))
					next = c;
			t = next;
		}
		return t != null ? t.gameObject : null;
	}

	// The screen: the scene, then every active object under the UI root (or the scene's roots) with its text.
	static void Show()
	{
		Console.WriteLine("scene: " + Engine.SceneName);
		ControlUITV top = UIControl.controlList.Count > 0 && UIControl.controlList.Last() ? UIControl.controlList.Last().GetComponent<ControlUITV>() : null;
		TVBtn focus = top != null ? top.nowBtn : null;
		if (UIControl.GetInstance().transform != null && UIControl.GetInstance().transform.gameObject.activeInHierarchy)
		{
			Print(UIControl.GetInstance().transform, 0, focus);
			// the world behind the UI: the roots that draw something (sprites, skeletons, particles)
			Console.WriteLine("world: " + string.Join(", ", Engine.Roots().Where(r => r && r.activeInHierarchy && r.transform != UIControl.GetInstance().transform
				&& (r.GetComponentsInChildren<Renderer>().Length > 0 || r.GetComponentsInChildren<ParticleSystem>().Length > 0)).Select(r => r.name)));
		}
		else
			foreach (GameObject root in Engine.Roots())
				if (root && root.activeInHierarchy && root.transform.GetComponents<Camera>().Length == 0)
					Print(root.transform, 0, focus);
		// the music: SoundManager's source, once the main scene has made it
		AudioSource music = Engine.Roots().Where(r => r && r.GetComponents<SoundManager>().Length > 0).Select(r => r.GetComponents<AudioSource>().FirstOrDefault()).FirstOrDefault();
		if (music != null)
			Console.WriteLine("music: " + music.clip.name + " " + Engine.AudioState(music));
	}

	static void Print(Transform t, int depth, TVBtn focus)
	{
		Text text = t.GetComponents<Text>().FirstOrDefault();
		InputField input = t.GetComponents<InputField>().FirstOrDefault();
		Slider slider = t.GetComponents<Slider>().FirstOrDefault();
		string line = new string(' ', depth * 2) + t.name;
		if (text != null && !string.IsNullOrEmpty(text.text))
			line += " \"" + text.text.Replace("\n", "\\n") + "\"";
		if (input != null)
			line += " [" + input.text + "]";
		if (slider != null)
			line += " [" + slider.value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "]";
		if (focus != null && focus.transform == t)
			line += " <focus>";
		Console.WriteLine(line);
		foreach (Transform c in t)
			if (c.gameObject.activeSelf)
				Print(c, depth + 1, focus);
	}
}
