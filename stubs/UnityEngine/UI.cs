// Stand-in for the Unity engine's UI, events and pointer events: the widgets the game reads and writes, with their events.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase Copy();
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (var c in calls.ToList()) c(); }
        internal override UnityEventBase Copy() { return new UnityEvent(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg) { foreach (var c in calls.ToList()) c(arg); }
        internal override UnityEventBase Copy() { return new UnityEvent<T0>(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : MonoBehaviour
    {
        float current;
        /// <summary>
        /// In this stub minValue and maxValue are plain fields, so changing them leaves the current
        /// value as it is; in Unity, setting either bound re-clamps value and can raise
        /// onValueChanged.
        /// </summary>
        public float minValue;
        public float maxValue = 1;
        public bool wholeNumbers;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(wholeNumbers ? Mathf.RoundToInt(value) : value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Camera pressEventCamera;
    }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>Only what the game's `using` needs.</summary>
    public interface ILocalUser { }
}
