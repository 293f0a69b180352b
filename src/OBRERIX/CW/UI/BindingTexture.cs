/*
 * On Awake, loads the asset named by _textureName from the "UITexture" asset bundle and, if it is
 * a Texture2D, sets it as the mainTexture of this object's UITexture.
 */
using UnityEngine;


namespace OBRERIX.CW.UI
{
	public class BindingTexture : MonoBehaviour
	{
	
		
		public string 						_textureName ;
		private Texture2D					_uiTexture   ;
		
		
		private bool 						_bInit			  = false  ;
	
		void Awake() 
		{
			
			
			string path = string.Empty;
			
			path    = string.Format("{0}",_textureName );
			
			// The bundle name is fixed here; only the asset name comes from the Inspector.
			Object asset = Game.AssetBundle.Load("UITexture",path);
			
			if(asset != null)
			{
											
				_uiTexture = asset as Texture2D;
				
				if(!_bInit &&  _uiTexture != null)
				{
					this.BindingAssetBundleToTexture();	
				}
			}	
			
			
		}
		
		void Start() 
		{
		
				
		}
	
		void BindingAssetBundleToTexture()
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
