/*
 * Wraps Google Play Games calls behind one instance built by the static constructor. Initial
 * activates the platform. UnlockAchievement reports an achievement and passes the outcome to an
 * optional callback. UpdateLeaderBoardScore posts a score and only logs when the upload fails.
 */
using GooglePlayGames;
using System;
using UnityEngine;

/// <summary>
/// GPGSManager
/// </summary>
public class GPGSManager
{
    /// <summary>
    /// 靜態變量
    /// </summary>
    private static readonly GPGSManager _instance;
    private GPGSManager() { }
    static GPGSManager()
    {
        _instance = new GPGSManager();
    }
    public static GPGSManager Instance { get { return _instance; } }
    public void Initial()
    {
        PlayGamesPlatform.Activate();
    }
    /// <summary>
    /// 解鎖成就
    /// </summary>
    /// <param name="achievementId"></param>
    public void UnlockAchievement(string achievementId, Action<bool, string> result)
    {
        // A progress of 100 marks the achievement fully complete; the delegate runs when the
        // platform replies.
        PlayGamesPlatform.Instance.ReportProgress(achievementId, 100, delegate (bool success)
        {            
            if (success)
            {
                //解鎖成就成功
                Debug.Log(string.Format("Google 成就上傳成功(achievementId={0})", achievementId));
            }
            else
            {
                //解鎖成就失败
                Debug.Log(string.Format("Google 成就上傳失敗(achievementId={0})", achievementId));
            }
            // The callback is optional; when given, it gets the success flag and the same
            // achievement id, after the log entry.
            if (result != null)
            {
                result(success, achievementId);
            }        
        });
    }
    public void UpdateLeaderBoardScore(string leaderboardId, long score)
    {
        // Nothing reaches the caller here; a successful upload is silent.
        PlayGamesPlatform.Instance.ReportScore(score, leaderboardId, delegate (bool success)
        {
            if (!success)
            {
                Debug.Log(string.Format("Google 排行榜積分上傳失敗(leaderboardId={0}, score={1})", leaderboardId, score));
            }
        });
    }
}
