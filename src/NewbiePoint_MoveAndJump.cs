/*
 * Runs a timed move-and-jump tutorial that starts when the player enters the trigger. Start caches
 * the jump button, its effect and the player's x position, and hides or shows several UI items.
 * From the first Player entry, Update accumulates time and, at three thresholds, runs RunStep1
 * (cover, tip, arrow, highlighted right-button effect), RunStep2 (highlighted jump button) and
 * RunStep3, which ends the teaching. After that, Update only toggles the arrow according to
 * whether the player has moved. Pressing the control button skips ahead to step 2, pressing jump
 * unlocks the UI, and leaving the trigger destroys the object, whose OnDestroy ends the teaching
 * if it has not ended yet.
 */
using System;
using UnityEngine;
using static OBRERIX.CW.Game;
using OBRERIX.CW.UI;

public class NewbiePoint_MoveAndJump : MonoBehaviour
{
		public GameObject m_DirectionArrow;
		/// <summary>
		/// Seconds since the first player entry. It is not reset between steps, so the three step
		/// times are absolute: with the defaults, the steps run 1 s, 3 s and 6 s after entry.
		/// </summary>
		public float m_fTimer = 0f;
		public float m_fStep_1_Time = 1f;
		public float m_fStep_2_Time = 3f;
		public float m_fStep_3_Time = 6f;
		/// <summary>
		/// Stays -1 until the player enters. Update treats 0, 1 and 2 as waiting for the matching
		/// step time and any higher value as finished.
		/// </summary>
		public int m_iNowStep = -1;
		private GameObject m_BtnRightEffect = null;
		private GameObject m_BtnJumpEffect = null;
		private GameObject m_BtnControl = null;
		private GameObject m_BtnJump = null;

		private float m_fStandbyTimer = 0f;
		/// <summary>
		/// CheckStandby compares the player's x position only once per window of this many seconds.
		/// </summary>
		private float m_fStandbyCheck = 2f;
		private float m_fPlayerPosX = 0f;

		private Transform m_trsPlayer = null;

		private bool m_bEnd = false;
		/// <summary>
		/// True while the cover sprite shown by RunStep1 is on; EndTeaching checks it to call
		/// UnLock if the jump button was never pressed.
		/// </summary>
		private bool m_bLock = false;

		private UINewbie _UINewbie = null;

		private void Start ()
		{
				Transform trsTemp = NewbieCommand.GetItemTransformFromUI<UIControl> (UI.Get<UIControl> (), "BtnJumpEffect", true);
				if (trsTemp != null) {
						m_BtnJumpEffect = trsTemp.gameObject;
				}
				trsTemp = NewbieCommand.GetItemTransformFromUI<UIControl> (UI.Get<UIControl> (), "BtnJump", true);
				if (trsTemp != null) {
						m_BtnJump = trsTemp.gameObject;
				}
				GameObject tempObj = UnityEngine.GameObject.FindGameObjectWithTag ("Player");
				if (tempObj != null) {
						m_trsPlayer = tempObj.transform;
						m_fPlayerPosX = m_trsPlayer.position.x;
				}
				trsTemp = NewbieCommand.GetItemTransformFromUI<UIControl> (UI.Get<UIControl> (), "BtnSkill", true);
				if (trsTemp != null) {
						trsTemp.gameObject.SetActive (false);
				}
				trsTemp = NewbieCommand.GetItemTransformFromUI<UISystem> (UI.Get<UISystem> (), "SystemBackground", true);
				if (trsTemp != null) {
						trsTemp.gameObject.SetActive (false);
				}
				trsTemp = NewbieCommand.GetItemTransformFromUI<UINewbie> (UI.Get<UINewbie> (), "SpriteCover", true);
				if (trsTemp != null) {
						trsTemp.gameObject.SetActive (true);
				}
				trsTemp = NewbieCommand.GetItemTransformFromUI<UIControl> (UI.Get<UIControl> (), "StageNameGroup", true);
				if (trsTemp != null) {
						trsTemp.gameObject.SetActive (false);
				}
		}

