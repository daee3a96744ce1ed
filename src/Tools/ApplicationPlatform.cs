/*
 * Routes every file, save-path, player-name and UI-scale request through one platform object,
 * chosen once in the static constructor: the Steam Deck variant when Steam is initialized and
 * reports a Deck, otherwise the PC variant. Typed data is serialized here into a byte array and
 * handed to the platform to store; loading runs the reverse path. Serialization uses a
 * BinaryFormatter with surrogates for engine value types and a binder that limits which types a
 * file may name, unless FormatterOverride is set. The remaining static methods forward straight to
 * the platform's Internal members.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Extensions;
using Steamworks;
using Tools.GameFiles;
using Tools.GameFiles.Surrogates;
using UnityEngine;

namespace Tools
{
    public abstract class ApplicationPlatform
    {
        /// <summary>
        /// Assigned only in the static constructor; every static method below dereferences it.
        /// </summary>
        private static ApplicationPlatform CurrentApplicationPlatform;

        /// <summary>
        /// Built once in the static constructor and used only while FormatterOverride is null.
        /// </summary>
        private static IFormatter Formatter;

        /// <summary>
        /// Checked on every save and load, so setting it switches all later calls; a file saved
        /// with one formatter and loaded with the other goes through LoadFromFile's catch blocks.
        /// </summary>
        public static IFormatter FormatterOverride;

        /// <summary>
        /// The formatter is built before the platform is chosen. The &amp;&amp; short-circuit means
        /// SteamUtils is queried only once SteamManager reports Steam as initialized.
        /// </summary>
        static ApplicationPlatform()
        {
            Formatter = GetFormatter();
            if (SteamManager.Initialized && SteamUtils.IsSteamRunningOnSteamDeck()) {
                CurrentApplicationPlatform = new ApplicationPlatformSteamDeck();
                return;
            }
            CurrentApplicationPlatform = new ApplicationPlatformPc();
        }

        /// <summary>
        /// Each platform supplies its own storage and settings through these members; the public
        /// static methods below only forward to them.
        /// </summary>
        protected abstract float InternalGetUiScaleFactor();
        protected abstract void SaveToFile(string filePath, byte[] data);
        protected abstract byte[] LoadFromFile(string filePath);
        protected abstract string InternalReadTextFromFile(string filePath);
        protected abstract void InternalWriteTextToFile(string filePath, string text);
        protected abstract void InternalDeleteFile(string filePath);
        protected abstract bool InternalFileExists(string filePath);
        protected abstract bool InternalSaveFileExists(string fileFirstName);
        protected abstract string InternalCreateSaveFileFirstName(string fileFirstName);
        protected abstract string[] InternalGetAllSaveFilesPaths();
        protected abstract string[] InternalGetAllLogFilesPaths();
        protected abstract string InternalGetSaveFilePath(string fileFirstName);
        protected abstract string InternalGetLogFilePath(string fileFirstName);
        protected abstract DateTime InternalGetFileLastModifiedTime(string filePath);
        protected abstract string InternalGetPlayerName();

        /// <summary>
        /// The whole object is serialized into memory before the platform is called. If Serialize
        /// throws, the exception propagates and nothing is written. A null or empty path logs a
        /// warning and writes nothing.
        /// </summary>
        public static void SaveToFile<TData>(string filePath, TData data)
        {
            if (string.IsNullOrEmpty(filePath)) {
                Debug.LogWarning($"No path provided to save data: {data}");
                return;
            }
            byte[] array;
            using (MemoryStream memoryStream = new MemoryStream()) {
                if (FormatterOverride != null) {
                    FormatterOverride.Serialize(memoryStream, data);
                }
                else {
                    Formatter.Serialize(memoryStream, data);
                }
                array = memoryStream.ToArray();
            }
            CurrentApplicationPlatform.SaveToFile(filePath, array);
        }

        /// <summary>
        /// A null array from the platform returns default: null for reference types, zero values
        /// for structs.
        /// </summary>
        public static TData LoadFromFile<TData>(string filePath)
        {
            byte[] array = CurrentApplicationPlatform.LoadFromFile(filePath);
            if (array == null)
            {
                return default;
            }
            using (var stream = new MemoryStream(array)) {
                // Starts as default so that any caught exception below still returns default.
                TData result = default;
                try {
                    if (FormatterOverride != null) {
                        result = (TData)FormatterOverride.Deserialize(stream);
                    }
                    else {
                        result = (TData)Formatter.Deserialize(stream);
                    }
                }
                catch (SerializationException e) {
                    // Binder rejections also arrive here as SerializationException, so a
                    // disallowed or unresolvable type is reported as a file from another version.
                    Debug.LogWarning("File: " + filePath.WrapInDebugColorTag(Color.red) + " was probably saved with a different version of the game, exception: " + e.Message);
                }
                catch (EndOfStreamException) { }
                catch (Exception e) {
                    // Catches everything else, including an InvalidCastException when the stored
                    // object is not a TData.
                    Debug.LogWarning("Exception when reading file: " + filePath.WrapInDebugColorTag(Color.red) + ", exception: " + e.Message);
                }
                return result;
            }
        }

        public static void WriteTextToFile(string filePath, string text)
        {
            CurrentApplicationPlatform.InternalWriteTextToFile(filePath, text);
        }

        public static string ReadTextFromFile(string filePath)
        {
            return CurrentApplicationPlatform.InternalReadTextFromFile(filePath);
        }

        public static void DeleteFile(string filePath)
        {
            CurrentApplicationPlatform.InternalDeleteFile(filePath);
        }

        public static bool FileExists(string filePath)
        {
            return CurrentApplicationPlatform.InternalFileExists(filePath);
        }

        public static bool SaveFileExists(string fileFirstName)
        {
            return CurrentApplicationPlatform.InternalSaveFileExists(fileFirstName);
        }

        public static string CreateSaveFileFirstName(string fileFirstName)
        {
            return CurrentApplicationPlatform.InternalCreateSaveFileFirstName(fileFirstName);
        }

        public static string[] GetAllSaveFilesPaths()
        {
            return CurrentApplicationPlatform.InternalGetAllSaveFilesPaths();
        }

        public static string[] GetAllLogFilesPaths()
        {
            return CurrentApplicationPlatform.InternalGetAllLogFilesPaths();
        }

        public static string GetSaveFilePath(string fileFirstName)
        {
            return CurrentApplicationPlatform.InternalGetSaveFilePath(fileFirstName);
        }

        public static string GetLogFilePath(string fileFirstName)
        {
            return CurrentApplicationPlatform.InternalGetLogFilePath(fileFirstName);
        }

        public static DateTime GetFileLastModifiedTime(string filePath)
        {
            return CurrentApplicationPlatform.InternalGetFileLastModifiedTime(filePath);
        }

        public static string GetPlayerName()
        {
            return CurrentApplicationPlatform.InternalGetPlayerName();
        }

        public static float GetUiTextScaleFactor()
        {
            return CurrentApplicationPlatform.InternalGetUiScaleFactor();
        }

        /// <summary>
        /// The binder runs when a stream is read back, and only types it accepts can be rebuilt.
        /// </summary>
        private static IFormatter GetFormatter()
        {
            SurrogateSelector surrogateSelector = new SurrogateSelector();
            AddSurrogates(ref surrogateSelector);

            BinaryFormatter binaryFormatter = new BinaryFormatter {
                SurrogateSelector = surrogateSelector,
                Binder = new SaveFileTypesBinder()
            };
            return binaryFormatter;
        }

        /// <summary>
        /// Every surrogate is registered for StreamingContextStates.All, so it applies in any
        /// streaming context. SurrogateSelector.AddSurrogate throws ArgumentException when a type
        /// is already registered, so this should be called once per selector.
        /// </summary>
        public static void AddSurrogates(ref SurrogateSelector surrogateSelector)
        {
            Vector2Surrogate vector2Surrogate = new Vector2Surrogate();
            surrogateSelector.AddSurrogate(typeof(Vector2), new StreamingContext(StreamingContextStates.All), vector2Surrogate);

            Vector2IntSurrogate vector2IntSurrogate = new Vector2IntSurrogate();
            surrogateSelector.AddSurrogate(typeof(Vector2Int), new StreamingContext(StreamingContextStates.All), vector2IntSurrogate);

            Vector3Surrogate vector3Surrogate = new Vector3Surrogate();
            surrogateSelector.AddSurrogate(typeof(Vector3), new StreamingContext(StreamingContextStates.All), vector3Surrogate);

            Vector4Surrogate vector4Surrogate = new Vector4Surrogate();
            surrogateSelector.AddSurrogate(typeof(Vector4), new StreamingContext(StreamingContextStates.All), vector4Surrogate);

            ColorSurrogate colorSurrogate = new ColorSurrogate();
            surrogateSelector.AddSurrogate(typeof(Color), new StreamingContext(StreamingContextStates.All), colorSurrogate);

            QuaternionSurrogate quaternionSurrogate = new QuaternionSurrogate();
            surrogateSelector.AddSurrogate(typeof(Quaternion), new StreamingContext(StreamingContextStates.All), quaternionSurrogate);

            KeyframeSurrogate keyframeSurrogate = new KeyframeSurrogate();
            surrogateSelector.AddSurrogate(typeof(Keyframe), new StreamingContext(StreamingContextStates.All), keyframeSurrogate);

            AnimationCurveSurrogate animationCurveSurrogate = new AnimationCurveSurrogate();
            surrogateSelector.AddSurrogate(typeof(AnimationCurve), new StreamingContext(StreamingContextStates.All), animationCurveSurrogate);
        }

        /// <summary>
        /// A file may name only the types the game writes into it: the game's and the engine's own,
        /// and of the others plain values and generic collections of such types. Any other type
        /// fails the load as a file of another version does.
        /// </summary>
        private sealed class SaveFileTypesBinder : SerializationBinder
        {
            /// <summary>
            /// The game's own assembly and the engine assembly that defines Vector2.
            /// </summary>
            private static readonly Assembly[] OwnAssemblies = { typeof(ApplicationPlatform).Assembly, typeof(Vector2).Assembly };

            public override Type BindToType(string assemblyName, string typeName)
            {
                // With throwOnError false, an unresolvable name yields null. That case and a
                // disallowed type both raise the same SerializationException.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsSaveFileType(type)) {
                    throw new SerializationException("Type not allowed in a save file: " + typeName);
                }
                return type;
            }

            /// <summary>
            /// Array types are judged by their element type, so int[][] reduces to int[] and then
            /// to int, which is allowed. A generic type must come from one of the own assemblies or
            /// from System.Collections.Generic, and every type argument must pass too. For example,
            /// List&lt;Vector3&gt; passes, while Nullable&lt;int&gt; fails because it lives in
            /// System.
            /// </summary>
            private static bool IsSaveFileType(Type type)
            {
                if (type.IsArray) {
                    return IsSaveFileType(type.GetElementType());
                }
                bool own = Array.IndexOf(OwnAssemblies, type.Assembly) >= 0;
                if (type.IsGenericType) {
                    return (own || type.Namespace == "System.Collections.Generic") && Array.TrueForAll(type.GetGenericArguments(), IsSaveFileType);
                }
                // For non-generic types, any enum passes whatever its assembly. Beyond the own
                // assemblies, only primitives and the listed value types and string are allowed.
                return own || type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                    || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid);
            }
        }
    }
}
