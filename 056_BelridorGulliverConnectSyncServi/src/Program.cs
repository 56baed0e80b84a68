/*
 * Entry point that starts the sync service: it reads the package flag, initialises containers and
 * state, opens the named-pipe server that feeds messages to MessageProcessingService, starts timed
 * and on-reconnect uploads, then blocks until ServiceHostCloseEvent is set. A named semaphore
 * makes a second instance fail with SemaphoreFullException, which is logged before Main returns.
 */
using Belridor.Gulliver.ConnectSyncService.DI;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.ConnectSyncCommunication;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.ConnectSyncService.GuiCommunication;
using Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication;

namespace Belridor.Gulliver.ConnectSyncService
{
    [BelridorLogging]
    static partial class Program
    {
        /// <summary>
        /// Starts unsignaled; Main waits on it, and whichever code calls Set lets Main run its
        /// cleanup and return.
        /// </summary>
        public static readonly AutoResetEvent ServiceHostCloseEvent = new(false);
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        static void Main(string[] args)
        {
            try
            {
                // When running as Windows pacakge, service host receives 'True' via auto launcher
                // Condition required as this may not be received from the msix package if older version of package is installed (like Dec 2023 version - 25.2.0.13)
                if (args != null && args.Length == 1)
                {
                    // Convert.ToBoolean accepts "True" or "False" in any case; any other text
                    // throws FormatException, which the general catch logs before Main returns.
                    CoreInfrastructureUtilities.IsRunningAsWindowsPackage = Convert.ToBoolean(args[0]);
                }

                Log.LogInformation("Connect Sync Service starting as {UserName}. Platform Target x64: {Is64BitProcess}",
                    Environment.UserName, Environment.Is64BitProcess);

                Utilities.DeleteOldFolderStructure();
                ProxyConfigurationProvider.ReadProxySettings();
                // Containers are initialised before anything resolves services from them, such as
                // GetContinuousUploadService below.
                ConnectSyncServicesContainer.Init();
                TelsaTraContainer.Init();                             
                CommonServices.CommonServicesContainer.Init();
                PlaceFirstServicesContainer.Init();
                Utilities.RefreshInternetStatus();
                // Upload queue data is loaded before the pipe server begins accepting messages.
                PlaceFirstDataInitializationService.InitializeUploadQueueData();
                IPCCommunicationService ipcCommunicationService = new(MessageProcessingService.ProcessReceivedMessage, null);
                ipcCommunicationService.StartCommunicationServer(PlaceFirstUtilities.PipeName);

                IPlaceFirstContinuousUploadService continuousUploadService = ConnectSyncServicesContainer.GetContinuousUploadService();
                // 600 seconds gives a ten-minute interval; the method only sets up the timer and
                // subscription, so the task ends quickly while the timer keeps running.
                Task.Run(() => continuousUploadService.StartUploadWhenScheduledOrOnline(600, PlaceFirstCommonUploadService.UploadPendingFiles));
                // The named semaphore is shared across processes and created with count 0 and
                // maximum 1; the first instance releases it to 1 and never waits on it, so a later
                // instance's Release would exceed the maximum and throw SemaphoreFullException.
                // Named semaphores exist only on Windows; elsewhere it is unnamed and guards nothing.
                Semaphore semaphore = new(0, 1, OperatingSystem.IsWindows() ? "Gulliver.ConnectSyncService" : null);

                // Releasing the semaphore after creation done if it is not already signaled (i.e. already created once and not yet released. Thus throws an error on creation)
                semaphore.Release();

                Log.LogInformation("Connect Sync Service running.");

                // Wait on the AutREset event here until Stop is call. This keeps the app running in the background as we need to monitor
                // uploads and downloads in the background.
                ServiceHostCloseEvent.WaitOne();

                Utilities.CleanUpOnServiceEnd();
            }
            catch (SemaphoreFullException exp)
            {
                Log.LogError(exp, "Sync Service is already running");
            }
            catch (Exception e)
            {
                Log.LogError(e, "There is an issue with Connect Sync Service Manager");
            }
        }
    }
}