		private void Update ()
		{
				// Nothing advances before the player enters or while a movie plays, and the timer
				// does not count during movies either.
				if (m_iNowStep == -1 || GameGlobal.m_bPlayMovie) {
						return;
				}
				m_fTimer += Time.deltaTime;
				if (m_iNowStep == 0) {
						if (m_fTimer >= m_fStep_1_Time) {
								RunStep1 ();
						}
				} else if (m_iNowStep == 1) {
						if (m_fTimer >= m_fStep_2_Time) {
								RunStep2 ();
						}
				} else if (m_iNowStep == 2) {
						if (m_fTimer >= m_fStep_3_Time) {
								RunStep3 ();
						}
				} else {
						CheckStandby ();
				}
		}

		private void OnTriggerEnter2D (Collider2D other)
		{
				if (!other.gameObject.tag.Equals ("Player")) {
						return;
				}
				if (m_iNowStep != -1) {
						return;
				}
				m_iNowStep = 0;
		}

		private void OnTriggerExit2D (Collider2D other)
		{
				Debug.Log ("OnTriggerExit2D");
				if (!other.gameObject.tag.Equals ("Player")) {
						return;
				}
				if (m_DirectionArrow != null) {
						m_DirectionArrow.SetActive (false);
				}

				// Destroying the object runs OnDestroy, which ends the teaching if the steps have
				// not already done so.
				Destroy (gameObject);
		}

		private void OnDestroy ()
		{
				if (!m_bEnd) {
						EndTeaching ();
				}
		}

		private void RunStep1 ()
		{
				++m_iNowStep;
				_UINewbie = UI.Get<UINewbie> ();
				if (_UINewbie != null) {
						_UINewbie.SwitchBtnSkip (false, true, "Teaching1");
						_UINewbie.SwitchNewbieTip (false, true, 15, 2000);
						_UINewbie.SwitchSpriteCover (true);
						m_bLock = true;
				}
				if (m_DirectionArrow != null) {
						m_DirectionArrow.SetActive (true);
				}
				Transform trsTemp = NewbieCommand.GetItemTransformFromUI<UIControl> (UI.Get<UIControl> (), "BtnRightEffect", true);
				if (trsTemp != null) {
						m_BtnRightEffect = trsTemp.gameObject;
				}
				trsTemp = NewbieCommand.GetItemTransformFromUI<UIControl> (UI.Get<UIControl> (), "BtnControl", true);
				if (trsTemp != null) {
						m_BtnControl = trsTemp.gameObject;
				}
				if (m_BtnRightEffect != null) {
						m_BtnRightEffect.SetActive (true);
						if (_UINewbie != null) {
								_UINewbie.SwitchBtnFlicker (true, m_BtnRightEffect.transform);
						}
						UIWidget uiWidget = m_BtnRightEffect.GetComponent<UIWidget> ();
						if (uiWidget != null) {
								// The effect at depth 101 draws above the button at 100, so the
								// highlight sits over it; EndTeaching later puts the effect back
								// to 1, and UnLock puts the button back to 0.
								uiWidget.depth = 101;
						}
				}
				if (m_BtnControl != null) {
						UIEventListener.Get (m_BtnControl).onPress += BtnControlOnPress;
						UIWidget uiWidget = m_BtnControl.GetComponent<UIWidget> ();
						if (uiWidget != null) {
								uiWidget.depth = 100;
						}
				}
		}

		private void RunStep2 ()
		{
				++m_iNowStep;
				if (_UINewbie != null) {
						_UINewbie.SwitchNewbieTip (false, true, 15, 2001);
				}
				if (m_DirectionArrow != null) {
						m_DirectionArrow.SetActive (false);
				}
				if (m_BtnJumpEffect != null) {
						m_BtnJumpEffect.SetActive (true);
						if (_UINewbie != null) {
								_UINewbie.SwitchBtnFlicker (true, m_BtnJumpEffect.transform);
						}
						UIWidget uiWidget = m_BtnJumpEffect.GetComponent<UIWidget> ();
						if (uiWidget != null) {
								uiWidget.depth = 101;
						}
				}
				if (m_BtnJump != null) {
						UIEventListener.Get (m_BtnJump).onPress += BtnJumpOnPress;
						UIWidget uiWidget = m_BtnJump.GetComponent<UIWidget> ();
						if (uiWidget != null) {
								uiWidget.depth = 100;
						}
				}
		}

