/*
 * Defines the tutorial step commands. They share a base class, each subclass overrides Execute,
 * and Next hands control back to the static NewbieCommand sequence. Most commands fetch the
 * UINewbie panel, register themselves with SetNewbieCommand, then pass their stored constructor
 * values to one UINewbie method; these do not call Next themselves. A few commands act directly on
 * player prefs, player state, items or scene loading, then call Next at the end so the sequence
 * moves on at once. When UI.Get<UINewbie>() returns null, the panel-driven commands do nothing and
 * never call Next.
 */
using UnityEngine;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using static OBRERIX.CW.Game;

/// <summary>
/// NewbieCommand類別母體
/// </summary>
public class NBCommand
{
    /// <summary>
    /// The base implementation does nothing and never calls Next. Every subclass here overrides it
    /// with its own step.
    /// </summary>
    public virtual void Execute() { }

    /// <summary>
    /// Forwards to the static NewbieCommand.Next, so any command instance advances the same shared
    /// sequence rather than state of its own.
    /// </summary>
    public void Next()
    {
        NewbieCommand.Next();
    }
}

public class NBCommandDialogue : NBCommand
{
    public int m_iMsgID;
    /// <summary>
    /// The = true initializers never survive construction, because each constructor in this file
    /// assigns every field it declares.
    /// </summary>
    public bool m_bNext = true;
    public bool m_bOpen = true;
    public bool m_bOpenBG = true;

    /// <summary>
    /// The parameter order (bNext, bOpen, bOpenBG, iMsgID) must be matched by callers, since the
    /// three flags are all bool and a swap still compiles.
    /// </summary>
    public NBCommandDialogue(bool bNext, bool bOpen, bool bOpenBG, int iMsgID)
    {
        m_bNext = bNext;
        m_bOpen = bOpen;
        m_bOpenBG = bOpenBG;

        m_iMsgID = iMsgID;
    }

    public override void Execute()
    {
        // The panel lookup happens on each Execute, so a UINewbie created or destroyed between
        // steps is picked up at the moment the step runs.
        UINewbie uinewbie = UI.Get<UINewbie>();
        if (uinewbie != null)
        {
            // Registration comes before the Switch call, so the panel already holds this command
            // while it handles the dialogue request.
            uinewbie.SetNewbieCommand(this);
            uinewbie.SwitchDialogue(m_bNext, m_bOpen, m_bOpenBG, m_iMsgID);
        }
    }
}

public class NBCommandDialogueBackGround : NBCommand
{
    public bool m_bNext = true;
    public bool m_bOpen = true;

    public NBCommandDialogueBackGround(bool bNext, bool bOpen)
    {
        m_bNext = bNext;
        m_bOpen = bOpen;
    }

    public override void Execute()
    {
        UINewbie uinewbie = UI.Get<UINewbie>();
        if (uinewbie != null)
        {
            uinewbie.SetNewbieCommand(this);
            uinewbie.SwitchDialogueBackGround(m_bNext, m_bOpen);
        }
    }
}

public class NBCommandPromptArrow : NBCommand
{
    public Transform m_trsTarget;
    public int m_iClass;
    public bool m_bNext = true;
    public bool m_bOpen = true;

    public Vector3 m_vPosOffset = Vector3.zero;
    public Vector3 m_vRotation = Vector3.zero;
    public float m_fTweenValue = 10f;

    /// <summary>
    /// The seven values are stored as given and passed on to SwitchPromptArrow in the same order.
    /// </summary>
    public NBCommandPromptArrow(bool bNext, bool bOpen, Transform trsTarget, int iClass, Vector3 vPosOffset,
    Vector3 vRotation, float fTweenValue)
    {
        m_bNext = bNext;
        m_bOpen = bOpen;
        m_trsTarget = trsTarget;
        m_iClass = iClass;

        m_vPosOffset = vPosOffset;
        m_vRotation = vRotation;
        m_fTweenValue = fTweenValue;
    }

    public override void Execute()
    {
        UINewbie uinewbie = UI.Get<UINewbie>();
        if (uinewbie != null)
        {
            uinewbie.SetNewbieCommand(this);
            uinewbie.SwitchPromptArrow(m_bNext, m_bOpen, m_trsTarget, m_iClass, m_vPosOffset, m_vRotation, m_fTweenValue);
        }
    }
}

public class NBCommandPromptFocus : NBCommand
{
    public int m_iEventListenType;
    public Transform m_trsTarget;
    public bool m_bNext = true;
    public bool m_bOpen = true;

