using UnityEngine;
using OBRERIX.CW;

/// <summary>
/// Holds inspector values tying this object to a building id and an index.
/// </summary>
public class MapBuildCloud : MonoBehaviour
{
    public int m_iHideType;
    public int m_iBuildingID;
    public int m_iIndex;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
