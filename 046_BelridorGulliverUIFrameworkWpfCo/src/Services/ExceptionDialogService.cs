/*
 * Shows the exception dialog modally over the application's main window and ends the process when
 * the severity calls for exit. The dialog is built before the Application check, so with no
 * current WPF application it is created but never shown, and the process keeps running.
 */
using System;
using System.Windows;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
    [BelridorLogging]
    public class ExceptionDialogService : IExceptionDialogService
    {
        #region IExceptionDialogService Members

        /// <summary>
        /// Handles the exception for non standalone products, but will 
        /// handle for standalone application.
        /// </summary>
        /// <param name="e">The ExceptionEventArgs for the exception.</param>
        public void HandleExceptionForNonStandaloneProduct(ExceptionEventArgs e)
        {
            var dialog = new ExceptionDialogBox(e);

            if (Application.Current is not null)
            {
                Window? mainWindow = Application.Current.MainWindow;

                // The main window becomes the owner only if it is visible and is not this dialog;
                // otherwise the dialog gets its own taskbar entry.
                if (mainWindow is not null && !mainWindow.Equals(dialog) && mainWindow.IsVisible)
                {
                    dialog.Owner = mainWindow;
                    dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }
                else
                {
                    dialog.ShowInTaskbar = true;
                }

                // Any exception from showing the dialog is swallowed, so the exit check below
                // still runs.
                try
                {
                    dialog.Loaded += (_, _) => WpfCore.Utils.WindowAttention.FlashForAttention(dialog);
                    dialog.ShowDialog();
                }
                catch
                {
                }
  
                // Runs after the modal dialog closes: exit severities flush logging and end the
                // process with exit code 1.
                if (e.Severity.IsExitApplication()) 
                {
                    BelridorLogging.ShutdownLogging();
                    Environment.Exit(1);
                }

            }
        }

        #endregion
    }
}
