/*
 * Immediately loads the Logo scene when this object starts.
 */
using OBRERIX;
using UnityEngine;

public class FirstScene : MonoBehaviour
{
    void Start()
    {
        Application.LoadLevel("Logo");
    }

    void Update()
    {
    }

}
