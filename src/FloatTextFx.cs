/*
 * A pooled floating text. play sets its start world position, drift speed and hide time; Update
 * moves it each frame and hands it to the recycle callback once Time.time reaches the hide time.
 */
using UnityEngine;

public class FloatTextFx : CacheGobjTranComponent
{
    public TextMesh text { get; private set; }

    private System.Action<FloatTextFx> _recycleFunc;
    private Vector3 _startPos;
    private Vector3 _speed;

    private float _hideTime;

    private int _setPosTime = 0;

    public void init(TextMesh text, System.Action<FloatTextFx> recycleFunc)
    {
        this.text = text;
        _recycleFunc = recycleFunc;
    }


    public void play(float hideTime, Vector3 startPos, Vector3 speed)
    {
        _hideTime = hideTime;
        _startPos = startPos;
        _speed = speed;
        // Update re-applies the start position on its next two calls, before the drift builds up.
        _setPosTime = 2;

        this.CacheTransform.position = _startPos;
    }

    void Update()
    {
        if (_setPosTime > 0)
        {
            _setPosTime--;
            this.CacheTransform.position = _startPos;
        }

        // Returns after recycling, so a text that has been deactivated and pooled is not moved
        // further.
        if (Time.time >= _hideTime)
        {
            _recycleFunc(this);
            return;
        }


        CacheTransform.localPosition += _speed * Time.deltaTime;
    }
}
