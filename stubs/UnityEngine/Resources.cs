// Stand-in for the Unity engine's Resources: a prefab is built from its view Resources/<path>.txt; missing art is a blank placeholder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public sealed class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();

		public static Object Load(string path)
		{
			if (!loaded.TryGetValue(path, out Object asset))
				loaded[path] = asset = Build(path);
			return asset;
		}

		// Drops the loaded assets; what the game still holds stays usable, a later Load reads them again.
		public static AsyncOperation UnloadUnusedAssets()
		{
			loaded.Clear();
			return new AsyncOperation { progress = 1, isDone = true };
		}

		static Object Build(string path)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			// paths are not case-sensitive, as the engine's are not
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			string file = Directory.Exists(dir) ? Directory.EnumerateFiles(dir, "*.txt", SearchOption.AllDirectories)
				.FirstOrDefault(f => string.Equals(Path.GetRelativePath(dir, f), path + ".txt", StringComparison.OrdinalIgnoreCase)) : null;
			if (file == null && path.StartsWith("Sound/"))
				return Blank(typeof(AudioClip), name);
			// A path with no view still gives an empty GameObject here, or a blank AudioClip under
			// Sound/, unlike Unity, whose Resources.Load returns null when no asset is found.
			GameObject root = new GameObject(name, false) { blank = true };
			if (file != null)
				ReadView(root, File.ReadAllLines(file));
			return root;
		}

		// A named blank asset of missing art (a clip, a sprite).
		static Object Blank(Type type, string name)
		{
			if (type == typeof(AudioClip))
				return new AudioClip(name);
			Object asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			return asset;
		}

		// One line per object: its path ("." the root), then components, Component.member=value settings, active=false, blank=false.
		static void ReadView(GameObject root, string[] lines)
		{
			List<(GameObject, string)> settings = new List<(GameObject, string)>();
			List<(GameObject, bool)> actives = new List<(GameObject, bool)>();
			foreach (string line in lines.Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
			{
				List<string> words = Split(line, ' ');
				string path = words[0].Replace("\"", "");
				GameObject go = path == "." ? root : root.transform.Walk(path.Split('/'), true).gameObject;
				foreach (string word in words.Skip(1))
				{
					int eq = word.IndexOf('=');
					if (word.StartsWith("active="))
						actives.Add((go, bool.Parse(word.Substring(7))));
					else if (word.StartsWith("blank="))
						go.blank = bool.Parse(word.Substring(6)); // blank=false: the view lists all it has, as a real prefab
					else if (eq < 0)
						Component(go, word);
					else
					{
						Component(go, word.Substring(0, word.IndexOf('.')));
						settings.Add((go, word));
					}
				}
			}
			foreach ((GameObject go, string word) in settings)
			{
				int eq = word.IndexOf('='), dot = word.IndexOf('.');
				Component c = Component(go, word.Substring(0, dot));
				string member = word.Substring(dot + 1, eq - dot - 1);
				FieldInfo f = c.GetType().GetField(member, BindingFlags.Public | BindingFlags.Instance);
				PropertyInfo p = f == null ? c.GetType().GetProperty(member, BindingFlags.Public | BindingFlags.Instance) : null;
				if (f == null && p == null)
					throw new InvalidDataException("view of " + root.name + ": " + c.GetType().Name + " has no member " + member);
				object value = Value(word.Substring(eq + 1), f?.FieldType ?? p.PropertyType, root);
				if (f != null)
					f.SetValue(c, value);
				else
					p.SetValue(c, value);
			}
			foreach ((GameObject go, bool on) in actives)
				go.SetActive(on);
		}

		// The component of that simple type name on the object, added when missing.
		static Component Component(GameObject go, string typeName)
		{
			if (!componentTypes.TryGetValue(typeName, out Type type))
			{
				type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types)
					.FirstOrDefault(t => t.Name == typeName && typeof(Component).IsAssignableFrom(t));
				componentTypes[typeName] = type ?? throw new InvalidDataException("no component type " + typeName);
			}
			return go.Find(type) ?? go.AddComponent(type);
		}

		static IEnumerable<Type> Types(Assembly a)
		{
			try
			{
				return a.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				return e.Types.Where(t => t != null);
			}
		}

		static object Value(string text, Type type, GameObject root)
		{
			bool isList = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
			if (type.IsArray || isList)
			{
				Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				string inner = text.Trim();
				List<string> items = Split(inner.Substring(1, inner.Length - 2), ',');
				IList list = type.IsArray ? Array.CreateInstance(item, items.Count) : (IList)Activator.CreateInstance(type);
				for (int i = 0; i < items.Count; i++)
				{
					object v = Value(items[i].Trim(), item, root);
					if (type.IsArray)
						list[i] = v;
					else
						list.Add(v);
				}
				return list;
			}
			if (type == typeof(string))
				return Unquote(text);
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				Transform t = text == "." ? root.transform : root.transform.Walk(Unquote(text).Split('/'), false);
				if (t == null)
					throw new InvalidDataException("view of " + root.name + ": no object " + text);
				return type == typeof(GameObject) ? t.gameObject : (object)t.gameObject.GetComponent(type);
			}
			if (typeof(Object).IsAssignableFrom(type))
				return Blank(type, Unquote(text));
			if (type.IsEnum)
				return Enum.Parse(type, text);
			if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color))
			{
				float[] n = text.Trim('(', ')').Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
				if (type == typeof(Color))
					return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1);
				return type == typeof(Vector2) ? new Vector2(n[0], n[1]) : (object)new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
			}
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}

		// "text" with \" \n \\ escapes; a bare word as it is.
		static string Unquote(string text)
		{
			if (text.Length < 2 || text[0] != '"' || text[text.Length - 1] != '"')
				return text;
			StringBuilder s = new StringBuilder();
			for (int i = 1; i < text.Length - 1; i++)
			{
				char c = text[i];
				if (c == '\\' && i + 1 < text.Length - 1)
					c = text[++i] == 'n' ? '\n' : text[i];
				s.Append(c);
			}
			return s.ToString();
		}

		// Splits at the separator (spaces for ' ') outside quotes, (..) and [..].
		static List<string> Split(string text, char separator)
		{
			List<string> parts = new List<string>();
			StringBuilder part = new StringBuilder();
			int depth = 0;
			bool quoted = false;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (quoted && c == '\\' && i + 1 < text.Length)
				{
					part.Append(c).Append(text[++i]);
					continue;
				}
				if (c == '"')
					quoted = !quoted;
				else if (!quoted && (c == '(' || c == '['))
					depth++;
				else if (!quoted && (c == ')' || c == ']'))
					depth--;
				else if (!quoted && depth == 0 && (separator == ' ' ? char.IsWhiteSpace(c) : c == separator))
				{
					if (part.ToString().Trim().Length > 0)
						parts.Add(part.ToString());
					part.Clear();
					continue;
				}
				part.Append(c);
			}
			if (part.ToString().Trim().Length > 0)
				parts.Add(part.ToString());
			return parts;
		}
	}
}
