// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms.ILocalUser: the sign-in service, where the
// local user is never signed in.
namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static SocialPlatforms.ILocalUser localUser { get; } = new SignedOutUser();

        private sealed class SignedOutUser : SocialPlatforms.ILocalUser
        {
            public bool authenticated => false;
        }
    }
}
