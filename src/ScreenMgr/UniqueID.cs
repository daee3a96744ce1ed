/*
 * Hands out increasing integer IDs starting at 1, with a separate static counter for each closed
 * generic type T.
 */
using UnityEngine;

namespace ScreenMgr
{
    public class UniqueID<T>
    {
        static int currentUID = 0;

        public static int NextUID { get { currentUID++; return currentUID; } }
    }
}
