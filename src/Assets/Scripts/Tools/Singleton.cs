/*
 * Lazily creates one shared T on the first read of Instance. ClearInstance drops it, so the next
 * read builds a new one.
 */
namespace Assets.Scripts.Tools
{
    public class Singleton<T> where T : new()
    {
        private static T _instance;

        public static bool IsInstantiated => _instance != null;

        public static T Instance => _instance ??= new T();

        public static void ClearInstance()
        {
            if (IsInstantiated)
            {
                _instance = default;
            }
        }
    }
}
