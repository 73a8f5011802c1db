// Stand-in for Unity's MonoBehaviour, coroutines and yield instructions. Coroutines run to their
// first yield at once and are resumed by the frame loop in Engine.cs.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableSent;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy || destroyed)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Engine.coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine == null) return;
            foreach (var co in Engine.coroutines)
                if (co.owner == this && co.routine == routine) co.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var co in Engine.coroutines)
                if (co.owner == this) co.done = true;
        }

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            var m = Engine.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError($"Trying to Invoke method: {GetType().Name}.{methodName} couldn't be called."); return; }
            Engine.invokes.Add(new Engine.PendingInvoke { owner = this, method = m, due = Time.time + time, repeat = repeatRate });
        }

        internal override Component CloneShallow() => (Component)Activator.CreateInstance(GetType(), true);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public class CustomYieldInstruction : IEnumerator
    {
        public virtual bool keepWaiting => false;
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        /// <summary>
        /// keepWaiting is not overridden, so it stays false. Unity's class keeps waiting until the
        /// time has passed. Here the wait happens only when a coroutine yields it, through the
        /// realUntil case in Coroutine.Advance. Stepped by hand as an enumerator, it ends at once.
        /// </summary>
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        // What the coroutine waits for: a scaled or real time, the end of the frame, a fixed step,
        // a predicate or another coroutine.
        internal float scaledUntil = -1, realUntil = -1;
        internal bool endOfFrame, fixedStep;
        internal CustomYieldInstruction custom;
        internal Coroutine inner;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Ready(Engine.Phase phase)
        {
            if (done) return false;
            if (endOfFrame) return phase == Engine.Phase.EndOfFrame;
            if (fixedStep) return phase == Engine.Phase.Fixed;
            if (phase != Engine.Phase.Update) return false;
            if (inner != null) return inner.done;
            if (scaledUntil >= 0) return Time.time >= scaledUntil - 1e-5f;
            if (realUntil >= 0) return Time.realtimeSinceStartup >= realUntil - 1e-5f;
            if (custom != null) return !custom.keepWaiting;
            return true;
        }

        internal void Advance()
        {
            scaledUntil = realUntil = -1;
            endOfFrame = fixedStep = false;
            custom = null;
            inner = null;
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Engine.Report(e); more = false; }
            if (!more) { done = true; return; }
            switch (routine.Current)
            {
                case WaitForSeconds w: scaledUntil = Time.time + w.seconds; break;
                case WaitForSecondsRealtime r: realUntil = Time.realtimeSinceStartup + r.seconds; break;
                case CustomYieldInstruction c: custom = c; break;
                case WaitForEndOfFrame _: endOfFrame = true; break;
                case WaitForFixedUpdate _: fixedStep = true; break;
                case Coroutine c: inner = c; break;
                case IEnumerator e: inner = owner.StartCoroutine(e); break;
                case AsyncOperation op: custom = new WaitUntil(() => op.isDone); break;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type requiredComponent;
        public RequireComponent(Type requiredComponent) { this.requiredComponent = requiredComponent; }
    }
}
