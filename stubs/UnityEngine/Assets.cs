// Stand-in for the UnityEngine core module (engine not here): art, audio, rendering and physics components keep what is set.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum TextureWrapMode
    {
        Repeat,
        Clamp,
        Mirror,
        MirrorOnce
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        DXT1 = 10,
        DXT5 = 12
    }

    public enum SpriteMeshType
    {
        FullRect,
        Tight
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// The format, mip-chain and linear arguments are dropped, and only the size is kept.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height)
        {
        }

        /// <summary>Keeps the bytes; the size is read from a PNG header when there is one.</summary>
        public bool LoadImage(byte[] data)
        {
            // Any non-null array gives true, even bytes that are no image, and data that is not
            // PNG leaves the size as it was. Unity decodes PNG and JPG into the texture and
            // returns false when it cannot decode the data.
            if (data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            return data != null;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : string.Empty };

        /// <summary>
        /// The extrude and mesh type arguments are ignored.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) =>
            Create(texture, rect, pivot, pixelsPerUnit);
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();

        /// <summary>
        /// A shader is made for any name, even one that does not exist. Unity's Shader.Find returns
        /// null when no shader has that name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };

        public static int PropertyToID(string name)
        {
            if (!_ids.TryGetValue(name, out int id))
            {
                id = _ids.Count + 1;
                _ids[name] = id;
            }
            return id;
        }

        internal static string NameOf(int id)
        {
            foreach (KeyValuePair<string, int> p in _ids)
            {
                if (p.Value == id)
                {
                    return p.Key;
                }
            }
            return "#" + id;
        }
    }

    /// <summary>Keeps the properties that are set.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private readonly HashSet<string> _keywords = new HashSet<string>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : string.Empty;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            _values = new Dictionary<string, object>(source._values);
            _keywords = new HashSet<string>(source._keywords);
        }

        internal Material()
        {
        }

        public Shader shader { get; set; }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public Texture mainTexture
        {
            get => GetTexture("_MainTex");
            set => SetTexture("_MainTex", value);
        }

        public void SetColor(string n, Color value) => _values[n] = value;
        public void SetColor(int id, Color value) => SetColor(Shader.NameOf(id), value);
        public Color GetColor(string n) => _values.TryGetValue(n, out object v) && v is Color c ? c : Color.white;
        public Color GetColor(int id) => GetColor(Shader.NameOf(id));
        public void SetFloat(string n, float value) => _values[n] = value;
        public void SetFloat(int id, float value) => SetFloat(Shader.NameOf(id), value);
        public float GetFloat(string n) => _values.TryGetValue(n, out object v) && v is float f ? f : 0f;
        public float GetFloat(int id) => GetFloat(Shader.NameOf(id));
        public void SetInt(string n, int value) => _values[n] = value;
        public void SetInt(int id, int value) => SetInt(Shader.NameOf(id), value);
        public int GetInt(string n) => _values.TryGetValue(n, out object v) && v is int i ? i : 0;
        public int GetInt(int id) => GetInt(Shader.NameOf(id));
        public void SetTexture(string n, Texture value) => _values[n] = value;
        public Texture GetTexture(string n) => _values.TryGetValue(n, out object v) ? v as Texture : null;
    }

    public class TextAsset : Object
    {
        public TextAsset()
        {
        }

        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; internal set; } = string.Empty;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Bounds bounds { get; set; }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; set; }
        public int samples { get; set; }
        public int frequency { get; set; } = 44100;
        public int channels { get; set; } = 2;
        public bool preloadAudioData { get; set; } = true;

        public bool LoadAudioData() => true;

        public bool UnloadAudioData() => true;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
    }

    /// <summary>No sound: keeps what is set; a playing source advances its time with the frames and stops at the clip's end; a one-shot keeps it playing for its clip's length.</summary>
    public class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip _clip;
        private float _time;
        private bool _isPlaying;
        private float _oneShotEnd = -1f;

        public AudioClip clip
        {
            get => _clip;
            set => _clip = value;
        }

        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying => (_isPlaying && Tick()) || Time.unscaledTime < _oneShotEnd;

        public float time
        {
            get { Tick(); return _time; }
            set { _time = value; _lastFrame = Time.frameCount; }
        }

        public int timeSamples
        {
            get => _clip == null ? 0 : (int)(time * _clip.frequency);
            set => time = _clip == null ? 0f : (float)value / _clip.frequency;
        }

        private int _lastFrame;

        private bool Tick()
        {
            if (_isPlaying && Time.frameCount != _lastFrame)
            {
                _time += (Time.frameCount - _lastFrame) * Time.Step;
                _lastFrame = Time.frameCount;
                float len = _clip != null ? _clip.length : 0f;
                if (_time >= len && len > 0f)
                {
                    if (loop)
                    {
                        _time %= len;
                    }
                    else
                    {
                        _time = 0f;
                        _isPlaying = false;
                    }
                }
            }
            return _isPlaying;
        }

        public void Play()
        {
            _isPlaying = _clip != null;
            _time = 0f;
            _lastFrame = Time.frameCount;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null)
            {
                _oneShotEnd = Mathf.Max(_oneShotEnd, Time.unscaledTime + clip.length);
            }
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            PlayOneShot(clip);
        }

        public void Stop()
        {
            _isPlaying = false;
            _time = 0f;
            _oneShotEnd = -1f;
        }

        public void Pause()
        {
            Tick();
            _isPlaying = false;
        }
    }

    /// <summary>A camera that renders nothing; point conversions use a plain orthographic or perspective model over the 1920x1080 screen.</summary>
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.FindObjects(typeof(Camera), false))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
        public float aspect => pixelRect.height > 0f ? pixelRect.width / pixelRect.height : 1f;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            float halfH = orthographic ? orthographicSize : Mathf.Max(local.z, 1E-05f) * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfW = halfH * aspect;
            return new Vector3(0.5f + local.x / (2f * halfW), 0.5f + local.y / (2f * halfH), local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float halfH = orthographic ? orthographicSize : v.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfW = halfH * aspect;
            return transform.TransformPoint(new Vector3((v.x - 0.5f) * 2f * halfW, (v.y - 0.5f) * 2f * halfH, v.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            Rect r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return ViewportToWorldPoint(new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
            return new Ray(near, far - near);
        }
    }

    /// <summary>material / materials give this renderer's own copies (made on first use), as the engine does.</summary>
    public class Renderer : Component
    {
        [SerializeField]
        private Material[] _materials = new Material[0];
        [NonSerialized]
        private bool _instanced;

        public bool enabled { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public int sortingOrder { get; set; }
        /// <summary>
        /// This is a zero-size box at the transform's position. Unity's renderer bounds enclose the
        /// rendered geometry in world space.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public Material material
        {
            get => materials.Length > 0 ? _materials[0] : null;
            set => materials = new[] { value };
        }

        public Material sharedMaterial
        {
            get => _materials.Length > 0 ? _materials[0] : null;
            set => sharedMaterials = new[] { value };
        }

        public Material[] materials
        {
            get
            {
                if (!_instanced)
                {
                    _instanced = true;
                    _materials = Array.ConvertAll(_materials, m => m != null ? new Material(m) : null);
                }
                return (Material[])_materials.Clone();
            }
            set
            {
                _materials = value ?? new Material[0];
                _instanced = true;
            }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])_materials.Clone();
            set
            {
                _materials = value ?? new Material[0];
                _instanced = false;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
        /// <summary>
        /// Here mesh and sharedMesh are the same object. Unity's mesh getter gives this filter its
        /// own copy of the shared mesh on first use, so edits made through mesh do not reach other
        /// users of the shared mesh.
        /// </summary>
        public Mesh sharedMesh { get => mesh; set => mesh = value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[0];

        public bool useWorldSpace { get; set; } = true;

        public int positionCount
        {
            get => _positions.Length;
            set => Array.Resize(ref _positions, value);
        }

        public void SetPosition(int index, Vector3 position) => _positions[index] = position;

        public Vector3 GetPosition(int index) => _positions[index];
    }

    /// <summary>Emits nothing.</summary>
    public class ParticleSystem : Component
    {
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>Stand-in: the last state passed to Play / CrossFade.</summary>
        public string CurrentState { get; private set; }

        public void SetTrigger(string name) => _parameters[name] = true;
        /// <summary>
        /// The int overloads look the name up in the table that Shader.PropertyToID fills, and an
        /// id it never gave maps to a name of # followed by the id. Unity's animator int overloads
        /// take ids from Animator.StringToHash.
        /// </summary>
        public void SetTrigger(int id) => SetTrigger(Shader.NameOf(id));
        public void SetBool(string name, bool value) => _parameters[name] = value;
        public void SetBool(int id, bool value) => SetBool(Shader.NameOf(id), value);
        public bool GetBool(string name) => _parameters.TryGetValue(name, out object v) && v is bool b && b;
        public bool GetBool(int id) => GetBool(Shader.NameOf(id));
        public void SetFloat(string name, float value) => _parameters[name] = value;
        public void SetFloat(int id, float value) => SetFloat(Shader.NameOf(id), value);
        public float GetFloat(string name) => _parameters.TryGetValue(name, out object v) && v is float f ? f : 0f;
        public float GetFloat(int id) => GetFloat(Shader.NameOf(id));
        public void Play(string stateName) => CurrentState = stateName;
        public void Play(string stateName, int layer) => CurrentState = stateName;
        public void Play(string stateName, int layer, float normalizedTime) => CurrentState = stateName;

        /// <summary>Stand-in: there is no state machine to step; the current state stays.</summary>
        public void Update(float deltaTime)
        {
        }

        /// <summary>The controller's clip named as the current state (or its first clip); a blank 1 s clip without a controller.</summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            AnimationClip[] clips = runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : new AnimationClip[0];
            AnimationClip clip = Array.Find(clips, c => c != null && c.name == CurrentState) ?? (clips.Length > 0 ? clips[0] : null);
            clip ??= new AnimationClip { name = CurrentState ?? string.Empty, length = 1f };
            return new[] { new AnimatorClipInfo { clip = clip, weight = 1f } };
        }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; set; }
        public float weight { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8,
        Clamp = 1
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; set; }
        /// <summary>
        /// Unity normalizes a direction assigned here as well, but this setter keeps the direction
        /// as given.
        /// </summary>
        public Vector3 direction { get; set; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        /// <summary>
        /// This is a zero-size box at the position, so a ray hits a plain collider only through
        /// that exact point. Unity's collider bounds enclose the collider's shape.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale));
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public Vector2 offset { get; set; }
    }

    /// <summary>Rays hit box colliders (axis-aligned in world space) on active objects.</summary>
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default;
            return hits.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Ray ray) => RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers);

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction) => RaycastAll(new Ray(origin, direction), Mathf.Infinity, DefaultRaycastLayers);

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) => RaycastAll(ray, maxDistance, DefaultRaycastLayers);

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Object o in Engine.FindObjects(typeof(Collider), false))
            {
                Collider c = (Collider)o;
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && Intersect(ray, c.bounds, out float d) && d <= maxDistance)
                {
                    hits.Add(new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) });
                }
            }
            // Hits come back sorted nearest first, whereas Unity gives RaycastAll results in no
            // set order.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        private static bool Intersect(Ray ray, Bounds b, out float distance)
        {
            // Because tMin starts at 0, a ray that starts inside a box hits it at distance 0.
            // Unity's raycasts do not detect a collider that contains the ray's origin.
            float tMin = 0f, tMax = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i], min = b.min[i], max = b.max[i];
                if (Mathf.Abs(d) < 1E-08f)
                {
                    if (o < min || o > max)
                    {
                        distance = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (min - o) / d, t2 = (max - o) / d;
                tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
                tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
            }
            distance = tMin;
            return tMin <= tMax;
        }
    }

    public enum WeightedMode
    {
        None,
        In,
        Out,
        Both
    }

    [Serializable]
    public struct Keyframe
    {
        public Keyframe(float time, float value) : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent, float inWeight, float outWeight)
            : this(time, value, inTangent, outTangent)
        {
            this.inWeight = inWeight;
            this.outWeight = outWeight;
            weightedMode = WeightedMode.Both;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
            inWeight = 1f / 3f;
            outWeight = 1f / 3f;
            weightedMode = WeightedMode.None;
        }

        public float time;
        public float value;
        public float inTangent;
        public float outTangent;
        public float inWeight;
        public float outWeight;
        public WeightedMode weightedMode;
    }

    /// <summary>Hermite curve through its keys (weights are kept but not used).</summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField]
        private Keyframe[] _keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            // The array passed in is kept rather than copied, so later writes to that array change
            // the curve. Unity copies keys into its own storage.
            _keys = keys ?? new Keyframe[0];
        }

        public Keyframe[] keys
        {
            get => (Keyframe[])_keys.Clone();
            set => _keys = value ?? new Keyframe[0];
        }

        public int length => _keys.Length;
        public Keyframe this[int index] => _keys[index];
        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float t = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, t), new Keyframe(timeEnd, valueEnd, t, 0f));
        }

        public float Evaluate(float time)
        {
            if (_keys.Length == 0)
            {
                return 0f;
            }
            // Times outside the keys clamp to the end values whatever preWrapMode and postWrapMode
            // say. Unity loops or ping-pongs the curve when those are set to Loop or PingPong.
            if (time <= _keys[0].time)
            {
                return _keys[0].value;
            }
            Keyframe last = _keys[_keys.Length - 1];
            if (time >= last.time)
            {
                return last.value;
            }
            for (int i = 0; i < _keys.Length - 1; i++)
            {
                Keyframe a = _keys[i], b = _keys[i + 1];
                if (time <= b.time)
                {
                    float dt = b.time - a.time;
                    if (dt <= 0f)
                    {
                        return b.value;
                    }
                    float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
                    return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent
                        + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
                }
            }
            return last.value;
        }
    }
}

namespace UnityEngine
{
    public static class ColorUtility
    {
        private static string Hex(float f) => Mathf.RoundToInt(Mathf.Clamp01(f) * 255f).ToString("X2");

        public static string ToHtmlStringRGB(Color color) => Hex(color.r) + Hex(color.g) + Hex(color.b);
    }

    /// <summary>Draws nothing.</summary>
    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
        }
    }
}
