/*
 * Collects shared enums and interfaces used across the game: numeric codes for object tags, Unity
 * layers, sorting layers, skill kinds, roles, resource kinds, animation names and patch loading,
 * plus contracts for animation playback, AI steps, map-object motions and save data. An animation
 * controller plays a clip from a PlayAnimParam, shows or hides itself with an optional tween, sets
 * colour and alpha, and raises keyframe events through onAnimationEvent. An AI step and a
 * map-object motion share an enable, per-fixed-update, check and break cycle, and a step exposes
 * the motion it is running. Save data yields a key, a full snapshot and a difference between two
 * snapshots.
 */
using OBRERIX.CW;
using OBRERIX.CW.SharedLibrary;
using System.Text;
using UnityEngine;

public enum GameTagEnum {
    /// <summary>
    /// Untagged and Player take fixed negative values, and the members after Player continue
    /// counting from -1, so ground is 0, Crate 1, Enemy 2 and so on in declaration order.
    /// </summary>
    Untagged = -99,

    Player = -1,

    ground,
    Crate,

    Enemy,
    Wall,
    Obstacle,
    Bullet,
    BombPickup,
    ExplosionFX,
    HealthBar,

    FlatGround,
    MonsterBox,

    cForm,
    Shadow,

    Terrace,
    TerraceSide,
    Scene,

    MoveTerrace,
    FightingWall,
    FightingHide,
    Monster,
    GameSetting,

    MapObject,
    HidePlayer,
    TalkFollow,
    UI,

    Boss,
    MonsterGroup,

    bg02,
    ForeGround,

    MovieEventScene,
    FightingRGB
}

public enum GameLayerEnum {
    Default = 0,
    TransparentFX = 1,
    Ignore___Raycast = 2,

    Water = 4,
    UI = 5,

    Bombs = 8,
    Player = 9,
    Enemies = 10,
    Pickups = 11,

    Ground = 12,
    Terrace = 13,
    Npc = 14,

    SystemCtrl = 15,
    NpcHitTerrace = 16,
    JustHitNpc = 17,
    JamGroundCollider = 18,
    JustHitPlayer = 19,
    HitPlayerAndNpc = 20,
    BackgroundNpc = 21,
    MovieEvent = 22,
    InteractiveHitAll = 23,
    InteractiveIgnorePlayer = 24,
    HeroDetectRange = 25,
    LocalLoadTrigger = 26,
    BreakHitObject = 27,
    Unkillable = 28,
    FloorLastOneWayPlatforms = 29,
    MonsterHurtRange = 30,
    /// <summary>
    /// Values are Unity layer indices, and 31 is the highest of Unity's 32 layers, so
    /// HeroAutoStopEvent takes the last slot.
    /// </summary>
    HeroAutoStopEvent = 31,
}
public enum GameSortingLayerEnum {
    Default = 0,
    Background = 2,
    Character = 3,
    Foreground = 4,
    UI = 5,
}


public enum SkillTypeEnum {
    None = 0,

    /// <summary>
    /// Implicit values run on from None, so FixedRange is 1 through FloorDive at 6, and 7 is
    /// skipped because SkyDiveAndFlyOut is set to 8.
    /// </summary>
    FixedRange,
    ThrowBullet,
    AllMapRange,
    SkyDive,
    ThrowMonster,
    FloorDive,

    SkyDiveAndFlyOut = 8,
    AddBuff = 9,
    Diving = 10,
    Rampage = 11,
    FlyThrowObject = 12,
    CtrlStomachAcid = 13,
    Swallow = 14,
    ThrowBulletB = 15,
    BB014StingTerrace = 16,
    BB014StingHero = 17,
    BB014ThrowMonster = 18,
    ThrowBulletC = 19,
    TeleportFixedRange = 20,
    ThrowMonsterB = 21,
    CatchEnemy = 22,
    BB018DifferentSpaceHand = 23,
}

public enum RoleEnum {
    /// <summary>
    /// Members start at 1, so default(RoleEnum), which is 0, names no role; ResTypeEnum below also
    /// starts at 1.
    /// </summary>
    C001 = 1,
    C002 = 2,
    C003 = 3,
    C004 = 4
}

