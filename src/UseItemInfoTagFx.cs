/*
 * Builds a floating tag with an item icon and an "x count" text that fades in or out. CreateFx
 * makes it at a position fully transparent, setShow picks the fade direction, and Update moves the
 * alpha of the message, the listed sprites and the frame texts by 0.1 each frame. After fading out
 * it destroys itself only if setShow asked it to; otherwise it stays for reuse.
 */
using UnityEngine;
using Acme.CW;
using OBRERIX.CW;

/// <summary>
/// 特效：使用道具後，在道具圖片旁顯示一段文字
/// </summary>
public class UseItemInfoTagFx : CacheGobjTranComponent {
    // fade in 的物件
    [SerializeField]
    Transform _tweenGroup;

    [SerializeField]
    SpriteRenderer _icon;

    [SerializeField]
    TextMesh _mes;

    // SpriteRenderer 陣列，設定 _mes 的透明度時需一併設定
    [SerializeField]
    SpriteRenderer[] _setAlphaSprites;

    // 用來做清單效果部分，textmesh 陣列，設定 _mes 的透明度時需一併設定
    [SerializeField]
    TextMesh[] _frameTexts;

    // 會重複利用，所以需要先有一個是否需要隱藏的變數
    bool _destroyWhenHide;

    public bool showing {
        get;
        private set;
    }

    /// <summary>
    /// Returns null if the item data, the prefab, its component or the icon is missing; in the last
    /// two cases the created object is destroyed first.
    /// </summary>
    public static UseItemInfoTagFx CreateFx(int itemID, int count, Vector3  pos) {
        ItemDataNode node = ItemDataManager.Singleton.GetItemDataNode(itemID);
        if (node == null) {
            return null;
        }

        GameObject go = ResourceManager.CreateEffectFxGo("UseItemInfoTagFx");
        if (go == null) {
            return null;
        }

        var fx = go.GetComponent<UseItemInfoTagFx>();
        if (fx == null) {
            GameObject.Destroy(go);
            return null;
        }

        Texture2D t2 = ResourceManager.LoadItemIcon(itemID);
        if (t2 == null) {
            GameObject.Destroy(go);
            return null;
        }
        // The sprite covers the whole icon texture, with its pivot at the center.
        Sprite s = Sprite.Create(t2, new Rect(0, 0, t2.width, t2.height), new Vector2(0.5f, 0.5f));
        fx.CacheTransform.position = pos;
        fx._icon.sprite = s;
        // Starts invisible, so nothing shows until setShow(true).
        fx.setAlpha(0);

        // A count of 3 gives "x3", which is copied to every frame text.
        string str = "x" + count;
        fx._mes.text = str;
        for (int i = 0; i < fx._frameTexts.Length; i++) {
            fx._frameTexts[i].text = str;
        }

        return fx;
    }

    // show = true, fade in。
    // show = false, fade out。
    public void setShow(bool show, bool destroyWhenHide = false) {
        // Update reads showing every frame, so a call takes effect on the next frame.
        showing = show;
        _destroyWhenHide = destroyWhenHide;
    }
    public void setMesColor(Color color) {
        // 訊息文字可能是透明時改顏色，所以需要設定現在的透明度
        color.a = _mes.color.a;
        _mes.color = color;
    }

    void setAlpha(float alpha) {
        Color color = _mes.color;
        color.a = alpha;
        _mes.color = color;
        for (int i = 0; i < _setAlphaSprites.Length; i++) {
            color = _setAlphaSprites[i].color;
            color.a = alpha;
            _setAlphaSprites[i].color = color;
        }
        for (int i = 0; i < _frameTexts.Length; i++) {
            color = _frameTexts[i].color;
            color.a = alpha;
            _frameTexts[i].color = color;
        }
    }

    void Update() {
        if (showing) {
            // From 0, about ten frames reach full opacity.
            if (_mes.color.a < 1.0f) {
                setAlpha(_mes.color.a + 0.1f);
            }
        }
        else {
            if (_mes.color.a > 0.0f) {
                setAlpha(_mes.color.a - 0.1f);
            }
            else {
                // The object is destroyed only after it is fully transparent and setShow asked for
                // destruction.
                if (_destroyWhenHide) {
                    Destroy(CacheGameObject);
                }
            }
        }
    }
}
