/*
 * On Start it loads the configured chapter and stage with the same setup NBCommandLoadNewbieStage
 * uses, without advancing any tutorial sequence.
 */
using UnityEngine;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using static OBRERIX.CW.Game;

/// <summary>
/// For UI測試
/// </summary>
public class TestNewbie : MonoBehaviour {
    public bool m_bDebug = false;
    public int m_iChapterID;
    public int m_iStageID;
    public bool m_bTest = true;
    public string m_strTye = string.Empty;
    public string m_strName = string.Empty;
    public string m_strTeachingName = string.Empty;

	// Use this for initialization
	void Awake () {
	    
	}

    void Start() 
    {
        // Runs once at Start, using the inspector-set chapter, stage and scene name.
        LoadScene(m_iChapterID, m_iStageID, m_strName);
    }

    void GetAnimInfo()
    {
    }

    private void LoadScene(int iChapterID, int iStageID, string sName)
    {
        // An unknown stage ID makes this method do nothing, so no scene is loaded.
        StageDataNode stagedatanode = StageData.GetStageDataNode(iStageID);
        if (stagedatanode != null)
        {
            PlayerStatus.m_Instance.m_StageScheduleNode = new StageScheduleNode();
            PlayerStatus.m_Instance.m_StageScheduleNode.m_iStageID = iStageID;
            GameGlobal.m_iChapterID = iChapterID;
            GameGlobal.m_iStageID = iStageID;
            PlayerStatus.m_Instance.ClearInStage();
            PlayerStatus.m_Instance.CheckEquipAbility();
            PlayerStatus.m_Instance.GetPlayStageData(iStageID);
            GameGlobal.m_iStageIndex = 0;
            GameGlobal.OnStartBattle();
            // UILoading must exist, since UI.Get<UILoading>() is used without a null check.
            UI.Get<UILoading>().show(sName);
        }
    }
}
