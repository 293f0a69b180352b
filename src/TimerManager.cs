/*
 * Runs repeating interval timers on real time. AddTimer creates a MyTimer and puts it in a pool.
 * Each TimerManager.Update call advances every pooled timer, and a timer calls its callback once
 * its accumulated time reaches its interval. Stop and Start only pause and resume a timer, and
 * nothing here removes timers from the pool.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TimerManager : MonoInstance<TimerManager>
{
    /// <summary>
    /// 時間物件
    /// </summary>
    public class MyTimer
    {
        private bool _active;
        private int _interval;
        private Action<MyTimer> _onTimer = null;
        /// <summary>
        /// Real time of this timer's last active update.
        /// </summary>
        private float _previosUpdateTime;
        /// <summary>
        /// Seconds gathered since the last firing.
        /// </summary>
        private float _intervalCount;

        /// <summary>
        /// 建立一個新Timer
        /// </summary>
        /// <param name="interval">間格時間</param>
        /// <param name="onTimer">時間</param>
        public MyTimer(int interval, Action<MyTimer> onTimer)
        {
            _interval = interval;
            _onTimer = onTimer;
            _previosUpdateTime = Time.realtimeSinceStartup;
            _active = true;
        }

        /// <summary>
        /// 驅動內部的Timer
        /// </summary>
        public void Update()
        {
            if (_active == false)
                return;
            
            // Uses realtimeSinceStartup, so timers ignore Time.timeScale.
            float updateTime = Time.realtimeSinceStartup - _previosUpdateTime;
            _intervalCount += updateTime;
            // This is skipped while the timer is stopped. After Start, the first update adds the
            // whole paused span, so a timer with a 3 s interval that was paused for 10 s fires
            // once straight away.
            _previosUpdateTime = Time.realtimeSinceStartup;
            // The interval is in whole seconds. Resetting to 0 discards any overshoot: with
            // interval 2, a total of 2.3 fires and drops 0.3. An interval of 0 fires on every
            // update.
            if (_intervalCount >= _interval)
            {
                _intervalCount = 0;
                if (_onTimer != null)
					_onTimer(this);
            }
        }

        /// <summary>
        /// 停止特定Timer
        /// </summary>
        public void Stop()
        {
            _active = false;
        }

        /// <summary>
        /// 啟動特定Timer
        /// </summary>
        public void Start()
        {
            _active = true;
        }
    }

    private List<MyTimer> _timerPool;

    public MyTimer AddTimer(int interval, Action<MyTimer> onTimer)
    {
        // The pool is created on the first AddTimer call, which is why Update checks for null.
        if(_timerPool == null) 
			_timerPool = new List<MyTimer>();
        var newTimer = new MyTimer(interval, onTimer);
        _timerPool.Add(newTimer);

        return newTimer;
    }

    public void Update()
    {
		if ((_timerPool == null) || (_timerPool.Count <= 0)) return;
		// Timers added from inside a callback are first updated on the next frame.
		int count = _timerPool.Count;
		for (int i = 0; i < count; i++)
        {
            var timer = _timerPool[i];
            // Null entries are skipped.
            if (timer == null)
                continue;

            timer.Update();
        }
    }
}
