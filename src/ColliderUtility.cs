/*
 * Static geometry helpers for 2D colliders that compute axis-aligned extents, world rectangles,
 * overlaps and center offsets. They work from size, offset and lossyScale rather than from physics
 * bounds. GetColliderRect is the base for the rectangle touch test and for box center offsets; the
 * other helpers read transform position and scale directly. Rotation is ignored except for the
 * near-90 and near-270 degree case in GetColliderRect and the TransformPoint calls in
 * GetCenterDistance.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColliderUtility : MonoBehaviour
{

    //取得 非勾勒範圍  MIn/Max
    public static void GetColliderMinMaxY(BoxCollider2D collider, out float minY, out float maxY)
    {
        // Gives the world Y extent of the box, ignoring rotation. Example: position y 2, size y 4,
        // offset y 1 and scale y 2 give a half height of 4 and an offset of 2, so minY is 0 and
        // maxY is 8. A negative scale makes minY larger than maxY.
        Transform tf = collider.transform;
        Vector3 pos = tf.position;
        //加算範圍
        float halfHeigh = collider.size.y * 0.5f * tf.lossyScale.y;

        //中心點
        float worldOffset = collider.offset.y * tf.lossyScale.y;

        minY = pos.y + worldOffset - halfHeigh;
        maxY = pos.y + worldOffset + halfHeigh;
    }

    //取得 非勾勒範圍 MIn/Max
    public static void GetColliderMinMaxX(BoxCollider2D collider, out float minX, out float maxX)
    {
        // Same as the Y version on the X axis. Callers that may see a negative scale take
        // Mathf.Min and Mathf.Max of the pair.
        Transform tf = collider.transform;
        Vector3 pos = tf.position;
        //加算範圍
        float attRange = collider.size.x * 0.5f * tf.lossyScale.x;
        //中心點
        float worldOffset = collider.offset.x * tf.lossyScale.x;

        minX = pos.x + worldOffset - attRange;
        maxX = pos.x + worldOffset + attRange;
    }

    /// <summary>
    /// Returns the intersection of two rects. Example: x ranges 0–10 and 5–20 give 5–10. With no
    /// overlap, Unity's Rect setters leave a negative width or height: ranges 0–2 and 5–8 give xMin
    /// 5, xMax 2 and width -3.
    /// </summary>
    public static Rect GetHitArea(Rect rectA, Rect rectB)
    {
        Rect hitArea = new Rect();

        hitArea.xMin = Mathf.Max(rectA.xMin, rectB.xMin);
        hitArea.xMax = Mathf.Min(rectA.xMax, rectB.xMax);

        hitArea.yMin = Mathf.Max(rectA.yMin, rectB.yMin);
        hitArea.yMax = Mathf.Min(rectA.yMax, rectB.yMax);

        return hitArea;
    }

    /// <summary>
    /// 取得多個 Collider2D 範圍
    /// 不回傳 Transform
    /// </summary>
    public static Rect GetCollidersRange(IList<Collider2D> colliders)
    {
        // Builds the bounding box of all colliders relative to the first collider's transform
        // position, which is never added. Null or empty input returns a zero Rect.
        Rect range = new Rect();
        if (colliders == null || colliders.Count == 0) return range;
        int i;
        Transform parentTf = null;
        var collider = colliders[0];
        // The first collider's lossyScale is used for every collider in the list.
        parentTf = colliders[0].transform;

        // Starting from extreme values lets the first handled collider set all four edges.
        range.yMin = range.xMin = float.MaxValue;
        range.yMax = range.xMax = float.MinValue;

        for (i = 0; i < colliders.Count; i++)
        {

            collider = colliders[i];

            #region 計算出 xMin, xMax, yMin, yMax
            float offsetX, offsetY;

            float temp_hx;
            float temp_hy;

            float temp_xMin;
            float temp_xMax;
            float temp_yMin;
            float temp_yMax;

            if (collider is BoxCollider2D)
            {
                var tempcollider = collider as BoxCollider2D;

                // Box half extents use absolute scale so the min and max stay in order.
                temp_hx = Mathf.Abs(tempcollider.size.x * parentTf.lossyScale.x) * 0.5f;
                temp_hy = Mathf.Abs(tempcollider.size.y * parentTf.lossyScale.y) * 0.5f;
                temp_xMin = -temp_hx;
                temp_xMax = temp_hx;
                temp_yMin = -temp_hy;
                temp_yMax = temp_hy;
            }
            else if (collider is CircleCollider2D)
            {
                var tempcollider = collider as CircleCollider2D;

                // The circle radius is scaled by the larger absolute axis scale, which gives a
                // square box. Example: radius 1 with scale (2, 3) gives half extents of 3.
                float maxs = Mathf.Max(Mathf.Abs(parentTf.lossyScale.x), Mathf.Abs(parentTf.lossyScale.y));
                temp_hx = temp_hy = Mathf.Abs(tempcollider.radius * maxs);

                temp_xMin = -temp_hx;
                temp_xMax = temp_hx;
                temp_yMin = -temp_hy;
                temp_yMax = temp_hy;
            }
            else if (collider is PolygonCollider2D)
            {
                var tempcollider = collider as PolygonCollider2D;

                //算出點與點的最外框
                temp_xMin = temp_yMin = float.MaxValue;
                temp_xMax = temp_yMax = float.MinValue;

                for (int j = 0; j < tempcollider.points.Length; j++)
                {
                    var point = tempcollider.points[j];

                    // Points are scaled before min and max are taken, so a negative scale still
                    // yields ordered edges.
                    point.x *= parentTf.lossyScale.x;
                    point.y *= parentTf.lossyScale.y;

                    if (point.x < temp_xMin) temp_xMin = point.x;
                    if (point.x > temp_xMax) temp_xMax = point.x;
                    if (point.y < temp_yMin) temp_yMin = point.y;
                    if (point.y > temp_yMax) temp_yMax = point.y;
                }

            }
            else
            {
                // Unsupported collider types are logged and left out of the range.
                Debug.LogError("例外的 Collider Type：" + collider.GetType().Name, collider);
                continue;
            }

            // Offsets keep the sign of the scale, so a flipped scale mirrors the offset.
            offsetX = collider.offset.x * parentTf.lossyScale.x;
            offsetY = collider.offset.y * parentTf.lossyScale.y;

            temp_xMin += offsetX;
            temp_xMax += offsetX;
            temp_yMin += offsetY;
            temp_yMax += offsetY;

            #endregion

            if (temp_xMin < range.xMin)
                range.xMin = temp_xMin;
            if (temp_xMax > range.xMax)
                range.xMax = temp_xMax;
            if (temp_yMin < range.yMin)
                range.yMin = temp_yMin;
            if (temp_yMax > range.yMax)
                range.yMax = temp_yMax;

        }

        return range;
    }


    /// <summary>
    /// 把 collider 轉成 rect 再使用 ( 已知只有 BoxCollider 適用 )
    /// </summary>
    public static Rect GetColliderRect(BoxCollider2D collider)
    {
        // Builds the world axis-aligned rect of the box, centered at position plus scaled offset;
        // sizes use absolute scale. A null collider gives a zero Rect.
        if (collider == null) return new Rect();
        Transform tf = collider.transform;
        Vector3 pos = tf.position;

        float height = Mathf.Abs(collider.size.y * tf.lossyScale.y);
        float offsetY = collider.offset.y * tf.lossyScale.y;

        float width = Mathf.Abs(collider.size.x * tf.lossyScale.x);
        float offsetX = collider.offset.x * tf.lossyScale.x;

        //轉圈情況
        float eulerZ = tf.eulerAngles.z;
        // Only Z rotations within one degree of 90 or 270 (or -90) are handled. In those cases
        // width and height swap and the offset turns a quarter turn; at 90, offset (2, 0) becomes
        // (0, 2). Any other angle is treated as unrotated.
        if (eulerZ > 89 && eulerZ < 91)
        {
            float tempFloat = height;
            height = width;
            width = tempFloat;

            tempFloat = offsetY;
            offsetY = offsetX;
            offsetX = -tempFloat;
        }
        else if ((eulerZ < -89 && eulerZ > -91) ||
            (eulerZ > 269 && eulerZ < 271))
        {
            float tempFloat = height;
            height = width;
            width = tempFloat;

            tempFloat = offsetY;
            offsetY = -offsetX;
            offsetX = tempFloat;
        }

        return new Rect()
        {
            size = new Vector2(width, height),
            center = new Vector2(pos.x + offsetX, pos.y + offsetY)
        };
    }

    //是否在碰撞範圍上 // buffDis 調整碰觸距離
    public static bool CheckTouchByRect(BoxCollider2D colliderA, BoxCollider2D colliderB, float buffDis = 0)
    {
        // Both colliders go through GetColliderRect, so its 90 and 270 degree handling applies
        // here too.
        return CheckTouchByRect(GetColliderRect(colliderA), GetColliderRect(colliderB), buffDis);
    }

    //是否在碰撞範圍上 // buffDis 調整碰觸距離
    public static bool CheckTouchByRect(Rect colliderA, Rect colliderB, float buffDis = 0)
    {
        // Separating-axis test that returns false as soon as a gap shows on either axis. Each rect
        // grows by buffDis on every side, so gaps up to twice buffDis still count as touching.
        // Example: A.xMax 5, B.xMin 6 and buffDis 0.5 give 5.5 < 5.5, which is false, so there is
        // no gap. Shared edges count as touching.
        if (colliderA.xMax + buffDis < colliderB.xMin - buffDis) return false;

        if (colliderB.xMax + buffDis < colliderA.xMin - buffDis) return false;

        if (colliderA.yMax + buffDis < colliderB.yMin - buffDis) return false;

        if (colliderB.yMax + buffDis < colliderA.yMin - buffDis) return false;

        return true;
    }

    /// <summary>
    /// 是否在碰撞範圍上 垂直射線用 worldDistance > 0 上方碰，worldDistance < 0 下方碰
    /// </summary>
    public static bool CheckHitBoxCollider_VerticalLine(BoxCollider2D collider, Vector3 worldPoint, float worldDistance)
    {
        if (collider == null) return false;
        Transform tf = collider.transform;
        Vector3 pos = tf.position;

        // The point must lie within the box's X extent, inclusive. Min and Max put the pair in
        // order in case the scale is negative.
        float minX, maxX;
        GetColliderMinMaxX(collider, out minX, out maxX);
        if (worldPoint.x < Mathf.Min(minX, maxX)) return false;
        if (worldPoint.x > Mathf.Max(minX, maxX)) return false;

        float offsetY = collider.size.y * 0.5f * tf.lossyScale.y;

        float minY = pos.y + collider.offset.y * tf.lossyScale.y - offsetY;
        // The segment runs from worldPoint.y to worldPoint.y + worldDistance. Each check rejects
        // it if it ends below minY or starts above maxY. A distance of 0 takes the downward branch
        // and tests the point alone.
        if (worldDistance > 0)
        {
            if (worldPoint.y + worldDistance < minY) return false;
        }
        else
        {
            if (worldPoint.y < minY) return false;
        }


        float maxY = pos.y + collider.offset.y * tf.lossyScale.y + offsetY;
        if (worldDistance > 0)
        {
            if (worldPoint.y > maxY) return false;
        }
        else
        {
            if (worldPoint.y + worldDistance > maxY) return false;
        }

        return true;
    }

    /// <summary>
    /// 取得多個目標對此物件的空間座標平均距離
    /// 意思等於取的 最大X座標和最小X座標距離並除2  Y亦同
    /// 並不會回傳 Transform.Position 僅相對距離
    /// </summary>
    public static Vector2 GetCentersDistance(IList<Collider2D> targets)
    {
        // Returns the midpoint between the smallest and largest center offset, taken on each axis
        // separately. Example: offsets (0, 1) and (4, 3) give (2, 2). Null or empty input gives
        // zero.
        if (targets == null || targets.Count == 0) return Vector2.zero;

        Vector2 dis;
        Vector2 minDis = new Vector2(float.MaxValue, float.MaxValue);
        Vector2 maxDis = new Vector2(float.MinValue, float.MinValue);

        for (int i = 0; i < targets.Count; i++)
        {
            dis = GetCenterDistance(targets[i]);
            if (dis.x < minDis.x) minDis.x = dis.x;
            if (dis.y < minDis.y) minDis.y = dis.y;

            if (dis.x > maxDis.x) maxDis.x = dis.x;
            if (dis.y > maxDis.y) maxDis.y = dis.y;
        }

        return (minDis + maxDis) * 0.5f;
    }
    /// <summary>
    /// 取得目標對此物件的空間座標距離 for 2D
    /// 並不會回傳 Transform.Position 僅相對距離
    /// </summary>
    public static Vector2 GetCenterDistance(Collider2D target)
    {
        // Gives the offset from the transform's position to the collider's center in world units.
        // A null collider gives zero.
        if (target == null) return Vector2.zero;
        Transform tf = target.transform;
        Vector3 pos = tf.position;

        if (target is BoxCollider2D)
        {
            //有轉正範圍
            Rect range = GetColliderRect(target as BoxCollider2D);
            // Boxes go through GetColliderRect, so only quarter-turn rotations are reflected.
            return new Vector2(range.center.x - pos.x, range.center.y - pos.y);

        }
        else if (target is CircleCollider2D)
        {
            // TransformPoint applies the full rotation and scale to the offset.
            Vector3 center = tf.TransformPoint(target.offset);
            return new Vector2(center.x - pos.x, center.y - pos.y);

        }
        else if (target is PolygonCollider2D)
        {
            var temp = target as PolygonCollider2D;

            Vector2 minPos = new Vector2(float.MaxValue, float.MaxValue);
            Vector2 maxPos = new Vector2(float.MinValue, float.MinValue);

            for (int i = 0; i < temp.points.Length; i++)
            {
                Vector2 pointPos = temp.points[i];
                if (pointPos.x < minPos.x) minPos.x = pointPos.x;
                if (pointPos.y < minPos.y) minPos.y = pointPos.y;

                if (pointPos.x > maxPos.x) maxPos.x = pointPos.x;
                if (pointPos.y > maxPos.y) maxPos.y = pointPos.y;
            }

            // The polygon center is the midpoint of its local point bounds plus the offset, then
            // moved to world space.
            Vector2 center = (minPos + maxPos) * 0.5f + target.offset;
            center = tf.TransformPoint(center);
            return new Vector2(center.x - pos.x, center.y - pos.y);
        }

        Debug.LogError("沒有對應的 Collider2D 類型：" + target.GetType().Name, target);
        return Vector2.zero;
    }

    //檢查是否碰到地板
    public static bool CheckHitGround_VerticalLine(Vector3 worldPoint, float worldDistance)
    {
        // Casts upward from worldPoint for worldDistance against layer 12 only. Only the first hit
        // is checked, and it counts only if its tag is exactly "ground".
        RaycastHit2D hitInfo = Physics2D.Raycast(worldPoint, Vector2.up, worldDistance, 1 << 12);
        if (hitInfo.collider == null) return false;

        return hitInfo.collider.tag.Equals("ground");
    }

}
