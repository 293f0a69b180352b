using UnityEngine;
using System;

public class CSMath
{
	/// <summary>
	/// The sbyte and byte fields hold the upper and lower bounds of their types.
	/// </summary>
	public static sbyte sbyteMax = SByte.MaxValue;
	public static sbyte sbyteMin = SByte.MinValue;
	public static byte byteMax = Byte.MaxValue;
	public static byte byteMin = Byte.MinValue;

	public static short shortMin = Int16.MinValue;
	public static short shortMax = Int16.MaxValue;
	public static ushort ushortMin = UInt16.MinValue;
	public static ushort ushortMax = UInt16.MaxValue;

	public static int intMin = Int32.MinValue;
	public static int intMax = Int32.MaxValue;
	public static uint uintMin = UInt32.MinValue;
	public static uint uintMax = UInt32.MaxValue;

	public static long int64Min = Int64.MinValue;
	public static long int64Max = Int64.MaxValue;
	public static ulong uint64Min = UInt64.MinValue;
	public static ulong uint64Max = UInt64.MaxValue;

	/// <summary>
	/// This absolute tolerance of 1e-6 is tiny for large magnitudes; for example, at 1000 the float
	/// spacing is already about 6e-5.
	/// </summary>
	public static float FLOAT_EPSILON = 0.000001f;

	/// <summary>
	/// float等于0判定
	/// </summary>
	/// <param name='val'>
	/// float数值
	/// </param>
	public static bool         FloatEqualZero(float val)
	{
		// The comparison is inclusive, so a value of exactly ±1e-6 still counts as zero.
		if(Mathf.Abs(val) <= FLOAT_EPSILON)
			return true;
		return false;
	}

	/// <summary>
	/// float等于判定
	/// </summary>
	/// <param name='val1'>
	/// 第一个数值
	/// </param>
	/// <param name='val2'>
	/// 第二个数值
	/// </param>
	public static bool         FloatEqual(float val1, float val2)
	{
		// Subtracting the smaller value from the larger keeps the difference non-negative without
		// calling Abs.
		if(val2 > val1)
			return val2 - val1 <= FLOAT_EPSILON;
		return val1 - val2 <= FLOAT_EPSILON;
	}

	/// <summary>
	/// float三参数相等判定
	/// </summary>
	/// <param name='val1'>
	/// 第一个数
	/// </param>
	/// <param name='val2'>
	/// 第二个数
	/// </param>
	/// <param name='val3'>
	/// 第三个数
	/// </param>
	public static bool         FloatEqual3(float val1, float val2, float val3)
	{
		// The third argument is the tolerance, not a value being compared; for example,
		// FloatEqual3(1.0, 1.3, 0.5) returns true.
		if(val2 > val1)
			return val2 - val1 <= val3;
		return val1 - val2 <= val3;
	}

	/// <summary>
	/// Vector2等于判定
	/// </summary>
	/// <param name='val1'>
	/// 第一个数值
	/// </param>
	/// <param name='val2'>
	/// 第二个数值
	/// </param>
	public static bool         Vector2Equal(Vector2 val1, Vector2 val2)
	{
		return FloatEqual(val1.x, val2.x) && FloatEqual(val1.y, val2.y);
	}

	/// <summary>
	/// Vector2等于判定
	/// </summary>
	/// <param name='val1'>
	/// 第一个数值
	/// </param>
	/// <param name='val2'>
	/// 第二个数值
	/// </param>
	public static bool         Vector2Equal3(Vector2 val1, Vector2 val2, Vector2 val3)
	{
		// Each axis uses its own tolerance taken from val3; for example, (0.1, 5) allows a tight x
		// and a loose y.
		return FloatEqual3(val1.x, val2.x, val3.x) && FloatEqual3(val1.y, val2.y, val3.y);
	}

