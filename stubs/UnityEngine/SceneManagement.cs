// Stand-in for Unity's UnityEngine.SceneManagement: scenes are the root components the player registers (see Engine).
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>"Scenes/X" loads the registered scene "X" at the end of the frame in which activation is allowed.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			AsyncOperation op = new AsyncOperation { scene = sceneName.Substring(sceneName.LastIndexOf('/') + 1) };
			Engine.pendingLoads.Add(op);
			return op;
		}
	}
}
