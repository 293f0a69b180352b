/*
 * Lets the player trigger this interactive object by hitting it with a normal attack while
 * carrying enough of a configured item; the hit does no damage and uses up that item count. The
 * parameter is "itemID,count" and is parsed once at init. Every half second outside battle, the
 * update checks the hero's distance and shows or hides a floating tag with the requirement, white
 * when the player has enough and red when not. The hurt handler only acts while that tag is meant
 * to be shown, so being near the object and out of battle is a precondition for triggering it.
 */
using UnityEngine;

using OBRERIX.CW;

/// <summary>
/// 互動物件：當來源使用其指定的道具並被擊中時，不會造成傷害，若數量足夠，會消耗指定的道具數量並觸發此互動物件執行。
/// </summary>
public class InteractiveBehavior_UseItem : BaseInteractiveBehavior
{
	/// <summary>
	/// 距離多遠時，才會顯示道具資訊？
	/// </summary>
	private const float _ShowFxDisSqrt = 25;
	private const float _CheckShowFxSec = 0.5f;

	private ItemDataNode _itemData;
	private int _itemCount;
	private UseItemInfoTagFx _fx;
	private float _nextCheckTime;
	private Collider2D _collider;
	private bool _pressing;
	private bool _showItemFx;//是不是應該顯示道具需求？

	protected override void _onInited ()
	{
		base._onInited ();

		// Exactly two comma-separated fields are required. For example "1001,3" needs three of
		// item 1001, while "1001" or "1001,3,x" is rejected as an error.
		string[] param = _param.Split (',');
		if (param.Length != 2)
		{
			setHadError ("參數錯誤：" + _param);
			return;
		}
		int itemID;
		if (!int.TryParse (param [0], out itemID))
		{
			setHadError ("道具 ID 解析失敗：" + param [0]);
			return;
		}
		_itemData = ItemDataManager.Singleton.GetItemDataNode (itemID);
		if (_itemData == null)
		{
			setHadError ("道具 ID 沒有對應資料：" + param [0]);
			return;
		}
		if (!int.TryParse (param [1], out _itemCount))
		{
			setHadError ("道具數量解析失敗：" + param [1]);
			return;
		}
		_collider = this.GetComponent<Collider2D> ();
	}

	#region 處理顯示道具互動需求

	protected override void _onUpdate ()
	{
		base._onUpdate ();

		//檢查玩家離這個互動物件過近了沒？
		if (Time.time >= _nextCheckTime && MapUtility.HeroCtrlTrans != null)
		{
			//先選擇顯示或不顯示
			if (GameGlobal.m_bFighting)
			{
				// In battle the tag is hidden, and _nextCheckTime is not advanced, so the check
				// runs again on every frame until the battle ends.
				_showItemFx = false;
			}
			else
			{
				_nextCheckTime = Time.time + _CheckShowFxSec;

				//檢查距離遠近
				float dis = (MapUtility.HeroCtrlTrans.position - CacheTransform.position).sqrMagnitude;
				// Squared distances avoid a square root. Example: the hero at (3,4) from the
				// object gives 25, which is <= 25, so the tag is shown.
				_showItemFx = dis <= _ShowFxDisSqrt;
			}

			if (_showItemFx)
			{
				if (_fx == null)
				{
					// The tag is created lazily the first time it is needed, 4 units above the
					// object, and is then reused; later passes only toggle it or recolour it.
					_fx = UseItemInfoTagFx.CreateFx (_itemData.m_iID, _itemCount, this.CacheTransform.position +
						new Vector3 (0, 4));
				}
				if (_fx != null)
				{
					//檢查道具數量足不足夠，決定顏色。
					if (PlayerStatus.m_Instance.CheckItemAmount (_itemData.m_iID, _itemCount))
					{
						_fx.setMesColor (Color.white);
					}
					else
					{
						_fx.setMesColor (Color.red);
					}
				}
				if (_fx != null && !_fx.showing)
				{
					_fx.setShow (true);
				}
			}
			else
			{
				if (_fx != null && _fx.showing)
				{
					_fx.setShow (false);
				}
			}
		}
	}

	#endregion

	/// <summary>
	/// 觸發互動物件時。
	/// 檢查是否有啟動條件？的下一個行為。
	/// </summary>
	protected override void _onEnable ()
	{
		// Subscribed here and removed in _onDisable, so hits only count while the behaviour is
		// enabled.
		_control.onHurtByPlayer += HandleonHurtByPlayer;

		base._onEnable ();
	}
	/// <summary>
	/// 解開互動物件時。
	/// 移除監聽啟動條件？的下一個行為事件。
	/// </summary>
	protected override void _onDisable ()
	{
		_control.onHurtByPlayer -= HandleonHurtByPlayer;

		// Hides the tag when the object is disabled; otherwise it would stay on screen after the
		// object is gone.
		if (_fx != null && _fx.CacheGameObject.activeSelf)
		{
			_fx.setShow (false);
		}

		base._onDisable ();
	}
	protected override void _onDestroy ()
	{
		if (_fx != null)
		{
			// The second argument differs from the hide calls elsewhere and is used only on
			// destroy.
			_fx.setShow (false, true);
		}

		base._onDestroy ();
	}
	/// <summary>
	/// 當互動物件被玩家攻擊到的處理。
	/// 限定道具才能觸發！
	/// </summary>
	/// <param name="obj"></param>
	/// <param name="skillNode"></param>
	void HandleonHurtByPlayer (InteractiveControl obj, SkillDataNode skillNode)
	{
		// _showItemFx doubles as the proximity and out-of-battle gate, so a hit from far away or
		// during battle is ignored.
		if (!_showItemFx)
		{
			return;
		}

		if (skillNode == null)
		{
			return;
		}
		//檢查打擊到的是否為普通攻擊
		if (!InteractiveBehavior_Hit.CheckIsNormalSkill (skillNode.ID))
		{
			return;
		}
		if (!checkPlayerTypeRequest ())
		{
			return;
		}
		// Item consumption is the last check, so items are only spent once every other condition
		// has passed. If the player has too few items, nothing is taken and nothing executes.
		if (!PlayerStatus.m_Instance.UseQuestItemByID (_itemData.m_iID, _itemCount))
		{
			return;
		}

		//執行互動物件
		_control.ExecuteInteractive (null);
	}
}
