/*
 * At Start, sets the sibling UILabel's text to the string stored under the serialized type and id.
 */
using OBRERIX.CW;
using UnityEngine;

public class LoadText : MonoBehaviour
{
    [SerializeField]
    private int _type;

    [SerializeField]
    private int _id;

    private void Start()
    {
        GetComponent<UILabel>().text = Game.StringData.GetString(_type, _id);
    }
}
