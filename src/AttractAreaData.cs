/*
 * Holds a serializable radius and power, and hands out the radius squared, computed on first read
 * and then kept.
 */
using UnityEngine;

[System.Serializable]
public class AttractAreaData {
    public float radius;
    public float power;


    float _radiusSqrt = -1;
    public float radiusSqrt {
        get {
            if (_radiusSqrt == -1) {
                _radiusSqrt = radius * radius;
            }
            return _radiusSqrt;
        }
    }
}
