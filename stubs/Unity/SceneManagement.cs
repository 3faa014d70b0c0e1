// Stand-in for the Unity engine's UnityEngine.SceneManagement: loading a scene by name loads,
// at the end of the frame, what the host registered under that name (Engine.RegisterScene).
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene (string sceneName)
		{
			Engine.RequestScene (sceneName);
		}
	}
}
