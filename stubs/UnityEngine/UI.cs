// Stand-in for the game engine's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): Text, Image,
// Button, Slider, ScrollRect, UnityEvent, and an event system under which no UI is ever hit.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        /// <summary>Runs listeners in order; one that throws is logged and ends this call, as in the engine.</summary>
        internal static void Run(Action call)
        {
            try { call(); }
            catch (Exception e) { Debug.LogException(e); throw new ListenerFailed(); }
        }

        internal sealed class ListenerFailed : Exception { }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        public void RemoveAllListeners() { calls.Clear(); }

        public void Invoke()
        {
            try { foreach (UnityAction call in calls.ToArray()) { Run(() => call()); } }
            catch (ListenerFailed) { }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
        public void RemoveAllListeners() { calls.Clear(); }

        public void Invoke(T0 arg0)
        {
            try { foreach (UnityAction<T0> call in calls.ToArray()) { Run(() => call(arg0)); } }
            catch (ListenerFailed) { }
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class TextGenerator
    {
        readonly string text;
        internal TextGenerator(string text) { this.text = text; }

        /// <summary>The lines of the text: one per line break, plus one; 0 when empty.</summary>
        public int lineCount { get { return string.IsNullOrEmpty(text) ? 0 : text.Split('\n').Length; } }
    }

    public class Text : Graphic
    {
        string value = "";

        public Text() { color = new Color(0.196f, 0.196f, 0.196f, 1f); }

        public string text { get { return value; } set { this.value = value ?? ""; } }
        public int fontSize { get; set; } = 14;
        public TextGenerator cachedTextGenerator { get { return new TextGenerator(value); } }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        float current;

        public float minValue { get; set; } = 0f;
        public float maxValue { get; set; } = 1f;
        /// <summary>
        /// This stub only clamps the value. Unity's Slider also raises onValueChanged, and it
        /// clamps the value again when minValue or maxValue changes.
        /// </summary>
        public float value { get { return current; } set { current = Mathf.Clamp(value, minValue, maxValue); } }
    }

    /// <summary>Setting a normalized position (clamped to 0..1) raises onValueChanged with the new position.</summary>
    public class ScrollRect : Behaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        Vector2 position = new Vector2(0f, 1f);

        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        public Vector2 normalizedPosition
        {
            get { return position; }
            set
            {
                Vector2 p = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
                if (p == position) { return; }
                position = p;
                onValueChanged.Invoke(p);
            }
        }

        public float verticalNormalizedPosition { get { return position.y; } set { normalizedPosition = new Vector2(position.x, value); } }
        public float horizontalNormalizedPosition { get { return position.x; } set { normalizedPosition = new Vector2(value, position.y); } }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>current is the first active event system in the scene, else a hidden one that is always there;
    /// RaycastAll finds no UI under any point.</summary>
    public class EventSystem : Behaviour
    {
        static readonly EventSystem fallback = new EventSystem { name = "EventSystem" };

        internal override bool Alive { get { return go is null ? !destroyed : base.Alive; } }

        public static EventSystem current
        {
            get
            {
                foreach (GameObject r in Engine.Roots)
                {
                    foreach (GameObject g in Engine.Subtree(r, new List<GameObject>()))
                    {
                        EventSystem e = g.GetComponent<EventSystem>();
                        if (e != null && e.enabled && g.activeInHierarchy) { return e; }
                    }
                }
                // Unity gives null when no event system is active. This stub returns the hidden
                // fallback instead, so callers never get null here.
                return fallback;
            }
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { raycastResults.Clear(); }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
