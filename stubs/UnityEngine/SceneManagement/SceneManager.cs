// Stand-in for UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode) and UnityEngine.AsyncOperation (Unity engine), written for the game's scripts.
using StandIn;

namespace UnityEngine
{
    public partial class AsyncOperation : YieldInstruction
    {
        internal string scene;
        internal SceneManagement.LoadSceneMode mode;
        internal int startFrame;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public partial struct Scene
    {
        internal int handle;
        internal Host.SceneData Data { get { int h = handle; return Host.scenes.Find(s => s.handle == h && h != 0); } }
        public string name => Data?.name;
        public bool isLoaded => Data != null;
        public int buildIndex => Data?.buildIndex ?? -1;
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static partial class SceneManager
    {
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Host.RequestLoad(sceneName, mode);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (sceneBuildIndex >= 0 && sceneBuildIndex < Host.sceneOrder.Count) Host.RequestLoad(Host.sceneOrder[sceneBuildIndex], mode);
            else Debug.LogError("Cannot load scene: Invalid scene name (empty string) and invalid build index " + sceneBuildIndex);
        }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!Host.builders.ContainsKey(sceneName)) { Host.UnknownScene(sceneName); return null; }
            var op = new AsyncOperation { scene = sceneName, mode = mode, startFrame = Time.frame };
            Host.loads.Add(op);
            return op;
        }
        public static bool UnloadScene(Scene scene) => Host.Unload(scene.Data);
        public static Scene GetActiveScene() => new Scene { handle = Host.activeScene?.handle ?? 0 };
        public static bool SetActiveScene(Scene scene) { var d = scene.Data; if (d == null) return false; Host.activeScene = d; return true; }
        /// <summary>
        /// Matches the name only, while Unity also accepts the scene's path.
        /// </summary>
        public static Scene GetSceneByName(string name) => new Scene { handle = Host.scenes.Find(s => s.name == name)?.handle ?? 0 };
    }
}
