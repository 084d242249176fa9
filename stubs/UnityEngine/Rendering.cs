// Stand-in for the Unity engine's rendering types (renderers, sprites, materials, particles, cameras, canvases): state holders; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Sprite : Object
	{
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		internal Material() { }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetColor(string name, Color value) { colors[name] = value; }
		public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : Color.white; }
	}

	public sealed class MaterialPropertyBlock
	{
		internal readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public void SetColor(string name, Color value) { colors[name] = value; }
		public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : default(Color); }
	}

	public class Renderer : Component
	{
		Material[] mats;
		Dictionary<string, Color> block = new Dictionary<string, Color>();   // replaced, never changed in place, so clones share it safely
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		// A renderer from missing art holds one blank material.
		public Material[] materials { get { return mats ?? (mats = new Material[] { new Material() }); } set { mats = value; } }
		public void SetPropertyBlock(MaterialPropertyBlock properties) { block = new Dictionary<string, Color>(properties.colors); }
		public void GetPropertyBlock(MaterialPropertyBlock dest)
		{
			dest.colors.Clear();
			foreach (KeyValuePair<string, Color> c in block)
				dest.colors[c.Key] = c.Value;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}

	public sealed class ParticleSystem : Component
	{
		double playedAt;
		bool playing, shown;
		public float duration { get; set; } = 5f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool enableEmission { get; set; } = true;
		// Playing from Play while its duration runs (until Stop when looping), in game time.
		public bool isPlaying => playing && (loop || Time.now < playedAt + duration);

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps.playing = true;
				ps.playedAt = Time.now;
			}
		}

		// As the engine: a system that plays on awake starts each time its object becomes active.
		internal override void Refresh()
		{
			bool now = gameObject.activeInHierarchy;
			if (now && !shown && playOnAwake)
				Play(false);
			shown = now;
		}

		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
				ps.playing = false;
		}

		public bool IsAlive(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
				if (ps.isPlaying)
					return true;
			return false;
		}

		IEnumerable<ParticleSystem> Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>() : new ParticleSystem[] { this };
		}
	}

	public sealed class Camera : Behaviour
	{
		// The first enabled camera on an active object in the scene.
		public static Camera main
		{
			get
			{
				foreach (GameObject root in Engine.Roots())
					if (root && root.activeInHierarchy)
						foreach (Camera c in root.GetComponentsInChildren<Camera>())
							if (c.enabled)
								return c;
				return null;
			}
		}
	}

	public sealed class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
	}
}