	/// <summary>
	/// Vector3等于判定
	/// </summary>
	/// <param name='val1'>
	/// 第一个数值
	/// </param>
	/// <param name='val2'>
	/// 第二个数值
	/// </param>
	public static bool         Vector3Equal(Vector3 val1, Vector3 val2)
	{
		return FloatEqual(val1.x, val2.x) && FloatEqual(val1.y, val2.y) && FloatEqual(val1.z, val2.z);
	}

	/// <summary>
	/// Vector3XY等于判定
	/// </summary>
	/// <param name='val1'>
	/// 第一个数值
	/// </param>
	/// <param name='val2'>
	/// 第二个数值
	/// </param>
	public static bool         Vector3XYEqual(Vector3 val1, Vector3 val2)
	{
		// Z is ignored, so points at different depths with the same x and y compare equal.
		return FloatEqual(val1.x, val2.x) && FloatEqual(val1.y, val2.y);
	}

	/// <summary>
	/// Vector3等于判定
	/// </summary>
	/// <param name='val1'>
	/// 第一个数值
	/// </param>
	/// <param name='val2'>
	/// 第二个数值
	/// </param>
	/// <param name='val3'>
	/// 误差值
	/// </param>
	public static bool         Vector3Equal(Vector3 val1, Vector3 val2, Vector3 val3)
	{
		return FloatEqual3(val1.x, val2.x, val3.x) && FloatEqual3(val1.y, val2.y, val3.y) && FloatEqual3(val1.z, val2.z, val3.z);
	}

	public static float		   Bezier(float from, float to, float seg, float time)
	{
		// For example, from=0, to=10, seg=5 at time 0.5 gives 0 + 5 + 0*0.25 = 5. The endpoints
		// hold at time 0 and 1.
		return from * (1.0f - time) + to * time + (seg * 2.0f - from - to) * time * (1.0f - time);
	}

	public static Vector3 	   BezierVector3(Vector3 from, Vector3 to, Vector3 seg, float time)
	{
		return from * (1.0f - time) + to * time + (seg * 2.0f - from - to) * time * (1.0f - time);
	}

	/// <summary>
	/// 计算差值，忽略Z值
	/// </summary>
	/// <param name='target'>
	/// 目标
	/// </param>
	/// <param name='source'>
	/// 源
	/// </param>
	public static Vector3 	   DeltaPositionXY(Vector3 target, Vector3 source)
	{
		// Differences within epsilon snap to exactly 0, so callers can test for zero without
		// tolerance. The z component is always 0.
		float x = target.x - source.x;
		if(FloatEqualZero(x))
			x = 0.0f;
		float y = target.y - source.y;
		if(FloatEqualZero(y))
			y = 0.0f;
		return new Vector3(x, y, 0.0f);
	}

	/// <summary>
	/// 计算差值
	/// </summary>
	/// <param name='target'>
	/// 目标
	/// </param>
	/// <param name='source'>
	/// 源
	/// </param>
	public static float 	   DeltaPosition(float target, float source)
	{
		float x = target - source;
		if(FloatEqualZero(x))
			x = 0.0f;
		return x;
	}

	/// <summary>
	/// int的clamp
	/// </summary>
	/// <param name='val'>
	/// 输入值
	/// </param>
	/// <param name='min'>
	/// 最小值
	/// </param>
	/// <param name='max'>
	/// 最大值
	/// </param>
	public static int          IntClamp(int val, int min, int max)
	{
		// When min > max, min wins, because it is checked first.
		if(val <= min)
			return min;
		if(val >= max)
			return max;
		return val;
	}

	/// <summary>
	/// float的clamp
	/// </summary>
	/// <param name='val'>
	/// 输入值
	/// </param>
	/// <param name='min'>
	/// 最小值
	/// </param>
	/// <param name='max'>
	/// 最大值
	/// </param>
	public static float        FloatClamp(float val, float min, float max)
	{
		if(val <= min)
			return min;
		if(val >= max)
			return max;
		return val;
	}