    public Vector3 m_vPosTarget = Vector3.zero;
    /// <summary>
    /// Left and down default negative, right and top positive. This matches
    /// PromptBackgroundController.SetOffsetPosition(width), where width 50 yields -50, 50, 50, -50.
    /// </summary>
    public float m_fOffsetLeft = -50f;
    public float m_fOffsetRight = 50f;
    public float m_fOffsetTop = 50f;
    public float m_fOffsetDown = -50f;

    /// <summary>
    /// The parameter order puts the int iEventListenType between the two bools bNext and bOpen,
    /// unlike the other commands, so check call sites when editing.
    /// </summary>
    public NBCommandPromptFocus(bool bNext, int iEventListenType, bool bOpen, Transform trsTarget, Vector3 vPosTarget,
        float fOffsetLeft, float fOffsetRight, float fOffsetTop, float fOffsetDown)
    {
        m_bNext = bNext;
        m_iEventListenType = iEventListenType;
        m_bOpen = bOpen;
        m_trsTarget = trsTarget;
        m_vPosTarget = vPosTarget;
        m_fOffsetLeft = fOffsetLeft;
        m_fOffsetRight = fOffsetRight;
        m_fOffsetTop = fOffsetTop;
        m_fOffsetDown = fOffsetDown;
    }

    public override void Execute()
    {
        UINewbie uinewbie = UI.Get<UINewbie>();
        if (uinewbie != null)
        {
            uinewbie.SetNewbieCommand(this);
            uinewbie.SwitchPromptFocus(m_bNext, m_iEventListenType, m_bOpen, m_trsTarget, m_vPosTarget, m_fOffsetLeft, m_fOffsetRight, m_fOffsetTop, m_fOffsetDown);
        }
    }
}

public class NBCommandSwitchDrag : NBCommand
{
    public Transform m_trsTarget;
    public bool m_bOpen = true;

    public NBCommandSwitchDrag(bool bOpen, Transform trsTarget)
    {
        m_bOpen = bOpen;
        m_trsTarget = trsTarget;
    }

    /// <summary>
    /// Unlike the other panel commands, this one does its work directly and advances on its own,
    /// yet it still registers with the panel first.
    /// </summary>
    public override void Execute()
    {
        UINewbie uinewbie = UI.Get<UINewbie>();
        if (uinewbie != null)
        {
            uinewbie.SetNewbieCommand(this);
            // m_trsTarget must be assigned, because GetComponent is called on it without a null
            // check. If the target has no UIDragScrollView, the toggle is skipped but Next still
            // runs.
            UIDragScrollView udragscrollview = m_trsTarget.GetComponent<UIDragScrollView>();
            if (udragscrollview != null)
            {
                udragscrollview.enabled = m_bOpen;
            }

            // Next is reached only inside the UINewbie check, so with no panel the drag setting is
            // untouched and the sequence does not advance.
            Next();
        }
    }
}

public class NBCommandPromptFocus2 : NBCommand
{
    public int m_iEventListenType;
    public Transform m_trsTarget;
    public int m_iClass;
    public bool m_bNext = true;
    public bool m_bOpen = true;

    /// <summary>
    /// Same interleaved order as NBCommandPromptFocus: bNext, iEventListenType, bOpen, then target
    /// and class.
    /// </summary>
    public NBCommandPromptFocus2(bool bNext, int iEventListenType, bool bOpen, Transform trsTarget, int iClass)
    {
        m_bNext = bNext;
        m_iEventListenType = iEventListenType;
        m_bOpen = bOpen;
        m_trsTarget = trsTarget;
        m_iClass = iClass;
    }

    public override void Execute()
    {
        UINewbie uinewbie = UI.Get<UINewbie>();
        if (uinewbie != null)
        {
            uinewbie.SetNewbieCommand(this);
            uinewbie.SwitchPromptFocus2(m_bNext, m_iEventListenType, m_bOpen, m_trsTarget, m_iClass);
        }
    }
}

public class NBCommandSetScrollView : NBCommand
{
    public Transform m_trsTarget;
    public float m_fDelta = 1f;

    /// <summary>
    /// Both values are passed unchanged to UINewbie.SetScrollView. The default m_fDelta of 1 is
    /// always replaced by the constructor argument.
    /// </summary>
    public NBCommandSetScrollView(Transform trsTarget, float fDelta)
    {
        m_trsTarget = trsTarget;
        m_fDelta = fDelta;
    }

