// Stand-in for the game engine (UnityEngine): GameObject, Component, Behaviour, MonoBehaviour (coroutines,
// Invoke), and the yield instructions. The lifecycle itself is driven by Engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal Transform tr;
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeFlag = true, keepOnLoad, asset, destroying;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, Type.EmptyTypes) { }

        /// <summary>typeof(RectTransform) among the types makes the transform a RectTransform.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tr = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            tr.go = this;
            this.components.Add(tr);
            Engine.roots.Add(this);
            foreach (Type t in components)
            {
                if (t != typeof(RectTransform) && t != typeof(Transform)) { AddComponent(t); }
            }
        }

        public Transform transform { get { return tr; } }

        public bool activeSelf { get { return activeFlag; } }

        public bool activeInHierarchy
        {
            // A destroyed object reads as inactive in this stub, while Unity throws a
            // MissingReferenceException when a destroyed object's properties are read.
            get { return !destroyed && activeFlag && (tr.parentT == null ? !asset : tr.parentT.go.activeInHierarchy); }
        }

        public void SetActive(bool value) { Engine.SetActive(this, value); }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType, true); }

        public T GetComponent<T>()
        {
            foreach (Component c in components) { if (c is T t) { return t; } }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) { if (type.IsInstanceOfType(c)) { return c; } }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components) { if (c is T t) { found.Add(t); } }
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go == null ? null : go.tr; } }

        public override string name
        {
            get { return go == null ? base.name : go.name; }
            set { if (go == null) { base.name = value; } else { go.name = value; } }
        }

        internal override bool Alive { get { return !destroyed && !(go is null) && !go.destroyed; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool isEnabled = true;

        /// <summary>Enabling or disabling a script on an active object calls OnEnable / OnDisable.</summary>
        public bool enabled { get { return isEnabled; } set { Engine.SetEnabled(this, value); } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, onEnabled;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName)
        {
            if (!Engine.CanStartCoroutine(this)) { return null; }
            IEnumerator routine = Engine.CallMethod(this, methodName) as IEnumerator;
            if (routine == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) { routine.done = true; } }

        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.routine == routine); }

        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.method == methodName); }

        public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

        /// <summary>Calls the named method (public or private, no parameters) after time seconds of game time.</summary>
        public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>A running coroutine; yielding it waits until it ends.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal bool done;
        internal int wait;          // 0 next frame, 1 game time, 2 fixed step, 3 another coroutine
        internal int stamp;         // frame in which it last yielded
        internal double resumeAt;
        internal Coroutine inner;
        internal Coroutine() { }
    }
}