		private void RunStep3 ()
		{
				++m_iNowStep;
				EndTeaching ();
		}

		/// <summary>
		/// 結束教學
		/// </summary>
		private void EndTeaching ()
		{
				m_bEnd = true;
				if (_UINewbie != null) {
						_UINewbie.SwitchNewbieTip (false, false);
				}
				if (m_BtnRightEffect != null) {
						m_BtnRightEffect.SetActive (false);
						if (_UINewbie != null) {
								_UINewbie.SwitchBtnFlicker (false, m_BtnRightEffect.transform);
						}
						UIWidget uiWidget = m_BtnRightEffect.GetComponent<UIWidget> ();
						if (uiWidget != null) {
								uiWidget.depth = 1;
						}
				}
				if (m_BtnJumpEffect != null) {
						m_BtnJumpEffect.SetActive (false);
						if (_UINewbie != null) {
								_UINewbie.SwitchBtnFlicker (false, m_BtnJumpEffect.transform);
						}
						UIWidget uiWidget = m_BtnJumpEffect.GetComponent<UIWidget> ();
						if (uiWidget != null) {
								uiWidget.depth = 1;
						}
				}
				if (m_bLock) {
						UnLock ();
				}
		}

		/// <summary>
		/// 檢查站定
		/// </summary>
		private void CheckStandby ()
		{
				m_fStandbyTimer += Time.deltaTime;
				if (m_fStandbyTimer < m_fStandbyCheck) {
						return;
				}
				m_fStandbyTimer = 0f;
				// The comparison uses exact equality across the 2 s window, so any change in x,
				// however small, counts as moving and hides the arrow.
				if (m_fPlayerPosX == m_trsPlayer.position.x) {
						// 站定中
						if (m_DirectionArrow != null) {
								m_DirectionArrow.SetActive (true);
						}
				} else {
						// 有移動中
						if (m_DirectionArrow != null) {
								m_DirectionArrow.SetActive (false);
						}
				}
				m_fPlayerPosX = m_trsPlayer.position.x;
		}

		/// <summary>
		/// 方向控制板被按下
		/// </summary>
		/// <param name="go">遊戲物件</param>
		/// <param name="bState">是否按下</param>
		private void BtnControlOnPress (GameObject go, bool bState)
		{
				// Unsubscribes on the first press event. If the timer is below m_fStep_2_Time it
				// is raised to that value, so the next Update outside a movie runs RunStep2: a
				// press at 1.8 s moves the timer to 3 s.
				UIEventListener.Get (m_BtnControl).onPress -= BtnControlOnPress;

				if (m_fTimer < m_fStep_2_Time) {
						m_fTimer = m_fStep_2_Time;
				}
		}

		/// <summary>
		/// 跳躍按鈕被按下
		/// </summary>
		/// <param name="go">遊戲物件</param>
		/// <param name="bState">是否按下</param>
		private void BtnJumpOnPress (GameObject go, bool bState)
		{
				// Any press event on the jump button, whether going down or coming up, ends the
				// lock.
				UnLock ();
		}

		/// <summary>
		/// 解鎖UI
		/// </summary>
		private void UnLock ()
		{
				m_bLock = false;
				if (_UINewbie != null) {
						_UINewbie.SwitchSpriteCover (false);
				}
				// 方向控制板按鈕
				if (m_BtnControl != null) {
						// Also unhooks the control-button handler, so it can no longer move the
						// timer once the UI is unlocked.
						UIEventListener.Get (m_BtnControl).onPress -= BtnControlOnPress;
						UIWidget uiWidget = m_BtnControl.GetComponent<UIWidget> ();
						if (uiWidget != null) {
								uiWidget.depth = 0;
						}
				}
				// 跳躍按鈕
				if (m_BtnJump != null) {
						UIEventListener.Get (m_BtnJump).onPress -= BtnJumpOnPress;
						UIWidget uiWidget = m_BtnJump.GetComponent<UIWidget> ();
						if (uiWidget != null) {
								uiWidget.depth = 0;
						}
				}
		}
}