    public override void Execute()
    {
        UINewbie uinewbie = UI.Get<UINewbie>();
        if (uinewbie != null)
        {
            uinewbie.SetNewbieCommand(this);
            uinewbie.SetScrollView(m_trsTarget, m_fDelta);
        }
    }

}

public class NBCommandDragScrollView : NBCommand
{
    public Transform m_trsTarget;
    public Vector3 m_vTargetPos = Vector3.zero;
    public float m_fTime = 1f;

    /// <summary>
    /// The target, destination position and duration are passed unchanged to
    /// UINewbie.DragScrollView.
    /// </summary>
    public NBCommandDragScrollView(Transform trsTarget, Vector3 vTargetPos, float fTime)
    {
        m_trsTarget = trsTarget;
        m_vTargetPos = vTargetPos;
        m_fTime = fTime;
    }

    public override void Execute()
    {
        UINewbie uinewbie = UI.Get<UINewbie>();
        if (uinewbie != null)
        {
            uinewbie.SetNewbieCommand(this);
            uinewbie.DragScrollView(m_trsTarget, m_vTargetPos, m_fTime);
        }
    }
}

public class NBCommandTimeDelay : NBCommand
{
    public float m_fTimeDelay;

    public NBCommandTimeDelay(float fTimeDelay)
    {
        m_fTimeDelay = fTimeDelay;
    }

    public override void Execute()
    {
        UINewbie uinewbie = UI.Get<UINewbie>();
        if (uinewbie != null)
        {
            uinewbie.SetNewbieCommand(this);
            // The delay is handled inside UINewbie.RunTimeDelay. This command does not call Next
            // itself.
            uinewbie.RunTimeDelay(m_fTimeDelay);
        }
    }
}

public class NBCommandUIEffectDelay : NBCommand
{
    /// <summary>
    /// Takes no parameters; it only registers itself and asks the panel to run its UI effect delay.
    /// </summary>
    public override void Execute()
    {
        UINewbie uinewbie = UI.Get<UINewbie>();
        if (uinewbie != null)
        {
            uinewbie.SetNewbieCommand(this);
            uinewbie.RunUIEffectDelay();
        }
    }
}

/// <summary>
/// 新手變數
/// </summary>
public class NBCommandAddNewbieSchedule : NBCommand
{
    public string m_strID = string.Empty;

    public NBCommandAddNewbieSchedule(string strID)
    {
        m_strID = strID;
    }

    /// <summary>
    /// Works even without a UINewbie panel, since it uses only PlayerPrefs and TrackManager.
    /// </summary>
    public override void Execute()
    {
        Debug.Log("Set NBCommand:NBCommandAddNewbieSchedule " + m_strID);
        // A key is written and tracked only the first time. Running the same ID again skips both
        // SetInt and UpdateNewbieEvent, so the event is reported once per key.
        if (!PlayerPrefs.HasKey(m_strID))
        {
            PlayerPrefs.SetInt(m_strID, 1);
            TrackManager.UpdateNewbieEvent(m_strID);
        }
        // Next runs whether or not the key already existed.
        Next();
    }
}

/// <summary>
/// 新手或測試模式 場景
/// </summary>
public class NBCommandLoadScene : NBCommand
{
    public string m_sName = string.Empty;

    public NBCommandLoadScene(string sName)
    {
        m_sName = sName;
    }

    public override void Execute()
    {
        Debug.Log("Set NBCommand:NBCommandLoadScene " + m_sName);
        // UI.Get<UILoading>() is used without a null check, so a loading UI must exist. Next is
        // called as soon as show returns.
        UI.Get<UILoading>().show(m_sName);
        Next();
    }
}

/// <summary>
/// 新手或測試模式 關卡
/// </summary>
public class NBCommandLoadNewbieStage : NBCommand
{
    public int m_iChapterID;
    public int m_iStageID;
    public string m_sName = string.Empty;

    public NBCommandLoadNewbieStage(int iChapterID, int iStageID, string sName)
    {
        m_iChapterID = iChapterID;
        m_iStageID = iStageID;
        m_sName = sName;
    }

