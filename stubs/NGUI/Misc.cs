// Stand-in for NGUI's root, camera, atlas/font, button, progress bar, sprite animation and NGUITools: plain state, no drawing or input.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    // The stand-in always scales to a fixed height (NGUI's "constrained/fixed" style).
    public int manualHeight = 720;

    public int activeHeight
    {
        get { return manualHeight; }
    }

    // UI units per screen pixel.
    public float pixelSizeAdjustment
    {
        get { return Screen.height > 0 ? (float)activeHeight / Screen.height : 1f; }
    }

    // Like NGUI, the root is scaled so activeHeight UI units span two world units (an orthographic size of 1).
    void Update()
    {
        if (activeHeight > 0)
        {
            float s = 2f / activeHeight;
            transform.localScale = new Vector3(s, s, s);
        }
    }
}

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
    }

    // Camera and touch of the event being handled. A host raising an event sets them first;
    // currentCamera defaults to the first UICamera's camera.
    public static Camera currentCamera;
    public static MouseOrTouch currentTouch = new MouseOrTouch();

    public bool autoHideCursor = true;

    void Awake()
    {
        if (currentCamera == null)
        {
            currentCamera = GetComponent<Camera>();
        }
    }
}

public class UIAtlas : MonoBehaviour
{
    // Stand-in: names of the sprites the atlas holds (atlases carry no art here).
    public List<string> spriteNames = new List<string>();
}

public class UIFont : MonoBehaviour
{
    public UIFont replacement;
}

public class UIWidgetContainer : MonoBehaviour
{
}

public class UIButtonColor : UIWidgetContainer
{
}

public class UIButton : UIButtonColor
{
    private bool mIsEnabled = true;

    public bool isEnabled
    {
        get { return enabled && mIsEnabled; }
        set { mIsEnabled = value; }
    }
}

public class UIProgressBar : UIWidgetContainer
{
    private float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set { mValue = System.Math.Clamp(value, 0f, 1f); }
    }
}

public class UIScrollBar : UIProgressBar
{
}

public class UISlider : UIProgressBar
{
}

// Steps the UISprite on the same object through the atlas sprites whose names start with
// namePrefix, at framesPerSecond. A non-looping animation stops after its last frame (at once
// when there are no frames).
public class UISpriteAnimation : MonoBehaviour
{
    public int framesPerSecond = 30;
    public string namePrefix = "";
    public bool loop = true;

    private bool mActive = true;
    private int mIndex;
    private float mDelta;

    public bool isPlaying
    {
        get { return mActive; }
    }

    public void Play()
    {
        mActive = true;
    }

    public void ResetToBeginning()
    {
        mActive = true;
        mIndex = 0;
        mDelta = 0f;
        List<string> frames = Frames();
        UISprite sprite = GetComponent<UISprite>();
        if (sprite != null && frames.Count > 0)
        {
            sprite.spriteName = frames[0];
        }
    }

    private List<string> Frames()
    {
        List<string> list = new List<string>();
        UISprite sprite = GetComponent<UISprite>();
        if (sprite != null && sprite.atlas != null)
        {
            foreach (string n in sprite.atlas.spriteNames)
            {
                if (string.IsNullOrEmpty(namePrefix) || n.StartsWith(namePrefix))
                {
                    list.Add(n);
                }
            }
            list.Sort(string.CompareOrdinal);
        }
        return list;
    }

    void Update()
    {
        if (!mActive || framesPerSecond <= 0)
        {
            return;
        }
        List<string> frames = Frames();
        if (frames.Count <= 1)
        {
            if (!loop)
            {
                mActive = false;
            }
            return;
        }
        mDelta += Time.deltaTime;
        float rate = 1f / framesPerSecond;
        while (mActive && mDelta >= rate)
        {
            mDelta -= rate;
            if (++mIndex >= frames.Count)
            {
                mIndex = 0;
                mActive = loop;
            }
            if (mActive)
            {
                GetComponent<UISprite>().spriteName = frames[mIndex];
            }
        }
    }
}

public static class NGUITools
{
    private static float mSoundVolume = 1f;

    public static float soundVolume
    {
        get { return mSoundVolume; }
        set { mSoundVolume = value; }
    }

    // The stand-in's cameras carry no culling mask: the camera whose object sits on that layer is chosen.
    public static Camera FindCameraForLayer(int layer)
    {
        foreach (Camera cam in Object.FindObjectsOfType<Camera>())
        {
            if (cam.gameObject.layer == layer)
            {
                return cam;
            }
        }
        return null;
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null)
        {
            go.SetActive(state);
        }
    }

    // Instantiates prefab under parent with an identity local transform and the parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }
}
