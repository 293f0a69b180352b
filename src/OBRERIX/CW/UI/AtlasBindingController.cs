using UnityEngine;

namespace OBRERIX.CW.UI
{
	/// <summary>
	/// 這支script是為了讓畫面在編輯器執行的時候，可以自動將子元件的sprite，連結到UIAtlas，
	/// 因為透過prefab的名稱自動綁定會放大檔案，所以就弄支script讓開發時方便，適時可以減少檔案量
	/// 再把這支script刪掉
	/// 
	/// 
	///////////////////重要////////////
	/// 由於這是寫在專案下的script，所以完成坐當後，要記得去AssetBundle的Script會要清掉這一盼script
	///////////////////////////////
	/// </summary>
	[ExecuteInEditMode()]
	[AddComponentMenu("工具/整合同時清除子元件的UISprite的UIAtlas連結")]
	public class AtlasBindingController : MonoBehaviour 
	{
		
	
	}
}
