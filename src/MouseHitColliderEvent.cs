using UnityEngine;

/// <summary>
/// 滑鼠按下放開碰到collider
/// </summary>
public class MouseHitColliderEvent
{
	/// <summary>
	/// Bit 5 is Unity's built-in "UI" layer.
	/// </summary>
	private static readonly int _UILayerMask = (1 << 5);

	/// <summary>
	/// 按下被碰到的collider
	/// </summary>
	public Collider2D mouseDownCollider { get; private set; }
	/// <summary>
	/// 放開被碰到的collider
	/// </summary>
	public Collider2D mouseUpCollider { get; private set; }
	/// <summary>
	/// 按下的位置
	/// </summary>
	public Vector3 mouseDownPos { get; private set; }
	/// <summary>
	/// 放開的位置
	/// </summary>
	public Vector3 mouseUpPos { get; private set; }

	/// <summary>
	/// Null until first read; the UI raycast then runs once and its result is reused.
	/// </summary>
	private bool? __mouseDownOnUI;
	/// <summary>
	/// 按下時是否在UI上
	/// </summary>
	/// <value><c>true</c> if mouse down on UI; otherwise, <c>false</c>.</value>
	public bool mouseDownOnUI
	{
		get
		{
			if (!__mouseDownOnUI.HasValue)
			{
				__mouseDownOnUI = CheckHitUI(mouseDownPos);
			}

			return __mouseDownOnUI.Value;
		}
	}

	private bool? __mouseUpOnUI;
	/// <summary>
	/// 放開時是在UI上
	/// </summary>
	/// <value><c>true</c> if mouse up on UI; otherwise, <c>false</c>.</value>
	public bool mouseUpOnUI
	{
		get
		{
			if (!__mouseUpOnUI.HasValue)
			{
				__mouseUpOnUI = CheckHitUI(mouseUpPos);
			}

			return __mouseUpOnUI.Value;
		}
	}

	/// <param name="mouseDownCollider">Mouse down collider.</param>
	/// <param name="mouseDownPos">Mouse down position.</param>
	/// <param name="mouseUpCollider">Mouse up collider.</param>
	/// <param name="mouseUpPos">Mouse up position.</param>
	public MouseHitColliderEvent(Collider2D mouseDownCollider, Vector3 mouseDownPos, Collider2D mouseUpCollider, Vector3 mouseUpPos)
	{
		this.mouseDownCollider = mouseDownCollider;
		this.mouseDownPos = mouseDownPos;
		this.mouseUpCollider = mouseUpCollider;
		this.mouseUpPos = mouseUpPos;
	}

	/// <summary>
	/// 檢查是否碰到UI
	/// </summary>
	/// <returns><c>true</c>, 被UI擋到. <c>false</c> 沒被UI擋到</returns>
	public static bool CheckHitUI(Vector3 pos)
	{
		// Uses the UI camera, not the map camera, because UI colliders are seen through it.
		var ray = ScreenUtility.UiCamera.ScreenPointToRay(pos);

		Debug.DrawRay(ray.origin, ray.direction * 15, Color.red, 1);

		// The ray only reaches 15 units and only colliders on the UI layer.
		if(!Physics.Raycast(ray, 15, _UILayerMask))
		{
			return false;
		}

		return true;
	}
}
