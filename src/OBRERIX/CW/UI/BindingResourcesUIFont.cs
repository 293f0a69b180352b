/*
 * On Awake, gives this object's UILabel a bitmap font. It uses the shared
 * LocalizationControl.g_currentFont if one is set; otherwise it loads a UIFont prefab from
 * Resources according to the language. There are separate prefabs for Simplified Chinese,
 * Traditional Chinese and English. With another language, or with no UILabel on the object, the
 * label's font is left unchanged.
 */
using UnityEngine;
using OBRERIX.CW;

namespace OBRERIX.CW.UI
{
	public class BindingResourcesUIFont : MonoBehaviour
	{

		void Awake()
		{
			UILabel label = this.GetComponent<UILabel>();

			if( label != null )
			{

				// A shared font, when set, takes priority over the per-language resources.
				if( LocalizationControl.g_currentFont != null )
				{
					label.bitmapFont = LocalizationControl.g_currentFont;
				}
				else
				{
					if( LocalizationControl.g_language == LanguageEnum.ChineseSimplified )
					{					

						GameObject targetPng = (GameObject)Resources.Load("UIFont/wt021_CN") as GameObject;
						label.bitmapFont = targetPng.GetComponent<UIFont>();	
					}
					else if( LocalizationControl.g_language == LanguageEnum.ChineseTraditional )
					{					

						GameObject targetPng = (GameObject)Resources.Load("UIFont/wt021_TW") as GameObject;
						label.bitmapFont = targetPng.GetComponent<UIFont>();	
					}
					else if( LocalizationControl.g_language == LanguageEnum.English )
					{					

						GameObject targetPng = (GameObject)Resources.Load("UIFont/wt021_EN") as GameObject;
						label.bitmapFont = targetPng.GetComponent<UIFont>();	
					}
				}	
			}
		}
	}
}
