/*
 * Drives the endless tower floor by floor from a scene object that registers itself as the static
 * instance. StartInit finds the hidden root tagged FightingHide and calls SetData(true). SetData
 * takes the next floor from TowerStatus, shows that floor's MonsterPoint and stores the floor node
 * and portal ID. It then updates the player's current and best floor, and either restores saved
 * character status or activates the exit portal. OpenInteractiveItem_Portal later runs that portal
 * and, on its callback, shows the floor's MoveScene. BreakHome, GiveUp and GameOver all end in
 * ClearInStage, which leaves the tower and resets TowerStatus.
 */
using UnityEngine;
using System;
using OBRERIX.CW;

namespace OBRERIX.CW
{    
	public class TowerControl : MonoBehaviour 
	{       
        /// <summary>
        /// Set by the first instance to wake and reset to null by ClearInStage, so a later
        /// TowerControl can register only after the earlier one has cleared.
        /// </summary>
        public static TowerControl m_Instance;

        //場景參照
        //隱藏場景的根節點參照
        public GameObject m_goFightingHide;

        

        //記錄出口編號
        private int m_iPortalID;

        //是否已經出成怪物
        public bool m_bCreatedMonster;

        void Awake()
        {
            if (m_Instance == null)
            {
                m_Instance = this;
            }
        }

		// Use this for initialization
		void Start () 
		{

		}

        /* 
         * 要做的事情
         * 1.尋找根節點
         * 2.設定下一層
         * 
         */
        public void StartInit()
        {
            m_goFightingHide = GameObject.FindGameObjectWithTag("FightingHide");
            if (m_goFightingHide == null)
            {
                Debug.LogError("找不到 tag 為 FightingHide 的物件");
            }

            // SetData runs even though it sits inside the log call, because the argument is
            // evaluated first. Its result is only logged, so a missing next floor does not stop
            // StartInit.
            Debug.Log("SetData:" + SetData(true));
        }

        void OnDestroy()
        {
            //只能停留在當前層，離開後立即刪除物件
            m_goFightingHide = null;
        }

        /// <summary>
        /// 設定資料
        /// </summary>
        public bool SetData(bool bFirst)
        {          
            //取得踏入此層的資料
            TowerDataNode nextNode = TowerStatus.GetNextTowerStage();
            // Null means the tower data has no node for the next ID; returning here leaves
            // TowerStatus and the player's floor values untouched.
            if (nextNode == null)
            {
                Debug.LogError("沒有下一層");
                return false;
            }

            //如果是第一層的話，要把第一層的ID記下來
            if (nextNode.m_iID == 1)
                TowerStatus.m_iFirstStageID = nextNode.m_iStageID;
          
             
            //設定顯示的場景
            SetActive_MovePlace(string.Empty);            
            //設定顯示的傳送門出口
            SetActive_MonsterPoint(nextNode.m_strMonsterPointID);         
            //記錄出口編號
            m_iPortalID = nextNode.m_iMovePortalID;
           
                        
            //依照實際走的層數 記錄步驟到TowerDataNode，離開這層後進入下一場景，此Node會在下一場景一起被清除
            TowerStatus.m_TowerDataNode = nextNode;

            //記下在無限塔中走到哪層了
            PlayerStatus.m_Instance.m_iTowerLevel = nextNode.m_iID;
            //當到達新紀錄的時候
            if (PlayerStatus.m_Instance.m_iTowerLevel - 1 > PlayerStatus.m_Instance.m_iTowerLv)
            {
                //紀錄到無限塔中最高的層數
                PlayerStatus.m_Instance.m_iTowerLv = PlayerStatus.m_Instance.m_iTowerLevel - 1;                
            }
            // Worked case: entering floor 5 with a best of 3 sets m_iTowerLv to 4, so the best
            // trails the floor being entered by one. Entering floor 4 with a best of 3 leaves it
            // at 3.
            Debug.Log("本層 m_iTowerLevel:" + PlayerStatus.m_Instance.m_iTowerLevel
                      + " 最高 m_iTowerLv:" + PlayerStatus.m_Instance.m_iTowerLv);


            //BOSS Combo跳出
            //現在走到的如果是boss層而且boss還沒被建立的時候
            if (TowerStatus.m_TowerDataNode.m_iBossRoom == 1 && GameGlobal.m_bBoss == false)
            {
                //表示BOSS已經被刷出來了。
                GameGlobal.m_bBoss = true;
                // Reached only on a floor whose m_iBossRoom is 1 while GameGlobal.m_bBoss is still
                // false. The flag is set first, so later floors skip this until it is reset, as
                // the tower GM command does.
                GameObject goBoss = Game.UI.Get<OBRERIX.CW.UI.UIMove>().m_goBoss;
                if (goBoss != null)
                    goBoss.SetActive(true);
            }

            //避免重生之前踩到冰塊會慢走
            PlayerStatus.m_Instance.m_bSlowDown = false;

            Debug.Log("PlayerStatus.m_Instance.m_iTowerLevel:" + PlayerStatus.m_Instance.m_iTowerLevel);

            //顯示現在走的層數
            OBRERIX.CW.UI.UIControl nowHide = Game.UI.Get<OBRERIX.CW.UI.UIControl>();
            if (nowHide != null)
            {
                nowHide.ShowTowerName(TowerStatus.m_TowerDataNode.m_iID);
            }

            // A first entry restores HP, MP and tower exp from the TowerStatus backup. A later
            // floor opens the portal stored in m_iPortalID above, so that ID must already be set
            // here.
            if (bFirst)
            {
                //第一次進來時
                //SaveData與LoadData是一起的
                TowerStatus.LoadData();
            }
            else
            {
                //從點選轉送門進入下一層時
                //出現轉送門
                SetActive_MovePortal();
            }
         
            return true;
        }

