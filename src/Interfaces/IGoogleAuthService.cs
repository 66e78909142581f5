/*
 * Google sign-in service that asynchronously authenticates, logs out, or fetches the current user
 * as a UserDTO.
 */
using RalriVio.Models;
using System.Threading.Tasks;

namespace RalriVio.Interfaces
{
    public interface IGoogleAuthService
    {
        Task<UserDTO> AuthenticateAsync();
        Task LogoutAsync();
        Task<UserDTO> GetCurrentUserAsync();
    }
}
