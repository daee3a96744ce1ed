// Stand-in for the Easy Performant Outline plug-in (nothing is drawn; the settings are kept).
using System;
using UnityEngine;

namespace EPOOutline
{
    public class Outlinable : MonoBehaviour
    {
        [Serializable]
        public class OutlineProperties
        {
            public Color Color = Color.yellow;
            public float BlurShift = 1f;
        }

        [SerializeField]
        private OutlineProperties _outlineParameters = new OutlineProperties();

        public OutlineProperties OutlineParameters => _outlineParameters;

        public OutlineProperties GetOutlineParameters()
        {
            return _outlineParameters;
        }
    }
}
