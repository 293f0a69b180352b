// Stand-in for spine-unity's SkeletonRenderer, SkeletonAnimator, SkeletonDataAsset,
// UpdateBonesDelegate and the Skeleton.SetColor extension (Spine.Unity): components that hold a
// Skeleton built from their SkeletonDataAsset's SkeletonData; they draw nothing.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public delegate void UpdateBonesDelegate(SkeletonRenderer animatedSkeletonComponent);

    public class SkeletonDataAsset : ScriptableObject
    {
        private SkeletonData _skeletonData;
        private AnimationStateData _stateData;

        // Stand-in only: an asset holding the given data (a test or the host builds it in code).
        public static SkeletonDataAsset Create(SkeletonData data)
        {
            SkeletonDataAsset asset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            asset._skeletonData = data;
            return asset;
        }

        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (_skeletonData == null && !quiet)
            {
                Debug.LogError("SkeletonDataAsset " + name + " has no skeleton data.", this);
            }
            return _skeletonData;
        }

        public AnimationStateData GetAnimationStateData()
        {
            if (_stateData == null || _stateData.SkeletonData != _skeletonData)
            {
                SkeletonData data = GetSkeletonData(false);
                _stateData = data == null ? null : new AnimationStateData(data);
            }
            return _stateData;
        }
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        [NonSerialized]
        public bool valid;
        [NonSerialized]
        public Skeleton skeleton;

        // Instance id of the component that built `skeleton`: a copy made by Instantiate carries the
        // original's runtime fields, and builds its own skeleton in Awake instead of sharing them.
        [NonSerialized]
        private int _builtBy;

        protected bool IsOwnBuild
        {
            get { return valid && _builtBy == GetInstanceID(); }
        }

        // Reading the property builds the skeleton if that has not happened yet.
        public Skeleton Skeleton
        {
            get
            {
                Initialize(false);
                return skeleton;
            }
        }

        public virtual void Awake()
        {
            if (!IsOwnBuild)
            {
                valid = false;
                skeleton = null;
            }
            Initialize(false);
        }

        // Rebuilds the skeleton (and state) from the asset, applying initialSkinName.
        public virtual void Reset()
        {
            Initialize(true);
        }

        public virtual void Initialize(bool overwrite)
        {
            if (IsOwnBuild && !overwrite)
            {
                return;
            }
            valid = false;
            skeleton = null;
            if (skeletonDataAsset == null)
            {
                return;
            }
            SkeletonData data = skeletonDataAsset.GetSkeletonData(false);
            if (data == null)
            {
                return;
            }
            skeleton = new Skeleton(data);
            valid = true;
            _builtBy = GetInstanceID();
            if (!string.IsNullOrEmpty(initialSkinName) && initialSkinName != "default")
            {
                skeleton.SetSkin(initialSkinName);
            }
            skeleton.UpdateWorldTransform();
        }
    }

    // Driven by a Mecanim Animator in the engine; here it only keeps its bones posed.
    public class SkeletonAnimator : SkeletonRenderer
    {
        void Update()
        {
            if (valid)
            {
                skeleton.UpdateWorldTransform();
            }
        }
    }

    public static class SkeletonExtensions
    {
        public static void SetColor(this Skeleton skeleton, Color color)
        {
            skeleton.R = color.r;
            skeleton.G = color.g;
            skeleton.B = color.b;
            skeleton.A = color.a;
        }
    }
}