public enum ResTypeEnum {
    Cash = 1,
    Money = 2,
    SkillPoint = 3,
    Exp = 4,
}

public enum AnimNameEnum {
    /// <summary>
    /// No explicit values are set, so members number from 0 in declaration order and inserting one
    /// renumbers every later member.
    /// </summary>
    AP101_attidle,

    AP002_walk,
    AN002_walk,

    AP005_jumpup,
    AP006_jumpfloat,
    AP007_jumpdown,
    AP008_walkback,

    AP102_hit,
    AP103_hitfloat,
    AP104_hitdown,
    AP105_ground,
    AP106_getup,

    /// <summary>
    /// 飞行float
    /// </summary>
    AP010_flyfloat,

    /// <summary>
    ///飞行fly
    /// </summary>
    AP011_fly,

    attidle_change,
    attidle_flychange,

    AP108_hit_ondie,
    AP108_run_ondie,
    AP109_born,

    AP110_exit_ondie,

}

public enum EnumLoadExternalType {
    PatchOnly = 0,
    PatchOrLocal = 1,
    LocalOrPatch = 2,
}

public enum EnumPatchErrorType {
    None = 0,
    WWWNull = 1,
    WWWError = 2,
    TextNull = 3,
    SaveError = 4,
}

public delegate void OnAnimationEndDelegate( IAnimationControl ctrl, string animName, bool isCancle );

public delegate void OnAnimationEventDelegate( IAnimationControl ctrl, string animName, string functionName, string functionData );

public interface IAnimationControl {
    event OnAnimationEventDelegate onAnimationEvent;

    GameObject gameObject { get; }
    Transform transform { get; }
    string nowAnimName { get; }
    bool isPlaying { get; }

    /// <summary>
    /// contains to animation whether or not.
    /// </summary>
    bool hadAnimationName( AnimNameEnum animEnum );
    bool hadAnimationName( string animName );
    bool HaveKeyFrameEvent( string animName, string keyEventName );

    bool playAnimation( PlayAnimParam param );

    /// <summary>
    /// Optional-parameter defaults come from the type the call is made through, so callers using
    /// this interface get false and 0 whatever defaults the implementation declares.
    /// </summary>
    void setShow( bool show,
    bool useTween
    , bool stopTweenWhanSameValTweening = false
    , float setAlphaValWhenHide = 0
    );

    float timeScale { get; set; }
    float alpha { get; set; }
    Color color { get; set; }

    void setTimeColor( Color color, float sec);

    void resetSpine();
}

public enum LanguageEnum {
    ChineseTraditional,
    ChineseSimplified,
    English
}

/// <summary>
/// nowMotion exposes the IMapObjMotion the step is running; unlike IMapObjMotion, these fixedUpdate
/// and checkRequest calls have no defaults, so callers must pass justEnable and log.
/// </summary>
public interface IAIStep {
    void setEnable();
    void setDisable();
    void fixedUpdate( bool justEnable );

    string desc { get; }
    IMapObjMotion nowMotion { get; }

    string descWithTypeName { get; }

    MapObjCheckResult checkRequest( StringBuilder log );
    bool checkBreak( StringBuilder log = null );
}

public interface IMapObjMotion {
    string typeName { get; }
    void setEnable();
    void setDisable();

    void fixedUpdate( bool justEnable = false );
    MapObjCheckResult checkRequest( StringBuilder log = null );

    string desc { get; }
    string descWithTypeName { get; }

    bool checkBreak( StringBuilder log = null );
}

public interface ISaveData {
    string GetSaveDataKey( string extraInformation );

    BaseServerData CreateSaveData();

    /// <summary>
    /// Takes the earlier snapshot first and the later one second.
    /// </summary>
    BaseServerData CreateDifferData( BaseServerData previousBaseData, BaseServerData currentBaseData );
}

public enum InteractiveAnimNameEnum {
    idle,
    break01,
    break02,
    shake,
    hit
}
