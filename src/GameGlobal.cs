/*
 * Holds shared game settings and state. GameDefine keeps physics and jump constants and, once per
 * run, sets which 2D physics layers ignore each other. RigidbodyMathData turns a sampled
 * jump-height table and a fall speed into jump heights and horizontal fall distances. GameGlobal
 * keeps static game flags and raises events when the fighting, boss, facing or battle state
 * changes. MathJumpDistance joins the first two: it looks up the height for an upward speed and
 * asks for the horizontal distance covered while falling from it to zero.
 */
using System;
using UnityEngine;

public class GameDefine
{
    public const float RigidbodyDrag = 5f;
    public const float GravityScale = 3f;
    public const float FightingWallWidth = 3f;
    public const float HeroJumpHeight = 8f;

    /// <summary>
    /// Set on the first CheckAndSetLayerSetting call, before the check runs, so a failed check is
    /// not retried in the same run.
    /// </summary>
    private static bool _HadCheckLayerSetting;

    /// <summary>
    /// Bits for both Ground and Terrace. Each shift uses the enum value as a Unity layer
    /// index, so the enum must match the project's layers; CheckAndSetLayerSetting checks this.
    /// </summary>
    public static readonly int FloorLayer = (1 << (int)GameLayerEnum.Ground) | (1 << (int)GameLayerEnum.Terrace);

    //角色碰到地板和牆壁發生穿刺時，加給速度的值
    public static float AirCutVelocity = -0.3f;

    /// <summary>
    /// Half of FightingWallWidth, 1.5 with the value above.
    /// </summary>
    public static readonly float FightingWallWidthHalf = FightingWallWidth * 0.5f;

	public static readonly Vector3 HeroCenterOffset = new Vector3(0, 1.5f, 0);
	
	public static float JumpSpeedDefineInterval = 5;

	public static float MaxJumpSpeedDefine = 250;

	private static RigidbodyMathData[] _DropSpeedDatas = new RigidbodyMathData[] { };

	/// <summary>
	/// Fall speed -17.99998 and 51 sampled heights, one per 5 units of upward speed, as
	/// getJumpHeight indexes them.
	/// </summary>
	public static readonly RigidbodyMathData DropMathData = new RigidbodyMathData(-17.99998f, new float[] {
		0f, 0.0783471f, 0.3351246f, 0.7144718f, 1.179998f, 1.71276f, 2.298784f, 2.924764f, 3.583883f, 4.270228f,
		4.980564f, 5.715363f, 6.465483f, 7.227355f, 8.009726f, 8.800087f, 9.602242f, 10.41491f, 11.23505f, 12.06471f,
		12.90121f, 13.74336f, 14.59471f, 15.44607f, 16.31039f, 17.17526f, 18.04375f, 18.9209f, 19.79806f, 20.67928f,
		21.56761f, 22.45593f, 23.34568f, 24.24415f, 25.14263f, 26.0411f, 26.94506f, 27.85276f, 28.76047f, 29.66818f,
		30.58171f, 31.4978f, 32.4139f, 33.32999f, 34.24917f, 35.17288f, 36.09661f, 37.02033f, 37.94405f, 38.87252f,
		39.80318f
        });

    public static float MathJumpDistance(RigidbodyMathData dropData, float velocityX, float velocityY)
    {
        // Example with DropMathData: velocityY 20 gives index 4, height 1.179998, fall time
        // 1.179998 / 17.99998 ≈ 0.0656, so velocityX 10 gives (10 - 0.3) * 0.0656 ≈ 0.636.
        return dropData.mathDropDistanceX(GetJumpHeight(dropData, velocityY), 0, velocityX);
    }

	public static float GetJumpHeight(RigidbodyMathData dropData, float velocityY)
	{
		return dropData.getJumpHeight(velocityY);
	}

