/*
 * Holds a per-object camera height, set in the Inspector, that starts at BossSceneCameraHeight.
 */
using UnityEngine;

[AddComponentMenu("工具/Boss 場景攝影機設定")]
public class BossSceneCameraData : MonoBehaviour
{
    public const float BossSceneCameraHeight = 15.5f;

    [SerializeField]
    private float _cameraHeight = BossSceneCameraHeight;

    public float cameraHeight { get { return _cameraHeight; } }
}
