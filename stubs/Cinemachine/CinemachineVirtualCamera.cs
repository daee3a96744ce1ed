// Stand-in for the Cinemachine camera rig plug-in (no camera is driven; the live camera is worked out).
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        /// <summary>Enabled cameras, the most recently enabled first (it wins a tie of priority).</summary>
        private static readonly List<CinemachineVirtualCamera> _active = new List<CinemachineVirtualCamera>();

        public int m_Priority = 10;

        public int Priority
        {
            get { return m_Priority; }
            set { m_Priority = value; }
        }

        /// <summary>True for the enabled camera of the highest priority: the one the brain cuts to.</summary>
        public bool IsLive
        {
            get
            {
                CinemachineVirtualCamera live = null;
                foreach (CinemachineVirtualCamera camera in _active)
                {
                    if (camera != null && (live == null || camera.m_Priority > live.m_Priority))
                    {
                        live = camera;
                    }
                }
                return live == this;
            }
        }

        protected virtual void OnEnable()
        {
            _active.Remove(this);
            _active.Insert(0, this);
        }

        protected virtual void OnDisable()
        {
            _active.Remove(this);
        }
    }
}