    /// <summary>
    /// Runs the same setup sequence as TestNewbie.LoadScene, so a change to one should be mirrored
    /// in the other.
    /// </summary>
    public override void Execute()
    {
        Debug.Log("Set NBCommand:NBCommandLoadNewbieStage " + m_iChapterID + " " + m_iStageID + " " + m_sName);
        StageDataNode stagedatanode = StageData.GetStageDataNode(m_iStageID);
        // An unknown stage ID skips the whole setup and the load, but Next at the end still
        // advances the sequence.
        if (stagedatanode != null)
        {
            // A fresh schedule node carrying the stage ID, plus the global chapter and stage IDs,
            // are set before ClearInStage, CheckEquipAbility and GetPlayStageData run. The stage
            // index is then reset to 0 before OnStartBattle and the loading screen.
            PlayerStatus.m_Instance.m_StageScheduleNode = new StageScheduleNode();
            PlayerStatus.m_Instance.m_StageScheduleNode.m_iStageID = m_iStageID;
            GameGlobal.m_iChapterID = m_iChapterID;
            GameGlobal.m_iStageID = m_iStageID;
            PlayerStatus.m_Instance.ClearInStage();
            PlayerStatus.m_Instance.CheckEquipAbility();
            PlayerStatus.m_Instance.GetPlayStageData(m_iStageID);
            GameGlobal.m_iStageIndex = 0;
            GameGlobal.OnStartBattle();
            UI.Get<UILoading>().show(m_sName);
        }
        Next();
    }
}

public class NBCommandSwitchNewbieTipInStage : NBCommand
{
    public int m_iMsgType;
    public int m_iMsgID;
    public bool m_bNext = true;
    public bool m_bOpen = true;

    /// <summary>
    /// Order is bNext, bOpen, then message type and message ID, all passed unchanged to
    /// UINewbie.SwitchNewbieTip.
    /// </summary>
    public NBCommandSwitchNewbieTipInStage(bool bNext, bool bOpen, int iMsgType, int iMsgID)
    {
        m_bNext = bNext;
        m_bOpen = bOpen;
        m_iMsgType = iMsgType;
        m_iMsgID = iMsgID;
    }

    public override void Execute()
    {
        UINewbie uinewbie = UI.Get<UINewbie>();
        if (uinewbie != null)
        {
            uinewbie.SetNewbieCommand(this);
            uinewbie.SwitchNewbieTip(m_bNext, m_bOpen, m_iMsgType, m_iMsgID);
        }
    }
}

public class NBCommandShowTitle : NBCommand
{
    public int m_iMsgType;
    public int m_iMsgID;
    public bool m_bOpen = true;

    /// <summary>
    /// This command has no bNext flag. Only the open state and the message type and ID reach
    /// UINewbie.ShowTitle.
    /// </summary>
    public NBCommandShowTitle(bool bOpen, int iMsgType, int iMsgID)
    {
        m_bOpen = bOpen;
        m_iMsgType = iMsgType;
        m_iMsgID = iMsgID;
    }

    public override void Execute()
    {
        UINewbie uinewbie = UI.Get<UINewbie>();
        if (uinewbie != null)
        {
            uinewbie.SetNewbieCommand(this);
            uinewbie.ShowTitle(m_bOpen, m_iMsgType, m_iMsgID);
        }
    }
}

public class NBCommandShowScreenBackground : NBCommand
{
    public bool m_bOpen = true;

    public NBCommandShowScreenBackground(bool bOpen)
    {
        m_bOpen = bOpen;
    }

    public override void Execute()
    {
        UINewbie uinewbie = UI.Get<UINewbie>();
        if (uinewbie != null)
        {
            uinewbie.SetNewbieCommand(this);
            uinewbie.ShowScreenBackground(m_bOpen);
        }
    }
}

public class NBCommandAddItem : NBCommand
{
    public int m_iID;
    public int m_iAmount;
    public bool m_bSave = true;

    public NBCommandAddItem(bool bSave, int iID, int iAmount)
    {
        m_bSave = bSave;
        m_iID = iID;
        m_iAmount = iAmount;
    }

    public override void Execute()
    {
        Debug.Log("Set NBCommand:NBCommandAddItem  "+ m_bSave + " "+ m_iID + " " + m_iAmount);
        // The final false argument is passed to AddItem as is. The item is granted in memory
        // whether or not m_bSave is set.
        PlayerStatus.m_Instance.AddItem(m_iID, m_iAmount, false);

        // Saves are written only when m_bSave is true: backpack data first, then basis data. Next
        // runs in both cases.
        if (m_bSave)
        {
            CSaveLoadData.SaveBackpackData();
            CSaveLoadData.SaveBasisData();
        }
        Next();
    }
}

public class NBCommandPlayNewbie : NBCommand
{
    public string m_strSchedule = string.Empty;

    public NBCommandPlayNewbie(string strSchedule)
    {
        m_strSchedule = strSchedule;
    }

