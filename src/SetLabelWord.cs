/*
 * In Awake, fills the UILabel on this object with text looked up from Game.StringData by type and
 * stringID. It logs an error when there is no label or when the lookup comes back empty.
 */
using UnityEngine;
using OBRERIX.CW;

public class SetLabelWord : MonoBehaviour {

    public int stringID;
    public int type = 15;

    void Awake()
    {
        UILabel label = GetComponent<UILabel>();
        string TestString = Game.StringData.GetString(type, stringID);
        if (label == null)
        {
            string str = "文字被加到不是Label的物件 介面:" + GetParentName(transform.parent) + " 物件:" + gameObject.name;
            Debug.LogError(str);
        }
        else if (TestString.Equals(string.Empty))
        {
            Debug.LogError("抓不到介面文字 編號: " + stringID);
        }
        else
        {
            label.text = TestString;
        }
    }

    // Use this for initialization
    void Start () {

    }

    /// <summary>
    /// Climbs the parents and returns the name of the object directly under "UI Root"; for UI
    /// Root/Shop/Grid called with Grid, it returns "Shop". Without a UI Root ancestor it returns
    /// the topmost name.
    /// </summary>
    private string GetParentName(Transform _Transform)
    {
        string strName = string.Empty;

        if (_Transform.parent != null)
        {
            if (!_Transform.parent.name.Equals("UI Root"))
            {
                strName = GetParentName(_Transform.parent);
            }
            else
            {
                strName = _Transform.name;
            }
        }
        else
        {
            strName = _Transform.name;
        }

        return strName;
    }
}
