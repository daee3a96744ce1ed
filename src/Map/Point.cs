using System;

namespace Map
{
    /// <summary>
    /// A position on the generated map grid.
    /// </summary>
    [Serializable]
    public class Point
    {
        public int x;
        public int y;
    }
}
