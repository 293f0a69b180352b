// Stand-in for the Facebook SDK for Unity 7.x (Facebook.Unity: FB, AccessToken, ILoginResult,
// IShareResult): no sign-in service is reached. Login answers at once as the local user of this
// machine, a share succeeds at once.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    public class AccessToken
    {
        internal AccessToken(string userId, IEnumerable<string> permissions)
        {
            UserId = userId;
            Permissions = permissions;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; }
        public IEnumerable<string> Permissions { get; }
    }

    public static class FB
    {
        private sealed class Result : ILoginResult, IShareResult
        {
            public string Error { get; set; }
            public bool Cancelled { get; set; }
            public AccessToken AccessToken { get; set; }
            public string PostId { get; set; }
        }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete)
        {
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        /// <summary>
        /// Empty here, whereas the SDK's ActivateApp logs an app activation event.
        /// </summary>
        public static void ActivateApp()
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            // Every requested permission counts as granted, whereas in the SDK the login dialog
            // lets the user decline some permissions or cancel.
            List<string> granted = permissions == null ? new List<string>() : new List<string>(permissions);
            string user = Environment.UserName;
            AccessToken.CurrentAccessToken = new AccessToken(user, granted);
            if (callback != null)
            {
                callback(new Result { AccessToken = AccessToken.CurrentAccessToken });
            }
        }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
        {
            if (callback != null)
            {
                callback(new Result());
            }
        }
    }
}
