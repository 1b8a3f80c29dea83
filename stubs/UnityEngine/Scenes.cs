// Stand-in for the game engine (UnityEngine, UnityEngine.SceneManagement): scenes by build index, asynchronous
// loads, Application, Screen, Handheld and an in-memory PlayerPrefs.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        /// <summary>
        /// Unity gives the scene's asset name. This stub builds the name from the build index, so
        /// build index 2 gives "Scene2".
        /// </summary>
        public string name { get { return "Scene" + buildIndex; } }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.activeScene }; }

        /// <summary>Progress climbs to 0.9 within three frames; once allowSceneActivation is true the scene
        /// loads at the end of a frame (Engine.LoadScene).</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            AsyncOperation op = new AsyncOperation(sceneBuildIndex);
            Engine.loads.Add(op);
            return op;
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal readonly int sceneIndex;
        int steps;
        bool finished;

        internal AsyncOperation(int sceneIndex) { this.sceneIndex = sceneIndex; }

        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get { return finished; } }
        public float progress { get { return finished ? 1f : steps >= 3 ? 0.9f : steps * 0.3f; } }

        internal bool Ready { get { return allowSceneActivation && steps >= 3; } }
        internal void Advance() { steps++; }
        internal void Finish() { finished = true; }
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static class Application
    {
        public static string persistentDataPath { get { return Engine.DataPath; } }
        /// <summary>
        /// These are fixed values here. Unity reports the version set in Player Settings and the
        /// platform that is actually running.
        /// </summary>
        public static string version { get { return "1.0"; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;

        /// <summary>At the end of the frame every object is destroyed (OnDisable, OnDestroy run); then Engine.HasQuit.</summary>
        public static void Quit() { Engine.quitRequested = true; }

        /// <summary>
        /// Prints the address to standard output. Unity opens it, for example in the browser.
        /// </summary>
        public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL: " + url); }
    }

    public static class Screen
    {
        /// <summary>
        /// This stub always reports a portrait size of 1080 by 1920. Unity reports the real screen
        /// resolution.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

    public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

    public static class Handheld
    {
        /// <summary>Logs the movie and returns at once.</summary>
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Debug.Log("PlayFullScreenMovie: " + path);
            return true;
        }
    }

    /// <summary>In memory only; cleared by Engine.Reset.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static void SetInt(string key, int value) { ints[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { int v; return ints.TryGetValue(key, out v) ? v : defaultValue; }
        public static bool HasKey(string key) { return ints.ContainsKey(key); }
        public static void Save() { }
        public static void DeleteAll() { ints.Clear(); }
    }
}
