/*
 * Runs the designer headless when the command line asks for a background service, then always
 * shuts the WPF application down. Before the service runs, an "-msixPackageName=" argument marks
 * the process as a packaged app and records the package name, and fatal-exception callbacks are
 * wired to the application. Initialize is called before Run.
 */
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Common.DesignerAsBackgroundService
{
    internal class DesignerAsBackgroundServiceApplication
    {
        public void RunDesignerAsBackgroundService(string[] args, Application currentApplication)
        {
            // A null result means the arguments request no background service, and control goes
            // straight to shutdown.
            var designerBackgroundService = DesignerAsBackgroundServiceFactory.GetDesignerBackgroundService(args);
            if (designerBackgroundService != null)
            {
                var currentPackageName = ExtractMsixPackageName(args);

                if (!string.IsNullOrWhiteSpace(currentPackageName))
                {
                    // The cast assumes the core configuration is an MSIXGulliverConfiguration
                    // whenever a package name is supplied; otherwise it throws
                    // InvalidCastException.
                    CoreInfrastructureUtilities.IsRunningAsWindowsPackage = true;
                    ((MSIXGulliverConfiguration)GulliverCoreConfiguration.Instance).CurrentPackageName = currentPackageName;
                }

                // Handlers are wired before Initialize so that failures during initialization
                // already reach the dialog and shutdown callbacks.
                InitializeExceptionHandlers(currentApplication);
                designerBackgroundService.Initialize();
                designerBackgroundService.Run();
            }

            // Runs after Run returns or when no service was created, passing on
            // Environment.ExitCode.
            currentApplication.Shutdown(Environment.ExitCode);
        }

        /// <summary>
        /// Takes the first argument containing the prefix and drops the prefix's length from its
        /// start; for example, "-msixPackageName=App1" gives "App1", and with no such argument the
        /// result is empty.
        /// </summary>
        internal static string ExtractMsixPackageName(string[] args)
        {
            return args.FirstOrDefault(a => a.Contains("-msixPackageName="))?
                .Remove(0, "-msixPackageName=".Length) ?? string.Empty;
        }

        private static void InitializeExceptionHandlers(Application currentApplication)
        {
            FatalExceptionManager.ShowError = (message, topmost) => ServiceLocator.Instance.GetMessageDialogService().ShowError(message, topmost);
            FatalExceptionManager.ShutDown = currentApplication.Shutdown;
            // Closes project files through ProjectFileAccessProvider when a fatal error forces
            // cleanup.
            FatalExceptionManager.CleanUpProjectFiles = static () => ProjectFileAccessProvider.Instance.OnApplicationClose();
        }
    }
}
