// Stand-in for Unity's uGUI (UnityEngine.UI) and events (UnityEngine.Events): graphics, buttons and
// sliders as plain values; UnityEvent keeps and calls its listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();

        public void Invoke()
        {
            foreach (var c in calls.ToList()) c();
        }

        // A copied object's listeners that point at the copied tree call the copies.
        internal UnityEvent CopyRemapped(Dictionary<Object, Object> map)
        {
            var e = new UnityEvent();
            foreach (var c in calls)
                e.calls.Add(c.Target is Object o && map.TryGetValue(o, out var to)
                    ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), to, c.Method)
                    : c);
            return e;
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        static Material uiMaterial;
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public Material material { get; set; }
        public Material defaultMaterial => uiMaterial ?? (uiMaterial = new Material(new Shader()));
        /// <summary>
        /// Does nothing in this stub. Unity resizes the RectTransform to the sprite's pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1;
        public int fillOrigin { get; set; }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        /// <summary>
        /// Here the width is a flat 14 per character: "abc" gives 42, and null counts as empty.
        /// Unity measures the font's glyphs.
        /// </summary>
        public float preferredWidth => (text ?? "").Length * 14f;
        public TextGenerationSettings GetGenerationSettings(Vector2 extents) => new TextGenerationSettings { generationExtents = extents };
    }

    public struct SpriteState
    {
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
        public SpriteState spriteState { get; set; }
        public Image image => GetComponent<Image>();
    }

    public class Button : Selectable, EventSystems.IPointerClickHandler
    {
        public UnityEvent onClick { get; private set; } = new UnityEvent();

        // A click reaching the button (EventPermeate passes one on) calls onClick while it is usable.
        public void OnPointerClick(EventSystems.PointerEventData eventData)
        {
            if (gameObject.activeInHierarchy && enabled && interactable) onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        public float value { get; set; }
    }

    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(1920, 1080);
    }
}
