// Stand-in for Unity's SceneManagement: scenes are built by builders the host registered with
// Engine.RegisterScene; LoadScene takes effect at the end of the frame, and LoadSceneAsync holds its
// progress at 0.9 until allowSceneActivation is set.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.LoadAsync(sceneName);

        internal static void RaiseLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal readonly string scene;
        internal AsyncOperation(string scene) { this.scene = scene; }

        public bool allowSceneActivation { get; set; } = true;
        public float progress { get; private set; }
        public bool isDone { get; private set; }

        // The scene's data is read on the first frame; it is switched to once activation is allowed.
        internal void Tick()
        {
            if (progress < 0.9f)
            {
                progress = 0.9f;
                return;
            }
            if (!allowSceneActivation) return;
            progress = 1;
            isDone = true;
            Engine.AsyncDone(this);
        }
    }
}
