/*
 * Calls FX on the UIBuilding or UIWeapon component of each "cForm"-tagged object named
 * m_strUIName. Any other name does nothing.
 */
using OBRERIX.CW.UI;
using Acme.CW.UI;
using UnityEngine;

public class UISpineEffect : MonoBehaviour {

    public string m_strUIName = string.Empty;


    public void FX(string strMsg)
    {
        // FindGameObjectsWithTag returns only active objects.
        GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("cForm");

        for (int i = 0; i < gameObjects.Length; i++)
        {
            if (gameObjects[i].name.Equals(m_strUIName))
            {
                if (m_strUIName.Equals("cFormBuild"))
                {
                    gameObjects[i].GetComponent<UIBuilding>().FX();
                }
                else if(m_strUIName.Equals("cFormWeapon"))
                {
                    gameObjects[i].GetComponent<UIWeapon>().FX();
                }
            }
        }
    }
}
