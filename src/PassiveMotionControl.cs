/*
 * Chooses a monster's passive motion on its BaseRoleControl. initFunc must run first: it fetches
 * the role and monster controls, then enables the component, which subscribes to strong-hurt
 * events and installs turn and get-up handlers. The lazily built motions capture those controls
 * when first used. onFixedUpdate picks a motion by priority each tick, hurt events pick a hurt or
 * fall motion by buff state, and the handlers report whether their motion was accepted. With
 * showLog set, the hurt, turn and get-up choices log their check results.
 */
using UnityEngine;
using System.Text;

public class PassiveMotionControl : CacheGobjTranComponent
{
	[SerializeField]
	private bool _showLog;
	/// <summary>
	/// Backing fields for the lazy properties below; each motion is created on first use against
	/// roleControl and then reused.
	/// </summary>
	private MapObjMotion_Born __bornMotion;
	private MapObjMotion_TurnRound __turnMotion;
	private MapObjMotion_Idle __idleMotion;
	private MapObjMotion_Hurt __hurtMotion;
	private MapObjMotion_Fall __fallMotion;
	private MapObjMotion_GetUp __getUpMotion;
	private MapObjMotion_AtSky __skyMotion;
	private MapObjMotion_PalsyHurt __palsyHurtMotion;
	private MapObjMotion_PalsyFall __palsyFallMotion;
	private MapObjMotion_FreezeHurt __freezeHurtMotion;
	private MapObjMotion_FreezeFall __freezeFallMotion;
	private bool _playedBornAnim;
	private bool _inited;

    public bool showLog { get { return _showLog; } }
    public BaseRoleControl roleControl { get; private set; }
    public NewMonsterControl monsterControl { get; private set; }

    private MapObjMotion_Born _bornMotion { get
        {
            if (__bornMotion == null)
            {
                // The born motion calls onBornAnimEnd when it finishes, which ends the born phase
                // of onFixedUpdate.
                BaseMapObjMotion<MapObjMotion_Born.Data>.CreateMotion(roleControl, out __bornMotion, new MapObjMotion_Born.Data(onBornAnimEnd));
            }
            return __bornMotion; } }
	private MapObjMotion_TurnRound _turnMotion { get
        {
            if (__turnMotion == null)
            {
                BaseMapObjMotion<MapObjMotion_TurnRound.Data>.CreateMotion(roleControl, out __turnMotion, new MapObjMotion_TurnRound.Data((roleControl.onTurnRoundEnd)));
            }
            return __turnMotion; } }
	private MapObjMotion_Idle _idleMotion { get
        {
            if (__idleMotion == null)
            {
                BaseMapObjMotion<BaseAIData>.CreateMotion(roleControl, out __idleMotion, null);
            }
            return __idleMotion; } }
	private MapObjMotion_Hurt _hurtMotion { get {
            if (__hurtMotion == null)
            {
                BaseMapObjMotion<BaseAIData>.CreateMotion(roleControl, out __hurtMotion, null);
            }
            return __hurtMotion; } }
	private MapObjMotion_Fall _fallMotion { get {
            if (__fallMotion == null)
            {
                BaseMapObjMotion<BaseAIData>.CreateMotion(roleControl, out __fallMotion, null);
            }
            return __fallMotion; } }
	private MapObjMotion_GetUp _getUpMotion { get
        {
            if (__getUpMotion == null)
            {
                // Get-up completion goes to the monster control, while turn completion above goes
                // to the role control.
                BaseMapObjMotion<MapObjMotion_GetUp.Data>.CreateMotion(roleControl, out __getUpMotion, new MapObjMotion_GetUp.Data(monsterControl.onGetUpEnd));
            }
            {
                return __getUpMotion;
            }
        }
	}
	private MapObjMotion_AtSky _skyMotion { get
        {
            if (__skyMotion == null)
            {
                BaseMapObjMotion<BaseAIData>.CreateMotion(roleControl, out __skyMotion, null);
            }

            return __skyMotion; } }
	private MapObjMotion_PalsyHurt _palsyHurtMotion { get { if (__palsyHurtMotion == null) { BaseMapObjMotion<BaseAIData>.CreateMotion (roleControl, out __palsyHurtMotion, null); } return __palsyHurtMotion; } }
	private MapObjMotion_PalsyFall _palsyFallMotion { get { if (__palsyFallMotion == null) { BaseMapObjMotion<BaseAIData>.CreateMotion (roleControl, out __palsyFallMotion, null); } return __palsyFallMotion; } }
	private MapObjMotion_FreezeHurt _freezeHurtMotion { get { if (__freezeHurtMotion == null) { BaseMapObjMotion<BaseAIData>.CreateMotion (roleControl, out __freezeHurtMotion, null); } return __freezeHurtMotion; } }
	private MapObjMotion_FreezeFall _freezeFallMotion { get { if (__freezeFallMotion == null) { BaseMapObjMotion<BaseAIData>.CreateMotion (roleControl, out __freezeFallMotion, null); } return __freezeFallMotion; } }

	/// <summary>
	/// Starts disabled so the first setEnable(true) from initFunc passes the same-state check and
	/// subscribes.
	/// </summary>
	private void Awake ()
	{
		enabled = false;
	}
	
