/*
 * Holds a serializable float range and returns a random value in it, or minVal directly when both
 * ends are equal.
 */
using System;
using UnityEngine;

[Serializable]
public class FloatRangeVal
{
    public float minVal = 0;
    public float maxVal = 0;

    public FloatRangeVal(float minVal, float maxVal)
    {
        this.minVal = minVal;
        this.maxVal = maxVal;
    }


    public float randomVal()
    {
        if (minVal == maxVal)
        {
            return minVal;
        }

        return UnityEngine.Random.Range(minVal, maxVal);
    }
}
