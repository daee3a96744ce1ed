// Stand-in for the DOTween tweening plug-in (plug-in not here).
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Plugins.Core.PathCore
{
    /// <summary>Waypoints walked at constant speed, from the tweened object's start through each point.</summary>
    public class Path
    {
        private readonly PathType _type;
        private readonly Vector3[] _waypoints;
        private readonly int _subdivisions;
        private readonly List<Vector3> _samples = new List<Vector3>();
        private readonly List<float> _lengths = new List<float>();

        public Path(PathType type, Vector3[] waypoints, int subdivisionsXSegment)
        {
            _type = type;
            _waypoints = waypoints;
            _subdivisions = subdivisionsXSegment < 1 ? 1 : subdivisionsXSegment;
        }

        internal void Build(Vector3 start)
        {
            List<Vector3> points = new List<Vector3> { start };
            points.AddRange(_waypoints);
            _samples.Clear();
            _samples.Add(start);
            for (int i = 0; i < points.Count - 1; i++)
            {
                if (_type == PathType.Linear)
                {
                    _samples.Add(points[i + 1]);
                    continue;
                }

                Vector3 p0 = i > 0 ? points[i - 1] : points[0] * 2f - points[1];
                Vector3 p3 = i + 2 < points.Count ? points[i + 2] : points[i + 1] * 2f - points[i];
                for (int s = 1; s <= _subdivisions; s++)
                {
                    _samples.Add(CatmullRom(p0, points[i], points[i + 1], p3, (float)s / _subdivisions));
                }
            }

            _lengths.Clear();
            _lengths.Add(0f);
            for (int i = 1; i < _samples.Count; i++)
            {
                _lengths.Add(_lengths[i - 1] + (_samples[i] - _samples[i - 1]).magnitude);
            }
        }

        internal Vector3 GetPoint(float percentage)
        {
            float total = _lengths[_lengths.Count - 1];
            if (total <= 0f || percentage <= 0f)
            {
                return percentage <= 0f || _samples.Count == 1 ? _samples[0] : _samples[_samples.Count - 1];
            }

            float distance = Mathf.Min(percentage, 1f) * total;
            int i = 1;
            while (i < _lengths.Count - 1 && _lengths[i] < distance)
            {
                i++;
            }

            float segment = _lengths[i] - _lengths[i - 1];
            float t = segment > 0f ? (distance - _lengths[i - 1]) / segment : 1f;
            return _samples[i - 1] + (_samples[i] - _samples[i - 1]) * t;
        }

        private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t;
            float t3 = t2 * t;
            return (p1 * 2f + (p2 - p0) * t + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * t2 + (p1 * 3f - p0 - p2 * 3f + p3) * t3) * 0.5f;
        }
    }
}
