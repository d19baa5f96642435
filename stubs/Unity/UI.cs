// Stand-in for UnityEngine.UI (and UnityEngine.Events): the widgets' state that the game's scripts
// read and write. Nothing is drawn; the host prints the texts and image names as its screen.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToArray()) l(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Image : Graphic
    {
        public float fillAmount = 1f;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable { }

    public class InputField : Selectable
    {
        /// <summary>
        /// A plain field in this stub, so writing it raises no change event, unlike Unity's
        /// InputField, whose text setter calls onValueChanged.
        /// </summary>
        public string text = string.Empty;
        public Graphic placeholder;
    }

    public class Slider : Selectable
    {
        public float minValue, maxValue = 1f;
        float current;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        public float value
        {
            get => current;
            set
            {
                float v = value < minValue ? minValue : value > maxValue ? maxValue : value;
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : Behaviour
    {
        public bool inertia = true;
        public Vector2 velocity;
        RectTransform contentRect;
        /// <summary>
        /// Setting content here also records this scroll rect in the RectTransform's scrolledBy
        /// field, a link Unity's ScrollRect does not make.
        /// </summary>
        public RectTransform content { get => contentRect; set { contentRect = value; value.scrolledBy = this; } }
        public UnityEvent<Vector2> onValueChanged = new UnityEvent<Vector2>();
    }
}

namespace UnityEngine.UI.Extensions
{
    /// <summary>The UI extensions package is named in using lines only; this marks its namespace.</summary>
    public static class ExtensionsNamespace { }
}
