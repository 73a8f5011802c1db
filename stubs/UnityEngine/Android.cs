// Stand-in for Unity's Android bridge, as a plain device: calls into Java return default values,
// or a new plain object where an object is asked for (so UnityPlayer.currentActivity is there).
// The activity runs what is posted with runOnUiThread, and the game's own activity answers
// TestShare(path) as a share that succeeded: the app leaves, UnitySendMessage("GameManager",
// "ShareSuccess") arrives, and the app comes back. The SDK's calls are answered by AndroidSdk
// through the proxies they hand over (AndroidJavaProxy.Invoke calls the proxy's method).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        internal readonly string className;
        /// <summary>The Java fields Get reads (an SDK user's).</summary>
        internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        static T Default<T>() => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("java.lang.Object") : default;

        public void Call(string methodName, params object[] args)
        {
            if (methodName == "runOnUiThread" && args.Length == 1 && args[0] is AndroidJavaRunnable run) run();
            else if (methodName == "TestShare" && className == "com.unity3d.player.UnityPlayerActivity")
            {
                Engine.SetFocus(false);
                GameObject.Find("GameManager")?.SendMessage("ShareSuccess");
                Engine.SetFocus(true);
            }
            else AndroidSdk.Call(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args) => Default<T>();
        public void CallStatic(string methodName, params object[] args) => AndroidSdk.Call(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Default<T>();
        public T Get<T>(string fieldName) => fields.TryGetValue(fieldName, out var value) ? (T)value : Default<T>();

        public T GetStatic<T>(string fieldName)
            => className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject)
                ? (T)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity")
                : Default<T>();

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }

        /// <summary>Java calling the interface: the proxy's own method of that name and arity.</summary>
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            GetType().GetMethods().Single(m => m.Name == methodName && m.GetParameters().Length == args.Length).Invoke(this, args);
            return null;
        }
    }
}
