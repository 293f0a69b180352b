/*
 * Test starter for a stage. On Start, if stage data exists for the inspector stage ID, it sets a
 * fresh schedule node and the chapter and stage globals, prepares the player, starts the battle
 * and opens the loading UI with the inspector scene name, the same sequence as the tower 0 console
 * command.
 */
using UnityEngine;
using OBRERIX.CW;

public class TestTower : MonoBehaviour 
{
    public int m_iChapterID;
    public int m_iStageID;
    public string m_strName = string.Empty;
	// Use this for initialization
	void Start () 
	{
		LoadScene(m_iChapterID, m_iStageID, m_strName);
	}

	private void LoadScene(int iChapterID, int iStageID, string sName)
	{
        StageDataNode stageNode = Game.StageData.GetStageDataNode(iStageID);
        if (stageNode != null)
        {
            PlayerStatus.m_Instance.m_StageScheduleNode = new StageScheduleNode();
            PlayerStatus.m_Instance.m_StageScheduleNode.m_iStageID = iStageID;
            GameGlobal.m_iChapterID = iChapterID;
            GameGlobal.m_iStageID = iStageID;

            PlayerStatus.m_Instance.ClearInStage();
            PlayerStatus.m_Instance.CheckEquipAbility();		//檢查裝備
            PlayerStatus.m_Instance.GetPlayStageData(iStageID);
            GameGlobal.m_iStageIndex = 0;

            //角色血量設定索
            GameGlobal.OnStartBattle();

            Game.UI.Get<OBRERIX.CW.UI.UILoading>().show(sName);
        }
	}
}
