/*
 * At Start, fills the sibling UILabel with the GetPreString text for the serialized type and id.
 */
using OBRERIX.CW;
using UnityEngine;

public class LoadResourceText : MonoBehaviour
{
    [SerializeField]
    private int _type;

    [SerializeField]
    private int _id;

    private void Start()
    {
        GetComponent<UILabel>().text = Game.StringData.GetPreString(_type, _id);
    }
}
