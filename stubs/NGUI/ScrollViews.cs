// Stand-in for NGUI's scroll views and layouts (UIScrollView, UIWrapContent, UICenterOnChild, UIGrid, UIDragScrollView): vertical lists, moved at once, no momentum.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum DragEffect
    {
        None,
        Momentum,
        MomentumAndSpring,
    }

    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public bool restrictWithinPanel = true;
    public bool disableDragIfFits;
    public float scrollWheelFactor = 0.25f;

    // A wheel amount of delta moves the content up by delta * scrollWheelFactor * 100 UI units
    // when negative (toward later items), down when positive.
    public void Scroll(float delta)
    {
        if (enabled && gameObject.activeInHierarchy && delta != 0f)
        {
            MoveRelative(new Vector3(0f, -delta * scrollWheelFactor * 100f, 0f));
        }
    }

    // Moves the content by offset (panel parent space) and shifts the clip region the other way,
    // as dragging does; enabled wrap contents under the view then re-wrap.
    public void MoveRelative(Vector3 offset)
    {
        transform.localPosition = transform.localPosition + offset;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.clipOffset = new Vector2(panel.clipOffset.x - offset.x, panel.clipOffset.y - offset.y);
        }
        foreach (UIWrapContent wrap in GetComponentsInChildren<UIWrapContent>())
        {
            if (wrap.enabled)
            {
                wrap.WrapContent();
            }
        }
    }
}

// Vertical wrap content: children are rows itemSize apart going down from y = 0, so a row's
// realIndex is its localPosition.y / itemSize (0, -1, -2, ...). Rows that leave the panel's clip
// region are moved to the other end, if the new realIndex lies within [minIndex, maxIndex]
// (no limit when the two are equal), and onInitializeItem is called for them.
public class UIWrapContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    public int itemSize = 100;
    public int minIndex;
    public int maxIndex;
    public OnInitializeItem onInitializeItem;

    private readonly List<Transform> mChildren = new List<Transform>();

    void Start()
    {
        SortBasedOnScrollMovement();
        WrapContent();
    }

    // Orders the children top to bottom, lays them out as rows and initializes every row.
    public void SortBasedOnScrollMovement()
    {
        mChildren.Clear();
        for (int i = 0; i < transform.childCount; ++i)
        {
            mChildren.Add(transform.GetChild(i));
        }
        List<Transform> byOrder = new List<Transform>(mChildren);
        mChildren.Sort((a, b) =>
        {
            int c = b.localPosition.y.CompareTo(a.localPosition.y);
            return c != 0 ? c : byOrder.IndexOf(a).CompareTo(byOrder.IndexOf(b));
        });
        for (int i = 0; i < mChildren.Count; ++i)
        {
            Transform t = mChildren[i];
            t.localPosition = new Vector3(0f, -i * itemSize, 0f);
            UpdateItem(t, i);
        }
    }

    public void WrapContent()
    {
        if (mChildren.Count == 0 || itemSize <= 0)
        {
            return;
        }
        float extents = itemSize * mChildren.Count * 0.5f;
        float centerY = ClipCenterY();
        bool allWithinRange = true;
        for (int i = 0; i < mChildren.Count; ++i)
        {
            Transform t = mChildren[i];
            if (t == null) continue;
            float distance = t.localPosition.y - centerY;
            float shift = 0f;
            if (distance < -extents) shift = extents * 2f;
            else if (distance > extents) shift = -extents * 2f;
            if (shift == 0f) continue;

            Vector3 pos = t.localPosition;
            pos.y += shift;
            int realIndex = Mathf.RoundToInt(pos.y / itemSize);
            if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
            {
                t.localPosition = pos;
                UpdateItem(t, i);
            }
            else
            {
                allWithinRange = false;
            }
        }
        UIScrollView view = FindInParents<UIScrollView>();
        if (view != null)
        {
            view.restrictWithinPanel = !allWithinRange;
        }
    }

    private void UpdateItem(Transform item, int index)
    {
        if (onInitializeItem != null)
        {
            int realIndex = Mathf.RoundToInt(item.localPosition.y / itemSize);
            onInitializeItem(item.gameObject, index, realIndex);
        }
    }

    // Centre of the panel's clip region, in this object's local space (unit scales assumed).
    private float ClipCenterY()
    {
        float offset = 0f;
        for (Transform t = transform; t != null; t = t.parent)
        {
            UIPanel panel = t.GetComponent<UIPanel>();
            if (panel != null)
            {
                return panel.clipOffset.y + panel.baseClipRegion.y - offset;
            }
            offset += t.localPosition.y;
        }
        return -offset;
    }

    private T FindInParents<T>() where T : Component
    {
        for (Transform t = transform; t != null; t = t.parent)
        {
            T c = t.GetComponent<T>();
            if (c != null) return c;
        }
        return null;
    }
}

// Centres the scroll view above it on a child: the view moves at once by the distance between
// the child and the centre of the panel's clip region.
public class UICenterOnChild : MonoBehaviour
{
    public void CenterOn(Transform target)
    {
        if (target == null) return;
        UIScrollView view = null;
        for (Transform t = transform; t != null && view == null; t = t.parent)
        {
            view = t.GetComponent<UIScrollView>();
        }
        if (view == null) return;
        UIPanel panel = view.GetComponent<UIPanel>();
        Vector3 local = Vector3.zero;
        for (Transform t = target; t != null && t != view.transform; t = t.parent)
        {
            local += t.localPosition;
        }
        Vector2 center = panel != null
            ? new Vector2(panel.clipOffset.x + panel.baseClipRegion.x, panel.clipOffset.y + panel.baseClipRegion.y)
            : Vector2.zero;
        view.MoveRelative(new Vector3(center.x - local.x, center.y - local.y, 0f));
    }
}

// Lays the children out in cells (left to right, then down; or top to bottom, then right for
// Vertical), maxPerLine per line (0 = one line), skipping inactive ones. Like NGUI it repositions
// on its first frame and whenever it is enabled again, then disables itself.
public class UIGrid : UIWidgetContainer
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine;
    public bool hideInactive = true;

    public void Reposition()
    {
        int x = 0;
        int y = 0;
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (hideInactive && !t.gameObject.activeSelf) continue;
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }

    void Update()
    {
        Reposition();
        enabled = false;
    }
}

public class UIDragScrollView : MonoBehaviour
{
}
