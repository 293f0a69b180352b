/*
 * On Awake, loads the Resources prefab at _atlasName and assigns its UIAtlas to the UISprite on
 * this same object. _bInit is set after binding and blocks a second bind through Awake.
 */
using UnityEngine;


namespace OBRERIX.CW.UI
{
	public class BindingResourcesAtlas : MonoBehaviour
	{
	
		
		public string 						_atlasName ;
		private UIAtlas						_uiAtlas   ;
		
		
		private bool 						_bInit			  = false  ;
		public	bool						_isLocalization = true  ;
	
		void Awake() 
		{
			
			string path = string.Empty;
			
			path    = string.Format("{0}",_atlasName );
			
			Object asset =  	Resources.Load(path);
			
			if(asset != null)
			{
											
				GameObject  atlas = (GameObject)asset;
				
				_uiAtlas = atlas.GetComponent<UIAtlas>();
				
				if(!_bInit &&  _uiAtlas != null)
				{
					this.BindingResourcesToAtlas();	
				}
			}	
	
				
		}
		
	
		void BindingResourcesToAtlas()
		{
			
			// The UISprite must be on this object, not on a child.
			UISprite bindingSprite    = gameObject.GetComponent<UISprite>()	;
			bindingSprite.atlas  = _uiAtlas  ;
			
			
			_bInit = true;
		}
		
		
		void Destroy()
		{
		
			_uiAtlas = null ;
		}
		
		
		
		
	}
	
}
