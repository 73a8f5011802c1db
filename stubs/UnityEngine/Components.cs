// Stand-in for Unity's built-in components as plain recorded values: Camera (identity screen
// mapping; its scripts' OnRenderImage is called each frame), Canvas, AudioSource, Animator,
// ParticleSystem and VideoPlayer. Nothing is drawn or played.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public static Camera main => Engine.LiveComponents().OfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.CompareTag("MainCamera"));

        // World units are screen pixels.
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;

        internal void Render()
        {
            if (!enabled) return;
            foreach (var b in gameObject.components.OfType<MonoBehaviour>().Where(b => b.enabled).ToList())
                Engine.Message(b, "OnRenderImage", new RenderTexture(Screen.width, Screen.height), new RenderTexture(Screen.width, Screen.height));
        }
    }

    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceCamera;
        public Camera worldCamera { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop in this stub, unlike Unity, where it turns false once
        /// the clip has finished playing.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public struct AnimatorStateInfo
    {
        public int shortNameHash { get; internal set; }
    }

    public class Animator : Behaviour
    {
        /// <summary>Every trigger set, in order.</summary>
        public readonly List<string> triggers = new List<string>();
        public readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        public readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        public float speed { get; set; } = 1;
        int stateHash;

        public void SetTrigger(string name) => triggers.Add(name);
        public void SetInteger(string name, int value) => integers[name] = value;
        public void SetLayerWeight(int layerIndex, float weight) => layerWeights[layerIndex] = weight;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { shortNameHash = stateHash };
        /// <summary>
        /// Play ignores the layer and the time, and setting a trigger never changes the state in
        /// this stub, so GetCurrentAnimatorStateInfo reports only the last hash passed to Play,
        /// unlike Unity, which reports the state the controller is actually in.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime) => stateHash = stateNameHash;

        internal override Component CloneShallow()
        {
            var a = new Animator { speed = speed, stateHash = stateHash };
            foreach (var p in integers) a.integers[p.Key] = p.Value;
            return a;
        }
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public Color startColor { get; private set; }
        public float rateOverTime { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        // The modules write through to their particle system, as Unity's do.
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxGradient startColor { set => ps.startColor = value.color; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve rateOverTime { set => ps.rateOverTime = value.constant; }
        }

        public struct MinMaxCurve
        {
            internal float constant;
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve { constant = constant };
        }

        public struct MinMaxGradient
        {
            internal Color color;
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient { color = color };
        }
    }
}

namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }
}

namespace UnityEngine.SocialPlatforms
{
    // The namespace is imported by the game; nothing in it is used.
    internal static class Placeholder { }
}
