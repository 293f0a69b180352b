// Stand-in for Spine.AnimationState, AnimationStateData and TrackEntry (spine-csharp 3.x before
// 3.5: handlers take (state, trackIndex[, event | loopCount])). Tracks advance by Update(delta);
// Apply(skeleton) raises Event for each keyed event whose time is passed, then Complete at the end
// of each loop; a non-looping entry is cleared (End) on the Update after its completion, and a
// queued entry (AddAnimation) replaces the current one once its delay has passed.
using System;
using System.Collections.Generic;
using System.Text;

namespace Spine
{
    public class AnimationStateData
    {
        public AnimationStateData(SkeletonData skeletonData)
        {
            if (skeletonData == null)
            {
                throw new ArgumentNullException("skeletonData");
            }
            SkeletonData = skeletonData;
        }

        public SkeletonData SkeletonData { get; }
    }

    public class TrackEntry
    {
        internal float lastTime = -1f;
        internal float delay;
        internal TrackEntry next;

        internal TrackEntry(Animation animation, bool loop)
        {
            Animation = animation;
            Loop = loop;
        }

        public Animation Animation { get; }
        public bool Loop { get; set; }
        // Seconds played since the entry became current.
        public float Time { get; set; }
        /// <summary>
        /// Here EndTime is read-only and always equals the animation's Duration, unlike Spine's
        /// TrackEntry, where it is a separate settable value that starts at that duration.
        /// </summary>
        public float EndTime { get { return Animation.Duration; } }

        public override string ToString()
        {
            return Animation.Name;
        }
    }

    public class AnimationState
    {
        public delegate void StartEndDelegate(AnimationState state, int trackIndex);
        public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

        public event StartEndDelegate Start;
        public event StartEndDelegate End;
        public event EventDelegate Event;
        public event CompleteDelegate Complete;

        private readonly List<TrackEntry> _tracks = new List<TrackEntry>();

        public AnimationState(AnimationStateData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            Data = data;
        }

        public AnimationStateData Data { get; }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex >= 0 && trackIndex < _tracks.Count ? _tracks[trackIndex] : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry(Find(animationName), loop);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        // delay <= 0 starts the entry when the one before it reaches its end (plus delay).
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry entry = new TrackEntry(Find(animationName), loop);
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                SetCurrent(trackIndex, entry);
                return entry;
            }
            while (last.next != null)
            {
                last = last.next;
            }
            last.next = entry;
            entry.delay = delay <= 0 ? delay + last.EndTime : delay;
            return entry;
        }

        public void ClearTracks()
        {
            for (int i = 0; i < _tracks.Count; i++)
            {
                ClearTrack(i);
            }
        }

        internal void ClearTrack(int trackIndex)
        {
            TrackEntry current = GetCurrent(trackIndex);
            if (current == null)
            {
                return;
            }
            End?.Invoke(this, trackIndex);
            // A handler may have started another animation on this track; that one stays.
            if (_tracks[trackIndex] == current)
            {
                _tracks[trackIndex] = null;
            }
        }

        public void Update(float delta)
        {
            for (int i = 0; i < _tracks.Count; i++)
            {
                TrackEntry current = _tracks[i];
                if (current == null)
                {
                    continue;
                }
                current.Time += delta;
                TrackEntry next = current.next;
                if (next != null)
                {
                    // Checked against the time already applied, so the current entry's Complete
                    // has been raised before it is replaced.
                    if (current.lastTime >= next.delay)
                    {
                        next.Time = current.Time - next.delay;
                        current.next = null;
                        SetCurrent(i, next);
                    }
                }
                else if (!current.Loop && current.lastTime >= current.EndTime)
                {
                    ClearTrack(i);
                }
            }
        }

        /// <summary>
        /// The skeleton argument is never used: in Spine, Apply poses the skeleton's bones and
        /// slots from each playing animation's timelines, but this stub only raises Event and
        /// Complete and leaves the skeleton untouched.
        /// </summary>
        public void Apply(Skeleton skeleton)
        {
            List<Event> fired = new List<Event>();
            for (int i = 0; i < _tracks.Count; i++)
            {
                TrackEntry current = _tracks[i];
                if (current == null)
                {
                    continue;
                }
                float time = current.Time;
                float last = current.lastTime;
                float end = current.EndTime;
                if (!current.Loop && time > end)
                {
                    time = end;
                }

                fired.Clear();
                bool completed;
                if (current.Loop && end > 0f)
                {
                    float lastLoop = last < 0f ? 0f : (float)Math.Floor(last / end);
                    float lastLocal = last < 0f ? -1f : last - lastLoop * end;
                    float nowLoop = (float)Math.Floor(time / end);
                    float nowLocal = time - nowLoop * end;
                    completed = nowLoop > lastLoop;
                    if (completed)
                    {
                        // Wrapped: the rest of the old loop, then the start of the new one.
                        Collect(current.Animation, lastLocal, end, fired);
                        Collect(current.Animation, -1f, nowLocal, fired);
                    }
                    else
                    {
                        Collect(current.Animation, lastLocal, nowLocal, fired);
                    }
                }
                else
                {
                    Collect(current.Animation, last, time, fired);
                    completed = !current.Loop && last < end && time >= end;
                }

                // A handler that replaces or clears this track stops the rest of its callbacks.
                foreach (Event e in fired)
                {
                    if (GetCurrent(i) != current)
                    {
                        break;
                    }
                    Event?.Invoke(this, i, e);
                }
                if (completed && GetCurrent(i) == current)
                {
                    int count = end > 0f ? (int)(time / end) : 1;
                    Complete?.Invoke(this, i, count);
                }
                current.lastTime = current.Time;
            }
        }

        // Events keyed after `from` and up to `to`.
        private static void Collect(Animation animation, float from, float to, List<Event> fired)
        {
            foreach (Timeline t in animation.Timelines)
            {
                EventTimeline et = t as EventTimeline;
                if (et == null)
                {
                    continue;
                }
                for (int f = 0; f < et.FrameCount; f++)
                {
                    if (et.Frames[f] > from && et.Frames[f] <= to && et.Events[f] != null)
                    {
                        fired.Add(et.Events[f]);
                    }
                }
            }
        }

        private Animation Find(string animationName)
        {
            if (animationName == null)
            {
                throw new ArgumentNullException("animationName");
            }
            Animation animation = Data.SkeletonData.FindAnimation(animationName);
            if (animation == null)
            {
                throw new ArgumentException("Animation not found: " + animationName, "animationName");
            }
            return animation;
        }

        private void SetCurrent(int trackIndex, TrackEntry entry)
        {
            while (_tracks.Count <= trackIndex)
            {
                _tracks.Add(null);
            }
            TrackEntry previous = _tracks[trackIndex];
            if (previous != null)
            {
                previous.next = null;
                End?.Invoke(this, trackIndex);
            }
            _tracks[trackIndex] = entry;
            Start?.Invoke(this, trackIndex);
        }

        // The names of the playing animations, as the runtime reports them.
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (TrackEntry entry in _tracks)
            {
                if (entry == null)
                {
                    continue;
                }
                if (sb.Length > 0)
                {
                    sb.Append(", ");
                }
                sb.Append(entry.Animation.Name);
            }
            return sb.Length == 0 ? "<none>" : sb.ToString();
        }
    }
}