    /// <summary>
    /// Check LayerMask and the Fix it to the right LayerMask...
    /// </summary>
    public static void CheckAndSetLayerSetting()
    {
        if (_HadCheckLayerSetting)
            return;

        _HadCheckLayerSetting = true;

        bool hasError = false;

        //Check for if the definitions are correct
        Type layerEnumType = typeof(GameLayerEnum);
        // Each enum name is checked against the Unity layer of the same name; three underscores in
        // an enum name stand for a space, since identifiers cannot hold spaces.
        string[] layerNames = Enum.GetNames(layerEnumType);
        string tmp = null;
        for (int i = 0; i < layerNames.Length; ++i)
        {
            tmp = layerNames[i];
            int unityLayer = LayerMask.NameToLayer(tmp.Replace("___", " "));
            int settingLayer = (int)(GameLayerEnum)Enum.Parse(layerEnumType, tmp);
            // NameToLayer gives -1 for an unknown name, so a missing layer fails here, as does a
            // negative enum value.
            if (settingLayer < 0 || unityLayer != settingLayer)
            {
                Debug.LogError("錯誤的 Layer 設定：" + tmp + ", setting value：" + settingLayer + ", unity value：" + unityLayer);
                hasError = true;
            }
        }

        // On any mismatch no collision pair is changed, because the enum values below would point
        // at the wrong layers.
        if (hasError)
        {
            Debug.LogError("Layer 定義有錯誤，不設定忽略！請先修正 " + typeof(GameLayerEnum).Name + " 定義！");
            return;
        }

        //Player layer              => Player, Enemies, HeroDetectRange, Terrace
        Physics2D.IgnoreLayerCollision((int)GameLayerEnum.Player, (int)GameLayerEnum.Player, true);
        // Each call turns off collision between one pair of layers; pairs not named here or in the
        // loop keep the project's setting.
        Physics2D.IgnoreLayerCollision((int)GameLayerEnum.Player, (int)GameLayerEnum.Enemies, true);
        Physics2D.IgnoreLayerCollision((int)GameLayerEnum.Player, (int)GameLayerEnum.HeroDetectRange, true);
        Physics2D.IgnoreLayerCollision((int)GameLayerEnum.Player, (int)GameLayerEnum.Terrace, true);

        //Enemies layer             => Player, Enemies, HeroDetectRange, LocalLoadTrigger
        Physics2D.IgnoreLayerCollision((int)GameLayerEnum.Enemies, (int)GameLayerEnum.Player, true);
        Physics2D.IgnoreLayerCollision((int)GameLayerEnum.Enemies, (int)GameLayerEnum.Enemies, true);
        Physics2D.IgnoreLayerCollision((int)GameLayerEnum.Enemies, (int)GameLayerEnum.HeroDetectRange, true);
        Physics2D.IgnoreLayerCollision((int)GameLayerEnum.Enemies, (int)GameLayerEnum.LocalLoadTrigger, true);

        //HeroDetectRange layer     => Player, Enemies, HeroDetectRange, Ground, Terrace, LocalLoadTrigger, Default
        Physics2D.IgnoreLayerCollision((int)GameLayerEnum.HeroDetectRange, (int)GameLayerEnum.Player, true);
        Physics2D.IgnoreLayerCollision((int)GameLayerEnum.HeroDetectRange, (int)GameLayerEnum.Enemies, true);
        Physics2D.IgnoreLayerCollision((int)GameLayerEnum.HeroDetectRange, (int)GameLayerEnum.HeroDetectRange, true);
        Physics2D.IgnoreLayerCollision((int)GameLayerEnum.HeroDetectRange, (int)GameLayerEnum.Ground, true);
        Physics2D.IgnoreLayerCollision((int)GameLayerEnum.HeroDetectRange, (int)GameLayerEnum.Terrace, true);
        Physics2D.IgnoreLayerCollision((int)GameLayerEnum.HeroDetectRange, (int)GameLayerEnum.LocalLoadTrigger, true);
        Physics2D.IgnoreLayerCollision((int)GameLayerEnum.HeroDetectRange, (int)GameLayerEnum.Default, true);

        //BreakHitObject layer      => LocalLoadTrigger
        Physics2D.IgnoreLayerCollision((int)GameLayerEnum.BreakHitObject, (int)GameLayerEnum.LocalLoadTrigger, true);

        //The layers below only collide with the listed exceptions
        int[] tmpAll = Enum.GetValues(typeof(GameLayerEnum)) as int[];
        // Walks every GameLayerEnum value, so layers outside the enum are never touched, and each
        // layer below also ignores itself unless it is one of its exceptions.
        for (int i = 0; i < tmpAll.Length; ++i)
        {
            var tmpLayer = tmpAll[i];

            // Unkillable ignores every enum layer except LocalLoadTrigger.
            if (tmpLayer != (int)GameLayerEnum.LocalLoadTrigger)
            {
                //Unkillable layer          => tmpLayer
                Physics2D.IgnoreLayerCollision((int)GameLayerEnum.Unkillable, tmpLayer, true);
            }

            // FloorLastOneWayPlatforms keeps colliding only with Ground.
            if (tmpLayer != (int)GameLayerEnum.Ground)
            {
                //FloorLastOneWayPlatforms layer => tmpLayer
                Physics2D.IgnoreLayerCollision((int)GameLayerEnum.FloorLastOneWayPlatforms, tmpLayer, true);
            }

            // MonsterHurtRange keeps colliding only with Player, Enemies and HeroDetectRange.
            if (   tmpLayer != (int)GameLayerEnum.Player
                && tmpLayer != (int)GameLayerEnum.Enemies
                && tmpLayer != (int)GameLayerEnum.HeroDetectRange)
            {
                //MonsterHurtRange layer    => tmpLayer
                Physics2D.IgnoreLayerCollision((int)GameLayerEnum.MonsterHurtRange, tmpLayer, true);
            }

            // HeroAutoStopEvent keeps colliding only with LocalLoadTrigger, Player, Enemies and
            // HeroDetectRange.
            if (  tmpLayer != (int)GameLayerEnum.LocalLoadTrigger
                && tmpLayer != (int)GameLayerEnum.Player
                && tmpLayer != (int)GameLayerEnum.Enemies
                && tmpLayer != (int)GameLayerEnum.HeroDetectRange)
            {
                //HeroAutoStopEvent layer   => tmpLayer
                Physics2D.IgnoreLayerCollision((int)GameLayerEnum.HeroAutoStopEvent, tmpLayer, true);
            }
        }
    }
}

