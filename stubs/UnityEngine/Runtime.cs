// Stand-in for the UnityEngine core module (engine not here).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>A fixed step of 1/60 s a frame, scaled by timeScale; advanced by EngineLoop.Step.</summary>
    public static class Time
    {
        public const float Step = 1f / 60f;

        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// This value grows by a fixed 1/60 s per simulated frame and does not read a real clock,
        /// unlike Unity, where it reports real elapsed seconds.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => time - LevelLoadTime;
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        internal static float LevelLoadTime;

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = Step;
            deltaTime = Step * timeScale;
            unscaledTime += unscaledDeltaTime;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = LevelLoadTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public static class Debug
    {

        public static void Log(object message) => Write(null, message);

        /// <summary>
        /// The context argument is ignored in this stub, unlike Unity, which uses it to link the
        /// console entry to that object.
        /// </summary>
        public static void Log(object message, Object context) => Write(null, message);

        public static void LogFormat(string format, params object[] args) => Write(null, string.Format(format, args));

        public static void LogWarning(object message) => Write("Warning", message);

        public static void LogWarning(object message, Object context) => Write("Warning", message);

        public static void LogError(object message) => Write("Error", message);

        public static void LogError(object message, Object context) => Write("Error", message);

        public static void LogException(Exception exception) => Write("Exception", exception);

        public static void LogException(Exception exception, Object context) => Write("Exception", exception);

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                Write("Assert", "Assertion failed");
            }
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
            {
                Write("Assert", message);
            }
        }

        /// <summary>
        /// The body is empty in this stub, so nothing is drawn, unlike Unity, which draws the line
        /// in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true)
        {
        }

        private static void Write(string type, object message)
        {
            string text = message?.ToString() ?? "Null";
            if (type == null)
            {
                Console.Out.WriteLine(text);
            }
            else
            {
                Console.Error.WriteLine($"[{type}] {text}");
            }
        }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
        Hungarian = 18
    }

    public static class Application
    {
        private static string _persistentDataPath;

        /// <summary>GAME_DATA_PATH if set, else ~/.local/share/CardGame (created).</summary>
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                    if (string.IsNullOrEmpty(path))
                    {
                        path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "CardGame");
                    }
                    Directory.CreateDirectory(path);
                    _persistentDataPath = path;
                }
                return _persistentDataPath;
            }
        }

        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');

        /// <summary>
        /// Fixed at false in this stub, unlike Unity, which returns true while running inside the
        /// editor.
        /// </summary>
        public static bool isEditor => false;

        /// <summary>
        /// Fixed at English in this stub, unlike Unity, which reports the operating system's
        /// language.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.English;

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Stand-in: true once Quit() was called; EngineLoop.Run ends on it.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Stand-in: the last URL passed to OpenURL (nothing is opened).</summary>
        public static string LastOpenedUrl { get; private set; }

        public static void OpenURL(string url) => LastOpenedUrl = url;

        public static void Quit() => Quit(0);

        /// <summary>
        /// The exit code is ignored and the process is not ended here; the call only raises
        /// QuitRequested and sends OnApplicationQuit once, unlike a Unity player, which exits.
        /// </summary>
        public static void Quit(int exitCode)
        {
            if (QuitRequested)
            {
                return;
            }
            QuitRequested = true;
            Engine.SendToAll("OnApplicationQuit");
        }

        internal static void ResetPaths() => _persistentDataPath = null;
    }

    public enum FullScreenMode
    {
        ExclusiveFullScreen,
        FullScreenWindow,
        MaximizedWindow,
        Windowed
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed list of three modes in this stub, unlike Unity, which reports the modes the
        /// monitor supports.
        /// </summary>
        private static readonly Resolution[] _resolutions =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 }
        };

        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static Resolution[] resolutions => (Resolution[])_resolutions.Clone();
        /// <summary>The monitor's mode: the set size in exclusive full screen, else the desktop's (the largest).</summary>
        public static Resolution currentResolution => fullScreenMode == FullScreenMode.ExclusiveFullScreen
            ? new Resolution { width = width, height = height, refreshRate = 60 }
            : _resolutions[_resolutions.Length - 1];
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;

        /// <summary>
        /// The new size shows in width and height at once in this stub, while Unity applies a
        /// resolution switch only when the current frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, FullScreenMode mode)
        {
            width = w;
            height = h;
            fullScreenMode = mode;
        }

        internal static void Reset() => SetResolution(1920, 1080, FullScreenMode.FullScreenWindow);
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public enum CursorMode
    {
        Auto,
        ForceSoftware
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;

        public static CursorLockMode lockState { get; set; }

        /// <summary>Stand-in: the texture last passed to SetCursor.</summary>
        public static Texture2D CurrentTexture { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => CurrentTexture = texture;

        internal static void Reset()
        {
            visible = true;
            lockState = CursorLockMode.None;
            CurrentTexture = null;
        }
    }

    public static class SystemInfo
    {
        public static string graphicsDeviceName => "Stand-in Graphics Device";
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    /// <summary>Seedable; System.Random underneath.</summary>
    public static class Random
    {
        private static System.Random _random = new System.Random();

        /// <summary>
        /// The seed goes to System.Random, so a given seed gives a different sequence than Unity's
        /// own generator.
        /// </summary>
        public static void InitState(int seed) => _random = new System.Random(seed);

        public static float value => (float)_random.NextDouble();

        /// <summary>Both ends included.</summary>
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * (float)(_random.Next(0, int.MaxValue) / (double)(int.MaxValue - 1));

        /// <summary>The maximum is excluded (returns min when max &lt;= min).</summary>
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : _random.Next(minInclusive, maxExclusive);
    }
}

namespace UnityEngine
{
    /// <summary>Immediate-mode GUI is not drawn (OnGUI is not sent): no button is ever clicked.</summary>
    public static class GUILayout
    {
        public static bool Button(string text) => false;
    }
}
