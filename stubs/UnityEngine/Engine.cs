// Stand-in for Unity's player loop (Unity engine core): the host API that runs frames, destroys objects and resets the world.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        // When true, Run keeps pace with the wall clock (the game also reads DateTime.Now).
        public static bool realTime = true;

        internal static readonly List<GameObject> s_objects = new();
        internal static readonly List<MonoBehaviour> s_behaviours = new();
        internal static readonly List<Coroutine> s_coroutines = new();
        internal static readonly List<Action> s_pendingLoads = new();
        static readonly List<(Object obj, double at)> s_toDestroy = new();
        internal static double s_time;
        internal static int s_frame;
        internal static bool s_inFrame;

        // One frame: Start for new behaviours, FixedUpdate, physics, Update, coroutines, LateUpdate, then destroys and scene loads.
        public static void Step()
        {
            s_frame++;
            // Each frame lasts exactly one fixed step and runs FixedUpdate once; Unity's frames
            // vary in length and run FixedUpdate as often as the elapsed time needs, possibly zero
            // times.
            s_time += Time.fixedDeltaTime;
            s_inFrame = true;
            try
            {
                foreach (var b in s_behaviours.ToArray())
                    if (b.m_on && !b.m_started && !b.m_destroyed) { b.m_started = true; b.CallMessage("Start"); }
                Each("FixedUpdate");
                try { Physics.Simulate(Time.fixedDeltaTime); } catch (Exception e) { Debug.LogException(e); }
                Each("Update");
                foreach (var c in s_coroutines.ToArray()) if (c.Ready()) c.Advance();
                s_coroutines.RemoveAll(c => c.m_done);
                Each("LateUpdate");
                foreach (var d in s_toDestroy.Where(d => d.at <= s_time + 1e-6).ToArray()) { s_toDestroy.Remove(d); DestroyNow(d.obj); }
            }
            finally { s_inFrame = false; }
            foreach (var load in s_pendingLoads.ToArray())
            {
                s_pendingLoads.Remove(load);
                try { load(); } catch (Exception e) { Debug.LogException(e); }
            }
            s_behaviours.RemoveAll(b => b.m_destroyed);
        }

        static void Each(string message)
        {
            foreach (var b in s_behaviours.ToArray())
                if (b.m_on && b.m_started && !b.m_destroyed && b.HasMessage(message)) b.CallMessage(message);
        }

        // Runs frames for that much game time; paced with the wall clock while realTime is true.
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.fixedDeltaTime);
            var clock = Stopwatch.StartNew();
            for (int i = 1; i <= frames; i++)
            {
                Step();
                if (!realTime) continue;
                var ahead = TimeSpan.FromSeconds(i * (double)Time.fixedDeltaTime) - clock.Elapsed;
                if (ahead > TimeSpan.Zero) Thread.Sleep(ahead);
            }
        }

        // Destroys every scene object (DontDestroyOnLoad ones too; prefab assets stay) and starts time again.
        public static void Reset()
        {
            foreach (var go in s_objects.ToArray()) if (!go.m_destroyed && go.transform.m_parent == null && !go.m_assetRoot) DestroyNow(go);
            s_behaviours.RemoveAll(b => b.m_destroyed);
            s_coroutines.Clear(); s_pendingLoads.Clear(); s_toDestroy.Clear();
            s_time = 0; s_frame = 0;
            SceneManager.Clear();
        }

        internal static void Register(Behaviour b) { if (b is MonoBehaviour mb) s_behaviours.Add(mb); }

        // Brings every behaviour of the subtree in line with its active state (Awake, OnEnable, OnDisable).
        internal static void Activate(GameObject go)
        {
            foreach (var c in go.m_components.ToArray()) if (c is Behaviour b) b.UpdateState();
            foreach (var child in go.transform.m_children.ToArray()) Activate(child.gameObject);
        }

        internal static void ScheduleDestroy(Object obj, float delay) => s_toDestroy.Add((obj, s_time + delay));

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed) return;
            if (obj is Component c)
            {
                // Destroying a Transform here destroys its whole GameObject; Unity refuses that
                // and logs an error.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is Behaviour b) Disable(b);
                c.m_gameObject.m_components.Remove(c);
                c.m_destroyed = true;
                return;
            }
            var go = (GameObject)obj;
            var all = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
            var behaviours = all.SelectMany(g => g.m_components.OfType<Behaviour>()).ToList();
            foreach (var b in behaviours) if (b.m_on) { b.m_on = false; (b as MonoBehaviour)?.StopAllCoroutines(); b.CallMessage("OnDisable"); }
            foreach (var b in behaviours) if (b.m_awoken && !b.m_destroyed) b.CallMessage("OnDestroy");
            go.transform.m_parent?.m_children.Remove(go.transform);
            go.transform.m_parent = null;
            foreach (var g in all) { g.m_destroyed = true; foreach (var k in g.m_components) k.m_destroyed = true; }
            s_objects.RemoveAll(g => g.m_destroyed);
        }

        static void Disable(Behaviour b)
        {
            if (b.m_on) { b.m_on = false; b.CallMessage("OnDisable"); }
            (b as MonoBehaviour)?.StopAllCoroutines();
            if (b.m_awoken) b.CallMessage("OnDestroy");
        }
    }
}
