/*
 * Turns collision, trigger and mouse input on this object's Collider2D components into typed C#
 * events. Awake gathers the colliders, and Update pairs a mouse press and release over them into
 * onMouseClick. onOtherEnter and onOtherExit sort each contact by layer or tag. They raise the
 * matching event with a hit object that carries this control, the other collider, the collision
 * (null for triggers) and, where one applies, the other object's controller. Create builds a child
 * GameObject with a collider and this component.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using OBRERIX.CW;

/// <summary>
/// 控制碰撞及相關事件
/// </summary>
public class ColliderEventControl : CacheGobjTranComponent
{
	/// <summary>
	/// 滑鼠按下放開碰到collider
	/// </summary>
	public event Action<MouseHitColliderEvent> onMouseClick;

	public event Action<ColliderHitHeroEvent> onTriggerEnter_player;
	public event Action<ColliderHitMonsterEvent> onTriggerEnter_monster;
	public event Action<ColliderHitInteractiveEvent> onTriggerEnter_interactive;
	public event Action<ColliderHitGameObjEvent> onTriggerEnter_moveTerrace;
	public event Action<ColliderHitGameObjEvent> onTriggerEnter_terrace;
	public event Action<ColliderHitGameObjEvent> onTriggerEnter_ground;
	public event Action<ColliderHitGameObjEvent> onTriggerEnter_fightingWall;

	public event Action<ColliderHitHeroEvent> onTriggerExit_player;
	public event Action<ColliderHitMonsterEvent> onTriggerExit_monster;
	public event Action<ColliderHitInteractiveEvent> onTriggerExit_interactive;
	public event Action<ColliderHitGameObjEvent> onTriggerExit_moveTerrace;
	public event Action<ColliderHitGameObjEvent> onTriggerExit_terrace;
	public event Action<ColliderHitGameObjEvent> onTriggerExit_ground;
	public event Action<ColliderHitGameObjEvent> onTriggerExit_fightingWall;

	/// <summary>
	/// 第一個Collider
	/// </summary>
	public Collider2D firstCollider { get; private set; }

	/// <summary>
	/// Holds every Collider2D on this object. It stays null when there is none, which disables
	/// click detection in Update.
	/// </summary>
	private HashSet<Collider2D> _colliders;

	#region ==============================
	#region Event
	/// <summary>
	/// Only this GameObject's own colliders are gathered, so a hit on a child's collider is not
	/// treated as a click here.
	/// </summary>
	private void Awake()
	{
		var _cs = GetComponents<Collider2D>();

		if (_cs.Length > 0)
		{
			firstCollider = _cs[0];

			_colliders = new HashSet<Collider2D>();
			for (int i = 0; i < _cs.Length; i++)
			{
				_colliders.Add(_cs[i]);
			}
		}
	}

	/// <summary>
	/// Click state: _pressing is true between a press and its release, and the pressed collider and
	/// screen position are kept for the event.
	/// </summary>
	private bool _pressing;
	Collider2D _mouseDownCollider;
	Vector3 _mouseDownPos;
	private void Update()
	{
		if (!Application.isPlaying)
			return;

		if (_colliders == null || _colliders.Count == 0)
			return;
		
		// With no subscriber, no raycast is done at all.
		if (onMouseClick == null)
			return;

		// Only the edge that fits the current state counts: a press while idle, or a release while
		// pressing.
		bool clicked = (_pressing && Input.GetMouseButtonUp(0))
		               || (!_pressing && Input.GetMouseButtonDown(0));

		if (clicked)
		{
			// 檢查滑鼠位置上是否有碰撞

			var ray = ScreenUtility.MapCamera.ScreenPointToRay(Input.mousePosition);
			// The ray is cast from the map camera and limited to this object's layer. Its length
			// is the negated camera Z plus 5; for example, a cameraPosZ of -10 gives 15.
			var hit = Physics2D.GetRayIntersection(ray, -GameCameraFollow.Inst.cameraPosZ + 5, 1 << CacheGameObject.layer);
			// Input over nothing, or over another object's collider, is dropped with no state
			// change. A release elsewhere therefore leaves _pressing set, and later presses are
			// ignored until a release over one of these colliders, which then pairs with the
			// stored press.
			if (hit.collider == null || !_colliders.Contains(hit.collider))
			{
				return;
			}

			// The press and release may land on different colliders of this object, and both are
			// passed in the event.
			if (_pressing)
			{
				_pressing = false;

				if (onMouseClick != null)
				{
					var ev = new MouseHitColliderEvent(_mouseDownCollider, _mouseDownPos, hit.collider, Input.mousePosition);
					onMouseClick(ev);
				}
			}
			else
			{
				_pressing = true;

				_mouseDownCollider = hit.collider;
				_mouseDownPos = Input.mousePosition;
			}
		}
	}
	#endregion

	#region Collider、Trigger Event
	/// <summary>
	/// Collisions pass their Collision2D, while the trigger handlers pass null, so handlers cannot
	/// rely on hitTargetCollision being set.
	/// </summary>
	void OnCollisionEnter2D(Collision2D other)
	{
		onOtherEnter(other.collider, other);
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		onOtherEnter(other, null);
	}

	/// <summary>
	/// The layer check runs first, so an object on layer 12 raises only the ground event whatever
	/// its tag. Tags are then tested in order, and the first match wins. Events that carry a
	/// controller fire only when the expected component is found on the other object.
	/// </summary>
	private void onOtherEnter(Collider2D otherCollider, Collision2D otherCollision)
	{
		if (!Application.isPlaying)
			return;

		var otherGo = otherCollider.gameObject;

		if (otherGo.layer == 12)
		{
			if (onTriggerEnter_ground != null)
			{
				onTriggerEnter_ground(new ColliderHitGameObjEvent(this, otherCollider, otherCollision));
			}
		}
		else if (otherCollider.CompareTag("Player"))
		{
			if (onTriggerEnter_player != null)
			{
				var ctrl = otherCollider.GetComponent<HeroControl>();
				if (ctrl != null)
				{
					onTriggerEnter_player(new ColliderHitHeroEvent(this, otherCollider, otherCollision, ctrl));
				}
			}
		}
		else if (otherCollider.CompareTag("Monster") || otherCollider.CompareTag("Boss"))
		{
			if (onTriggerEnter_monster != null)
			{
				var ctrl = otherCollider.GetComponent<NewMonsterControl>();
				if (ctrl != null)
				{
					onTriggerEnter_monster(new ColliderHitMonsterEvent(this, otherCollider, otherCollision, ctrl));
				}
			}
		}
		else if (otherCollider.CompareTag("MonsterBox"))
		{
			if (onTriggerEnter_monster != null)
			{
				// For a MonsterBox collider, the monster controller is read from its parent
				// transform, not from the collider's own object.
				var ctrl = otherCollider.transform.parent.GetComponent<NewMonsterControl>();
				if (ctrl != null)
				{
					onTriggerEnter_monster(new ColliderHitMonsterEvent(this, otherCollider, otherCollision, ctrl));
				}
			}
		}
		else if (otherCollider.CompareTag("MapObject"))
		{
			if (onTriggerEnter_interactive != null)
			{
				var ctrl = otherCollider.GetComponent<InteractiveControl>();
				if (ctrl != null)
				{
					onTriggerEnter_interactive(new ColliderHitInteractiveEvent(this, otherCollider, otherCollision, ctrl));
				}
			}
		}
		else if (otherCollider.CompareTag("MoveTerrace"))
		{
			if (onTriggerEnter_moveTerrace != null)
			{
				onTriggerEnter_moveTerrace(new ColliderHitGameObjEvent(this, otherCollider, otherCollision));
			}
		}
		else if (otherCollider.CompareTag("Terrace"))
		{
			if (onTriggerEnter_terrace != null)
			{
				onTriggerEnter_terrace(new ColliderHitGameObjEvent(this, otherCollider, otherCollision));
			}
		}
		else if (otherCollider.CompareTag(GameTagEnum.FightingWall.ToString()))
		{
			if (onTriggerEnter_fightingWall != null)
			{
				onTriggerEnter_fightingWall(new ColliderHitGameObjEvent(this, otherCollider, otherCollision));
			}
		}
	}


	void OnCollisionExit2D(Collision2D other)
	{
		onOtherExit(other.collider, other);
	}

	void OnTriggerExit2D(Collider2D other)
	{
		onOtherExit(other, null);
	}

	/// <summary>
	/// Mirrors onOtherEnter with the same layer and tag order, but raises the exit events.
	/// </summary>
	private void onOtherExit(Collider2D otherCollider, Collision2D otherCollision)
	{
		if (!Application.isPlaying)
			return;

		var otherGo = otherCollider.gameObject;

		if (otherGo.layer == 12)
		{
			if (onTriggerExit_ground != null)
			{
				onTriggerExit_ground(new ColliderHitGameObjEvent(this, otherCollider, otherCollision));
			}
		}
		else if (otherCollider.CompareTag("Player"))
		{
			if (onTriggerExit_player != null)
			{
				var ctrl = otherCollider.GetComponent<HeroControl>();
				if (ctrl != null)
				{
					onTriggerExit_player(new ColliderHitHeroEvent(this, otherCollider, otherCollision, ctrl));
				}
			}
		}
		else if (otherCollider.CompareTag("Monster") || otherCollider.CompareTag("Boss"))
		{
			if (onTriggerExit_monster != null)
			{
				var ctrl = otherCollider.GetComponent<NewMonsterControl>();
				if (ctrl != null)
				{
					onTriggerExit_monster(new ColliderHitMonsterEvent(this, otherCollider, otherCollision, ctrl));
				}
			}
		}
		else if (otherCollider.CompareTag("MonsterBox"))
		{
			if (onTriggerExit_monster != null)
			{
				var ctrl = otherCollider.transform.parent.GetComponent<NewMonsterControl>();
				if (ctrl != null)
				{
					onTriggerExit_monster(new ColliderHitMonsterEvent(this, otherCollider, otherCollision, ctrl));
				}
			}
		}
		else if (otherCollider.CompareTag("MapObject"))
		{
			if (onTriggerExit_interactive != null)
			{
				var ctrl = otherCollider.GetComponent<InteractiveControl>();
				if (ctrl != null)
				{
					onTriggerExit_interactive(new ColliderHitInteractiveEvent(this, otherCollider, otherCollision, ctrl));
				}
			}
		}
		else if (otherCollider.CompareTag("MoveTerrace"))
		{
			if (onTriggerExit_moveTerrace != null)
			{
				onTriggerExit_moveTerrace(new ColliderHitGameObjEvent(this, otherCollider, otherCollision));
			}
		}
		else if (otherCollider.CompareTag("Terrace"))
		{
			if (onTriggerExit_terrace != null)
			{
				onTriggerExit_terrace(new ColliderHitGameObjEvent(this, otherCollider, otherCollision));
			}
		}
		else if (otherCollider.CompareTag(GameTagEnum.FightingWall.ToString()))
		{
			if (onTriggerExit_fightingWall != null)
			{
				onTriggerExit_fightingWall(new ColliderHitGameObjEvent(this, otherCollider, otherCollision));
			}
		}
	}
	#endregion
	#endregion

	/// <summary>
	/// Creates an empty child under parent with identity local position, scale and rotation. It
	/// adds a collider of the requested type, returned through collider, and then adds this
	/// control.
	/// </summary>
	public static ColliderEventControl Create<TCollider2D>(Transform parent, string name, out TCollider2D collider) where TCollider2D : Collider2D
	{
		var go = new GameObject(name);
		var tran = go.transform;
		tran.parent = parent;

		tran.localPosition = Vector3.zero;
		tran.localScale = Vector3.one;
		tran.localRotation = Quaternion.Euler(Vector3.zero);

		// The collider is added first so it is already on the object when this component's Awake
		// gathers colliders.
		collider = go.AddComponent<TCollider2D>();

		return go.AddComponent<ColliderEventControl>();
	}

	#region 碰撞及觸發事件
	/// <summary>
	/// Base hit data: the reporting control, the other collider and, for collisions only, the
	/// Collision2D.
	/// </summary>
	public class ColliderHitEvent
	{
		/// <summary>
		/// 碰撞的控制器
		/// </summary>
		public ColliderEventControl colliderCtrl { get; private set; }
		/// <summary>
		/// 碰撞的Collider
		/// </summary>
		public Collider2D hitTargetCollider { get; private set; }
		/// <summary>
		/// 碰撞的Collision
		/// </summary>
		public Collision2D hitTargetCollision { get; private set; }

		private GameObject _hitTargetGo;
		/// <summary>
		/// 碰撞的物件
		/// </summary>
		public GameObject hitTargetGo { get
			{
				// The GameObject is fetched from the collider on first access and then cached.
				if (_hitTargetGo == null) _hitTargetGo = hitTargetCollider.gameObject;

				return _hitTargetGo;
			}
		}

		public ColliderHitEvent(ColliderEventControl colliderCtrl, Collider2D hitTargetCollider, Collision2D hitTargetCollision)
		{
			this.colliderCtrl = colliderCtrl;
			this.hitTargetCollider = hitTargetCollider;
			this.hitTargetCollision = hitTargetCollision;
		}
	}

	/// <summary>
	/// Adds the other object's controller, typed as any Behaviour, for events that found one.
	/// </summary>
	public class ColliderHitEvent<TCtrl> : ColliderHitEvent where TCtrl : Behaviour
	{
		/// <summary>
		/// 碰撞到的控制器
		/// </summary>
		public TCtrl hitTarget { get; private set; }

		public ColliderHitEvent(ColliderEventControl colliderCtrl, Collider2D hitTargetCollider, Collision2D hitTargetCollision, TCtrl hitTarget) : base(colliderCtrl, hitTargetCollider, hitTargetCollision)
		{
			this.hitTarget = hitTarget;
		}
	}
	#endregion
}
