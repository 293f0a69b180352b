/*
 * Plays a named effect at this object's position plus an optional offset, then finishes at once.
 * The parameter is "name;x,y", and both parts after the semicolon are optional.
 */
using UnityEngine;
using System.Globalization;

//互動物件：顯示特效
public class InteractiveResult_Fx : BaseInteractiveResult
{
	private string _fxName;
	private float _offsetX;
	private float _offsetY;

	protected override void _onInited ()
	{
		string[] sp = _param.Split (';');
		if (sp.Length < 1)
		{
			setHadError ("參數錯誤");
			return;
		}
		_fxName = sp [0];
		//解析位置設定
		if (sp.Length >= 2)
		{
			sp = sp [1].Split (',');
			if (sp.Length >= 1)
			{
				// A failed TryParse leaves the offset at 0. For example, "Boom;1.5,abc" gives x
				// 1.5 and y 0.
				float.TryParse (sp [0], NumberStyles.Float, CultureInfo.InvariantCulture, out _offsetX);
			}
			if (sp.Length >= 2)
			{
				float.TryParse (sp [1], NumberStyles.Float, CultureInfo.InvariantCulture, out _offsetY);
			}
		}

		// Base init runs after parsing.
		base._onInited ();
	}

	protected override void _onExecuteResult (System.Action<BaseInteractiveResult> onEndFunc)
	{
		//顯示一般的互動物件特效，要位置轉正！
		_control.playFx (_fxName, true, this.CacheTransform.position + new Vector3 (_offsetX, _offsetY), CacheTransform.localScale);
		onEndFunc (this);
	}
}
