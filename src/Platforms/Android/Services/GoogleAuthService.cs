using RalriVio.Interfaces;
using RalriVio.Models;

namespace RalriVio.Platforms.Android.Services
{
    /// <summary>
    /// The Google account of the app on Android. Google's sign-in SDK is not part of this build,
    /// so nobody is signed in through it: AuthenticateAsync and GetCurrentUserAsync give null and
    /// LogoutAsync has nobody to sign out. The login page signs in with Google through the web
    /// (WebAuthenticator) instead.
    /// </summary>
    public class GoogleAuthService : IGoogleAuthService
    {
        public Task<UserDTO> AuthenticateAsync()
        {
            return Task.FromResult<UserDTO>(null);
        }

        public Task LogoutAsync()
        {
            return Task.CompletedTask;
        }

        public Task<UserDTO> GetCurrentUserAsync()
        {
            return Task.FromResult<UserDTO>(null);
        }
    }
}