/// <summary>
/// 质量，重力，drag
/// 这个数据需要伴随着主角和浮空怪的RigidBody的相关参数一起修改。相关参数有：质量，重力，阻力等
/// </summary>

public class RigidbodyMathData
{
    private float _velocityY_into1;

    /// <summary>
    /// Heights indexed by upward speed times 0.2, rounded; the array passed in is stored by
    /// reference.
    /// </summary>
    private float[] jumpHeightMeasures;

    public RigidbodyMathData(float velocityY, float[] jumpHeightVals)
    {
        this.velocityY = velocityY;
        this.jumpHeightMeasures = jumpHeightVals;
        _velocityY_into1 = 1 / velocityY;

	}
	
    public float velocityY
    {
        get;
        private set;
    }
    
    //某一垂直速度下的高度
    public float getJumpHeight(float velocityY)
    {
		if (this.jumpHeightMeasures == null)
			return 0;

		// Example: velocityY 12 gives 2.4, index 2; Mathf.RoundToInt sends exact halves to the
		// even integer, so 12.5 also gives index 2.
		int ind = Mathf.RoundToInt(velocityY * 0.2f);
		// Negative upward speed has no height.
		if (ind < 0)
			return 0;

		// Speeds past the table keep its last height; with DropMathData's 51 entries, any speed
		// from 252.5 up returns the last value.
		if (ind >= this.jumpHeightMeasures.Length)
			return this.jumpHeightMeasures [this.jumpHeightMeasures.Length - 1];

		return this.jumpHeightMeasures [ind];
    }

    public bool checkMatch(Rigidbody2D rigidbody)
    {
        if (rigidbody == null)
            return false;

        return true;
    }
    //檢查主角掉落速度用公式
    public float mathDropDistanceX(float y1, float y2, float velocityX)
    {
        // y1 is the start and y2 the end height of a fall; a rise logs an error and gives 0.
        if (y2 > y1)
        {
            Debug.LogError("y2 參數要比 y1 還小！");
            return 0 ;
        }
        if (y1 == y2)
        {
            return 0 ;
        }

        // Fall time is the height lost over the fall speed's size; with -17.99998 a 9-unit drop
        // gives about 0.5.
        float subY = (y1 - y2) * -_velocityY_into1;

        // AirCutVelocity (-0.3) is added to the horizontal speed, so velocityX 10 over that 0.5
        // gives about 4.85.
        float x = (velocityX + GameDefine.AirCutVelocity) * subY;
        return x;
    }
    //檢查主角掉落速度用公式
    public float mathVelocityXByDistance(float y1, float y2, float distanceX)
    {
        // Inverse of mathDropDistanceX: the distance's size over the fall time, with the -0.3
        // taken back, so 4.85 over a 9-unit drop gives about 10 again.
        if (distanceX == 0)
            return 0;
        if (distanceX < 0)
            distanceX *= -1;
        float subY = (y1 - y2) * -_velocityY_into1;
        float x = distanceX / subY - GameDefine.AirCutVelocity;
        return x;
    }

}

