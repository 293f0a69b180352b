/*
 * Runs a two-step tutorial built around two interactive objects. Start hooks the drag event of the
 * first object's drag-to-target behavior and the execute event of the second object's control, and
 * hides the SystemBackground and StageNameGroup UI items. A Player-tagged entry into the trigger
 * shows the skip button, a tip and the first arrow. A drag on the first object swaps to the second
 * arrow and tip, and executing the second object hides both arrows, the tip and the skip button.
 * Each object handler unsubscribes itself after it fires.
 */
using System;
using UnityEngine;
using static OBRERIX.CW.Game;
using OBRERIX.CW.UI;

/// <summary>
/// 螺帽教學
/// </summary>
public class NewbiePoint_InteractiveLink : MonoBehaviour
{
		/// <summary>
		/// Shown by RunStep1, then hidden again by RunStep2 and by EndTeaching.
		/// </summary>
		public GameObject m_DirectionArrow1;
		public GameObject m_DirectionArrow2;

		public GameObject m_InteractiveObj1;
		public GameObject m_InteractiveObj2;
		
		/// <summary>
		/// Fetched only in RunStep1, so if an object handler fires before the player has entered
		/// the trigger, the null checks make later steps skip their tip and skip-button calls.
		/// </summary>
		private UINewbie _UINewbie = null;
		private InteractiveControl m_InteractiveControl1 = null;
		private InteractiveControl m_InteractiveControl2 = null;

		private void Start ()
		{
				if (m_InteractiveObj1 != null) {
						m_InteractiveControl1 = m_InteractiveObj1.GetComponent<InteractiveControl> ();
						if (m_InteractiveControl1 != null) {
								// The drag event belongs to the drag-to-target behavior rather
								// than to the control, so the control's behavior is cast to reach
								// it.
								InteractiveBehavior_DragToTarget behavior = m_InteractiveControl1.interactiveBehavior as InteractiveBehavior_DragToTarget;
								behavior.onDragEvent += CheckInteractive1;
						}
				}
				if (m_InteractiveObj2 != null) {
						m_InteractiveControl2 = m_InteractiveObj2.GetComponent<InteractiveControl> ();
						if (m_InteractiveControl2 != null) {
								m_InteractiveControl2.onExecut += CheckInteractive2;
						}
				}
				// Nothing in this class shows these two items again once Start hides them.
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
				RunStep1 ();
				// When a BoxCollider2D is present, disabling it after the first player entry keeps
				// RunStep1 from running again if the player re-enters.
				BoxCollider2D boxCollider2D = gameObject.GetComponent<BoxCollider2D> ();
				if (boxCollider2D != null) {
						boxCollider2D.enabled = false;
				}
		}

		/// <summary>
		/// 進行步驟1
		/// </summary>
		private void RunStep1 ()
		{
				_UINewbie = UI.Get<UINewbie> ();
				if (_UINewbie != null) {
						_UINewbie.SwitchBtnSkip (false, true, "Teaching1005");
						_UINewbie.SwitchNewbieTip (false, true, 15, 2011);
				}
				if (m_DirectionArrow1 != null) {
						m_DirectionArrow1.SetActive (true);
				}
		}

		/// <summary>
		/// 進行步驟2
		/// </summary>
		private void RunStep2 ()
		{
				if (_UINewbie != null) {
						_UINewbie.SwitchNewbieTip (false, true, 15, 2012);
				}
				if (m_DirectionArrow1 != null) {
						m_DirectionArrow1.SetActive (false);
				}
				if (m_DirectionArrow2 != null) {
						m_DirectionArrow2.SetActive (true);
				}
		}

		/// <summary>
		/// 結束教學
		/// </summary>
		private void EndTeaching ()
		{
				if (m_DirectionArrow1 != null) {
						m_DirectionArrow1.SetActive (false);
				}
				if (m_DirectionArrow2 != null) {
						m_DirectionArrow2.SetActive (false);
				}
				if (_UINewbie != null) {
						_UINewbie.SwitchNewbieTip (false, false);
						_UINewbie.SwitchBtnSkip (false, false);
				}
		}

		/// <summary>
		/// 交互物件完成(步驟1)
		/// </summary>
		private void CheckInteractive1 ()
		{
				if (m_InteractiveControl1 != null) {
						InteractiveBehavior_DragToTarget behavior = m_InteractiveControl1.interactiveBehavior as InteractiveBehavior_DragToTarget;
						// Unsubscribing before advancing means later drags cannot run RunStep2
						// again.
						behavior.onDragEvent -= CheckInteractive1;
				}
				RunStep2 ();
		}

		/// <summary>
		/// 交互物件完成(步驟2)
		/// </summary>
		/// <param name="_InteractiveControl">交互物件</param>
		private void CheckInteractive2 (InteractiveControl _InteractiveControl)
		{
				if (m_InteractiveControl2 != null) {
						m_InteractiveControl2.onExecut -= CheckInteractive2;
				}
				EndTeaching ();
		}
}
