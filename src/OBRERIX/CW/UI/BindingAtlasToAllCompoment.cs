/*
 * On Awake, loads the object named by _atlasName from the "UIAtlas" asset bundle and hands its
 * UIAtlas to every BindingAtlasSprite under this object, inactive ones included. If the asset is
 * missing, _atlas keeps its Inspector value; if the asset has no UIAtlas, _atlas becomes null and
 * nothing is bound.
 */
using UnityEngine;


namespace OBRERIX.CW.UI
{
	public class BindingAtlasToAllCompoment : MonoBehaviour
	{
	
		public string 						_atlasName ;
		public UIAtlas						_atlas     ;
		public bool							_singleAtlas;
		
		
		private BindingAtlasSprite[] 		_bindingSprites   ;
		
		void Awake() 
		{
			
			
			string path = string.Empty;
			
			path    = string.Format("{0}",_atlasName );
			
			Object asset = Game.AssetBundle.Load("UIAtlas",path);
			
			if(asset != null)
			{
				
				GameObject  atlas = (GameObject)asset;
				
				_atlas = atlas.GetComponent<UIAtlas>();
				
				if(_atlas != null)
				{
					this.SetAtlas();	
				}
			}	
		
		
				
		}
		
		
		
		
		/// <summary>
		/// The children are collected again on each call, so calling this after setting _atlas also
		/// binds sprites added since Awake.
		/// </summary>
		public void SetAtlas()
		{
			
			
			_bindingSprites    = gameObject.GetComponentsInChildren <BindingAtlasSprite>(true)	;
			
			for(int i = 0 ; i < _bindingSprites.Length ; i++)
			{
				
				_bindingSprites[i].BindingSpriteAtlas(ref _atlas);
				
			}
			
		
		}
		
		
		
		
		
		void Destroy()
		{
			
			for(int i = 0 ; i < _bindingSprites.Length ; i++)
			{
				
				_bindingSprites[i] = null ;  
				
			}
			
			_atlas = null ;
		}
		
		
		
		
	}
	
}