/// <summary>
/// 遊戲全域狀態: stage ids, battle and scene flags, and the battle events. Nothing else raises the
/// events, so m_bFighting, m_bBoss and m_bFace raise theirs from the setter when the value changes,
/// and OnStartBattle/OnEndBattle raise the battle events.
/// </summary>
public static class GameGlobal
{
    /// <summary>
    /// Each event fires from a property setter or battle method below; the flag setters fire only
    /// on a real change, so setting the same value twice raises nothing.
    /// </summary>
    public static event Action OnChangeFighting;
    public static event Action OnBossScene;
    public static event Action OnHeroChangeFace;
    public static event Action OnStartBattleEvent;
    public static event Action<bool> OnEndBattleEvent;

    private static bool _bFighting;
    private static bool _bBoss;
    private static bool _bFace;

    //戰鬥中(戰鬥牆)
    public static bool m_bFighting
    {
        get { return _bFighting; }
        set
        {
            if (_bFighting == value) return;
            _bFighting = value;
            if (OnChangeFighting != null) OnChangeFighting();
        }
    }

    //BOSS場景
    public static bool m_bBoss
    {
        get { return _bBoss; }
        set
        {
            if (_bBoss == value) return;
            _bBoss = value;
            if (OnBossScene != null) OnBossScene();
        }
    }

    //主角面向
    public static bool m_bFace
    {
        get { return _bFace; }
        set
        {
            if (_bFace == value) return;
            _bFace = value;
            if (OnHeroChangeFace != null) OnHeroChangeFace();
        }
    }

    //關卡進行中: set by OnStartBattle, cleared by OnEndBattle
    public static bool m_bIsBattling { get; private set; }

    /// <summary>
    /// m_bIsBattling is set before the event, so handlers already read true.
    /// </summary>
    public static void OnStartBattle()
    {
        m_bIsBattling = true;
        if (OnStartBattleEvent != null) OnStartBattleEvent();
    }

    /// <summary>
    /// m_bIsBattling is cleared before handlers run and the win flag is passed on; m_bWin is not
    /// touched here.
    /// </summary>
    public static void OnEndBattle(bool win)
    {
        m_bIsBattling = false;
        if (OnEndBattleEvent != null) OnEndBattleEvent(win);
    }

    /// <summary>
    /// Plain flags with no events, so readers must poll them; CameraFocusManager sets
    /// m_bUncontrollable and m_bCameraMove while the camera moves.
    /// </summary>
    public static bool m_bUncontrollable;
    public static bool m_bInTower;
    public static bool m_bPlayerDead;
    public static bool m_bWin;
    public static bool m_bLeave;
    public static bool m_bGamePassReturnToStart;
    public static bool m_bMap;
    public static bool m_bLogingGame;
    public static bool m_bMoveScene;
    public static bool m_bChangeSceneDown;
    public static bool m_bBossWaitTalk;
    public static bool m_bCameraMove;
    public static bool m_bCantHurt;
    public static bool m_bCantTouchOpenUI;
    public static bool m_bChangeBigSkill;
    public static bool m_bChangeModel;
    public static bool m_bChangeModelJump;
    public static bool m_bChanging;
    public static bool m_bDrama;
    public static bool m_bFightIsFail;
    public static bool m_bHadCreateBoxMonster;
    public static bool m_bKoDown;
    public static bool m_bNotMove;
    public static bool m_bOneTalk;
    public static bool m_bOnMoveTerraceSkill;
    public static bool m_bOpenBossIllustration;
    public static bool m_bPlayMovie;
    public static bool m_bTimeOut;
    public static bool m_bTwoBoss;
    public static bool m_bUIEffect;
    public static bool m_bUseItem;

    public static int m_iStageID;
    public static int m_iChapterID;
    public static int m_iStageIndex;
    public static int m_iCombo;
    public static int m_iBossRewardID;
    public static int m_iSecondBossID;
    //讀取進度 0~100
    public static int m_iPos;
    public static int m_iMovePointIndex;
    public static int m_iBossAmount;
    public static float m_fAddSchedule;

    /// <summary>
    /// Text values start empty rather than null.
    /// </summary>
    public static string m_strSceneName = string.Empty;
    public static string m_strNpcName = string.Empty;
    //擊殺BOSS後播放的影片事件, empty when none
    public static string m_sKillBossMovieEventID = string.Empty;

    public static SkeletonAnimation m_aniScarecrow;
}
