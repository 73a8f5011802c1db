// Stand-in for DOTween's static entry points (DOTween.Sequence, DOTween.To) and the getter/setter
// delegates of DG.Tweening.Core.
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
            => new ValueTween<int>(null, getter, setter, endValue, duration, (a, b, t) => (int)System.Math.Round(a + (b - a) * t));

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => new ValueTween<float>(null, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Options
{
    // The game imports this namespace and names nothing in it.
    internal static class Placeholder { }
}
