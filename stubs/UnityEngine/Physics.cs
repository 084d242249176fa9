// Stand-in for the Unity engine's physics types the game names: colliders, collisions and gravity (nothing is simulated).
namespace UnityEngine
{
	public class Collider : Component
	{
	}

	public class Collider2D : Behaviour
	{
	}

	public class Collision
	{
	}

	public sealed class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
	}
}
