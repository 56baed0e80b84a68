/*
 * Keeps the current user's access token usable for cloud calls. The helper methods run an
 * operation once. Only when it fails with an Unauthorized ServiceRequestFailureException do they
 * reload the refresh token from the local user file into IUserManager, ask myBelridorServiceManager
 * to refresh, and run the operation a second time. RefreshAccessTokenIfNeededAsync instead checks
 * expiry up front by validating the current token with the service. The injected user manager
 * supplies the current token and receives the refresh token read from the local file.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace Belridor.Gulliver.CommonServices.TokenRefresher
{
    [BelridorLogging]
    public class AccessTokenRefresher : ITokenRefresher
    {
        private IUserManager userService;

        public AccessTokenRefresher(IUserManager userManager)
        {
            userService = userManager;
        }

        /// <summary>
        /// Returns null, without throwing, when the current user cannot be read. Failures are only
        /// logged.
        /// </summary>
        public string GetUserToken()
        {
            string userToken = null;
            try
            {
                var currentUser = userService.GetActualCurrentUser();
                userToken = (currentUser == null) ? null : currentUser.SecurityToken;
                if (currentUser == null)
                {
                    Log.LogInformation($"TokenRefresher | Error : Current User information could not be retrieved.");
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
            }
            return userToken;
        }

        /// <summary>
        /// Makes at most two attempts. The second call is not wrapped, so a second Unauthorized, or
        /// any other failure, reaches the caller. If the refresh reports failure, the original
        /// exception is rethrown. If the refresh itself throws, that exception replaces the
        /// original.
        /// </summary>
        public async Task<T> RefreshTokenHelperAsync<T>(Func<Task<T>> operation)
        {
            try
            {
                return await operation();
            }
            catch (ServiceRequestFailureException ex) when (ex.FailureType == ServiceRequestFailureType.Unauthorized)
            {
                if (RefreshUserAccessToken())
                {
                    return await operation();
                }
                Log.LogInformation($"TokenRefresher | Refresh Token Failed");
                throw;
            }
        }

        /// <summary>
        /// Follows the same retry rule as the generic overload, for operations that return no
        /// result.
        /// </summary>
        public async Task RefreshTokenHelperAsync(Func<Task> operation)
        {
            try
            {
                await operation();
            }
            catch (ServiceRequestFailureException ex) when (ex.FailureType == ServiceRequestFailureType.Unauthorized)
            {
                if (RefreshUserAccessToken())
                {
                    await operation();
                }
                else
                {
                    Log.LogInformation($"TokenRefresher | Refresh Token Failed");
                    throw;
                }

            }
        }

        /// <summary>
        /// Gives the caller no indication of whether a refresh happened or succeeded. Exceptions
        /// from validation or from the refresh propagate.
        /// </summary>
        public async Task RefreshAccessTokenIfNeededAsync()
        {
            string userToken = GetUserToken();
            bool isTokenExpired = await IsAccessTokenExpiredAsync(userToken);
            if (isTokenExpired)
            {
                Log.LogInformation($"TokenRefresher | Access Token is expired");
                RefreshUserAccessToken();
            }
        }

        public async Task<bool> IsAccessTokenExpiredAsync(string accessToken)
        {
            if (string.IsNullOrWhiteSpace(accessToken))
            {
                Log.LogInformation("Token Refresher | Empty/Null token cannot be validated.");
                // A null, empty or whitespace token counts as not expired, so
                // RefreshAccessTokenIfNeededAsync attempts no refresh when there is no token.
                return false;
            }

            var result = await myBelridorServiceManager.Instance.ValidateTokenAsync(accessToken);
            return result.IsTokenExpired;
        }

        /// <summary>
        /// Returns true only when the service returns AuthenticationResult.AuthenticationSuccess. Any exception
        /// is logged and rethrown rather than turned into false.
        /// </summary>
        private bool RefreshUserAccessToken()
        {
            bool succcessfullyRefreshToken = false;
            try
            {
                Log.LogInformation($"TokenRefresher | Reading refresh token from local file.");
                ReadRefreshTokenFromLocalFile();
                Log.LogInformation($"TokenRefresher | Refreshing user token.");
                var refreshTokenResult = myBelridorServiceManager.Instance.RefreshToken(false);
                succcessfullyRefreshToken = refreshTokenResult == AuthenticationResult.AuthenticationSuccess;
            }
            catch (Exception e)
            {
                Log.LogError(e);
                throw;
            }
            return succcessfullyRefreshToken;
        }

        /// <summary>
        /// When the local file yields no user, IUserManager.RefreshToken keeps its previous value
        /// and the refresh still goes ahead.
        /// </summary>
        private void ReadRefreshTokenFromLocalFile()
        {
            User current = userService.GetCurrentUserFromLocalFile();
            if (current != null)
            {
                userService.RefreshToken = current.RefreshToken;
                Log.LogInformation("TokenRefresher | Read user information from local file successfully for user: {UserGuid}.", current.UserGuid);
            }
            else
            {
                Log.LogInformation($"TokenRefresher | Error : Current User information could not be retrieved from local file.");
            }
        }

        private static ILogger<AccessTokenRefresher> Log => BelridorLogging<AccessTokenRefresher>.Log;
    }
}
