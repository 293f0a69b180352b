/*
 * Declares an empty MonoBehaviour component that Unity also runs while editing scenes.
 */
using UnityEngine;


[ExecuteInEditMode]
public class SceneGroundWallCreater : MonoBehaviour {
}
