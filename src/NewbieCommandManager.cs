/*
 * Starts tutorial flows by ID, steps through the running one, and reports which known tutorials
 * are marked finished in PlayerPrefs. It also finds child transforms under a UI layer by name.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewbieCommandManager
{
    private NewbieDataNode m_NewbieDataNode;
    
    #region - Singleton(Begin) -
    private static readonly NewbieCommandManager instance = new NewbieCommandManager();
    
    /// <summary>
    /// Fixed set of tutorial IDs checked by GetFinishNewbieIDList; an ID missing from this list is
    /// never reported as finished.
    /// </summary>
    public static readonly List<string> m_arrAllNewbieIds = new List<string>() {
        "Teaching1", 
        "Teaching2",
        "Teaching3", 
        "Teaching4", 
        "Teaching5", 
        "Teaching6", 
        "Teaching7",
        "Teaching8", 
        "Teaching9",
        "Teaching1000",
        "Teaching1001",
        "Teaching1002",
        "Teaching1003",
        "Teaching1004",
        "Teaching1005",
        "Teaching1006",
        "Teaching1007",
    };
    
    public static NewbieCommandManager Singleton
    {
        get
        {
            return instance;
        }
    }
    #endregion //- Singleton(End) -

    public NewbieDataNode GetNewbieDataNode()
    {
        return m_NewbieDataNode;
    }

    /// <summary>
    /// Replaces any running tutorial. With bSave, the ID is stored in PlayerPrefs as 1 and reported
    /// to the tracker before the flow plays, so it counts as finished from the moment it starts.
    /// </summary>
    public void StartNewbie(string strID, bool bSave)
    {
        m_NewbieDataNode = new NewbieDataNode(strID);

        if (m_NewbieDataNode != null)
        {
            if(bSave)
            {
                PlayerPrefs.SetInt(strID, 1);
                OBRERIX.CW.Game.TrackManager.UpdateNewbieEvent(strID);
            }

            m_NewbieDataNode.Play();
        }
        else 
        {
            Debug.LogError("沒抓到教學流程");
        }
    }

    public void Next()
    {
        if (m_NewbieDataNode != null)
        {
            m_NewbieDataNode.Next();
        }
    }

    public string GetNextNewbieID() 
    {
        if (m_NewbieDataNode != null)
        {
            return m_NewbieDataNode.m_strNextID;
        }

        return string.Empty;
    }

    #region New
    /// <summary>
    /// Checks only that the key exists, not its value. The result keeps the list's order, for
    /// example "Teaching1" before "Teaching1000".
    /// </summary>
    public List<string> GetFinishNewbieIDList()
    {
        List<string> res = new List<string>();
        for (int i = 0; i < m_arrAllNewbieIds.Count; ++i)
        {
            string uniqueName = m_arrAllNewbieIds[i];
            if (PlayerPrefs.HasKey(uniqueName))
            {
                res.Add(uniqueName);
            }
        }

        return res;
    }

    // 拿UI上的物件
    public Transform GetItemTransformFromUI<T>(T ui, string sItenName, bool includeInactive = true) where T : OBRERIX.CW.UILayer
    {
        if (ui == null)
        {
            return null;
        }

        Transform[] arrTransforms = ui.transform.GetComponentsInChildren<Transform>(includeInactive);
        for(int i = 0; i < arrTransforms.Length; ++i)
        {
            if (arrTransforms[i].gameObject.name.Equals(sItenName))
            {
                return arrTransforms[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Same search as above but collects every match; a null ui gives an empty list rather than
    /// null.
    /// </summary>
    public List<Transform> GetItemsTransformFromUI<T>(T ui, string sItenName, bool includeInactive = true) where T : OBRERIX.CW.UILayer
    {
        List<Transform> res = new List<Transform>();

        if (ui == null)
        {
            return res;
        }

        Transform[] arrTransforms = ui.transform.GetComponentsInChildren<Transform>(includeInactive);
        for (int i = 0; i < arrTransforms.Length; ++i)
        {
            if (arrTransforms[i].gameObject.name.Equals(sItenName))
            {
                res.Add(arrTransforms[i]);
            }
        }

        return res;
    }
    #endregion
}
