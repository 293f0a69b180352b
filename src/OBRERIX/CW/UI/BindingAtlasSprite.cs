/*
 * On Awake, loads the asset named by _atlasName from the UIAtlas bundle group, takes its UIAtlas
 * and assigns it to the UISprite on the same object. The public overload assigns an atlas the
 * caller supplies. _bInit records that a binding happened.
 */
using UnityEngine;

namespace OBRERIX.CW.UI
{
	/// <summary>
	/// 這支程式用在UISprite上
	/// 透過此種方法，可將UIAtlas分份控制
    /// 此程式將UIAtlas Bingding到AssetBundle的UIAtlas中
	/// </summary>
	public class BindingAtlasSprite : MonoBehaviour 
	{
		//UISprite之Bingding的UIAtlas
		public string _atlasName;
		private UIAtlas _atlas;
        private bool _bInit;
		
		void Awake()
		{
			string atlasPath = string.Empty;
            atlasPath = string.Format("{0}", _atlasName);
            UnityEngine.Object def = Game.AssetBundle.Load("UIAtlas", atlasPath);
            if (def != null)
            {
                var data = def as GameObject;
                _atlas = data.GetComponent<UIAtlas>();

                // When the load or the component lookup fails, nothing is bound here and the
                // sprite is left for the public overload.
                if (_bInit == false && _atlas != null)
                    BindingSpriteAtlas();
            }
		}
		
		// Use this for initialization
		void Start () 
		{
			
		}
	
		
		/// <summary>
		/// 如果是在Awake()沒有找到AssetBundle AtlasPath會無法進行Bingding，
		/// 此時，透過本支程式對UISprite.atlas 進行設定
		/// </summary>
		private void BindingSpriteAtlas()
		{
			UISprite selfSprite = GetComponent<UISprite>();
			selfSprite.atlas = _atlas;		
            _bInit = true;
        }

        public void BindingSpriteAtlas(ref UIAtlas atlas)
		{
			UISprite selfSprite = GetComponent<UISprite>();
			selfSprite.atlas = atlas;
            _bInit = true;
        }
		
		void Destroy()
		{
			_atlas = null;
		}
	}
}
