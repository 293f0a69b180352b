/*
 * Caches the object tagged "Player" together with its HeroControl, 2D collider and transform, all
 * found by checkNowHeroCtrl. Update retries the search at most once per _FindSpace seconds. Each
 * property getter first clears a cache whose object went inactive, then searches again without
 * that wait. No search runs while CameraFocusManager reports nowFocusing, and a failed step clears
 * all four references together.
 */
using UnityEngine;
using Assertions = UnityEngine.Assertions;
using System.Diagnostics.CodeAnalysis;
using OBRERIX.CW;

[SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
public class FindHeroTool : MonoSingletonA<FindHeroTool>
{
	const float _FindSpace = 0.5f;

	#region variable

	private float _nextFindSpace;
	private GameObject __heroCtrlGo;
	private HeroControl __heroCtrl;
	private Transform __heroCtrlTrans;
	private Collider2D __heroCtrlCollider;

	#endregion
	#region 覆寫函式

	//MonoSingletonA的功能重載覆寫
	/// <summary>
	/// 與Awake的動作等效
	/// </summary>
	protected override void OnReferenceInst()
	{
		checkNowHeroCtrl(false);
	}

	/// <summary>
	/// 覆寫此屬性以配置不會摧毀場景是否摧毀同單例實體
	/// </summary>
	protected override bool dontDestroyOnLoad
	{
		get { return false; }
	}

	#endregion
	#region 通用get func

	public GameObject heroCtrlGo
	{
		get
		{
			checkOnGet(true);
			return __heroCtrlGo;
		}
	}

	public HeroControl heroCtrl
	{
		get
		{
			checkOnGet(true);
			return __heroCtrl;
		}
	}

	public Transform heroCtrlTrans
	{
		get
		{
			checkOnGet(true);
			return __heroCtrlTrans;
		}
	}

	public Collider2D heroCtrlCollider
	{
		get
		{
			checkOnGet(true);
			return __heroCtrlCollider;
		}
	}

	/// <summary>
	/// Getters pass true, so reading a property triggers an immediate search instead of waiting out
	/// the throttle.
	/// </summary>
	private void checkOnGet(bool ignoreSpace)
	{
		if (__heroCtrlGo != null && !__heroCtrlGo.activeInHierarchy)
		{
			setNull();
		}

		if (__heroCtrlGo == null)
		{
			checkNowHeroCtrl(ignoreSpace);
		}
	}

	private void setNull()
	{
		__heroCtrlGo = null;
		__heroCtrl = null;
		__heroCtrlTrans = null;
		__heroCtrlCollider = null;
	}

	private void checkNowHeroCtrl(bool ignoreSpace)
	{
		//沒必要做額外檢查再繼續.
		if (__heroCtrl != null && __heroCtrlGo != null && __heroCtrlGo.activeInHierarchy)
		{
			return;
		}

		if (MonoSingletonA<CameraFocusManager>.Inst.nowFocusing)
		{
			return;
		}

		if (!ignoreSpace && Time.time < _nextFindSpace)
		{
			return;
		}

		// The time is stamped before searching, so a failed search still makes Update wait the
		// full interval; for example, a miss at time 3.2 blocks retries until 3.7.
		_nextFindSpace = Time.time + _FindSpace;

		// ---

		__heroCtrlGo = GameObject.FindGameObjectWithTag("Player");

		if (__heroCtrlGo == null)
		{
			setNull();
			return;
		}

		// ---

		__heroCtrl = __heroCtrlGo.GetComponent<HeroControl>();

		if (__heroCtrl == null)
		{
			setNull();
			return;
		}

		// ---

		__heroCtrlCollider = __heroCtrlGo.GetComponent<PolygonCollider2D>();
		
		// A disabled PolygonCollider2D counts as missing, and BoxCollider2D is tried instead; if
		// neither is present and enabled, nothing stays cached.
		if (__heroCtrlCollider == null || !__heroCtrlCollider.enabled)
		{
			__heroCtrlCollider = __heroCtrlGo.GetComponent<BoxCollider2D>();

			if (__heroCtrlCollider == null || !__heroCtrlCollider.enabled)
			{
				setNull();
				return;
			}
		}

		// ---

		__heroCtrlTrans = __heroCtrl.CacheTransform;
	}

	#endregion

	private void Update()
	{
		checkNowHeroCtrl(false);
    }
}
