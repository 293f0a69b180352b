/*
 * Holds the static state of one tower run: the node of the floor last entered, a backup of each
 * character's HP, MP and tower exp, a death flag and the first floor's stage ID. Init must run
 * before Clear, SaveData or LoadData, because it creates the backup list they use. Both Init and
 * Clear also zero the player's current tower floor. GetNextTowerStage derives the next floor from
 * the stored node, while SaveData and LoadData copy character status into and out of the backup,
 * matched by character ID.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using OBRERIX.CW.UI;

namespace OBRERIX.CW
{
    public class TowerStatus
    {
        /// <summary>
        /// 持有角色血魔狀態備份
        /// </summary>
        public static List<StageCharDataNode> m_CharStatusList;
        

        /// <summary>
        /// 這慢關讀取的層數資料，在這裡可以取得這關的怪物組ID
        /// </summary>
        public static TowerDataNode m_TowerDataNode = null;

       
        /// <summary>
        /// 主角死亡，不可進入下一層
        /// </summary>
        public static bool m_bDead;

        /// <summary>
        /// 檢查第1層的指標，不能插翅膀回去
        /// </summary>
        public static int m_iFirstStageID;
        

        /// <summary>
        /// 進入這個static class的時候呼叫
        /// </summary>
        public static void Init()
        {
            PlayerStatus.m_Instance.m_iTowerLevel = 0;

            m_TowerDataNode = null;
            // A new list replaces any left from an earlier run.
            m_CharStatusList = new List<StageCharDataNode>();
            
            m_bDead = false;

            m_iFirstStageID = 0;
        }
        
        /// <summary>
        /// 離開這個static class的時候呼叫
        /// </summary>
        public static void Clear()
        {
            PlayerStatus.m_Instance.m_iTowerLevel = 0;

            m_TowerDataNode = null;

            //備份角色狀態的List也要釋放掉
            for (int i = 0; i < m_CharStatusList.Count; i++)
            {
                m_CharStatusList[i] = null;
            }
            m_CharStatusList.Clear();
            
            m_bDead = false;

            m_iFirstStageID = 0;
        }
        
        /// <summary>
        /// 取得要被讀取的下一層
        /// </summary>
        public static TowerDataNode GetNextTowerStage()
        {
            int nextId = 0;
            // With no stored node the run has not entered a floor yet, so the lookup asks for
            // floor 1; after floor 3 it asks for floor 4. The tower data's result is returned as
            // is, and SetData treats null as no next floor.
            if (m_TowerDataNode == null)
            {
                //目前走到哪層(m_TowerDataNode)，這個值是空的，要從第一層開始
                nextId = 1;
            }
            else
            {
                //目前走到哪層(m_TowerDataNode)，要從走到的層數加上加上1，透過他的長相設定ID去書籍
                nextId = 1 + m_TowerDataNode.m_iID;
            }

            return Game.TowerData.GetTowerDataNode(nextId);
        }

        /// <summary>
        /// 用於過場判斷是否有下一場景(給 UIControl.cs了停ping)
        /// </summary>
        public static bool HasNextTowerStage()
        {
            TowerDataNode node = GetNextTowerStage();
            if (node != null)
            {
                // This only checks for null and stores nothing, so calling it never advances the
                // run.
                node = null;
                return true;
            }

            return false;
        }

        /// <summary>
        /// 儲存現在狀況
        /// </summary>
        public static void SaveData()
        {
            //釋放上一次的所有
            for (int i = 0; i < m_CharStatusList.Count; i++)
            {
                m_CharStatusList[i] = null;
            }
            m_CharStatusList.Clear();

            //備份角色狀態
            for (int i = 0; i < PlayerStatus.m_Instance.m_CharStatusList.Count; i++)
            {
                StageCharDataNode char_status_node = new StageCharDataNode();
                
                char_status_node.m_strID = PlayerStatus.m_Instance.m_CharStatusList[i].m_strID;

                // For the character in use, live HP and MP are first written back into
                // PlayerStatus's own list, so the snapshot holds current values. Other characters
                // are copied as already stored.
                if (PlayerStatus.m_Instance.m_strUseCharID.Equals(char_status_node.m_strID))
                {
                    //備份備魔血量
                    PlayerStatus.m_Instance.m_CharStatusList[i].m_iHp = PlayerStatus.m_Instance.m_iNowHp;
                    PlayerStatus.m_Instance.m_CharStatusList[i].m_iMp = PlayerStatus.m_Instance.m_iNowMp;
                }

                //角色資料接近後台或是PlayerStatus的角色資料暫存
                char_status_node.m_iHp = PlayerStatus.m_Instance.m_CharStatusList[i].m_iHp;
                char_status_node.m_iMp = PlayerStatus.m_Instance.m_CharStatusList[i].m_iMp;
                char_status_node.m_iTowerExp = PlayerStatus.m_Instance.m_CharStatusList[i].m_iTowerExp;

                m_CharStatusList.Add(char_status_node);
            }
        }

        /// <summary>
        /// 讀取
        /// </summary>
        public static void LoadData()       
        {
            for (int i = 0; i < PlayerStatus.m_Instance.m_CharStatusList.Count; i++)
            {
                string strID = PlayerStatus.m_Instance.m_CharStatusList[i].m_strID;
                
                for (int j = 0; j < m_CharStatusList.Count; j++)
                {
                    // The first backup with a matching ID wins; a character with no backup keeps
                    // its current values.
                    if (strID == m_CharStatusList[j].m_strID)
                    {
                        PlayerStatus.m_Instance.m_CharStatusList[i].m_iHp = m_CharStatusList[j].m_iHp;
                        PlayerStatus.m_Instance.m_CharStatusList[i].m_iMp = m_CharStatusList[j].m_iMp;

                        //讀進上次的狀態
                        if (PlayerStatus.m_Instance.m_strUseCharID.Equals(strID))
                        {
                            PlayerStatus.m_Instance.m_iNowHp = PlayerStatus.m_Instance.m_CharStatusList[i].m_iHp;
                            PlayerStatus.m_Instance.m_iNowMp = PlayerStatus.m_Instance.m_CharStatusList[i].m_iMp;

                            //為了避免血量大於上限
                            PlayerStatus.m_Instance.SetMaxHp(false);
                            PlayerStatus.m_Instance.SetMaxMp(false);
                        }

                        PlayerStatus.m_Instance.m_CharStatusList[i].m_iTowerExp = m_CharStatusList[j].m_iTowerExp;
                        break;
                    }
                }
            }
        }


    }
}
