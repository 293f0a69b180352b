/*
 * Shared constants: the margins that size the extra ground-detection triggers, and the layer a
 * role switches to for terrace collisions.
 */
using UnityEngine;

public partial class BaseRoleControl
{
	#region 碰撞區屬性
    public static readonly Vector2 BiggerSize = new Vector2(0f, 0.2f);
    public static readonly Vector2 SmallerSize = new Vector2(0.3f, 0.3f);
    private static readonly int _NpcHitTerraceLayerVal = 16;
    public const float CheckFloorBuffDistance = -0.35f;
    #endregion
}
