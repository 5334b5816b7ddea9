// Stands in for UnityEngine.SceneManagement. Scenes are not written: loading one destroys the objects not kept
// by DontDestroyOnLoad and, where a view or a MonoBehaviour is named like the scene, creates a root from it.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        string m_Name;
        public string name { get { return m_Name ?? ""; } internal set { m_Name = value; } }
    }

    public static class SceneManager
    {
        static Scene active;
        static string pending;
        static LoadSceneMode pendingMode;

        public static Scene GetActiveScene() { return active; }

        /// <summary>As in Unity, the load happens at the start of the next frame.</summary>
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            pending = sceneName;
            pendingMode = mode;
        }

        internal static void LoadPending()
        {
            if (pending == null)
                return;
            string sceneName = pending;
            pending = null;
            if (pendingMode == LoadSceneMode.Single)
                foreach (GameObject root in EngineLoop.roots)
                    if (!root.keep)
                        EngineLoop.DestroyNow(root);
            active = new Scene { name = sceneName };
            GameObject go = Views.Build(sceneName);
            if (go != null)
                Views.GoLive(go);
        }
    }
}
