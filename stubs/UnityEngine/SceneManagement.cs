// Stand-in for the Unity engine's UnityEngine.SceneManagement: the game imports the namespace and uses nothing from it (scenes load through Application).
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
	}
}
