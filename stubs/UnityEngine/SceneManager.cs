// Stand-in for Unity's UnityEngine.SceneManagement: the active scene's name and index among the
// scenes EngineLoop names; loading one destroys the objects not kept with DontDestroyOnLoad.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string[] scenes = { "Scene" };
        internal static Scene active = new Scene { name = scenes[0], buildIndex = 0 };

        public static Scene GetActiveScene() => active;

        /// <summary>The load happens at the end of the frame, as in Unity.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= scenes.Length) throw new System.ArgumentException("Scene index " + sceneBuildIndex + " is not in the build");
            EngineLoop.LoadScene(sceneBuildIndex);
        }

        public static void LoadScene(string sceneName) => LoadScene(System.Array.IndexOf(scenes, sceneName));
    }
}
