// Stand-in for Unity's UnityEngine.SceneManagement: scenes are registered by build index with code that builds them; a load runs at the end of the frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        class Entry { public int index; public string name; public Action build; }
        class Pending { public Entry entry; public LoadSceneMode mode; public AsyncOperation op; }

        static readonly List<Entry> scenes = new List<Entry>();
        static readonly List<Pending> pending = new List<Pending>();
        static Scene active = new Scene { name = "", buildIndex = -1 };
        static bool loadedAny, hooked;

        public static void Register(int buildIndex, string name, Action build)
        {
            scenes.RemoveAll(e => e.index == buildIndex);
            scenes.Add(new Entry { index = buildIndex, name = name, build = build });
            if (buildIndex == 0 && !loadedAny) active = new Scene { name = name, buildIndex = 0 };
        }

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { Queue(Find(sceneBuildIndex), mode, null); }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Queue(Find(sceneName), mode, null); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            return Queue(Find(sceneBuildIndex), mode, new AsyncOperation());
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            return Queue(Find(sceneName), mode, new AsyncOperation());
        }

        static Entry Find(int index)
        {
            var e = scenes.FirstOrDefault(s => s.index == index);
            if (e == null)
                Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings");
            return e;
        }

        static Entry Find(string name)
        {
            // Matches the registered name only, while Unity's LoadScene also accepts a scene path.
            var e = scenes.FirstOrDefault(s => s.name == name);
            if (e == null)
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return e;
        }

        static AsyncOperation Queue(Entry entry, LoadSceneMode mode, AsyncOperation op)
        {
            if (entry == null) return null;
            var load = new Pending { entry = entry, mode = mode, op = op };
            // Before the first frame (program start, or a test after EngineLoop.Reset) the first scene loads at once, as Unity's does.
            if (Time.frameCount == 0 && op == null) { Load(load); return null; }
            pending.Add(load);
            if (!hooked) { hooked = true; EngineLoop.FrameEnded += LoadPending; }
            return op;
        }

        static void LoadPending()
        {
            foreach (var p in pending.ToList())
            {
                if (p.op != null && !p.op.allowSceneActivation) continue;
                pending.Remove(p);
                Load(p);
            }
            if (pending.Count == 0) { hooked = false; EngineLoop.FrameEnded -= LoadPending; }
        }

        static void Load(Pending p)
        {
            if (p.mode == LoadSceneMode.Single)
                foreach (var root in EngineLoop.RootObjects)
                    if (!root.m_KeepOnLoad) Object.Destroy(root);
            loadedAny = true;
            // The loaded scene becomes the active one in both modes, while Unity's additive load
            // leaves the active scene as it was until SceneManager.SetActiveScene is called.
            active = new Scene { name = p.entry.name, buildIndex = p.entry.index };
            try { p.entry.build(); } catch (Exception e) { Debug.LogException(e); }
            if (p.op != null) p.op.Finish();
        }
    }
}
