/*
 * On Awake, loads a Texture2D from Resources at _textureName and sets it as the mainTexture of
 * this object's UITexture.
 */
using UnityEngine;


namespace OBRERIX.CW.UI
{
	/// <summary>
	/// 輕量化的綁定腳本、優點處理大量材質圖片不需深呼吸。缺點作為texture使用。
	/// 1. 用於mcUIMenu外部
	/// 2. 不可使用於2D介面中。
	/// </summary>
	public class BindingResourcesTexture : MonoBehaviour
	{
	
		
		public string 						_textureName ;
		private Texture2D					_uiTexture   ;
		
		
		private bool 						_bInit			  = false  ;
		public	bool						_isLocalization = true  ;
	
		void Awake() 
		{
			
			string path = string.Empty;
			
			path    = string.Format("{0}",_textureName );
			
			// The as-cast makes a resource of another type count as not found, which leaves the
			// UITexture unchanged.
			Object asset = Resources.Load(path) as Texture2D;
			if( asset != null)
			{
											
				_uiTexture = (Texture2D)asset;
				
				if(!_bInit &&  _uiTexture != null)
				{
					this.BindingResourcesToTexture();	
				}
			}	
	
				
		}
		
	
		void BindingResourcesToTexture()
		{
			
			UITexture bindingTexture  = gameObject.GetComponent<UITexture>()	;
			bindingTexture.mainTexture  = (Texture) _uiTexture  ;
			
			
			_bInit = true;
		}
		
		
		void Destroy()
		{
			
			_uiTexture = null ;
		}
		
		
		
		
	}
	
}
