// Stand-in for the UnityEngine core module (engine not here): UnityEngine.SceneManagement.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene : IEquatable<Scene>
    {
        internal Scene(int handle)
        {
            this.handle = handle;
        }

        public int handle { get; }
        public string name => SceneManager.Data(handle)?.Name;
        public bool isLoaded => SceneManager.Data(handle)?.Loaded ?? false;

        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public bool Equals(Scene other) => handle == other.handle;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => handle;
    }

    /// <summary>
    /// Scenes are not written: a loaded scene is empty.
    /// A load requested during a frame takes place at the start of the next frame (EngineLoop.Step).
    /// The first scene, where the host starts, is named "Init".
    /// </summary>
    public static class SceneManager
    {
        internal sealed class SceneData
        {
            public string Name;
            public bool Loaded;
        }

        private sealed class PendingLoad
        {
            public string Name;
            public LoadSceneMode Mode;
            public AsyncOperation Operation;
            public bool Unload;
            public int Handle;
        }

        internal const int DontDestroyOnLoadHandle = 1;
        private static readonly Dictionary<int, SceneData> _scenes = new Dictionary<int, SceneData>();
        private static readonly List<int> _loaded = new List<int>();
        private static readonly List<PendingLoad> _pending = new List<PendingLoad>();
        private static int _nextHandle;
        private static int _active;

        static SceneManager()
        {
            Reset();
        }

        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static int ActiveSceneHandle => _active;

        internal static int DontDestroyOnLoadScene => DontDestroyOnLoadHandle;

        internal static SceneData Data(int handle) => _scenes.TryGetValue(handle, out SceneData d) ? d : null;

        public static Scene GetActiveScene() => new Scene(_active);

        public static Scene GetSceneByName(string name)
        {
            foreach (int h in _loaded)
            {
                if (_scenes[h].Name == name)
                {
                    return new Scene(h);
                }
            }
            return default;
        }

        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        /// <summary>
        /// Any name loads here, because no build list is checked, unlike Unity, which logs an error
        /// and loads nothing for a scene not in the build settings.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            _pending.Add(new PendingLoad { Name = sceneName, Mode = mode, Operation = op });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            AsyncOperation op = new AsyncOperation();
            _pending.Add(new PendingLoad { Unload = true, Handle = scene.handle, Operation = op });
            return op;
        }

        /// <summary>Runs the loads and unloads asked for since the last frame.</summary>
        internal static void ProcessPending()
        {
            while (_pending.Count > 0)
            {
                PendingLoad p = _pending[0];
                _pending.RemoveAt(0);
                if (p.Unload)
                {
                    Unload(p.Handle);
                }
                else
                {
                    Load(p.Name, p.Mode);
                }
                p.Operation.Complete();
            }
        }

        private static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (int h in _loaded.ToArray())
                {
                    Unload(h);
                }
            }
            int handle = ++_nextHandle;
            _scenes[handle] = new SceneData { Name = name, Loaded = true };
            _loaded.Add(handle);
            if (mode == LoadSceneMode.Single || _active == 0)
            {
                _active = handle;
                Time.LevelLoadTime = Time.time;
            }
            sceneLoaded?.Invoke(new Scene(handle), mode);
        }

        private static void Unload(int handle)
        {
            if (!_loaded.Remove(handle))
            {
                return;
            }
            foreach (GameObject root in Engine.Roots.ToArray())
            {
                if (root._scene == handle)
                {
                    Engine.DestroyNow(root);
                }
            }
            _scenes[handle].Loaded = false;
            if (_active == handle)
            {
                _active = _loaded.Count > 0 ? _loaded[0] : 0;
            }
        }

        internal static void Reset()
        {
            sceneLoaded = null;
            _scenes.Clear();
            _loaded.Clear();
            _pending.Clear();
            _scenes[DontDestroyOnLoadHandle] = new SceneData { Name = "DontDestroyOnLoad", Loaded = true };
            _scenes[2] = new SceneData { Name = "Init", Loaded = true };
            _loaded.Add(2);
            _active = 2;
            _nextHandle = 2;
        }
    }
}
