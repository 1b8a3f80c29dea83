// Stand-in for the game engine (UnityEngine): built-in components and assets — Camera, sphere colliders and
// Physics.Raycast, Input touches, Animator, AudioSource/AudioClip (no sound), ParticleSystem, Light, Renderer,
// Material, Sprite, Rigidbody. They hold the values and calls the scripts make.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A perspective camera on a 1080 x 1920 screen; ScreenPointToRay and WorldToScreenPoint agree.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        /// <summary>The first active, enabled camera in the scene.</summary>
        public static Camera main
        {
            get
            {
                // Takes the first enabled camera on an active object in hierarchy order with no
                // tag check; Unity's Camera.main returns the first enabled camera tagged
                // MainCamera.
                foreach (GameObject r in Engine.Roots)
                {
                    foreach (GameObject g in Engine.Subtree(r, new List<GameObject>()))
                    {
                        Camera c = g.GetComponent<Camera>();
                        if (c != null && c.enabled && g.activeInHierarchy) { return c; }
                    }
                }
                return null;
            }
        }

        float TanHalf { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
        static float Aspect { get { return Screen.width / (float)Screen.height; } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float w = Screen.width * 0.5f, h = Screen.height * 0.5f;
            if (Math.Abs(p.z) < 1e-6f) { return new Vector3(w, h, 0f); }
            return new Vector3(w + p.x / (p.z * TanHalf * Aspect) * w, h + p.y / (p.z * TanHalf) * h, p.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float w = Screen.width * 0.5f, h = Screen.height * 0.5f;
            Vector3 dir = new Vector3((position.x - w) / w * TanHalf * Aspect, (position.y - h) / h * TanHalf, 1f);
            return new Ray(transform.position, transform.rotation * dir);
        }
    }

    public struct Ray
    {
        Vector3 dir;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
        public Vector3 origin { get; set; }
        public Vector3 direction { get { return dir; } set { dir = value.normalized; } }
        public Vector3 GetPoint(float distance) { return origin + dir * distance; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public class Collider : Behaviour { }

    /// <summary>World centre = transform.TransformPoint(center); world radius = radius * largest |lossyScale|.</summary>
    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public Vector3 center { get; set; } = Vector3.zero;

        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public static class Physics
    {
        /// <summary>The nearest active sphere collider the ray enters within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            bool hit = false;
            foreach (GameObject r in Engine.Roots)
            {
                foreach (GameObject g in Engine.Subtree(r, new List<GameObject>()))
                {
                    if (!g.activeInHierarchy) { continue; }
                    foreach (SphereCollider c in g.GetComponents<SphereCollider>())
                    {
                        if (!c.enabled) { continue; }
                        Vector3 oc = ray.origin - c.WorldCenter;
                        float rad = c.WorldRadius;
                        float b = Vector3.Dot(oc, ray.direction), disc = b * b - (oc.sqrMagnitude - rad * rad);
                        if (disc < 0f) { continue; }
                        float t = -b - (float)Math.Sqrt(disc);
                        if (t < 0f || t > maxDistance || (hit && t >= hitInfo.distance)) { continue; }
                        hit = true;
                        hitInfo = new RaycastHit { point = ray.GetPoint(t), distance = t, collider = c };
                    }
                }
            }
            return hit;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
        public int fingerId { get; set; }
    }

    /// <summary>Touches delivered by Engine.Touch, each seen during exactly one frame.</summary>
    public static class Input
    {
        public static int touchCount { get { return Engine.touches.Count; } }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= Engine.touches.Count) { throw new ArgumentException("Index out of bounds."); }
            return Engine.touches[index];
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) { return name == state; }
    }

    /// <summary>Parameters only; with no clips every transition ends at the frame's animation step:
    /// the state is "IdleOpened" while bool "Opened" is true, else "IdleClosed". Triggers are consumed there.</summary>
    public class Animator : Behaviour
    {
        internal static readonly HashSet<Animator> changed = new HashSet<Animator>();
        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] readonly HashSet<string> triggers = new HashSet<string>();
        [NonSerialized] string state = "IdleClosed";

        public void SetBool(string name, bool value) { bools[name] = value; changed.Add(this); }

        public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }

        public void SetTrigger(string name) { triggers.Add(name); changed.Add(this); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(state); }

        internal static void EvaluateAll()
        {
            foreach (Animator a in changed)
            {
                a.state = a.GetBool("Opened") ? "IdleOpened" : "IdleClosed";
                a.triggers.Clear();
            }
            changed.Clear();
        }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    /// <summary>No sound: isPlaying is true from Play (or after PlayDelayed's delay) until the clip's length has
    /// passed in game time (forever when looping), or until Pause / Stop.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        [NonSerialized] bool active, paused;
        [NonSerialized] double startAt, played;

        double Elapsed { get { return paused ? played : played + Math.Max(0.0, Engine.time - startAt); } }

        public bool isPlaying
        {
            get { return active && !paused && clip != null && Engine.time + 1e-6 >= startAt && (loop || Elapsed + 1e-6 < clip.length); }
        }

        public void Play() { PlayDelayed(0f); }

        public void PlayDelayed(float delay)
        {
            active = true;
            paused = false;
            played = 0;
            startAt = Engine.time + delay;
        }

        public void Stop() { active = paused = false; played = 0; }

        public void Pause()
        {
            if (!active || paused) { return; }
            played = Elapsed;
            paused = true;
        }
    }

    public class ParticleSystem : Component
    {
        float size = 1f;
        [NonSerialized] bool playing;

        public bool isPlaying { get { return playing; } }
        /// <summary>
        /// Play only sets a flag that nothing clears, so isPlaying stays true and no particles
        /// exist; a Unity particle system emits particles and stops playing once a non-looping run
        /// has ended.
        /// </summary>
        public void Play() { playing = true; }
        public MainModule main { get { return new MainModule(this); } }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public MinMaxCurve startSize { get { return new MinMaxCurve(system.size); } set { system.size = value.constant; } }
            public float startSizeMultiplier { get { return system.size; } set { system.size = value; } }
        }

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public Color color { get; set; } = Color.white;
    }

    public class Renderer : Component
    {
        Material[] mats = new Material[0];

        /// <summary>
        /// The getter returns the stored Material itself, and materials copies only the array
        /// around the same Material objects; Unity's Renderer.material and materials hand back
        /// per-renderer instances of the materials.
        /// </summary>
        public Material material
        {
            get { return mats.Length > 0 ? mats[0] : null; }
            set { if (mats.Length == 0) { mats = new Material[1]; } mats[0] = value; }
        }

        public Material[] materials
        {
            get { return (Material[])mats.Clone(); }
            set { mats = value == null ? new Material[0] : (Material[])value.Clone(); }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Material : Object { }

    public class Sprite : Object { }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        /// <summary>
        /// The force is added straight to velocity, ignoring mass, force mode and time step; Unity
        /// applies it in the next physics step, scaled by the body's mass.
        /// </summary>
        public void AddForce(Vector3 force) { velocity += force; }
    }
}
