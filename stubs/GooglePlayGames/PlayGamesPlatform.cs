// Stand-in for the parts of the Google Play Games plugin that src/GooglePlayGames and src/Com do not
// hold: PlayGamesPlatform, PlatformConfiguration, Invitation, ResponseStatus, IEvent and
// Com.Google.Android.Gms.Common.Api.Status. Nothing leaves the machine: reports are accepted at once
// and recorded in PlayGamesPlatform.Reports. (Sign-in goes through UnityEngine.Social.)
using System;
using System.Collections.Generic;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        // Stand-in only: one record per accepted report.
        public sealed class Report
        {
            public string Kind;   // "progress" or "score"
            public string Id;     // achievement or leaderboard id
            public double Value;
        }

        public static readonly List<Report> Reports = new List<Report>();

        private static PlayGamesPlatform s_Instance;

        private PlayGamesPlatform()
        {
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new PlayGamesPlatform();
                }
                return s_Instance;
            }
        }

        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Reports.Add(new Report { Kind = "progress", Id = achievementID, Value = progress });
            if (callback != null)
            {
                callback(true);
            }
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Reports.Add(new Report { Kind = "score", Id = board, Value = score });
            if (callback != null)
            {
                callback(true);
            }
        }
    }
}

namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration
    {
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum ResponseStatus
    {
        Success = 1,
        SuccessWithStale = 2,
        LicenseCheckFailed = -1,
        InternalError = -2,
        NotAuthorized = -3,
        VersionUpdateRequired = -4,
        Timeout = -5,
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation
    {
    }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEvent
    {
    }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }
}
