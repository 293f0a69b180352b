/*
 * Shows a reward popup for a gained item or resource. A static ShowFx call creates the prefab
 * under the UI system group, fills the label and switches the texture icon on. Unity then runs
 * Start before the object's first update, after ShowFx has returned, so the coroutine sees that
 * setup. The coroutine fades the popup in, holds it, fades the label, flies the icon toward the
 * player while shrinking it, then destroys the object.
 */
using System.Collections;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using UnityEngine;

public class ItemRewardFx : CacheGobjTranComponent
{
    public const string PrefabPath = "FX/ItemRewardFx";
    
    [SerializeField]
    private UISprite _iconSprite;

    [SerializeField]
    private UITexture _iconTexture;
    
    [SerializeField]
    private UILabel _label;

    private UIWidget _fxWidget;

    /// <summary>
    /// Local offset inside the UI group, placing each popup 80 units above the group's origin.
    /// </summary>
    private static readonly Vector3 _FxPosition = new Vector3(0, 80, 0);

    void Start()
    {
        StartCoroutine(play());
    }

    private IEnumerator play()
    {
        GameObject showedIcon = null;
        // If both icons are active, the texture wins because it is checked second.
        if (_iconSprite.cachedGameObject.activeSelf)
        {
            showedIcon = _iconSprite.cachedGameObject;
        }
        if (_iconTexture.cachedGameObject.activeSelf)
        {
            showedIcon = _iconTexture.cachedGameObject;
        }

        _fxWidget = this.GetComponent<UIWidget>();
        // Starts invisible so the 0.3 second alpha tween below fades the whole popup in.
        _fxWidget.alpha = 0f;

        var player = GameObject.FindGameObjectWithTag("Player");
        if (player == null )
        {   // 只是檢查
            Debug.LogError("找不到玩家物件", this);
        }

        TweenAlpha.Begin(CacheGameObject, 0.3f, 1);
        
        // Measured from the start of the fade-in, so the popup stays fully shown for about one
        // second.
        yield return new WaitForSeconds(1.3f);

        TweenAlpha.Begin(_label.cachedGameObject, 0.5f, 0);
        if (player != null )
        {
            // Maps the player's world position plus the hero center offset into the icon parent's
            // local space, so the icon flies to where the player appears on screen.
            Vector3 targetPos = ScreenUtility.MapPosToUILocalPos(player.transform.position + GameDefine.HeroCenterOffset, showedIcon.transform.parent);
            TweenPosition.Begin(showedIcon, 0.3f, targetPos);
        }
        TweenScale.Begin(showedIcon, 0.3f, Vector3.zero);
        
        // Covers both the 0.5 second label fade and the 0.3 second move and shrink before the
        // object is destroyed.
        yield return new WaitForSeconds(0.5f);

        Destroy(CacheGameObject);
    }

   
    private static ItemRewardFx CreatFx()
    {
        var wfxPre = Game.AssetBundle.Load("Fx", "ItemRewardFx.prefab") as GameObject;
        if (null == wfxPre)
        {
            Debug.LogError("無法載入掉寶特效：FX/ItemRewardFx");
            return null;
        }

        var fxObj = NGUITools.AddChild(Game.UI.Get<UISystem>().Group.GameObject, wfxPre);

        var fx = fxObj.GetComponent<ItemRewardFx>();
        fx.CacheTransform.localPosition = _FxPosition;

        return fx;
    }

    /// <summary>
    ///     顯示一次掉寶特效
    /// </summary>
    public static void ShowFx_Item(int itemID, int count)
    {
        var rewardFx = CreatFx();
        if (rewardFx == null) return;

        var itemData = ItemDataManager.Singleton.GetItemDataNode(itemID);
        if (itemData == null) return;

        // The label is the localized prefix, the item name, "x" and the count, so a count of 3
        // ends in "x3".
        rewardFx._label.text = StringDataManager.Singleton.GetString(15, 104) + itemData.m_strName +
                             "x" +
                             count;

        rewardFx._iconSprite.alpha = 1;
        rewardFx._iconTexture.mainTexture = ResourceManager.LoadItemIcon(itemID);

        NGUITools.SetActive(rewardFx._iconSprite.cachedGameObject, false);
        NGUITools.SetActive(rewardFx._iconTexture.cachedGameObject, true);
    }

    /// <summary>
    ///     顯示一次掉寶特效
    /// </summary>
    public static void ShowFx_Res(ResTypeEnum resType, int count)
    {
        var rewardFx = CreatFx();
        if (rewardFx == null) return;

        // The enum's numeric value is used directly as the item ID for the name and the icon.
        var itemData = ItemDataManager.Singleton.GetItemDataNode((int) resType);
        if (itemData == null) return;

        rewardFx._label.text = StringDataManager.Singleton.GetString(15, 104) + itemData.m_strName +
                             "x" +
                             count;

        rewardFx._iconSprite.alpha = 1;
        rewardFx._iconTexture.mainTexture = ResourceManager.LoadItemIcon(itemData.m_iID);

        NGUITools.SetActive(rewardFx._iconSprite.cachedGameObject, false);
        NGUITools.SetActive(rewardFx._iconTexture.cachedGameObject, true);
    }
}
