using System;

namespace Map
{
    /// <summary>
    /// An inspector-edited float range.
    /// </summary>
    [Serializable]
    public class FloatMinMax
    {
        public float min;
        public float max;
    }
}
