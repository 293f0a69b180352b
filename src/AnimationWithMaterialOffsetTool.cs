/*
 * Writes the public val into the assigned material's main texture offset each time val changes, in
 * edit mode as well as play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimationWithMaterialOffsetTool : MonoBehaviour {
	
    [SerializeField] private Material _mat = null;

	public Vector2 val;
	
    private Vector2 _val;

    void Update() {
        // With no material assigned the component switches itself off, so it stops checking until
        // it is enabled again.
        if (_mat == null) {
            enabled = false;
            return;
        }
        if (_val != val) {
            _val = val;
            _mat.mainTextureOffset = val;
        }
    }
}
