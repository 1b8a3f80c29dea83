// Stand-in support for the ad services (AdMob and Unity Ads stand-ins): runs their "loaded" callbacks
// on the next engine frame, from a hidden DontDestroyOnLoad object made on first use.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Common
{
    internal static class NextFrame
    {
        static readonly List<Action> pending = new List<Action>();
        static Runner runner;

        static NextFrame()
        {
            Engine.Resetting += () => { pending.Clear(); runner = null; };
        }

        public static void Run(Action action)
        {
            pending.Add(action);
            if (runner == null)
            {
                GameObject go = new GameObject("AdService");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
        }

        internal class Runner : MonoBehaviour
        {
            void Update()
            {
                Action[] due = pending.ToArray();
                pending.Clear();
                foreach (Action action in due)
                {
                    try { action(); }
                    catch (Exception e) { Debug.LogError(e.ToString()); }
                }
            }
        }
    }
}
