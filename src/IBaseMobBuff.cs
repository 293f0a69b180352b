/*
 * Contract for a timed monster buff exposing start, duration and remaining seconds, with update
 * and destroy.
 */
using OBRERIX.CW;
using UnityEngine;

public interface IBaseMobBuff {
    string desc { get; }

    MonsterStatus ownerStatus { get; }
    float startTime { get; }
    float durationSec { get; }
    float remainderSec { get; }

    void update();

    void destroy();

    int m_iAddType { get; }
}
