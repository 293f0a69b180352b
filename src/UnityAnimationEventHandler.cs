using System;
using UnityEngine;

/// <summary>
/// Unity 動畫影格事件處理，交由本 script 統一處理，再將事件拋給使用者
/// (GameObject 需要有此 script，待動畫事件才能有作用)
/// </summary>
public class UnityAnimationEventHandler : MonoBehaviour
{


    /// <summary>
    /// 動畫影格 Event 事件 Callback Function 類型
    /// </summary>
    /// <param name="animName">動畫名稱</param>
    /// <param name="functionName">動畫影格設定的函式名稱</param>
    /// <param name="functionData">動畫影格設定給予的參數</param>
    public delegate void onEventDelegate(string animName, string functionName, string functionData);


    /// <summary>
    /// 動畫影格 Event 事件
    /// </summary>
    public event onEventDelegate onEvent;


    BaseMapObjControl _ctrl;


    /// <summary>
    /// Frame events need the controller's current animation name, so this component removes itself
    /// when no controller is present.
    /// </summary>
    void Awake()
    {
        _ctrl = this.GetComponent<BaseMapObjControl>();

        if (_ctrl == null)
        {
            Destroy(this);
        }
    }


    /// <summary>
    /// 給 Unity 編輯器動畫事件記錄使用，將 Event 參數拆解分別給予動畫設定中的函式及參數
    /// (記住，函式名稱及參數使用冒號「:」分隔)
    /// </summary>
    /// <param name="data"></param>
    public void ___UnityAnimationEventHandle(string data)
    {
        // With no subscriber the event data is dropped without parsing.
        if (onEvent == null)
        {
            return;
        }

        // The payload must be exactly "function:data". A colon inside the data makes it invalid.
        string[] frags = data.Split(':');
        if (frags.Length != 2)
        {
            Debug.LogError("出現錯誤的影格事件參數：" + data);
            return;
        }

        string function = frags[0], funcData = frags[1];

        onEvent(_ctrl.nowAnimName, function, funcData);
    }
}