	public void setEnable (bool enable)
	{
		// The same-state guard keeps the hurt handler from being subscribed twice.
		if (enabled == enable) {
			return;
		}
		enabled = enable;
		if (enabled) {
			monsterControl.onStrHurt += MonsterControl_onStrHurt;
			roleControl.setTurnAnimHandle (turnRoundMotionHandle);
			monsterControl.setGetUpAnimHandle (getUpMotionHandle);
		} else {
			monsterControl.onStrHurt -= MonsterControl_onStrHurt;
			roleControl.setTurnAnimHandle (null);
			monsterControl.setGetUpAnimHandle (null);
		}
	}
	
	public void initFunc ()
	{
		if (_inited) {
			return;
		}
		_inited = true;
		roleControl = GetComponent<BaseRoleControl> ();
		monsterControl = GetComponent<NewMonsterControl> ();
		setEnable (true);
	}
	
	/// <summary>
	/// Priority each tick: the born motion until done, fall when dead on the ground, leave a
	/// running hurt alone, then get-up, turn, in-air, and idle last. The born motion needs an Allow
	/// result; if it is refused once, the born phase is skipped for good.
	/// </summary>
	public void onFixedUpdate ()
	{
		if (!_playedBornAnim) {
			if (roleControl.passiveMotion == _bornMotion) {
				return;
			}
			if (_bornMotion.checkRequest (null) == MapObjCheckResult.Allow) {
				roleControl.passiveMotion = _bornMotion;
				return;
			}
			_playedBornAnim = true;
		}
		
		if (monsterControl.isDeadAtGround) {
			roleControl.passiveMotion = _fallMotion;
			return;
		}
		
		if (roleControl.isHurting) {
			return;
		}
		
		if (monsterControl.isGetUping) {
			roleControl.passiveMotion = _getUpMotion;
			return;
		}
		
		if (roleControl.turnRounding) {
			roleControl.passiveMotion = _turnMotion;
			return;
		}
		
		if (roleControl.atSky) {
			roleControl.passiveMotion = _skyMotion;
			return;
		}

		roleControl.passiveMotion = _idleMotion;
	}
	
	/// <summary>
	/// On a strong hit, a falling monster tries palsy fall, freeze fall, then plain fall; otherwise
	/// palsy hurt, freeze hurt, then plain hurt, and the first match wins. A buff motion is tried
	/// only when that buff is present, and any result other than Fail accepts it. If every check
	/// fails, the current passive motion stays.
	/// </summary>
	private void MonsterControl_onStrHurt (bool justFalling, BattleHurtData hurtData)
	{
		if (monsterControl == null || !monsterControl.isMonster) {
			return;
		}
		
		// Stays null unless showLog is on; each checkRequest below receives it.
		StringBuilder log = null;
		
		if (monsterControl.isFalling) {
			log = _showLog ? new StringBuilder ("使用擊倒動作：\n") : null;
			bool next = true;
			if (monsterControl.monsterStatus.haveBuff (typeof(MobBuff_Palsy)) && _palsyFallMotion.checkRequest (log) != MapObjCheckResult.Fail) {
				roleControl.passiveMotion = _palsyFallMotion;
				next = false;
			}
			if (next && monsterControl.monsterStatus.haveBuff (typeof(MobBuff_Freeze)) && _freezeFallMotion.checkRequest (log) != MapObjCheckResult.Fail) {
				roleControl.passiveMotion = _freezeFallMotion;
				next = false;
			}
			if (next && _fallMotion.checkRequest (log) != MapObjCheckResult.Fail) {
				roleControl.passiveMotion = _fallMotion;
			}
		} else {
			log = _showLog ? new StringBuilder ("使用受擊動作：\n") : null;
			bool next = true;
			if (monsterControl.monsterStatus.haveBuff (typeof(MobBuff_Palsy)) && _palsyHurtMotion.checkRequest (log) != MapObjCheckResult.Fail) {
				roleControl.passiveMotion = _palsyHurtMotion;
				next = false;
			}
			if (next && monsterControl.monsterStatus.haveBuff (typeof(MobBuff_Freeze)) && _freezeHurtMotion.checkRequest (log) != MapObjCheckResult.Fail) {
				roleControl.passiveMotion = _freezeHurtMotion;
				next = false;
			}
			if (next && _hurtMotion.checkRequest (log) != MapObjCheckResult.Fail) {
				roleControl.passiveMotion = _hurtMotion;
			}
		}
		
		if (log != null) {
			Debug.Log (log.ToString ());
		}
	}
	
	private void onBornAnimEnd ()
	{
		_playedBornAnim = true;
	}
	
	/// <summary>
	/// Installed as the role control's turn handler; the return value tells the role control
	/// whether the turn motion was taken.
	/// </summary>
	private bool turnRoundMotionHandle ()
	{
		StringBuilder log = _showLog ? new StringBuilder ("使用轉身動作：\n") : null;
		bool playOk = false;
		if (_turnMotion.checkRequest (log) != MapObjCheckResult.Fail) {
			playOk = true;
			roleControl.passiveMotion = _turnMotion;
		}
		if (log != null) {
			Debug.Log (log.ToString ());
		}
		return playOk;
	}
	
	/// <summary>
	/// Same pattern for get-up, installed on the monster control through setGetUpAnimHandle.
	/// </summary>
	private bool getUpMotionHandle ()
	{
		StringBuilder log = _showLog ? new StringBuilder ("使用起身動作：\n") : null;
		bool playOk = false;
		if (_getUpMotion.checkRequest (log) != MapObjCheckResult.Fail) {
			playOk = true;
			roleControl.passiveMotion = _getUpMotion;
		}
		if (log != null) {
			Debug.Log (log.ToString ());
		}
		return playOk;
	}
	
}
