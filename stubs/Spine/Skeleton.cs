// Stand-in for Spine.Skeleton and Spine.Bone (spine-csharp runtime): the posed instance of a
// SkeletonData. Bones keep their setup position; world positions are the sum of the local positions
// up the parent chain, mirrored by FlipX, and are computed by UpdateWorldTransform.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class Skeleton
    {
        private readonly List<Bone> _bones = new List<Bone>();

        public Skeleton(SkeletonData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            Data = data;
            Dictionary<BoneData, Bone> made = new Dictionary<BoneData, Bone>();
            foreach (BoneData bd in data.Bones)
            {
                Bone parent = null;
                if (bd.Parent != null)
                {
                    made.TryGetValue(bd.Parent, out parent);
                }
                Bone bone = new Bone(bd, parent);
                made[bd] = bone;
                _bones.Add(bone);
            }
            // A new Skeleton here starts with the data's "default" skin as its Skin, or null if
            // the data has none. In spine-csharp, a new Skeleton's Skin stays null until SetSkin
            // is called.
            Skin = data.FindSkin("default");
            R = G = B = A = 1f;
        }

        public SkeletonData Data { get; }
        public Skin Skin { get; private set; }
        public bool FlipX { get; set; }
        public float R { get; set; }
        public float G { get; set; }
        public float B { get; set; }
        public float A { get; set; }

        public Bone RootBone
        {
            get { return _bones.Count == 0 ? null : _bones[0]; }
        }

        public Bone FindBone(string boneName)
        {
            if (boneName == null)
            {
                throw new ArgumentNullException("boneName");
            }
            foreach (Bone b in _bones)
            {
                if (b.Data.Name == boneName)
                {
                    return b;
                }
            }
            return null;
        }

        // An unknown skin name throws, as the runtime does; callers check FindSkin first.
        public void SetSkin(string skinName)
        {
            Skin skin = Data.FindSkin(skinName);
            if (skin == null)
            {
                throw new ArgumentException("Skin not found: " + skinName, "skinName");
            }
            Skin = skin;
        }

        /// <summary>
        /// This method is internal here and moves only positions. In spine-csharp,
        /// UpdateWorldTransform is public and builds full world transforms from each bone's
        /// rotation, scale and shear as well.
        /// </summary>
        internal void UpdateWorldTransform()
        {
            foreach (Bone b in _bones)
            {
                float px = b.Parent == null ? 0f : b.Parent.WorldX;
                float py = b.Parent == null ? 0f : b.Parent.WorldY;
                b.WorldX = px + (FlipX ? -b.X : b.X);
                b.WorldY = py + b.Y;
            }
        }
    }

    public class Bone
    {
        internal Bone(BoneData data, Bone parent)
        {
            Data = data;
            Parent = parent;
            X = data.X;
            Y = data.Y;
        }

        public BoneData Data { get; }
        public Bone Parent { get; }
        public float X { get; set; }
        public float Y { get; set; }
        public float WorldX { get; internal set; }
        public float WorldY { get; internal set; }

        public override string ToString()
        {
            return Data.Name;
        }
    }
}
