/*
 * Keeps one LocalizationControl across scene loads and fixes the language at English on start. It
 * loads the matching wt021 font prefab from Resources into g_currentFont and points m_wt021 at it
 * through NGUI's replacement link, so labels using that base font draw with the language's font.
 */
using UnityEngine;

namespace OBRERIX.CW
{
    public class LocalizationControl : MonoBehaviour
    {
        public static  LocalizationControl instance;
        public static LanguageEnum g_language { get; private set; }
        public static UIFont g_currentFont { get; private set; }
        public UIFont m_wt021;
        void Awake()
        {
            // The first instance becomes the static instance; later instances return early and are
            // not kept across loads.
            if(instance == null)
            {
                instance = this;
            }else
            {
                return;
            }

            DontDestroyOnLoad(gameObject);
            g_language = LanguageEnum.English;
            SetCurrentFont();
        }

        void SetLanguage()
        {
            Debug.Log("Language:" + Application.systemLanguage);
            string str = Application.systemLanguage.ToString();

            // Plain Chinese counts as Traditional, and any language other than the three Chinese
            // values falls back to English.
            if (str.CompareTo("ChineseTraditional") == 0 || str.CompareTo("Chinese") == 0)
            {
                g_language = LanguageEnum.ChineseTraditional;
            }
            else if (str.CompareTo("ChineseSimplified") == 0)
            {
                g_language = LanguageEnum.ChineseSimplified;
            }
            else
            {
                g_language = LanguageEnum.English;
            }
        }


        void SetCurrentFont()
        {
            GameObject tempObj;
            
            if(g_language == LanguageEnum.ChineseSimplified)
            {
                tempObj = Resources.Load("UIFont/wt021_CN") as GameObject;
                g_currentFont = tempObj.GetComponent<UIFont>();
            }
            else if(g_language == LanguageEnum.ChineseTraditional)
            {
                tempObj = Resources.Load("UIFont/wt021_TW") as GameObject;
                g_currentFont = tempObj.GetComponent<UIFont>();
            }
            else if(g_language == LanguageEnum.English)
            {
                tempObj = Resources.Load("UIFont/wt021_EN") as GameObject;
                g_currentFont = tempObj.GetComponent<UIFont>();
            }
            
            // With no base font assigned, only g_currentFont is updated.
            if (m_wt021 != null){
                m_wt021.replacement = g_currentFont;
            }
            

        }
    }
}
