// Stand-in for UnityEngine.SceneManagement (the engine is not available here): builds or destroys
// the objects of the scenes the player registered, at the end of the frame, in call order.
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public struct Scene
	{
		internal string sceneName;

		public string name
		{
			get { return sceneName; }
		}

		public bool isLoaded
		{
			get { return sceneName != null && Engine.FindScene(sceneName) != null; }
		}

		public bool IsValid()
		{
			return sceneName != null;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			LoadSceneAsync(sceneName, mode);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			var op = new AsyncOperation();
			Engine.QueueSceneOperation(() =>
			{
				if (mode == LoadSceneMode.Single)
				{
					foreach (var scene in Engine.loadedScenes.ToArray())
					{
						Engine.UnloadScene(scene.name);
					}
				}
				Engine.BuildScene(sceneName);
				op.isDone = true;
			});
			return op;
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			var op = new AsyncOperation();
			// Here the last loaded scene is unloaded too; Unity refuses that and returns null.
			Engine.QueueSceneOperation(() =>
			{
				Engine.UnloadScene(sceneName);
				op.isDone = true;
			});
			return op;
		}

		public static Scene GetSceneByName(string name)
		{
			return new Scene { sceneName = Engine.FindScene(name) != null ? name : null };
		}

		public static Scene GetActiveScene()
		{
			return new Scene { sceneName = Engine.activeScene?.name };
		}

		public static bool SetActiveScene(Scene scene)
		{
			var data = scene.sceneName == null ? null : Engine.FindScene(scene.sceneName);
			if (data == null)
			{
				return false;
			}
			Engine.activeScene = data;
			return true;
		}
	}
}
