/*
 * Plays a full-screen speed-line overlay that grows and fades out over a given time while
 * following a scene position. One shared instance is created on first use. Awake attaches it to
 * the UI root and sizes each texture part to the UI area. startPlay resets it and works out
 * per-second rates. Update then moves it, scales it and fades it each frame until the alpha
 * reaches zero, and then the component disables itself.
 */
using System;
using UnityEngine;

public class SpeedLineFx : CacheGobjTranComponent
{
    [SerializeField]
    private float _maxScale = 1.5f;

    [SerializeField]
    private UITexture[] _textureParts;

    [SerializeField]
    private Texture2D[] _textures;
    
    private Vector3 _targetWorldScenePos;

    /// <summary>
    /// Alpha is faded on the panel so every texture part fades together.
    /// </summary>
    private UIPanel _panel; // 為了淡出而做的
    private Vector3 _scale;
    private float _scaleAddVal;
    private float _alphaAddVal;

    private DateTime _lastUpdateTime;

    private static SpeedLineFx _inst;

    private void Awake()
    {
        _panel = this.GetComponent<UIPanel>();

        CacheTransform.parent = ScreenUtility.Root.transform;
        CacheTransform.localScale = Vector3.one;
        CacheTransform.localPosition = Vector3.zero;

        var uiContainLocalSize = ScreenUtility.GetUIContainLocalSize();
        for (var i = 0; i < _textureParts.Length; i++)
        {
            // Rounded up so the parts cover the whole UI area, e.g. 1280.4 becomes 1281.
            _textureParts[i].width = Mathf.CeilToInt(uiContainLocalSize.x);
            _textureParts[i].height = Mathf.CeilToInt(uiContainLocalSize.y);
        }
    }
    
    private void startPlay(float playSec, Vector3 targetWorldScenePos)
    {
        _targetWorldScenePos = targetWorldScenePos;

        _panel.alpha = 1;
        _scale = Vector3.one;
        CacheTransform.localScale = _scale;

        // Rates are chosen so that after playSec the scale reaches _maxScale and the alpha reaches
        // 0; with playSec 0.5 and _maxScale 1.5, scale grows 1 and alpha drops 2 per second.
        _scaleAddVal = (_maxScale - 1) / playSec;
        _alphaAddVal = 1 / playSec;

        enabled = true;

        // With no textures assigned, the parts keep whatever textures they already have.
        if (_textures.Length > 0)
        {
            for (var i = 0; i < _textureParts.Length; i++)
            {
                _textureParts[i].mainTexture = _textures[UnityEngine.Random.Range(0, _textures.Length)];
            }
        }

        // Reset here so the first Update does not count the time spent idle since the previous
        // play.
        _lastUpdateTime = DateTime.Now;
    }

    private void Update()
    {
        var pos = _targetWorldScenePos;
        if (GameCameraFollow.Inst != null)
        {
            // GameCameraFollow 已經有做限制了
            GameCameraFollow.Inst.limitPosAtCameraTakeArea(ref pos, 1);
        }
        pos = ScreenUtility.MapPosToUIWorldPos(pos);
        CacheTransform.position = pos;

        // Elapsed time comes from the wall clock rather than Time.deltaTime, so the effect runs at
        // the same pace regardless of Time.timeScale.
        var passedSec = (float) DateTime.Now.Subtract(_lastUpdateTime).TotalSeconds;
        _lastUpdateTime = DateTime.Now;
        _scale.x += _scaleAddVal*passedSec;
        _scale.y += _scaleAddVal*passedSec;
        CacheTransform.localScale = _scale;
        _panel.alpha -= _alphaAddVal*passedSec;
        
        // 完全淡出後，將此script關閉
        if (_panel.alpha <= 0)
        {
            enabled = false;
        }
    }
    
    public static void PlaySpeedLineFx_ByMapObj(float playSec, Vector3 targetWorldScenePos)
    {
        if (_inst == null)
        {
            var go = ResourceManager.CreateEffectFxGo("SpeedLineFx");
            if (go == null)
                return;

            _inst = go.GetComponent<SpeedLineFx>();
            if (_inst == null)
                return;
        }

        // Calling again while the effect is still playing restarts it from full alpha and scale
        // one.
        _inst.startPlay(playSec, targetWorldScenePos);
    }
}
