/*
 * Holds the configuration of one skill object and derives behaviour from its SkillTypeEnum. A
 * static table maps each type to a SkillTypeInfo. Several properties sort the type into lists that
 * decide whether hit-range checks and hit colliders apply. The random aim point is built from
 * aimArea, which is filled from the BoxCollider2D when left all zero. That point is then scaled by
 * the hierarchy's total scale and rotated by a mirror-corrected angle through PointMathRotation. A
 * nested parser reads animation and monster IDs out of the GameObject name, and in play mode the
 * object deactivates itself at Start.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using OBRERIX.CW;

/// <summary>
/// ExecuteInEditMode makes Start run in the editor too; there Start changes nothing, and only in
/// play mode does it deactivate the object.
/// </summary>
[ExecuteInEditMode]
public class SkillColliderData : ColliderData {
	// 靜態
	private static readonly Dictionary<SkillTypeEnum, SkillTypeInfo> _SkillTypeMap_Enum_Info = new Dictionary<SkillTypeEnum, SkillTypeInfo>() {
		{ SkillTypeEnum.None,				new SkillTypeInfo() { skillType = SkillTypeEnum.None,				skillAnimCount = 1,		battleSkillType = typeof(BattleSkillData_None) } },
		{ SkillTypeEnum.FixedRange,			new SkillTypeInfo() { skillType = SkillTypeEnum.FixedRange,			skillAnimCount = 1,		battleSkillType = typeof(BattleSkillData_FixedRange), doCTOFunc = BattleSkillData_FixedRange.OnDoCtoEvent } },
		{ SkillTypeEnum.AllMapRange,		new SkillTypeInfo() { skillType = SkillTypeEnum.AllMapRange,		skillAnimCount = 1,		battleSkillType = typeof(BattleSkillData_FixedRange), doCTOFunc = BattleSkillData_FixedRange.OnDoCtoEvent } },
		{ SkillTypeEnum.ThrowBullet,		new SkillTypeInfo() { skillType = SkillTypeEnum.ThrowBullet,		skillAnimCount = 1,		battleSkillType = typeof(BattleSkillData_ThrowBullet), doCTOFunc = BattleSkillData_ThrowBullet.OnDoCtoEvent } },
		{ SkillTypeEnum.ThrowBulletB,		new SkillTypeInfo() { skillType = SkillTypeEnum.ThrowBulletB,		skillAnimCount = 1,		battleSkillType = typeof(BattleSkillData_ThrowBulletB), doCTOFunc = BattleSkillData_ThrowBulletB.OnDoCtoEvent } },
		{ SkillTypeEnum.ThrowBulletC,		new SkillTypeInfo() { skillType = SkillTypeEnum.ThrowBulletC,		skillAnimCount = 1,		battleSkillType = typeof(BattleSkillData_ThrowBulletC), doCTOFunc = BattleSkillData_ThrowBulletC.OnDoCtoEvent } },
		{ SkillTypeEnum.SkyDive,			new SkillTypeInfo() { skillType = SkillTypeEnum.SkyDive,			skillAnimCount = 3,		battleSkillType = typeof(BattleSkillData_Dive) } },
		{ SkillTypeEnum.FloorDive,			new SkillTypeInfo() { skillType = SkillTypeEnum.FloorDive,			skillAnimCount = 3,		battleSkillType = typeof(BattleSkillData_Dive) } },
		{ SkillTypeEnum.SkyDiveAndFlyOut,	new SkillTypeInfo() { skillType = SkillTypeEnum.SkyDiveAndFlyOut,	skillAnimCount = 3,		battleSkillType = typeof(BattleSkillData_Dive) } },
		{ SkillTypeEnum.ThrowMonster,		new SkillTypeInfo() { skillType = SkillTypeEnum.ThrowMonster,		skillAnimCount = 1,		battleSkillType = typeof(BattleSkillData_ThrowMonster), doCTOFunc = BattleSkillData_ThrowMonster.OnDoCtoEvent } },
		{ SkillTypeEnum.ThrowMonsterB,		new SkillTypeInfo() { skillType = SkillTypeEnum.ThrowMonsterB,		skillAnimCount = 1,		battleSkillType = typeof(BattleSkillData_ThrowMonsterB), doCTOFunc = BattleSkillData_ThrowMonsterB.OnDoCtoEvent } },
		{ SkillTypeEnum.AddBuff,			new SkillTypeInfo() { skillType = SkillTypeEnum.AddBuff,			skillAnimCount = 1,		battleSkillType = typeof(BattleSkillData_AddBuff), doCTOFunc = BattleSkillData_AddBuff.OnDoCtoEvent } },
		{ SkillTypeEnum.Diving,				new SkillTypeInfo() { skillType = SkillTypeEnum.Diving,				skillAnimCount = 2,		battleSkillType = typeof(BattleSkillData_Diving) } },
		{ SkillTypeEnum.Rampage,			new SkillTypeInfo() { skillType = SkillTypeEnum.Rampage,			skillAnimCount = 3,		battleSkillType = typeof(BattleSkillData_Rampage) } },
		{ SkillTypeEnum.FlyThrowObject,		new SkillTypeInfo() { skillType = SkillTypeEnum.FlyThrowObject,		skillAnimCount = 4,		battleSkillType = typeof(BattleSkillData_FlyThrowMonster) } },
		{ SkillTypeEnum.CtrlStomachAcid,	new SkillTypeInfo() { skillType = SkillTypeEnum.CtrlStomachAcid,	skillAnimCount = 1,		battleSkillType = typeof(BattleSkillData_CtrlStomachAcid) } },
		{ SkillTypeEnum.Swallow,			new SkillTypeInfo() { skillType = SkillTypeEnum.Swallow,			skillAnimCount = 2,		battleSkillType = typeof(BattleSkillData_Swallow) } },
		{ SkillTypeEnum.BB014StingTerrace,	new SkillTypeInfo() { skillType = SkillTypeEnum.BB014StingTerrace,	skillAnimCount = 1,		battleSkillType = typeof(BattleSkillData_BB014StingTerrace) } },
		{ SkillTypeEnum.BB014StingHero,		new SkillTypeInfo() { skillType = SkillTypeEnum.BB014StingHero,		skillAnimCount = 1,		battleSkillType = typeof(BattleSkillData_BB014StingHero) } },
		{ SkillTypeEnum.BB014ThrowMonster,	new SkillTypeInfo() { skillType = SkillTypeEnum.BB014ThrowMonster,	skillAnimCount = 1,		battleSkillType = typeof(BattleSkillData_BB014ThrowMonster) } },
		{ SkillTypeEnum.TeleportFixedRange,	new SkillTypeInfo() { skillType = SkillTypeEnum.TeleportFixedRange,	skillAnimCount = 2,		battleSkillType = typeof(BattleSkillData_TeleportFixedRange) } },
		{ SkillTypeEnum.CatchEnemy,			new SkillTypeInfo() { skillType = SkillTypeEnum.CatchEnemy,			skillAnimCount = 1,		battleSkillType = typeof(BattleSkillData_CatchEnemy) } },
		{ SkillTypeEnum.BB018DifferentSpaceHand,new SkillTypeInfo() { skillType = SkillTypeEnum.BB018DifferentSpaceHand,	skillAnimCount = 1,		battleSkillType = typeof(BattleSkillData_BB018DifferentSpaceHand) } },
	};

	// 生成位置 (2022/04/19 因誰會需要設定生成位置不為預設，故暫時取消設定)
	public enum CreatePositionEnum {
		RandomXY = 1,
		RandomFloor = 2,
		RandomSky = 3,
		NearHeroFloor = 4,
	}

	public CreatePositionEnum createPosType = CreatePositionEnum.RandomXY;

	/// <summary>
	/// Returns null for a type with no entry in the table, so skillTypeInfo can also yield null.
	/// </summary>
	public static SkillTypeInfo GetSkillTypeInfo(SkillTypeEnum skillType) {
		if (!_SkillTypeMap_Enum_Info.ContainsKey(skillType)) {
			return null;
		}
		
		return _SkillTypeMap_Enum_Info[skillType];
	}

	public SkillTypeInfo skillTypeInfo {
		get {
			return GetSkillTypeInfo(m_eSkillType);
		}
	}

	private string __name;
	/// <summary>
	/// Hides the inherited name. Until the first set, the getter forwards to base.name. The first
	/// set stores the current name in __name before renaming, so afterwards the getter keeps
	/// returning that first name while base.name holds the new one. If the name was empty at that
	/// moment, __name stays empty and the next set records again.
	/// </summary>
	public new string name {
		get {
			if (string.IsNullOrEmpty(__name)) {
				return base.name;
			}

			return __name;
		}

		set {
			if (string.IsNullOrEmpty(__name)) {
				__name = name;
			}

			base.name = value;
		}
	}

	// 技能描述
	public string skillDesc;

	// 是否為主資料
	public bool isMainData;

	// 子彈擊中時會呼叫的方法位置 (技能物件在造成傷害時會先執行自己的 OnCTODamage，接著呼叫 BulletHitTag__OnCTOX)
	//		2022/04/01 已無任何技能有使用了，請用 SkillColliderData.OnCTOX 設定
	public GameObject bulletHitTag;

	// 技能類型
	public SkillTypeEnum m_eSkillType = SkillTypeEnum.FixedRange;

	// 生成技能時 Update 生成技能的間隔時間 (一秒)
	public float createBulletSpaceSec;

	// 允許地面使用此技能
	public bool m_bUseAtGround;

	// 允許空中使用此技能
	public bool m_bUseAtSky;

	// 忽略 連擊範圍測試
	public bool ignoreCheckCanHitCollider;

	// 忽略 增加產生大絕擊倒數力量的 屬性值 (已無怪物有使用了)
	public bool ignoreKoVal;

	// 召喚怪物時的怪物資訊 (MonsterStaticDataDetail.csv)
	[Header("[SD-XX-MMM] 技能時使用怪物 (填怪物編號 ID、( , 分隔，隨機選擇一個)")]
	public int createMonsterID;
	public string createMonsterIDs;

	// 生成怪物時隨機的最小或最大速度
	public Vector2 minMonsterSpeed, maxMonsterSpeed;

	// 使用自動鏡頭縮放比例 (請在屬性功能場景中編輯此參數)
	public bool useAutoAimAreaScale = true;

	// 怪物生成時會播放的特效
	public string playMonsterBornFx;

	// 技能施放結束時刪除自身
	public bool destroyOnSkillEnd;

	// 依正中心向外產生攻擊力
	[Header("[ FixedRange ] 依正中心向外產生攻擊力範圍")]
	public bool diveOutScene;

	// 出現位置後先轉向
	[Header("[ FixedRange ] 出現位置後先轉向")]
	public bool diveOutThenTurnRount;

// AllMapRange
	[Header("[ AllMapRange ] 發動區域 (用正方形畫範圍，再修正當 0)")]
	public Rect allMapRangeSkillExecuteArea;

	[Header("自動隨機準心範圍 (以 2022/12/16 的參數設定為基準)")]
	public Rect aimArea;

// 以下為泛用欄位
	public bool generalBool1;
	public int generalInt1;
	public float generalFloat1, generalFloat2, generalFloat3;
	public string generalString1, generalString2;
	public GameObject[] generalGameObjs1, generalGameObjs2;
	public Vector2 generalVec2LD, generalVec2TR;
	public ThrowPointInfo[] throwPointInfos1, throwPointInfos2;
	public BaseBulletControl generalBulletPrefab1, generalBulletPrefab2;

	/// <summary>
	/// TransformPoint applies the object's position, rotation and scale, so the outputs are world
	/// points; they are not re-sorted, so under negative X scale the LD point can end up to the
	/// right of TR.
	/// </summary>
	public void getWorldGeneralVec2(out Vector2 vec2LD, out Vector2 vec2TR) {
		vec2LD = CacheTransform.TransformPoint(generalVec2LD);
		vec2TR = CacheTransform.TransformPoint(generalVec2TR);
	}

	// 取得縮放、角度資訊
	private void getScaleAndAngleData(out Vector2 totalScale, out float angle) {
		// mirroSacle multiplies only the parents' scales, while totalScale also starts from the
		// object's own localScale; the angle reflection below uses the parents' signs, and the
		// final range choice uses the total X sign.
		Vector2 mirroSacle = Vector2.one;

		// 取得縮放狀態
		totalScale = CacheTransform.localScale;
		Transform parent = CacheTransform.parent;
		while (parent != null) {
			mirroSacle.x *= parent.localScale.x;
			mirroSacle.y *= parent.localScale.y;
			totalScale.x *= parent.localScale.x;
			totalScale.y *= parent.localScale.y;
			parent = parent.parent;
		}

		// 取得角度數
		angle = CacheTransform.rotation.eulerAngles.z;
		// eulerAngles.z lies in [0, 360). A parent X mirror reflects the angle to 180 - angle, and
		// a Y mirror negates it. Example: z 30 under a parent with X scale -1 becomes 150.
		if (mirroSacle.x < 0) angle = 180 - angle;
		if (mirroSacle.y < 0) angle = angle * -1;

		// With positive total X, negative angles wrap into [0, 360), so -30 becomes 330. Otherwise
		// the angle is shifted by 180. Continuing the example with local X scale 1, totalScale.x
		// is -1 and 150 is in range, so the result is -30.
		if (totalScale.x > 0) {
			if (angle > 360) {
				angle = angle % 360;
			} else if (angle < 0) {
				angle = angle % 360 + 360;
			}
		} else {
			if (angle > 360) {
				angle = angle % 360 - 180;
			} else if (angle < 0) {
				angle = angle % 360 + 180;
			} else {
				angle = angle - 180;
			}
		}
	}

	// 取得隨機的準心位置
	public Vector2 getRandomAimPoint() {
		// Reads the current hierarchy scale and angle; the two-argument overload takes them from
		// the caller instead.
		Vector2 totalScale;
		float angle;
		this.getScaleAndAngleData(out totalScale, out angle);
		return getRandomAimPoint(totalScale, angle);
	}

	// 取得隨機的準心位置
	public Vector2 getRandomAimPoint(Vector2 totalScale, float angle) {
		// Skills that need no range check get a zero offset.
		if (!needCheckCanHitCollider) {
			return Vector2.zero;
		}

		// 若是 Prefab 右下方有寫，則先自動抓取一次
		if (aimArea.x == 0 && aimArea.y == 0 && aimArea.width == 0 && aimArea.height == 0) {
			// The auto rect is written back into aimArea, so later calls reuse it. If the auto
			// rect is itself all zero, as when no BoxCollider2D exists, this call yields a zero
			// point and the next call tries again. With auto scaling off, an unset area gives
			// zero.
			if (useAutoAimAreaScale) {
				aimArea = this.getAutoAimAreaByAutoScale();
			} else {
				return Vector2.zero;
			}
		}

		// 產生 aimArea 內隨機的一個點
		Vector2 point = new Vector2( UnityEngine.Random.Range(aimArea.xMin, aimArea.xMax), UnityEngine.Random.Range(aimArea.yMin, aimArea.yMax) );

		// 依 totalScale 修正座標
		point.x = (point.x - aimArea.center.x) * totalScale.x;
		// Subtracting the center makes the offset symmetric around zero, and the per-axis scale
		// then applies both size and mirroring. Example: aimArea (0, 0, 4, 2) has center (2, 1); a
		// pick of (3, 1.5) becomes (1, 0.5), and totalScale (-1, 1) turns it into (-1, 0.5).
		point.y = (point.y - aimArea.center.y) * totalScale.y;

		// 依 angle 修正座標
		point = PointMathRotation(Vector2.zero, point, angle * Mathf.Deg2Rad);

		// The angle is converted from degrees to radians and applied about the origin, so the
		// result is an offset from the aim area's center, not a world position.
		return point;
	}

	// 取得自動的準心鏡頭量縮
	public Rect getAutoAimAreaByAutoScale() {
		// Builds a Rect anchored at (0, 0) from the collider's local size, ignoring its offset and
		// transform scale; getRandomAimPoint later centers it. An empty Rect comes back when no
		// range check applies or no BoxCollider2D exists.
		if (!needCheckCanHitCollider) {
			return new Rect();
		}

		BoxCollider2D mpb2d = GetComponent<BoxCollider2D>();
		if (mpb2d == null) {
			return new Rect();
		}

		// FixedRange keeps 60 percent of the width, and also 60 percent of the height unless
		// ground use is allowed: a 5 by 3 box gives 3 by 1.8, or 3 by 3 with ground use. Unlisted
		// types log a warning and use the full box.
		if (this.m_eSkillType == SkillTypeEnum.FixedRange) {
			if (m_bUseAtGround) {
				return new Rect(0, 0, mpb2d.size.x * 0.6f, mpb2d.size.y);
			} else {
				return new Rect(0, 0, mpb2d.size.x * 0.6f, mpb2d.size.y * 0.6f);
			}
		} else if (this.m_eSkillType == SkillTypeEnum.SkyDive) {
			return new Rect(0, 0, mpb2d.size.x * 0.6f, mpb2d.size.y * 0.6f);
		} else if (this.m_eSkillType == SkillTypeEnum.FloorDive) {
			return new Rect(0, 0, mpb2d.size.x * 0.6f, mpb2d.size.y);
		} else if (this.m_eSkillType == SkillTypeEnum.ThrowBullet ||
			this.m_eSkillType == SkillTypeEnum.ThrowBulletB ||
			this.m_eSkillType == SkillTypeEnum.SkyDiveAndFlyOut) {
			return new Rect(0, 0, mpb2d.size.x, mpb2d.size.y);
		} else {
			Debug.LogWarning("例外的技能類型，須補上自動準心範圍設定：" + this.m_eSkillType.ToString());
			return new Rect(0, 0, mpb2d.size.x, mpb2d.size.y);
		}
	}

//--------------------

	private bool? _isNormalAttack;
	/// <summary>
	/// The cached value is used only while playing; in the editor it is recomputed on every read,
	/// so renames show at once. It reads the overriding name property, so after a set the first
	/// recorded name decides. The result is true only when the first five characters are exactly
	/// SD-22.
	/// </summary>
	public bool isNormalAttack {
		get {
			if (Application.isPlaying && _isNormalAttack.HasValue) {
				return _isNormalAttack.Value;
			}

			if (name.Length < 5) {
				_isNormalAttack = false;
			} else {
				_isNormalAttack = name.Substring(0, 5) == "SD-22";
			}


			return _isNormalAttack.Value;
		}
	}

// AllMapRange
	public bool enableAllMapRangeSkillExecuteArea {
		get {
			// True only for main data that skips the range check, has type AllMapRange,
			// ThrowBulletB or None, and whose execute area has non-zero width and height; negative
			// sizes still count.
			if (!isMainData) {
				return false;
			}

			if (needCheckCanHitCollider) {
				return false;
			}

			if (m_eSkillType != SkillTypeEnum.AllMapRange && m_eSkillType != SkillTypeEnum.ThrowBulletB && m_eSkillType != SkillTypeEnum.None) {
				return false;
			}

			return allMapRangeSkillExecuteArea.width != 0 && allMapRangeSkillExecuteArea.height != 0;
		}
	}

	// 有沒有開啟忽略不偵測範圍
	public bool needCheckCanHitCollider {
		get {
			// This flag overrides the type lists and also makes getRandomAimPoint and
			// getAutoAimAreaByAutoScale return zero results.
			if (ignoreCheckCanHitCollider) {
				return false;
			}

			return this.needCheckCanHitColliderWithoutIgnoreSetting;
		}
	}

	// 這個技能怎麼判定使用，而且無視忽略設定
	public bool needCheckCanHitColliderWithoutIgnoreSetting {
		get {
			// Non-main data never needs the check. A type in neither list logs an error and counts
			// as needing it, so a new enum value falls into the checking branch until it is
			// listed.
			if (!isMainData) {
				return false;
			}
			
			// 需處理 非指向型技能 及 需要目標到達身邊
			if (m_eSkillType == SkillTypeEnum.FixedRange ||
				m_eSkillType == SkillTypeEnum.SkyDive ||
				m_eSkillType == SkillTypeEnum.FloorDive ||
				m_eSkillType == SkillTypeEnum.ThrowBullet ||
				m_eSkillType == SkillTypeEnum.ThrowBulletB ||
				m_eSkillType == SkillTypeEnum.CatchEnemy ||
				m_eSkillType == SkillTypeEnum.SkyDiveAndFlyOut) {
				return true;
			} else if (
				m_eSkillType == SkillTypeEnum.AllMapRange ||
				m_eSkillType == SkillTypeEnum.ThrowMonster ||
				m_eSkillType == SkillTypeEnum.ThrowMonsterB ||
				m_eSkillType == SkillTypeEnum.AddBuff ||
				m_eSkillType == SkillTypeEnum.None ||
				m_eSkillType == SkillTypeEnum.Diving ||
				m_eSkillType == SkillTypeEnum.Rampage ||
				m_eSkillType == SkillTypeEnum.FlyThrowObject ||
				m_eSkillType == SkillTypeEnum.CtrlStomachAcid ||
				
				m_eSkillType == SkillTypeEnum.BB014StingTerrace ||
				m_eSkillType == SkillTypeEnum.BB014StingHero ||
				m_eSkillType == SkillTypeEnum.BB014ThrowMonster ||
				m_eSkillType == SkillTypeEnum.ThrowBulletC ||
				m_eSkillType == SkillTypeEnum.TeleportFixedRange ||
				m_eSkillType == SkillTypeEnum.Swallow ||
				m_eSkillType == SkillTypeEnum.BB018DifferentSpaceHand) {		// 不需處理
				return false;
			} else {
				Debug.LogError("例外的技能類型：" + this.m_eSkillType.ToString());
				return true;
			}
		}
	}

	public bool needHitCollider {
		get {
			// Unlike the checks above, this does not look at isMainData. AllMapRange appears in
			// both lists; the first list is tested first, so it yields true. Types in neither list
			// log an error and yield true.
			if (
				m_eSkillType == SkillTypeEnum.FixedRange ||
				m_eSkillType == SkillTypeEnum.AllMapRange ||
				m_eSkillType == SkillTypeEnum.SkyDive ||
				m_eSkillType == SkillTypeEnum.FloorDive ||
				m_eSkillType == SkillTypeEnum.ThrowBullet ||
				m_eSkillType == SkillTypeEnum.ThrowMonster ||
				m_eSkillType == SkillTypeEnum.SkyDiveAndFlyOut ||
				m_eSkillType == SkillTypeEnum.Diving ||
				m_eSkillType == SkillTypeEnum.Rampage ||
				m_eSkillType == SkillTypeEnum.CatchEnemy ||
				m_eSkillType == SkillTypeEnum.TeleportFixedRange ||
				m_eSkillType == SkillTypeEnum.Swallow) {
				return true;
			} else if (
				m_eSkillType == SkillTypeEnum.AllMapRange ||
				m_eSkillType == SkillTypeEnum.AddBuff ||
				m_eSkillType == SkillTypeEnum.None ||
				m_eSkillType == SkillTypeEnum.ThrowMonsterB ||
				m_eSkillType == SkillTypeEnum.ThrowBulletB ||
				m_eSkillType == SkillTypeEnum.ThrowBulletC ||
				m_eSkillType == SkillTypeEnum.FlyThrowObject ||

				m_eSkillType == SkillTypeEnum.BB014StingTerrace ||
				m_eSkillType == SkillTypeEnum.BB014StingHero ||
				m_eSkillType == SkillTypeEnum.BB014ThrowMonster ||
				m_eSkillType == SkillTypeEnum.CtrlStomachAcid ||
				m_eSkillType == SkillTypeEnum.BB018DifferentSpaceHand) {		// 不需處理
				return false;
			} else {
				Debug.LogError("例外的技能類型：" + this.m_eSkillType.ToString());
				return true;
			}
		}
	}

	// 設定命名解析
	public ParseSkillSDNameInfo parseSdNameInfo {
		get {
			// The parser is created once from the cached GameObject and kept. It reads the
			// GameObject's current name, not the overriding name property, and only when animID or
			// targetMobID is read.
			if (_parseSdNameInfo == null) {
				_parseSdNameInfo = new ParseSkillSDNameInfo(this.CacheGameObject);
			}

			return _parseSdNameInfo;
		}
	}
	private ParseSkillSDNameInfo _parseSdNameInfo;

	public class ParseSkillSDNameInfo {
		private int _animID;
		private int _targetMobID;

		public ParseSkillSDNameInfo(GameObject sdObj) {
			this.sdObj = sdObj;
		}

		public GameObject sdObj { get; private set; }
		public int animID {
			get {
				parse();
				return _animID;
			}
		}
		public int targetMobID {
			get {
				parse();
				return _targetMobID;
			}
		}
		
		public bool hadParse { get; private set; }

		private void parse() {
			// While playing, a name is parsed once; in the editor every read reparses, so renames
			// are picked up. hadParse is set before validation, so in play mode a failed parse is
			// not retried and its default IDs stay.
			if (Application.isPlaying && this.hadParse) {
				return;
			}

			this.hadParse = true;


			string str = sdObj.name;
			// A name shorter than four characters logs an error and sets animID to 0; targetMobID
			// keeps its earlier value.
			if (str.Length < 4) {
				Debug.LogError("技能 SD 物件命名錯誤：" + str, sdObj);
				_animID = 0;
				return;
			}

			// A name that does not start with S must begin with a numeric monster ID and an
			// underscore. That prefix goes into targetMobID and is cut off: 12_SD-105_a gives
			// targetMobID 12 and continues as SD-105_a. If the prefix is missing or not a number,
			// an error is logged and the string is left as is.
			if (str[0] != 'S') {
				int index = str.IndexOf('_');
				if (index == -1) {
					Debug.LogError("技能指定使用怪物 ID 格式錯誤！ Name：" + sdObj.name, sdObj);
				} else {
					if (!int.TryParse(str.Substring(0, index), out _targetMobID)) {
						Debug.LogError("技能指定使用怪物 ID 解析失敗！ Name：" + sdObj.name, sdObj);
					} else {
						str = str.Substring(index + 1);
					}
				}
			}

			// The animation ID is the text from index 3 up to the next underscore, or to the end.
			// SD-105_a has its underscore at index 6, so Substring(3, 3) gives 105; SD-7 gives 7.
			// Text that is not a number logs an error and sets 0.
			int idx = str.IndexOf('_');
			if (idx == -1) {
				str = str.Substring(3, str.Length - 3);
			} else {
				str = str.Substring(3, idx - 3);
			}
			if (!int.TryParse(str, out _animID)) {
				Debug.LogError("技能ID 解析失敗！ Name：" + sdObj.name, sdObj);
				_animID = 0;
			}
		}
	}

	void Start () {
		// While playing, the object is deactivated right away; in edit mode it is left active.
		if (Application.isPlaying) {
			this.CacheGameObject.SetActive(false);
			return;
		}
	}

	void Update () {
	}

	/// <summary>
	/// 指定點依目標點為中心旋轉指定角度時，訂算出的點座標，全部座標將以 (0, 0) 為中心
	/// </summary>
	/// <returns>旋轉後的點</returns>
	/// <param name="center">中心點</param>
	/// <param name="point">目標點</param>
	/// <param name="addRad">目標旋轉角度</param>
	public static Vector2 PointMathRotation(Vector2 center, Vector2 point, float addRad) {
		// Rotates point about center by addRad radians, counter-clockwise for positive values, and
		// returns the result relative to center without adding center back. Dividing a coordinate
		// by the cosine or sine of its own angle recovers the distance. Example: center zero,
		// point (1, 0) and addRad pi/2 give (0, 1). A point equal to center is returned unchanged.
		float nx = point.x - center.x;
		float ny = point.y - center.y;
		if (nx == 0 && ny == 0) {
			return point;
		}

		float nowRad = Mathf.Atan2(ny, nx);

		float len = 0;
		if (nx == 0) {
			len = ny / Mathf.Sin(nowRad);
		} else {
			len = nx / Mathf.Cos(nowRad);
		}

		Vector2 newPoint = new Vector2(Mathf.Cos(addRad + nowRad) * len, Mathf.Sin(addRad + nowRad) * len);
		return newPoint;
	}
}
