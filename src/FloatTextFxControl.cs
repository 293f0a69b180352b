/*
 * A pool and factory for floating numbers and messages. A single control object is loaded on
 * demand from the FloatTextFx resource. Its hidden TextMesh sample is cloned into FloatTextFx
 * children, and 25 of them are pre-created at half-second intervals after Awake. CreateTextFx
 * takes a text from the pool or clones a new one, sets its text, color and scale, and starts it
 * with a random speed. Finished texts deactivate and return to the pool through recycleFxFunc. The
 * typed helpers only choose the color and, for damage, double the scale on critical hits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using static OBRERIX.CW.Game;

public class FloatTextFxControl : CacheGobjTranComponent
{
    private static FloatTextFxControl _Inst;

    private static readonly Color _CutMobHpColor = new Color(0.992f, 0.592f, 0.118f);


    [SerializeField]
    private TextMesh _mesSample;
    /// <summary>
    /// The sample's scale is the base that fontScale multiplies.
    /// </summary>
    private Vector2 _mesFontSize;

    [SerializeField]
    private float _playSec = 1f;
    [SerializeField]
    private Vector2 _minSpeed = new Vector2(0, 1);
    [SerializeField]
    private Vector2 _maxSpeed = new Vector2(2, 2);

    private List<FloatTextFx> _fxPool = new List<FloatTextFx>();


    private void Awake()
    {
        _Inst = this;

        _mesFontSize = _mesSample.transform.localScale;

        // A negative time is clamped to 0; such texts are recycled on their first Update.
        if (_playSec < 0) _playSec = 0;

        StartCoroutine(preCreateFx());
    }

    /// <summary>
    /// Adds 25 texts over about 12.5 seconds, on top of any that were recycled into the pool
    /// meanwhile.
    /// </summary>
    private IEnumerator preCreateFx()
    {
        for (int i = 0; i < 25; i++)
        {
            yield return new WaitForSeconds(0.5f);
            _fxPool.Add(_CreateFxObj(this));
        }
    }

    private void recycleFxFunc(FloatTextFx fx)
    {
        fx.CacheGameObject.SetActive(false);
        _fxPool.Add(fx);
    }


    public static void CreateTextFx(string mes, Vector3 startWorldPosition, Color mesColor, int fontScale = 1)
    {
        // The control is rebuilt when there is no instance or its cached object compares null.
        // Without a GameCameraFollow instance the call returns silently.
        if (_Inst == null || _Inst.CacheGameObject == null)
        {
            if(GameCameraFollow.Inst == null)
            {
                return;
            }
            _Inst = null;
            GameObject fxGo = ResourceManager.CreateEffectFxGo("FloatTextFx");
            if (fxGo != null)
            {
                _Inst = fxGo.GetComponent<FloatTextFxControl>();
                if (_Inst == null)
                {
                    Destroy(fxGo);
                }
                else
                {
                    _Inst.CacheTransform.position = Vector3.zero;
                    // The sample is hidden so that only its clones are shown.
                    _Inst._mesSample.gameObject.SetActive(false);
                }
            }
        }

        if (_Inst == null)
        {
            Debug.LogError("沒有訊息物件！");
            return;
        }
        if (_Inst._mesSample == null) return;
        FloatTextFx fx = null;
        // Takes texts from the front of the pool. When the pool is empty a new clone is made; it
        // joins the pool on recycle, so the pool grows to the peak number of texts in use.
        if (_Inst._fxPool.Count > 0)
        {
            fx = _Inst._fxPool[0];
            _Inst._fxPool.RemoveAt(0);
        }
        else
        {
            fx = _CreateFxObj(_Inst);
        }
        TextMesh mes3d = fx.text;

        // dir is +1 or -1 with equal odds. With the default limits, x speed is 0 to 2 to either
        // side and y speed is 1 to 2 upward.
        float dir = (Random.Range(0f, 1f) > 0.5f) ? 1 : -1;

        Vector3 randomSpeed = new Vector3(
             Random.Range(_Inst._minSpeed.x, _Inst._maxSpeed.x) * dir,
             Random.Range(_Inst._minSpeed.y, _Inst._maxSpeed.y), 0);


        mes3d.text = mes;
        mes3d.color = mesColor;
        // fontScale 2 doubles the sample's x and y scale; z stays 1.
        mes3d.transform.localScale = new Vector3(fontScale * _Inst._mesFontSize.x, fontScale * _Inst._mesFontSize.y, 1);
        fx.play(Time.time + _Inst._playSec, startWorldPosition, randomSpeed);
        fx.CacheGameObject.SetActive(true);
    }

    private static FloatTextFx _CreateFxObj(FloatTextFxControl control)
    {
        TextMesh newMes = Instantiate(control._mesSample);
        FloatTextFx newFxGo = newMes.gameObject.AddComponent<FloatTextFx>();
        // worldPositionStays false keeps the clone's local transform as copied from the sample.
        newFxGo.CacheTransform.SetParent(control.CacheTransform, false);
        newFxGo.init(newMes, control.recycleFxFunc);
        return newFxGo;
    }

    public static void CreateTextFx_AddMp(int addMp, Vector3 startWorldPosition)
    {
        CreateTextFx(addMp.ToString(), startWorldPosition, new Color(0.055f, 0.430f, 0.750f, 1f) );
    }
    public static void CreateTextFx_CutMp(int cutMp, Vector3 startWorldPosition)
    {
        CreateTextFx(cutMp.ToString(), startWorldPosition, new Color(0.960f, 0.200f, 0.960f, 1f) );
    }
    public static void CreateTextFx_AddHp(int addHp, Vector3 startWorldPosition)
    {
        CreateTextFx(addHp.ToString(), startWorldPosition, Color.green);
    }
    /// <summary>
    /// Hero damage is red and other damage uses _CutMobHpColor; a critical hit doubles the text
    /// scale.
    /// </summary>
    public static void CreateTextFx_CutHp(int cutHp, bool isCritical, Vector3 startWorldPosition, bool cutHeroHp = false)
    {
        if (cutHeroHp)
        {
            CreateTextFx(cutHp.ToString(), startWorldPosition, Color.red, isCritical ? 2 : 1);
        }
        else
        {
            CreateTextFx(cutHp.ToString(), startWorldPosition, _CutMobHpColor, isCritical ? 2 : 1);
        }
    }
}
