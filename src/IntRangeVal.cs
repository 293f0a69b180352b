/*
 * Holds a serializable int range and returns a random value from it, with both ends included.
 */
using System;
using UnityEngine;

[Serializable]
public class IntRangeVal
{
    public int minVal = 0;
    public int maxVal = 0;

    public IntRangeVal(int minVal, int maxVal)
    {
        this.minVal = minVal;
        this.maxVal = maxVal;
    }


    public int randomVal()
    {
        if (minVal == maxVal)
        {
            return minVal;
        }

        // The int form of Random.Range excludes its upper bound, so the +1 makes maxVal reachable:
        // (1, 2) yields 1 or 2.
        return UnityEngine.Random.Range(minVal, maxVal + 1);
    }
}
