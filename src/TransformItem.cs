/*
 * A cell that shows an item needed for a transform: its icon, the required count and the owned
 * count, plus a focus highlight. Initial fills it from item data and the player's inventory. The
 * getters return the cached item's name and drop stages, or empty values before any item has been
 * loaded.
 */
using OBRERIX.CW;
using UnityEngine;

public class TransformItem : MonoBehaviour
{
    [SerializeField]
    private GameObject _groupCount;

    [SerializeField]
    private UILabel _currentCountLabel;

    [SerializeField]
    private UILabel _needCountLabel;

    [SerializeField]
    private UISprite _focusSprite;

    [SerializeField]
    private UITexture _iconTexture;

    private ItemDataNode _itemData;

    void Start ()
	{
	}

    public void Initial(int itemID,int count)
    {
        NGUITools.SetActive(_focusSprite.gameObject,false);
        // An ID or count of 0 marks an empty slot: no icon and no count group.
        if (itemID == 0 || count == 0)
        {
            NGUITools.SetActive(_groupCount, false);
            _iconTexture.mainTexture = null;
        }
        else
        {
            _itemData = ItemDataManager.Singleton.GetItemDataNode(itemID);
            if (_itemData == null)
            {
                Debug.LogError(string.Format("找不到道具資料(ID={0})", itemID));
                // Returns without changing the icon or labels, so they keep their earlier content.
                return;
            }
            int count_current = PlayerStatus.m_Instance.GetItemAmount(itemID);
            // The owned count turns red only when it is short, e.g. need 5 with 3 owned; need 3
            // with 3 owned stays white.
            if (count > count_current)
            {
                _currentCountLabel.color = Color.red;
            }
            else
            {
                _currentCountLabel.color = Color.white;
            }
            _iconTexture.mainTexture = Game.AssetBundle.Load("Item",_itemData.m_strIConID) as Texture;
            NGUITools.SetActive(_groupCount, true);
            _currentCountLabel.text = count_current.ToString();
            _needCountLabel.text = count.ToString();
        }
    }

    public string GetItemName()
    {
        // Empty until an Initial call has found item data.
        if (_itemData == null)
            return string.Empty;
        return _itemData.m_strName;
    }

    public System.Collections.Generic.List<string> GetDropStages()
    {
        // Null until an Initial call has found item data, so callers must check.
        if (_itemData == null)
            return null;
        return _itemData.m_strPlaceList;
    }

    public void SetFocus(bool focus)
    {
        NGUITools.SetActive(_focusSprite.gameObject,focus);
    }
}
