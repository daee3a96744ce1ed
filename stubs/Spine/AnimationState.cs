// Stand-in for the Spine runtime (spine-csharp): tracks of playing animations, advanced by the frame loop.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class TrackEntry
    {
        private int _completedLoops;

        internal TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            TrackIndex = trackIndex;
            Animation = animation;
            Loop = loop;
        }

        public event AnimationState.TrackEntryDelegate Start;
        public event AnimationState.TrackEntryDelegate End;
        public event AnimationState.TrackEntryDelegate Complete;

        public int TrackIndex { get; }
        public Animation Animation { get; }
        public bool Loop { get; set; }
        public float TrackTime { get; set; }

        internal void RaiseStart() => Start?.Invoke(this);

        internal void RaiseEnd() => End?.Invoke(this);

        internal void RaiseComplete() => Complete?.Invoke(this);

        /// <summary>How many ends of the animation were passed since last asked (one at most unless looping).</summary>
        internal int CompletionsDue()
        {
            float duration = Animation.Duration;
            int reached = duration <= 0f ? _completedLoops + 1 : (int)(TrackTime / duration);
            if (!Loop)
            {
                reached = Math.Min(reached, 1);
            }
            int due = Math.Max(reached - _completedLoops, 0);
            _completedLoops += due;
            return due;
        }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        private readonly List<TrackEntry> _tracks = new List<TrackEntry>();

        public AnimationState(SkeletonData data)
        {
            Data = data;
        }

        public event TrackEntryDelegate Start;
        public event TrackEntryDelegate End;
        public event TrackEntryDelegate Complete;

        public SkeletonData Data { get; }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < _tracks.Count ? _tracks[trackIndex] : null;
        }

        /// <summary>Replaces what the track plays: the replaced entry ends and the new one starts at once.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation animation = Data.FindAnimation(animationName) ?? throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
            EndTrack(trackIndex);
            while (_tracks.Count <= trackIndex)
            {
                _tracks.Add(null);
            }
            TrackEntry entry = new TrackEntry(trackIndex, animation, loop);
            _tracks[trackIndex] = entry;
            entry.RaiseStart();
            Start?.Invoke(entry);
            return entry;
        }

        public void ClearTracks()
        {
            for (int i = 0; i < _tracks.Count; i++)
            {
                EndTrack(i);
            }
        }

        /// <summary>Moves every track on by the given seconds, raising Complete each time an animation's end is passed.</summary>
        public void Update(float delta)
        {
            for (int i = 0; i < _tracks.Count; i++)
            {
                TrackEntry entry = _tracks[i];
                if (entry == null)
                {
                    continue;
                }
                entry.TrackTime += delta;
                // A handler may set another animation on the track; the replaced entry raises no more.
                for (int due = entry.CompletionsDue(); due > 0 && _tracks[i] == entry; due--)
                {
                    entry.RaiseComplete();
                    Complete?.Invoke(entry);
                }
            }
        }

        private void EndTrack(int trackIndex)
        {
            TrackEntry entry = GetCurrent(trackIndex);
            if (entry != null)
            {
                _tracks[trackIndex] = null;
                entry.RaiseEnd();
                End?.Invoke(entry);
            }
        }
    }
}
