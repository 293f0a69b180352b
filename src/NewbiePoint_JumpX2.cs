/*
 * Runs a double-jump tutorial as a trigger that moves upward ahead of the player. The first Player
 * entry disables the collider, lifts the trigger 7 units and, 1.5 s later, queues a camera focus
 * on m_goCameraFocus. Once the camera arrives, RunStep1_5 follows 2.5 s later, showing the skip
 * button and tip and re-enabling the collider. The next entry shows the second tip and lifts the
 * trigger another 7 units, and the third entry ends the tutorial.
 */
using System;
using UnityEngine;
using static OBRERIX.CW.Game;
using OBRERIX.CW.UI;

/// <summary>
/// 二段跳教學
/// </summary>
public class NewbiePoint_JumpX2 : MonoBehaviour
{
		public GameObject m_goCameraFocus;	// 攝影機聚焦區域

		/// <summary>
		/// Counts player entries: 0 before any, 1 after the first, 2 after the second and 3 once
		/// EndTeaching has run, after which entries do nothing.
		/// </summary>
		public int m_iNowStep = 0;
		
		private UINewbie _UINewbie = null;

		private void Start ()
		{
				Transform trsTemp = NewbieCommand.GetItemTransformFromUI<UISystem> (UI.Get<UISystem> (), "SystemBackground", true);
				if (trsTemp != null) {
						trsTemp.gameObject.SetActive (false);
				}
				trsTemp = NewbieCommand.GetItemTransformFromUI<UIControl> (UI.Get<UIControl> (), "StageNameGroup", true);
				if (trsTemp != null) {
						trsTemp.gameObject.SetActive (false);
				}
		}

		private void OnTriggerEnter2D (Collider2D other)
		{
				if (!other.gameObject.tag.Equals ("Player")) {
						return;
				}
				if (m_iNowStep == 0) {
						// Kept off during the camera move so the player cannot advance the step
						// early; RunStep1_5 turns it back on.
						GetComponent<BoxCollider2D> ().enabled = false;
						// 略微提高上升位置
						transform.position = new Vector3 (transform.position.x, transform.position.y + 7f, transform.position.z);
						++m_iNowStep;
						this.Invoke (RunStep1, 1.5f);
				} else if (m_iNowStep == 1) {
						++m_iNowStep;
						RunStep2 ();
				} else if (m_iNowStep == 2) {
						++m_iNowStep;
						EndTeaching ();
				}
		}

		/// <summary>
		/// 進行步驟1
		/// </summary>
		private void RunStep1 ()
		{
				// 攝影機移動**********
				Action<Transform, Action> _UpdateCameraFocus = delegate(
						Transform targetTrans,
						Action continueFunc) {
						Debug.Log ("定位到目標：" + targetTrans.name, targetTrans);
						// 設定停留時間
						CameraFocusManager.Inst.Invoke (continueFunc, 2f);
						this.Invoke (RunStep1_5, 2.5f);
				};
				CameraFocusManager.Inst.AddCameraFocusTask (m_goCameraFocus.transform, _UpdateCameraFocus);
		}

		/// <summary>
		/// 進行步驟1_5
		/// </summary>
		private void RunStep1_5 ()
		{
				_UINewbie = UI.Get<UINewbie> ();
				if (_UINewbie != null) {
						_UINewbie.SwitchBtnSkip (false, true, "Teaching1006");
						_UINewbie.SwitchNewbieTip (false, true, 15, 2013);
				}
				// Re-enabled so the player's next entry, at the raised position, reaches the
				// second step.
				GetComponent<BoxCollider2D> ().enabled = true;
		}

		/// <summary>
		/// 進行步驟2
		/// </summary>
		private void RunStep2 ()
		{
				if (_UINewbie != null) {
						_UINewbie.SwitchNewbieTip (false, true, 15, 2014);
				}
				// 略微提高下降位置
				transform.position = new Vector3 (transform.position.x, transform.position.y + 7f, transform.position.z);
		}

		/// <summary>
		/// 結束教學
		/// </summary>
		private void EndTeaching ()
		{
				if (_UINewbie != null) {
						_UINewbie.SwitchNewbieTip (false, false);
						_UINewbie.SwitchBtnSkip (false, false);
				}
				BoxCollider2D boxCollider2D = gameObject.GetComponent<BoxCollider2D> ();
				if (boxCollider2D != null) {
						boxCollider2D.enabled = false;
				}
		}
}
