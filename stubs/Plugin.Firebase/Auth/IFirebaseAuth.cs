// Stand-in for Plugin.Firebase.Auth (not served here): Firebase sign-in. This is a plain sign-in
// stand-in: it never signs anybody in by itself, so no user is ever signed in through it.
namespace Plugin.Firebase.Auth
{
    public interface IFirebaseAuth
    {
    }

    public static class CrossFirebaseAuth
    {
        public static IFirebaseAuth Current { get; } = new FirebaseAuthStandIn();
    }

    /// <summary>Signs nobody in.</summary>
    sealed class FirebaseAuthStandIn : IFirebaseAuth
    {
    }
}
