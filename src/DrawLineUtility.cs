using UnityEngine;
using UnityEngine.Assertions;
using System;

public class DrawLineUtility
{
	private static Vector3 _tLogAreaPos1;
	private static Vector3 _tLogAreaPos2;

	#region DrawLine

	// 畫線
	public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = -1)
	{
        #if DEVELOPMENT_BUILD || UNITY_EDITOR || DEBUG_LEVEL_LOG
        Debug.DrawLine(start, end, color, duration);
        #endif
	}

	//画箭头线
	public static void DrawArrowLine2D(Vector3 start, Vector3 end, Color color, float arrowScale = 1, float duration = -1)
	{
        #if DEVELOPMENT_BUILD || UNITY_EDITOR || DEBUG_LEVEL_LOG
        const float a = 10;
        const float b = 30;
        float len = (start - end).sqrMagnitude * 0.0002f;
        float span = a;
        float decSpan = 90f / (90 - b);
        while (span <= 90)
        {
            Vector3 angle = new Vector2((float)(Math.Cos(span * Mathf.Deg2Rad) * len), (float)(Math.Sin(span * Mathf.Deg2Rad) * len));
            DrawLine(end, end + angle, color, duration);
            DrawLine(end, end - angle, color, duration);
            if (span <= b)
            {
                DrawLine(end - angle, end - new Vector3(angle.x * decSpan, angle.y * decSpan), color, duration);
            }
            else
            {
                DrawLine(end - new Vector3(angle.x * decSpan, angle.y * decSpan), end - new Vector3((float)(Math.Cos(b * Mathf.Deg2Rad) * len), (float)(Math.Sin(b * Mathf.Deg2Rad) * len)), color, duration);
            }
            span += a;
        }

        span = 90;
        while (span <= 180)
        {
            Vector3 angle = new Vector2((float)(Math.Cos(span * Mathf.Deg2Rad) * len), (float)(Math.Sin(span * Mathf.Deg2Rad) * len));
            DrawLine(end, end + angle, color, duration);
            DrawLine(end, end - angle, color, duration);
            if (span >= 180 - b)
            {
                DrawLine(end + angle, end + new Vector3(angle.x * decSpan, angle.y * decSpan), color, duration);
            }
            else
            {
                DrawLine(end + new Vector3(angle.x * decSpan, angle.y * decSpan), end + new Vector3((float)(Math.Cos((180 - b) * Mathf.Deg2Rad) * len), (float)(Math.Sin((180 - b) * Mathf.Deg2Rad) * len)), color, duration);
            }
            span += a;
        }
        #else
        return;
        #endif

    }

	#endregion

	#region DrawBox

	public static void DrawBox(Vector3 center, Vector2 size, Color color, float duration = 0.1f)
	{
        #if DEVELOPMENT_BUILD || UNITY_EDITOR || DEBUG_LEVEL_LOG
        Vector3 ldPos;
        Vector3 rdPos;
        Vector3 ruPos;
        Vector3 luPos;

        ldPos = center - new Vector3(size.x, size.y, 0) * 0.5f;
        rdPos = center + new Vector3(size.x, size.y, 0) * 0.5f;
        ruPos = center + new Vector3(size.x, -size.y, 0) * 0.5f;
        luPos = center + new Vector3(-size.x, size.y, 0) * 0.5f;

        DrawRangeBy2Pos(ldPos, rdPos, 0, color);
        #else
        return;
        #endif
    }

	#endregion

	#region DrawRect, DrawRangeBy2Pos

	public static void DrawRect(Rect rect, float z)
	{
        DrawRect(rect, z, Color.white, null);
    }

	public static void DrawRect(Rect rect, float z, Color mainColor, float duration = 0.1f)
	{
        DrawRect(rect, z, mainColor, null, duration);
    }

	/// <param name="pointColor">起點顏色，為null時則使用mainColor的顏色</param>
	public static void DrawRect(Rect rect, float z, Color mainColor, Color? pointColor, float duration = 0.1f)
	{
        #if DEVELOPMENT_BUILD || UNITY_EDITOR || DEBUG_LEVEL_LOG
        Vector3 lu, ru, rd, ld;
        lu = new Vector3(rect.x, rect.y, z);
        ru = new Vector3(rect.xMax, rect.y, z);
        rd = new Vector3(rect.xMax, rect.yMax, z);
        ld = new Vector3(rect.x, rect.yMax, z);
        DrawLine(lu, ru, mainColor, duration);
        DrawLine(ru, rd, mainColor, duration);
        DrawLine(rd, ld, mainColor, duration);
        DrawLine(ld, lu, pointColor ?? mainColor, duration);
        #else
        return;
        #endif
    }

	public static void DrawRangeBy2Pos(Vector2 posLD, Vector2 posTR, float z, Color color)
	{
        #if DEVELOPMENT_BUILD || UNITY_EDITOR || DEBUG_LEVEL_LOG
        Rect rect = Rect.MinMaxRect(posLD.x, posLD.y, posTR.x, posTR.y);
        DrawRect(rect, z, color, null);
        #else
        return;
        #endif
    }

	public static void DrawGizmosRectWithAngle(Rect rect, Vector2 offset, float addAngleZ, float drawZ = 0, float duration = 0.1f)
	{
        #if DEVELOPMENT_BUILD || UNITY_EDITOR || DEBUG_LEVEL_LOG
        DrawGizmosRectWithAngle(rect, offset, addAngleZ, Color.white, drawZ, duration);
        #else
        return;
        #endif
    }

	public static void DrawGizmosRectWithAngle(Rect rect, Vector2 offset, float addAngleZ, Color mainColor, float drawZ = 0, float duration = 0.1f)
	{
        #if DEVELOPMENT_BUILD || UNITY_EDITOR || DEBUG_LEVEL_LOG
        Matrix4x4 oldVal = Gizmos.matrix;
        Vector2 center = rect.center;

        Gizmos.matrix = Matrix4x4.TRS(new Vector3(center.x + offset.x, center.y + offset.y, 0), Quaternion.Euler(0, 0, addAngleZ), Vector3.one);
        DrawRect(new Rect(-rect.width * 0.5f, -rect.height * 0.5f, rect.width, rect.height), drawZ, mainColor, Color.yellow, duration);

        Gizmos.matrix = oldVal;
        #else
        return;
        #endif
    }

	#endregion

	#region DrawPoint

	//畫一點相交的十字點
	public static void DrawPoint(Vector3 point, Color lineColor, float length = 1f, float duration = 0.03f)
	{
        #if DEVELOPMENT_BUILD || UNITY_EDITOR || DEBUG_LEVEL_LOG
        if (length < 0)
        {
            Debug.LogError("長度不能為負值！此函式只接受正值！");
            return;
        }

                float half = length * 0.5f;
                #if UNITY_EDITOR
                Vector3 center = Gizmos.matrix.MultiplyPoint3x4(point);
                #else
                Vector3 center = point;
                #endif
                float radiusHalf = 0.1f * half;
                Vector3 pointU, pointD, pointR, pointL, pointF, pointB;
                pointU = center + new Vector3(0, half, 0);
                pointD = center + new Vector3(0, -half, 0);
                pointR = center + new Vector3(half, 0, 0);
                pointL = center + new Vector3(-half, 0, 0);
                pointF = center + new Vector3(0, 0, -half);
                pointB = center + new Vector3(0, 0, half);
                DrawLine(center, pointD, lineColor, duration);
                DrawLine(center, center - new Vector3(-radiusHalf, half, 0), lineColor, duration);
                DrawLine(center, center - new Vector3(radiusHalf, half, 0), lineColor, duration);
                DrawLine(center, pointL, lineColor, duration);
                DrawLine(center, center - new Vector3(-half, -radiusHalf, 0), lineColor, duration);
                DrawLine(center, center - new Vector3(-half, radiusHalf, 0), lineColor, duration);
                #else
        return;
#endif
    }

	//for Gizmos.用的畫點法
	public static void DrawGizmosPoint(Vector3 point, Color lineColor, float length = 1f)
	{
        #if DEVELOPMENT_BUILD || UNITY_EDITOR || DEBUG_LEVEL_LOG
        if (length < 0)
        {
            Debug.LogError("長度不能為負值！此函式只接受正值！");
            return;
        }
        float half = length * 0.5f;
        Vector3 center = Gizmos.matrix.MultiplyPoint3x4(point);
        float radiusHalf = 0.1f * half;
        Vector3 pointU, pointD, pointR, pointL, pointF, pointB;
        pointU = center + new Vector3(0, half, 0);
        pointD = center + new Vector3(0, -half, 0);
        pointR = center + new Vector3(half, 0, 0);
        pointL = center + new Vector3(-half, 0, 0);
        pointF = center + new Vector3(0, 0, -half);
        pointB = center + new Vector3(0, 0, half);
        Gizmos.color = lineColor;
        Gizmos.DrawLine(center, pointD); //中線(垂直線)
        Gizmos.DrawLine(center, center - new Vector3(-radiusHalf, half, 0));  //右上斜線
        Gizmos.DrawLine(center, center - new Vector3(radiusHalf, half, 0));  //左上斜線
        Gizmos.DrawLine(center, pointL); //水平線
        Gizmos.DrawLine(center, center - new Vector3(-half, -radiusHalf, 0));  //右上斜線
        Gizmos.DrawLine(center, center - new Vector3(-half, radiusHalf, 0));  //右下斜線
        #else
        return;
        #endif
    }

	#endregion

	//畫一個圓
	public static void DrawCircle(Vector3 center, float radius, Color lineColor, float sideCount = 8, float duration = 0)
	{
        #if DEVELOPMENT_BUILD || UNITY_EDITOR || DEBUG_LEVEL_LOG
        int i = 0;
                float deg = 90-360 / (float)sideCount;
                float rad;
                Vector3 oldPoint;

                rad = deg * Mathf.Deg2Rad;
                oldPoint = center + new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0) * radius;

                DrawPoint(oldPoint, Color.red, 0.3f);

                while (i < sideCount)
                {
                        rad = deg * Mathf.Deg2Rad;
                        Vector3 point = center + new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0) * radius;

                        DrawLine(oldPoint, point, lineColor, duration);

                        oldPoint = point;
                        deg -= 360 / sideCount;
                        i++;
                }
        #else
        return;
        #endif
    }
}
