// Stand-in for Unity's UnityEngine.SceneManagement (engine host, not rebuilt): scenes are builders
// the host registers with Host.RegisterScene; a load happens at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_Name;

        public string name => m_Name ?? string.Empty;
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.PendingScene = sceneName;

        public static Scene GetActiveScene() =>
            new Scene { m_Name = Engine.ActiveScene };
    }
}
