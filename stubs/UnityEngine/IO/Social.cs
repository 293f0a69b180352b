// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms.ILocalUser (Unity engine): the
// local user is the signed-in player of this machine (Environment.UserName); nothing leaves it.
using System;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Unity's ILocalUser also has friends, underage and the other IUserProfile members; only these
    /// four are here.
    /// </summary>
    public interface ILocalUser
    {
        string id { get; }
        string userName { get; }
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        private sealed class MachineUser : ILocalUser
        {
            public string id { get { return Environment.UserName; } }
            public string userName { get { return Environment.UserName; } }
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                if (callback != null)
                {
                    callback(true);
                }
            }
        }

        private static readonly ILocalUser User = new MachineUser();

        public static ILocalUser localUser { get { return User; } }
    }
}
