/*
 * Holds a serializable pair of duration and time-scale values, an empty MonoBehaviour, and a
 * static weighted random picker. The picker keeps shared static state: Init resets it, SetData
 * appends entries as running totals, and GetItemID draws a value and finds the interval holding
 * it. If Init was given a base total that the entries do not exceed, the first draw appends an
 * ITEM_GETNO entry that fills the gap up to that base.
 */
using UnityEngine;

/// <summary>
/// Stores a duration in seconds and a time scale.
/// </summary>
[System.Serializable]
public struct SlowMotionFxData
{
    public float   playSec;
    public float   timeScale;

    public SlowMotionFxData(float playSec, float timeScale) 
    {
        this.playSec = playSec; this.timeScale = timeScale;
    }
}

public class TalkFollow : MonoBehaviour
{
    public TalkFollow()
	{
	}
}
/// <summary>
/// 累加機率道具
/// </summary>
public static class AccumulationProbability
{
    #region - Fields -

    //最大項目數
    private const int MAX_PROBABILITY_DATA_NUM = 50;
    /// <summary>
    /// The next free slot, which is also the number of filled entries.
    /// </summary>
    private static int curIdx = 0;
    /// <summary>
    /// The running sum of all weights, which is also the upper bound of the last entry.
    /// </summary>
    private static float totalProb = 0.0f;
    /// <summary>
    /// The optional full range. When it is positive and not below totalProb, the leftover range
    /// becomes a no-reward entry.
    /// </summary>
    private static float baseTotal = 0f;

    #endregion - Fields -


    #region - Class -

    //累積機率資料
    private class ProbabilityData
    {
        //項目對照id
        public int itemID;
        //累積機率
        public float probability;

        public ProbabilityData()
        {
            itemID = ITEM_NONE;
            probability = 0.0f;
        }


        //沒有對應項目
        public static int ITEM_NONE = -1;
        //不機率獲得獎勵
        public static int ITEM_GETNO = -2;

        //重設資料
        public void Reset()
        {
            this.itemID = ITEM_NONE;
            this.probability = 0.0f;
        }

        //設定資料
        public void SetData(int item, float prob)
        {
            this.itemID = item;
            this.probability = prob;
        }
    };

    //累積機率項目資料
    private static ProbabilityData[] probabilityData = new ProbabilityData[MAX_PROBABILITY_DATA_NUM];

    #endregion - Class -


    #region - Public Methods -

    /// <summary>
    /// 重設資料
    /// </summary>
    public static void Init()
    {
        Init(0f);
    }

    /// <summary>
    /// 初始化資料
    /// </summary>
    /// <param name="baseTotal">全機率數總數</param>
    public static void Init(float baseTotal)
    {
        // Slots are allocated here on first use, so Init must run before SetData, whose slots are
        // otherwise null. The state is static and shared by every caller.
        curIdx = 0;
        totalProb = 0.0f;
        AccumulationProbability.baseTotal = baseTotal;
        for (int i = 0; i < MAX_PROBABILITY_DATA_NUM; i++)
        {
            if (probabilityData[i] == null)
            {
                probabilityData[i] = new ProbabilityData();
            }

            probabilityData[i].Reset();
        }
    }

    /// <summary>
    /// 設定項目資料
    /// </summary>
    /// <param name="item">道具 id</param>
    /// <param name="prob">該道具出現機率(1/100 = 100)</param>
    public static void SetData(int item, float prob)
    {
        // Each slot stores the running total, not the weight. For example, SetData(1, 30) then
        // SetData(2, 70) store 30 and 100. Calls beyond 50 entries are ignored without notice.
        if (curIdx >= MAX_PROBABILITY_DATA_NUM)
        {
            return ;
        }

        totalProb += prob;
        probabilityData[curIdx].SetData(item, totalProb) ;
        curIdx ++ ;
    }

    /// <summary>
    /// 取得項目id
    /// </summary>
    /// <returns>項目id</returns>
    public static int GetItemID()
    {
        // Unity's float Random.Range can return its maximum; a result equal to totalProb falls
        // outside the range and yields ITEM_NONE.
        ReCalcBaseTotal();

        float r = (float)UnityEngine.Random.Range(0f, (totalProb));
        return GetItemIDInner(r);
    }

    /// <summary>
    /// 取得項目id
    /// </summary>
    /// <param name="random">last : SetData() and GetItemID().</param>
    /// <returns>項目id</returns>
    public static int GetItemID(float random)
    {
        // The caller's value must lie in [0, totalProb); otherwise ITEM_NONE is returned.
        ReCalcBaseTotal();
        return GetItemIDInner(random);
    }

    private static int GetItemIDInner(float random)
    {
        if (AccumulationProbability.totalProb <= 0)
        {
            return ProbabilityData.ITEM_NONE;
        }

        if (random < 0f || random >= totalProb)
        {
            return ProbabilityData.ITEM_NONE;
        }

        int itemid = ProbabilityData.ITEM_NONE ;
        float top;
        float bottom;

        //尋找符合的項目
        for (int i = 0; i < curIdx; i++)
        {
            // Entry i covers [previous total, its own total), so zero-weight entries can never be
            // picked.
            if (i == 0)
            {
                bottom = 0;
            }
            else
            {
                bottom = probabilityData[i - 1].probability;
            }

            top = probabilityData[i].probability;
            
            // With bounds 30 and 100, a value of 45 misses [0, 30) and matches [30, 100), giving
            // item 2.
            if (random >= bottom && random < top)
            {
                itemid = probabilityData[i].itemID;
                break;
            }
        }

        return itemid;
    }

    #endregion - Public Methods -

    #region - Private Method -

    /// <summary>
    /// 重新計算baseTotal
    /// </summary>
    private static void ReCalcBaseTotal()
    {
        // For example, with baseTotal 100 and entries totalling 60, an ITEM_GETNO slot covering
        // [60, 100) is appended, giving a 40% chance of no reward. If baseTotal equals totalProb,
        // the appended slot has zero width.
        if (baseTotal <= 0)
        {//沒有baseTotal項目
            return;
        }

        if (baseTotal < totalProb)
        {//不需要重算baseTotal
            return;
        }

        bool isExistNoGetProb = false;
        //查詢是否存在ProbabilityData[i].itemID= ITEM_GETNO

        for (int i = 0; i < MAX_PROBABILITY_DATA_NUM; i++)
        {
            // This scans all 50 slots, including reset ones, so it relies on Init having filled
            // them. Once the no-reward slot exists, later calls skip the append.
            if(probabilityData[i].itemID == ProbabilityData.ITEM_GETNO)
            {
                isExistNoGetProb = true;
                break;
            }
        }

        if (!isExistNoGetProb)
        {
            // When every slot is full, no no-reward entry is added, and draws use only the stored
            // totals.
            if (curIdx < 0 || curIdx >= MAX_PROBABILITY_DATA_NUM)
            {
                return;
            }

            probabilityData[curIdx].itemID = ProbabilityData.ITEM_GETNO;
            probabilityData[curIdx].probability = baseTotal ;
            curIdx ++ ;
            totalProb = baseTotal ;
        }

    }
    #endregion - Private Method -

}
