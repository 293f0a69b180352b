/*
 * Sizes this object's UITexture for an image of iWidth by iHeight against a base resolution. An
 * image no larger than the base on either axis keeps its own size. Otherwise one axis is fitted to
 * the screen's pixel size and the other is scaled to keep the aspect ratio. The base is 1280 by
 * 720, or, when m_bUseScreenSize is set, the screen size converted to UIRoot units if a UIRoot
 * exists. RunCalibration must be called from outside, because Start does nothing.
 */
using UnityEngine;

public class TextureCalibrationToScreen : MonoBehaviour {

    public int m_iBaseWidth;
    public int m_iBaseHeight;
    public bool m_bUseScreenSize;

    // Use this for initialization
    void Start ()
    {
	
	}

    public void RunCalibration(int iWidth, int iHeight)
    {
        if (m_bUseScreenSize)
        {
            UIRoot root = FindObjectOfType<UIRoot>();
            if(root != null)
            {
                // Converts screen pixels to UIRoot units: on a 1920 by 1080 screen with
                // activeHeight 720 the ratio is 0.667, so the base becomes 1280 by 720.
                float ChangeToBase = (float)root.activeHeight / Screen.height;
                m_iBaseWidth = Mathf.CeilToInt(Screen.width * ChangeToBase);
                m_iBaseHeight = Mathf.CeilToInt(Screen.height * ChangeToBase);
            }
            else
            {
                m_iBaseWidth = Screen.width;
                m_iBaseHeight = Screen.height;
            }
        }
        else
        {
            m_iBaseWidth = 1280;
            m_iBaseHeight = 720;
        }

        Debug.Log("iWidth:" + iWidth + " iHeight:" + iHeight);
        Debug.Log("Screen.width:" + Screen.width + " Screen.height:" + Screen.height);

        UITexture _UITexture = gameObject.GetComponent<UITexture>();

        if (_UITexture == null)
            return;

        // A positive difference means the image is larger than the base on that axis.
        int iDifferWidth = iWidth - m_iBaseWidth;
        int iDifferHeight = iHeight - m_iBaseHeight;

        int UITextureWidth = iWidth;
        int UITextureHeitght = iHeight;

        // The image fits the base on both axes, so it keeps its own size.
        if(iDifferWidth <= 0 && iDifferHeight <= 0)
        {
            UITextureWidth = iWidth;
            UITextureHeitght = iHeight;
        }
        else if(iDifferWidth > 0 || iDifferHeight > 0)
        {
            if (iDifferWidth > 0 && iDifferHeight > 0)
            {
                // When both axes exceed the base, the axis with the larger excess is fitted, and a
                // tie fits width. For example, an image of 2000 by 1000 with a base and screen of
                // 1280 by 720 has excesses of 720 and 280, so the width becomes 1280, the ratio is
                // 0.64, and the height is 640.
                if(iDifferWidth < iDifferHeight)
                {
                    UITextureHeitght = Screen.height;
                    float ChangeScale = (float)UITextureHeitght / iHeight;
                    float cInt = iWidth * ChangeScale;
                    // The cast truncates, so the scaled side can come out one pixel short.
                    UITextureWidth = (int)cInt;
                }
                else
                {
                    UITextureWidth = Screen.width;
                    float ChangeScale = (float)UITextureWidth / iWidth;
                    float cInt = iHeight * ChangeScale;
                    UITextureHeitght = (int)cInt;
                }
            }
            else if (iDifferWidth > 0)
            {
                UITextureWidth = Screen.width;
                float ChangeScale = (float)UITextureWidth / iWidth;
                float cInt = iHeight * ChangeScale;
                UITextureHeitght = (int)cInt;
            }
            else
            {
                UITextureHeitght = Screen.height;
                float ChangeScale = (float)UITextureHeitght / iHeight;
                float cInt = iWidth * ChangeScale;
                UITextureWidth = (int)cInt;
            }
        }

        _UITexture.width = UITextureWidth;
        _UITexture.height = UITextureHeitght;

        Debug.Log("_UITexture.width:" + _UITexture.width + " _UITexture.height:" + _UITexture.height);
    }
}
