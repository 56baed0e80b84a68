/*
 * Contract for reading the current user token, checking whether it has expired, and retrying an
 * operation once after refreshing the token on Unauthorized.
 */
using System;
using System.Threading.Tasks;

namespace Belridor.Gulliver.CommonServices.TokenRefresher
{
    public interface ITokenRefresher
    {
        Task<T> RefreshTokenHelperAsync<T>(Func<Task<T>> operation);
        Task RefreshTokenHelperAsync(Func<Task> operation);
        string GetUserToken();
        Task RefreshAccessTokenIfNeededAsync();
        Task<bool> IsAccessTokenExpiredAsync(string accessToken);
    }
}
