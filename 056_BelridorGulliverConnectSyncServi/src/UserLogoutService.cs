/*
 * Handles logout by forgetting the current user, deleting the PlaceFirst working directory and
 * then ending the process.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.PlaceFirst;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ConnectSyncService
{
    [BelridorLogging]
    public static partial class UserLogoutService
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// On user logout, will clear the following and gracefully stop the sync service
        /// - Current user user id
        /// - Clear user temporary folder
        /// </summary>
        public static void OnUserLogout()
        {
            RemoveCurrentUserInfo();
            Utilities.DeleteDirectory(PlaceFirstUtilities.PlaceFirstDirectory);

            if (!Utilities.IsInTestMode)
            {
                // Exit ends the process at once, so Main never reaches its cleanup after the close
                // event; test mode skips it so the caller keeps running.
                Environment.Exit(0);
            }
        }

        private static void RemoveCurrentUserInfo()
        {
            User user = UserManager.Instance.GetCurrentUser();
            // user may be null, in which case a null GUID is logged and the current user is still
            // cleared.
            Log.LogInformation("User {UserGuid} logged out.", user?.UserGuid);
            UserManager.Instance.SetCurrentUser(null);
        }
    }
}
