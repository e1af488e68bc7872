// Stand-in for the Unity engine's SceneManager (headless): a scene is whatever the host's builder for its name makes;
// a load takes effect at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = EngineLoop.activeScene };

        public static void LoadScene(string sceneName, LoadSceneMode mode) => EngineLoop.RequestLoad(sceneName);
    }
}
