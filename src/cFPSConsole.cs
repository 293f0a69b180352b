/*
 * show only toggles enabled; a disabled behaviour gets no Update or OnGUI calls.
 */
using UnityEngine;

// 畫面FPS顯示
public class cFPSConsole : MonoBehaviour
{
    public void show(bool bShow)
    {
        this.enabled = bShow;
    }
}
