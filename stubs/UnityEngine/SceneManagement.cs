// Stand-in for Unity's scene manager: scenes are built by the builders registered in Player.Scenes.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Switches at the end of the frame.</summary>
        public static void LoadScene(string sceneName)
        {
            if (Known(sceneName)) Player.nextScene = sceneName;
        }

        /// <summary>Progress grows frame by frame, stops at 0.9 while activation is held back, then the scene switches.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var operation = new AsyncOperation { sceneName = sceneName };
            if (Known(sceneName)) Player.sceneLoads.Add(operation);
            return operation;
        }

        public static Scene GetActiveScene() => new Scene { name = Player.activeScene };

        static bool Known(string sceneName)
        {
            if (Player.Scenes.ContainsKey(sceneName)) return true;
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            return false;
        }
    }
}