    /// <summary>
    /// Unlike the other direct commands, this one does not call Next. Control passes to
    /// NewbieCommand.StartNewbie with the new schedule name and false.
    /// </summary>
    public override void Execute()
    {
        Debug.Log("Set NBCommand:NBCommandPlayNewbie " + m_strSchedule);
        NewbieCommand.StartNewbie(m_strSchedule, false);
    }
}

public class NBCommandCameraMovement_Dolly : NBCommand
{
    public float m_fFrom = 1f;
    public float m_fTo = 1f;
    public float m_fTime = 1f;
    public NBCommandCameraMovement_Dolly(float fFrom, float fTo, float fTime)
    {
        m_fFrom = fFrom;
        m_fTo = fTo;
        m_fTime = fTime;
    }

    public override void Execute()
    {
        // The log runs before the panel check, so it appears even when UINewbie is missing and the
        // camera move is skipped.
        Debug.Log("Set NBCommand:NBCommandCameraMovement_Dolly " + m_fFrom + " " + m_fTo + " " + m_fTime);
        UINewbie uinewbie = UI.Get<UINewbie>();
        if (uinewbie != null)
        {
            uinewbie.SetNewbieCommand(this);
            uinewbie.RunCameraMovement_Dolly(m_fFrom, m_fTo, m_fTime);
        }
    }
}

public class NBCommandSetActiveGObj : NBCommand
{
    public bool m_bActive = false;
    public Transform m_trsTarget;
    public bool m_bNext = true;
    /// <summary>
    /// Parameter order is bNext, bActive, then target, the same as NBCommandSetEnableBoxCollider.
    /// </summary>
    public NBCommandSetActiveGObj(bool bNext, bool bActive, Transform trsTarget)
    {
        m_bNext = bNext;
        m_bActive = bActive;
        m_trsTarget = trsTarget;
    }

    public override void Execute()
    {
        UINewbie uinewbie = UI.Get<UINewbie>();
        if (uinewbie != null)
        {
            uinewbie.SetNewbieCommand(this);
            uinewbie.SetActiveGObj(m_bNext, m_bActive, m_trsTarget);
        }
    }
}

public class NBCommandSetEnableBoxCollider : NBCommand
{
    public bool m_bActive = false;
    public Transform m_trsTarget;
    public bool m_bNext = true;
    public NBCommandSetEnableBoxCollider(bool bNext, bool bActive, Transform trsTarget)
    {
        m_bNext = bNext;
        m_bActive = bActive;
        m_trsTarget = trsTarget;
    }

    public override void Execute()
    {
        UINewbie uinewbie = UI.Get<UINewbie>();
        if (uinewbie != null)
        {
            uinewbie.SetNewbieCommand(this);
            uinewbie.SetEnableBoxCollider(m_bNext, m_bActive, m_trsTarget);
        }
    }
}

public class NBCommandSetNewbieStatusID : NBCommand
{
    public string m_strID = string.Empty;
    public NBCommandSetNewbieStatusID(string strID)
    {
        m_strID = strID;
    }

    /// <summary>
    /// Unlike NBCommandAddNewbieSchedule, this one always overwrites. It sets the in-memory
    /// m_strPlayNewbie and the "Newbie" PlayerPrefs string to the same ID, then advances.
    /// </summary>
    public override void Execute()
    {
        Debug.Log("Set NBCommand:NBCommandSetNewbieStatusID "+ m_strID);
        PlayerStatus.m_Instance.m_strPlayNewbie = m_strID;
        PlayerPrefs.SetString("Newbie", m_strID);
        Next();
    }
}

public class NBCommandSwitchBtnSkip : NBCommand
{

    public bool m_bActive = false;
    public bool m_bNext = true;
    public string m_strSkip = string.Empty;

    /// <summary>
    /// The skip string is passed with the two flags to UINewbie.SwitchBtnSkip. An empty string is
    /// the field default, but the constructor always replaces it.
    /// </summary>
    public NBCommandSwitchBtnSkip(bool bNext, bool bActive, string strSkip)
    {
        m_bNext = bNext;
        m_bActive = bActive;
        m_strSkip = strSkip;
    }

    public override void Execute()
    {
        UINewbie uinewbie = UI.Get<UINewbie>();
        if (uinewbie != null)
        {
            uinewbie.SetNewbieCommand(this);
            uinewbie.SwitchBtnSkip(m_bNext, m_bActive, m_strSkip);
        }
    }
}