        /// <summary>
        /// 中斷回歸
        /// </summary>
        public void BreakHome()
        {
            ClearInStage();
        }

        /// <summary>
        /// 放棄無限塔
        /// </summary>
        public void GiveUp()
        {
            BreakHome();
        }

        /// <summary>
        /// 輸掉無限塔
        /// </summary>
        public void GameOver()
        {
            BreakHome();
        }
       

        /// <summary>
        /// 離開此場景前的處理
        /// </summary>
        private void ClearInStage()
        {
            // Clearing the in-tower flag lets tower 0 enter again. TowerStatus.Clear resets the
            // node, the backups and the first-stage ID, and nulling m_Instance lets the next
            // TowerControl register in Awake.
            GameGlobal.m_bInTower = false;                        

            TowerStatus.Clear();                        

            m_Instance = null;
        }

        /// <summary>
        /// 設定移動場景是否顯示
        /// </summary>
        private void SetActive_MovePlace(string strMovePlaceID)
        {
            // SetData may run before StartInit found the root, so the tag lookup is repeated; if
            // it still fails, nothing is shown or hidden.
            if (m_goFightingHide == null)
            {
                //警告，只相信這裡過一次就來不會有問題，如果有問題抓得到再補
                m_goFightingHide = GameObject.FindGameObjectWithTag("FightingHide");
                if (m_goFightingHide == null)
                {                    
                    Debug.LogError("還是找不到 tag 為 FightingHide 的物件");
                    return;
                }
            }

            // 和異客拼圖的置換一樣地圖場景，每隔層設定對應名字場景顯示
            MoveScene[] movePlace = m_goFightingHide.GetComponentsInChildren<MoveScene>(true);
            // Inactive children are included because GetComponentsInChildren got true. Every
            // MoveScene whose object name equals the ID is shown and every other one is hidden.
            // SetData passes an empty ID; the floor's MovePlace ID arrives only through the portal
            // callback.
            for (int i = 0; i < movePlace.Length; i++)
            {
                if (movePlace[i].gameObject.name.Equals(strMovePlaceID))
                {
                    movePlace[i].gameObject.SetActive(true);
                }
                else
                {
                    movePlace[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// 設定物件清單是否顯示
        /// </summary>
        private void SetActive_MonsterPoint(string strMonsterPointID)
        {
            if (m_goFightingHide == null)
            {
                //警告，只相信這裡過一次就來不會有問題，如果有問題抓得到再補
                m_goFightingHide = GameObject.FindGameObjectWithTag("FightingHide");
                if (m_goFightingHide == null)
                {
                    Debug.LogError("還是找不到 tag 為 FightingHide 的物件");
                    return;
                }
            }

            // 和異客拼圖的置換一樣地圖場景，每隔層設定對應名字場景顯示
            MonsterPoint[] monsterPoint = m_goFightingHide.GetComponentsInChildren<MonsterPoint>(true);
            for (int i = 0; i < monsterPoint.Length; i++)
            {
                // Uses the same name rule. m_bCreatedMonster is reset only on a match, so a floor
                // with no matching MonsterPoint keeps the previous value.
                if (monsterPoint[i].gameObject.name.Equals(strMonsterPointID))
                {
                    monsterPoint[i].gameObject.SetActive(true);
                    m_bCreatedMonster = false;
                }
                else
                {
                    monsterPoint[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// 開啟過場動畫 (現在是用出口來觸發)
        /// </summary>
        private void SetActive_MovePortal()
        {
            // There is no break here, so every controller whose nid equals the stored portal ID is
            // activated and started with startup(false).
            for (int i = 0; i < MonoSingletonA<InteractiveManager>.Inst.stageInteractiveCtrls.Count; i++)
            {
                if (MonoSingletonA<InteractiveManager>.Inst.stageInteractiveCtrls[i].nid == m_iPortalID)
                {
                    MonoSingletonA<InteractiveManager>.Inst.stageInteractiveCtrls[i].gameObject.SetActive(true);
                    MonoSingletonA<InteractiveManager>.Inst.stageInteractiveCtrls[i].startup(false);
                }
            }
        }

        /// <summary>
        /// 開起出口
        /// </summary>
        public void OpenInteractiveItem_Portal()
        {
            // The lambda reads TowerStatus.m_TowerDataNode when the portal calls back, not when it
            // is built.
            System.Action callback = () =>
            {
                SetActive_MovePlace(TowerStatus.m_TowerDataNode.m_strMovePlaceID);
            };

            for (int i = 0; i < MonoSingletonA<InteractiveManager>.Inst.stageInteractiveCtrls.Count; i++)
            {
                // Only the first controller with a matching nid runs; with no match the callback
                // never fires and every MoveScene stays hidden.
                if (MonoSingletonA<InteractiveManager>.Inst.stageInteractiveCtrls[i].nid == m_iPortalID)
                {
                    MonoSingletonA<InteractiveManager>.Inst.stageInteractiveCtrls[i].ExecuteInteractive(callback);
                    break;
                }
            }
        }


	}
}
