/*
 * Shakes a GameObject sideways for a short time by alternating a plus-or-minus power offset on its
 * x position, then restores it.
 */
using UnityEngine;

/// <summary>
/// 受傷震動表演效果
/// </summary>
public class _HurtShakeFx : CacheGobjTranComponent
{
	private Vector3 _pos;
	[SerializeField]
	private float _offsetTimeSpace = 0.05f;
	[SerializeField]
	private float _power = 0.1f;
	private float _shakeOffsetX;
	private float _nextOffsetTime;
	private float _endTime;
	
	private void Awake ()
	{
		_pos = CacheTransform.position;
	}
	
	/// <summary>
	/// Each frame first removes the current offset, so other movement during the shake is kept.
	/// Every _offsetTimeSpace seconds the sign flips: with the defaults the first tick gives -0.1,
	/// then +0.1, for about four flips over 0.2 s.
	/// </summary>
	private void Update ()
	{
		_pos = CacheTransform.position;
		_pos.x -= _shakeOffsetX;
		if (Time.time >= _endTime) {
			endFx ();
			return;
		}
		if (Time.time < _nextOffsetTime) {
			return;
		}
		_nextOffsetTime = Time.time + _offsetTimeSpace;
		if (_shakeOffsetX < 0) {
			_shakeOffsetX = _power;
		} else {
			_shakeOffsetX = -_power;
		}
		_pos.x += _shakeOffsetX;
		CacheTransform.position = _pos;
	}
	
	/// <summary>
	/// Removes the applied offset and disables the component; with destroy set it also removes the
	/// component.
	/// </summary>
	public void endFx (bool destroy = false)
	{
		enabled = false;
		_pos = CacheTransform.position;
		_pos.x -= _shakeOffsetX;
		_shakeOffsetX = 0;
		CacheTransform.position = _pos;
		if (destroy) {
			Destroy (this);
		}
	}
	
	/// <summary>
	/// Reuses the object's existing shake unless forceCreateNew is set. Either way the end time is
	/// reset to now plus playSec and the component is enabled.
	/// </summary>
	public static _HurtShakeFx PlayHurtShake (GameObject target, float playSec = 0.2f, bool forceCreateNew = false)
	{
		_HurtShakeFx setter = null;
		if (forceCreateNew) {
			setter = target.AddComponent<_HurtShakeFx> ();
		}
		else {
			setter = target.GetComponent<_HurtShakeFx> ();
			if (setter == null) {
				setter = target.AddComponent<_HurtShakeFx> ();
			}
		}
		setter._endTime = Time.time + playSec;
		setter.enabled = true;
		return setter;
	}

}
