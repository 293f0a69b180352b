/*
 * Stacks messages in the UI. Each new label joins the static _AllFx list, rises into a row set by
 * its list index, stays _fxPlaySec seconds, then leaves the list, rises another _fadeHeight, fades
 * out and destroys itself. Rows are 200 minus label height times index, so earlier messages sit
 * higher. When one leaves, the others move to their new index on the next Update.
 * GetFxGroupContain lazily builds the shared FxGroup transform under the UI system group, and
 * BlackScreenFx also parents to it.
 */
using UnityEngine;
using System.Collections.Generic;
using OBRERIX.CW;

//控制文字訊息向上飛出的腳本


public class FlyUpMesFx : CacheGobjTranComponent
{
    private static Transform _FxContain = null;
    /// <summary>
    /// List order is row order; only labels still in their hold phase are in the list.
    /// </summary>
    private static List<FlyUpMesFx> _AllFx = new List<FlyUpMesFx>();

    [SerializeField]
    private float _fxPlaySec = 2f;
    [SerializeField]
    private float _fadeHeight = 30f;
    [SerializeField]
    private float _fadeSpeed = 3f;
    [SerializeField]
    private float _alphaSpeed = 0.1f;

    private bool _isFadeIn = false;
    private int _index = 0;

    [SerializeField]
    private UILabel _mesLabel = null;

    private float _targetPosY = 0;
    private Vector3 _nowPos;

    private float _fadeOutTime = 0;


    void Start()
    {
        _targetPosY = _GetIndexPosY(_index, _mesLabel.height);


        _nowPos = CacheTransform.localPosition;
        _mesLabel.alpha = 0f;

        _fadeOutTime = Time.time + _fxPlaySec;
        _isFadeIn = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (_isFadeIn)
        {
            // An earlier entry leaving shifts this index down, so it is looked up again. A label
            // that is missing from the list while fading in is destroyed.
            if (_index >= _AllFx.Count || _AllFx[_index] != this)
            {
                _index = _AllFx.IndexOf(this);
                if (_index == -1)
                {
                    Destroy(CacheGameObject);
                    return;
                }
                _targetPosY = _GetIndexPosY(_index, _mesLabel.height);
            }
        }

        if (_isFadeIn)
        {
            if (_mesLabel.alpha < 1)
            {
                // The step is per frame, not per second: 0.1 reaches full alpha in about 10
                // frames.
                _mesLabel.alpha += _alphaSpeed;
            }
            if (Time.time >= _fadeOutTime)
            {
                _AllFx.Remove(this);
                _isFadeIn = false;
                _targetPosY += _fadeHeight;
            }
        }
        else
        {
            if (_mesLabel.alpha >= 0)
            {
                _mesLabel.alpha -= _alphaSpeed;
            }
            else
            {
                Destroy(CacheGameObject);
                return;
            }
        }

        // Movement only goes upward, _fadeSpeed units per frame, and is clamped at the target.
        if (_nowPos.y < _targetPosY)
        {
            _nowPos.y += _fadeSpeed;
            if (_nowPos.y > _targetPosY)
            {
                _nowPos.y = _targetPosY;
            }
			CacheTransform.localPosition = _nowPos;
        }
    }


    /// <summary>
    /// Example: height 30 and index 2 give 200 - 60 = 140.
    /// </summary>
    private static float _GetIndexPosY(int index, float height)
    {
        return 200 - (height * index);
    }


    public static void CreateFlyUpMesFx(int mesID)
    { CreateFlyUpMesFx(mesID, Color.white); }
    /// <summary>
    /// mesID is looked up in string table 15.
    /// </summary>
    public static void CreateFlyUpMesFx(int mesID, Color color)
    { CreateFlyUpMesFx(StringDataManager.Singleton.GetString(15, mesID), color); }
    public static void CreateFlyUpMesFx(string mes)
    { CreateFlyUpMesFx(mes, Color.white); }
    public static void CreateFlyUpMesFx(string mes, Color color)
    {
        if (string.IsNullOrEmpty(mes)) return;

        GameObject fxGo = ResourceManager.CreateEffectFxGo("FlyUpMesFx");
        if (fxGo == null) return;

        FlyUpMesFx fx = fxGo.GetComponent<FlyUpMesFx>();

        fx._mesLabel.text = mes;
        fx._mesLabel.color = color;

        fx.CacheTransform.parent = GetFxGroupContain();	       //取得場景
        // The label starts _fadeHeight below its row so that it rises into place. With the
        // defaults, a first label of height 30 starts at 170 and rises to 200.
        fx.CacheTransform.localPosition = new Vector3(0f, _GetIndexPosY(_AllFx.Count, fx._mesLabel.height) - fx._fadeHeight);     //設定位置
        fx.CacheTransform.localScale = Vector3.one;

        fx._index = _AllFx.Count;
        _AllFx.Add(fx);
    }

    public static Transform GetFxGroupContain()
    {
        if (_FxContain == null)
        {
            _FxContain = new GameObject("FxGroup").transform;       //取得場景
            _FxContain.parent = OBRERIX.CW.Game.UI.Get<OBRERIX.CW.UI.UISystem>().Group.GameObject.transform;
            _FxContain.localScale = Vector3.one;
            _FxContain.localPosition = Vector3.zero;
        }
        return _FxContain;
    }
}
