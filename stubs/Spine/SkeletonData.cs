// Stand-in for the Spine skeleton data (spine-csharp runtime): SkeletonData, BoneData, Skin,
// Animation, Timeline, EventTimeline, EventData, Event. Plain data a test or the host fills in code:
// new SkeletonData() starts with a "root" bone and a "default" skin; add animations with
// Animations.Add(new Animation(name, timelines, duration)).
using System;

namespace Spine
{
    public class SkeletonData
    {
        /// <summary>
        /// A new SkeletonData here already holds the "root" bone and the "default" skin. In
        /// spine-csharp, a new SkeletonData starts with empty bone and skin lists that its loaders
        /// fill.
        /// </summary>
        public SkeletonData()
        {
            Bones.Add(new BoneData("root", null));
            Skins.Add(new Skin("default"));
        }

        public string Name { get; set; }
        // Parents come before their children.
        public ExposedList<BoneData> Bones { get; } = new ExposedList<BoneData>();
        public ExposedList<Skin> Skins { get; } = new ExposedList<Skin>();
        public ExposedList<Animation> Animations { get; } = new ExposedList<Animation>();

        public Animation FindAnimation(string animationName)
        {
            if (animationName == null)
            {
                throw new ArgumentNullException("animationName");
            }
            foreach (Animation a in Animations)
            {
                if (a.Name == animationName)
                {
                    return a;
                }
            }
            return null;
        }

        public Skin FindSkin(string skinName)
        {
            if (skinName == null)
            {
                throw new ArgumentNullException("skinName");
            }
            foreach (Skin s in Skins)
            {
                if (s.Name == skinName)
                {
                    return s;
                }
            }
            return null;
        }

        public BoneData FindBone(string boneName)
        {
            if (boneName == null)
            {
                throw new ArgumentNullException("boneName");
            }
            foreach (BoneData b in Bones)
            {
                if (b.Name == boneName)
                {
                    return b;
                }
            }
            return null;
        }
    }

    public class BoneData
    {
        public BoneData(string name, BoneData parent)
        {
            Name = name;
            Parent = parent;
        }

        public string Name { get; }
        public BoneData Parent { get; }
        // Setup-pose position relative to the parent bone.
        public float X { get; set; }
        public float Y { get; set; }
    }

    public class Skin
    {
        public Skin(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public interface Timeline
    {
    }

    public class Animation
    {
        public Animation(string name, ExposedList<Timeline> timelines, float duration)
        {
            Name = name;
            // A null timelines list becomes an empty list here. The spine-csharp Animation
            // constructor throws ArgumentNullException instead.
            Timelines = timelines ?? new ExposedList<Timeline>();
            Duration = duration;
        }

        public string Name { get; }
        public ExposedList<Timeline> Timelines { get; }
        public float Duration { get; set; }
    }

    public class EventData
    {
        public EventData(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public int Int { get; set; }
        public float Float { get; set; }
        public string String { get; set; }
    }

    public class Event
    {
        public Event(float time, EventData data)
        {
            Time = time;
            Data = data;
            Int = data.Int;
            Float = data.Float;
            String = data.String;
        }

        public EventData Data { get; }
        public float Time { get; }
        public int Int { get; set; }
        public float Float { get; set; }
        public string String { get; set; }

        public override string ToString()
        {
            return Data.Name;
        }
    }

    // Keys events at times (seconds) within its animation; frames are kept in time order.
    public class EventTimeline : Timeline
    {
        public EventTimeline(int frameCount)
        {
            Frames = new float[frameCount];
            Events = new Event[frameCount];
        }

        public float[] Frames { get; }
        public Event[] Events { get; }
        public int FrameCount { get { return Frames.Length; } }

        public void SetFrame(int frameIndex, Event e)
        {
            Frames[frameIndex] = e.Time;
            Events[frameIndex] = e;
        }
    }
}
