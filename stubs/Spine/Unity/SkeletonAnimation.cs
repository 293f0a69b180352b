// Stand-in for spine-unity's SkeletonAnimation and SpineAnimationAttribute. The game's files use
// them without importing Spine.Unity (an older global-namespace spine-unity), so they are declared
// in the global namespace. SkeletonAnimation plays its AnimationState on the player's frames:
// Update advances it by Time.deltaTime * timeScale and raises its events.
using System;
using Spine;
using Spine.Unity;
using UnityEngine;

public class SkeletonAnimation : SkeletonRenderer
{
    [NonSerialized]
    public Spine.AnimationState state;
    public bool loop;
    public float timeScale = 1f;

    [SerializeField]
    private string _animationName;

    public event UpdateBonesDelegate UpdateComplete;

    public static SkeletonAnimation AddToGameObject(GameObject gameObject, SkeletonDataAsset skeletonDataAsset)
    {
        SkeletonAnimation sa = gameObject.AddComponent<SkeletonAnimation>();
        sa.skeletonDataAsset = skeletonDataAsset;
        sa.Initialize(false);
        return sa;
    }

    // The animation playing on track 0 (the chosen name while the component has no skeleton).
    // Assigning the playing name does nothing; another name starts it on track 0 with `loop`;
    // null or empty clears track 0.
    public string AnimationName
    {
        get
        {
            if (!valid || state == null)
            {
                return _animationName;
            }
            TrackEntry entry = state.GetCurrent(0);
            return entry == null ? null : entry.Animation.Name;
        }
        set
        {
            if (valid && state != null && value == AnimationName)
            {
                _animationName = value;
                return;
            }
            _animationName = value;
            if (!valid || state == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(value))
            {
                state.ClearTrack(0);
            }
            else
            {
                state.SetAnimation(0, value, loop);
            }
        }
    }

    public override void Awake()
    {
        if (!IsOwnBuild)
        {
            // A copy starts without the original's state and listeners.
            state = null;
            UpdateComplete = null;
        }
        base.Awake();
    }

    // A new skeleton gets a new AnimationState that starts the chosen animation again.
    public override void Initialize(bool overwrite)
    {
        if (IsOwnBuild && !overwrite)
        {
            return;
        }
        state = null;
        base.Initialize(overwrite);
        if (!valid)
        {
            return;
        }
        state = new Spine.AnimationState(skeletonDataAsset.GetAnimationStateData());
        if (!string.IsNullOrEmpty(_animationName) && skeleton.Data.FindAnimation(_animationName) != null)
        {
            state.SetAnimation(0, _animationName, loop);
        }
    }

    void Update()
    {
        Update(Time.deltaTime);
    }

    public void Update(float deltaTime)
    {
        if (!valid)
        {
            return;
        }
        Spine.AnimationState s = state;
        Skeleton sk = skeleton;
        deltaTime *= timeScale;
        s.Update(deltaTime);
        s.Apply(sk);
        sk.UpdateWorldTransform();
        UpdateComplete?.Invoke(this);
    }
}

// Inspector hint naming an animation of the skeleton in the given field; no effect at run time.
[AttributeUsage(AttributeTargets.Field)]
public class SpineAnimationAttribute : Attribute
{
    public string startsWith;
    public string dataField;

    public SpineAnimationAttribute(string startsWith = "", string dataField = "")
    {
        this.startsWith = startsWith;
        this.dataField = dataField;
    }
}
