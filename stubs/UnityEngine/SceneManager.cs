// Stand-in for Unity's UnityEngine.SceneManagement (engine host, not rebuilt): scenes are builders
// the host registers with Host.RegisterScene; a load happens at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_Name;
        internal int m_BuildIndex;

        public string name => m_Name ?? string.Empty;
        public int buildIndex => m_BuildIndex;
        public bool isLoaded => IsValid();
        public bool IsValid() => !string.IsNullOrEmpty(m_Name);
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.PendingScene = sceneName;

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Engine.SceneOrder.Count)
            {
                Debug.LogError("Cannot load scene: Invalid scene index " + sceneBuildIndex);
                return;
            }
            Engine.PendingScene = Engine.SceneOrder[sceneBuildIndex];
        }

        public static Scene GetActiveScene() =>
            new Scene { m_Name = Engine.ActiveScene, m_BuildIndex = Engine.SceneOrder.IndexOf(Engine.ActiveScene) };
    }
}
