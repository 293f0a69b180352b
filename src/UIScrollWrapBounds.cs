/*
 * Keeps a sibling UIWidget whose height spans all items of this object's UIWrapContent, placed
 * under the parent UIPanel. The widget is created once, pivoted at its top and placed at the top
 * of the panel's clip region plus the offsets. Resize only updates its height.
 */
using UnityEngine;

public class UIScrollWrapBounds : MonoBehaviour {

	public float offsetX = 0f;
	public float offsetY = 0f;
	public int CorrectValue = 0;
	UIWidget widget = null;

	// Use this for initialization
	void Start () {
		CreateWidget ();
	}

    public void Resize()
    {
        UIWrapContent WrapCt = transform.GetComponent <UIWrapContent>();

        if (WrapCt == null)
            return;

        // The item count comes from minIndex: -9 gives 10 items, so an itemSize of 100 with a
        // CorrectValue of 0 gives a height of 1000.
        int iTotalCount = -WrapCt.minIndex + 1;
		int iSize = WrapCt.itemSize;
		
		if(widget == null)
			CreateWidget();
		
		widget.height = iTotalCount * iSize - CorrectValue;
    }

    void CreateWidget()
    {
        // Runs once, so later calls keep the existing widget.
        if (widget != null)
            return;

        var tParent = transform.parent;
        var _UIPanel = tParent.GetComponent<UIPanel>();

        float fWidth = _UIPanel.baseClipRegion.z;
        float fHeight = _UIPanel.baseClipRegion.w;

        UIWrapContent WrapCt = transform.GetComponent<UIWrapContent>();

        if (WrapCt == null)
            return;

        int iTotalCount = -WrapCt.minIndex + 1;
        int iSize = WrapCt.itemSize;
        
        GameObject go = new GameObject("UIWrapWidget");
        go.transform.parent = tParent;
        go.transform.localScale = Vector3.one;
        go.layer = tParent.gameObject.layer;
        widget = go.AddComponent<UIWidget>();
        widget.height = iTotalCount * iSize - CorrectValue;
        widget.width = (int)fWidth;
        widget.pivot = UIWidget.Pivot.Top;
        // Half the clip height puts the top pivot at the top edge of a clip region centered on the
        // panel origin.
        go.transform.localPosition = new Vector3(0f + offsetX, fHeight / 2 + offsetY, 0f);
    }
}