	/// <summary>
	/// 10^n进度反转
	/// </summary>
	/// <returns>
	/// The number.
	/// </returns>
	/// <param name='number'>
	/// Number.
	/// </param>
	public static int          FlipNumber(int number)
	{
		// For example, number 25 gives 2 digits, so the result is 25 + 4^2 + 1 = 42. A number of 0
		// or less makes Log10 undefined.
		int val = (int)Mathf.Log10(number) + 1;
		return number + (int)Mathf.Pow(4, val) + 1;
	}

	/// <summary>
	/// 10^n进度反转
	/// </summary>
	/// <returns>
	/// The number delta.
	/// </returns>
	/// <param name='number'>
	/// Number.
	/// </param>
	/// <param name='delta'>
	/// Delta.
	/// </param>
	public static int          FlipNumberDelta(int number, float p, float delta)
	{
		// Mathf.Log(9, number) is the log of 9 in base number; for example, number 3 gives val 3,
		// so the result is 3 + delta^3 + 1. The p argument is not used.
		int val = (int)Mathf.Log(9.0f, number) + 1;
		return number + (int)Mathf.Pow(delta, val) + 1;
	}

    /// <summary>
    /// 格式化时间(00:00:00:00)
    /// </summary>
    /// <param name="secends">秒</param>
    /// <returns>格式化后的时间</returns>
    public static string StringTimeFormat(int secends)
    {
        string str = string.Empty;
        int result;
        int ss = secends;
        // The day field and its colon are added only when there is at least one full day. For
        // example, 90061 gives 1:01:01:01, and 61 gives 00:01:01.
        if (ss >= 86400)
        {
            result = ss / 86400;
            ss = ss % 86400;
            str = result.ToString() + ":";
        }
        if (ss >= 3600)
        {
            result = ss / 3600;
            ss = ss % 3600;
            // Hours are not zero-padded, so 3661 gives 1:01:01, while under an hour gives 00:.
            str += result.ToString() + ":";
        }
        else
            str += "00:";
        if (ss >= 60)
        {
            result = ss / 60;
            ss = ss % 60;
            str += result.ToString("D2") + ":";
        }
        else
            str += "00:";

        str += ss.ToString("D2");
        return str;
    }

    /// <summary>
    /// 格式化时间(00:00)
    /// </summary>
    /// <param name="secends">秒</param>
    /// <returns>格式化后的时间</returns>
    public static string StringTimeFormatToMinSecond(int secends)
    {
        string str = string.Empty;
        int result;
        int ss = secends;
        // Minutes are not capped at 60; for example, 3725 gives 62:05.
        if (ss >= 60)
        {
            result = ss / 60;
            ss = ss % 60;
            str += result.ToString("D2") + ":";
        }
        else
            str += "00:";

        str += ss.ToString("D2");
        return str;
    }

    /// <summary>
    /// 做除法，确保被除数不为0
    /// </summary>
    /// <param name="value1">被除数</param>
    /// <param name="value2">除数</param>
    public static float SafeDiv(float value1, float value2)
    {
        // A zero divisor gives 0 instead of Infinity or NaN.
        if (FloatEqualZero(value2))
            return 0f;
        return value1 / value2;
    }

    /// <summary>
    /// 移动计算
    /// </summary>
    /// <param name="curPos">自己</param>
    /// <param name="tagetPos">目标</param>
    /// <param name="speed">速度</param>
    public static Vector3 Vector3MoveTo(Vector3 curPos, Vector3 tagetPos, float speed, float frameDeltaTime)
    {
        // 获取移动距离
        float dis = Vector3.Distance(curPos, tagetPos);
        // 计算移动方向
        if (dis > 0)
        {
            // The factor of 60 scales the step to a 60 fps frame. When speed/dis*frameDeltaTime*60
            // is 1 or more, Lerp clamps to the target, so there is no overshoot.
            Vector3 newPos = Vector3.Lerp(curPos, tagetPos, frameDeltaTime * (speed / dis) * 60);
            return newPos;
        }
        else
            return curPos;
    }
}
