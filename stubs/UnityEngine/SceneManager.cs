// Stand-in for UnityEngine.SceneManagement (Unity engine core): scenes are builders registered by the host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly int handle;
        internal Scene(int handle) { this.handle = handle; }
        SceneManager.Loaded Data { get { int h = handle; return SceneManager.s_loaded.FirstOrDefault(s => s.handle == h); } }
        public string name => Data?.name;
        public bool isLoaded => Data != null;
        public bool IsValid() => handle != 0;
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        internal sealed class Loaded { public string name; public int handle; }
        static readonly Dictionary<string, Action> s_builders = new();
        internal static readonly List<Loaded> s_loaded = new();
        static readonly HashSet<string> s_loading = new();
        static int s_nextHandle;
        internal static Scene s_active;

        static SceneManager() => Clear();
        internal static void Clear()
        {
            s_loaded.Clear(); s_loading.Clear();
            s_loaded.Add(new Loaded { name = "Untitled", handle = ++s_nextHandle });
            s_active = new Scene(s_nextHandle);
        }

        // Host API: the code that builds a scene (its objects and their references) under that name.
        public static void RegisterScene(string name, Action build) => s_builders[name] = build;

        public static Scene GetActiveScene() => s_active;
        public static Scene GetSceneByName(string name) => new(s_loaded.FirstOrDefault(s => s.name == name)?.handle ?? 0);

        // Called from game code during a frame, the load happens at the end of that frame (as Unity: not at once);
        // called from the host between frames, at once.
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!s_builders.TryGetValue(sceneName, out var build)) { Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings"); return; }
            if (!Engine.s_inFrame) Load(sceneName, build, mode);
            else if (s_loading.Add(sceneName)) Engine.s_pendingLoads.Add(() => { s_loading.Remove(sceneName); Load(sceneName, build, mode); });
        }

        // Destroys the root objects of that loaded scene (at the end of the frame when called during one).
        public static void UnloadSceneAsync(string sceneName)
        {
            // Unlike Unity's UnloadSceneAsync, this returns no AsyncOperation to wait on.
            var scene = s_loaded.FirstOrDefault(s => s.name == sceneName);
            if (scene == null) return;
            if (Engine.s_inFrame) { Engine.s_pendingLoads.Add(() => Unload(scene)); return; }
            Unload(scene);
        }

        static void Unload(Loaded scene)
        {
            foreach (var go in Engine.s_objects.ToArray())
                if (!go.m_destroyed && go.transform.m_parent == null && go.m_sceneHandle == scene.handle && !go.m_dontDestroy) Engine.DestroyNow(go);
            // Unity refuses to unload the last loaded scene, but here it is removed anyway; with
            // none left, s_active keeps the old handle and its isLoaded turns false.
            s_loaded.Remove(scene);
            if (s_active.handle == scene.handle && s_loaded.Count > 0) s_active = new Scene(s_loaded[0].handle);
        }

        static void Load(string name, Action build, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in Engine.s_objects.ToArray())
                    if (!go.m_destroyed && go.transform.m_parent == null && !go.m_dontDestroy && !go.m_assetRoot) Engine.DestroyNow(go);
                s_loaded.Clear();
            }
            var scene = new Loaded { name = name, handle = ++s_nextHandle };
            s_loaded.Add(scene);
            var before = s_active;
            s_active = new Scene(scene.handle);
            try { build(); }
            finally { if (mode == LoadSceneMode.Additive && before.isLoaded) s_active = before; }
        }
    }
}
