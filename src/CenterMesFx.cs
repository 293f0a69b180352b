/*
 * Shows one message at a time in the middle of the screen. Each message fades in, is held until
 * _fxPlaySec seconds after it was applied, then fades out, and the component disables itself once
 * the label is invisible. ShowMesFx creates the instance on its first call and passes on the text
 * and color. A message that arrives while another is shown makes the current one fade out faster,
 * and the new message is applied when the label reaches zero alpha. All alpha changes happen in
 * Update, scaled by frame time.
 */
using UnityEngine;

using static OBRERIX.CW.Game;

public class CenterMesFx : CacheGobjTranComponent
{
	private static CenterMesFx _Inst = null;
	
    [SerializeField]
    private float _fxPlaySec = 2f;
    [SerializeField]
    private float _alphaSpeed = 1f;

    private float _showingEndTime = 0;
    private bool _showingMes = false;
    private bool _cancelNowMes = false;

    [SerializeField]
    private UILabel _mesLabel = null;

    private string _nextMes;
    private Color _nextColor;

    void Start()
    {
        _mesLabel.alpha = 0;
    }

    /// <summary>
    /// During a cancel fade _showingMes is already false, so a further call applies its message at
    /// once rather than waiting.
    /// </summary>
    private void checkShowMes(string mes, Color color)
    {
        if (_showingMes)
        {
            _showingMes = false;
            _cancelNowMes = true;

            _nextMes = mes;
            _nextColor = color;
        }
        else
        {
            applyAndShowMes(mes, color);
        }
    }
    private void applyAndShowMes(string mes, Color color)
    {
        // Alpha is forced to 0 so that Update fades every new message in from invisible.
        color.a = 0;
        _cancelNowMes = false;

       _mesLabel.text = mes;
        _mesLabel.color = color;
        _showingEndTime = Time.time + _fxPlaySec;

        _showingMes = true;
        this.enabled = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (_cancelNowMes)
        {
            // The cancel fade runs 1.5 times faster than the normal fade; with _alphaSpeed 1, a
            // fully shown label clears in about 0.67 s.
            _mesLabel.alpha -= Time.deltaTime * _alphaSpeed * 1.5f;
            if (_mesLabel.alpha <= 0)
            {
                applyAndShowMes(_nextMes, _nextColor);
            }
        }
        else
        {
            if (_showingMes)
            {
                if (_mesLabel.alpha < 1)
                {
                    _mesLabel.alpha += Time.deltaTime * _alphaSpeed;
                }
                // The hold time counts from applyAndShowMes, so it includes the fade-in.
                if (Time.time >= _showingEndTime)
                {
                    _showingMes = false;
                }
            }
            else
            {
				_mesLabel.alpha -= Time.deltaTime * _alphaSpeed;
                if (_mesLabel.alpha <= 0)
                {
                    this.enabled = false;
                }
            }
        }
    }


    /// <summary>
    /// Parses the text after the first six characters as an integer and formats it into string
    /// 15/184. If parsing fails, it only logs a warning.
    /// </summary>
    public static void ShowSceneNameMes(string sceneName)
    {
        int sceneId = -1;
        if (int.TryParse(sceneName.Substring(6) , out sceneId))
		{
			CenterMesFx.ShowMesFx( string.Format( OBRERIX.CW.Game.StringData.GetString( 15, 184), sceneId.ToString() ) );
		}
        else
        {
            Debug.LogWarning("無法解析小場景代號：" + sceneName);
        }
    }
    public static void ShowMesFx(string mes)
    {
        ShowMesFx(mes, Color.white);
    }
    public static void ShowMesFx(string mes , Color color)
    {
        if (string.IsNullOrEmpty(mes)) return;

        if (_Inst == null)
        {
            GameObject fxGo = ResourceManager.CreateEffectFxGo("CenterMesFx");
            if (fxGo == null) return;

            _Inst = fxGo.GetComponent<CenterMesFx>();
        }

        _Inst.checkShowMes(mes, color);
    }
}
