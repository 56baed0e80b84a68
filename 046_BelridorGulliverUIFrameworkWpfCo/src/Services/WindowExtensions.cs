/*
 * Window extension methods for dialogs: one places a dialog centred over the application's main
 * window, the other logs how a dialog was dismissed and then closes it. Centring reads the main
 * window's state and position and writes the dialog's Left and Top in device-independent units. It
 * uses ActualWidth and ActualHeight, so the dialog needs its measured size for the result to be
 * centred.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
    /// <summary>
    /// Utility class for windows
    /// </summary>
    [BelridorLogging]
    public static class WindowExtensions
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// Rearranges the at center of main application.
        /// </summary>
        /// <param name="windowToReArrangeAtCenter">The window to re arrange at center.</param>
        public static void ReArrangeAtCenterOfMainApplication(this Window windowToReArrangeAtCenter)
        {
            // Any exception is logged and swallowed; a Left or Top value assigned before the
            // failure stays in place.
            try
            {
                // If the main window is maximized, blindly position the window to the center
                // of the main window, even if the window is outside the screen.
                // This keeps parity with legacy code.
                if (Application.Current.MainWindow.WindowState == WindowState.Maximized)
                {
                    var mainWindowBounds = Application.Current.MainWindow.GetScreenWorkingAreaBounds();

                    // E.g. bounds at 0,0 sized 1920 by 1040 and a 400 by 300 dialog give Left 760
                    // and Top 370; this path applies no clamping to the screen.
                    windowToReArrangeAtCenter.Left = mainWindowBounds.Location.X +
                     ((mainWindowBounds.Size.Width - windowToReArrangeAtCenter.ActualWidth) / 2);

                    windowToReArrangeAtCenter.Top = mainWindowBounds.Location.Y +
                     ((mainWindowBounds.Size.Height - windowToReArrangeAtCenter.ActualHeight) / 2);

                    return;
                }

                // positioning the window after computing screenwidth left etc in device pixel space and then converting it into wpf dip space.
                var mainWindowPointToScreen = Application.Current.MainWindow.PointToScreen(new Point(0, 0));
                // PointToScreen gives device pixels; TransformFromDevice turns them into the DIP
                // units that Window.Left and Top use, so at 150% scaling 300 pixels become 200.
                Point mainWindowDevicePixels = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformFromDevice.Transform(mainWindowPointToScreen);

                // The virtual screen spans all monitors, and its left and top can be negative when
                // a monitor sits to the left of or above the primary one.
                double screenWidth = SystemParameters.VirtualScreenWidth;
                double screenHeight = SystemParameters.VirtualScreenHeight;

                double screenLeft = SystemParameters.VirtualScreenLeft;
                double screenTop = SystemParameters.VirtualScreenTop;

                // The offset is negative when the dialog is larger: a 500-wide dialog over a
                // 300-wide main window is offset by -100.
                windowToReArrangeAtCenter.Left = mainWindowDevicePixels.X + ((Application.Current.MainWindow.ActualWidth - windowToReArrangeAtCenter.ActualWidth) / 2);

                // Overflow past the right edge is checked first, and the left edge is raised to
                // the screen's left only when there is none, so a dialog wider than the virtual
                // screen ends with its right edge aligned.
                if (windowToReArrangeAtCenter.Left + windowToReArrangeAtCenter.ActualWidth > screenWidth + screenLeft)
                {
                    windowToReArrangeAtCenter.Left = screenWidth + screenLeft - windowToReArrangeAtCenter.ActualWidth;
                }
                else if (windowToReArrangeAtCenter.Left < screenLeft)
                {
                    windowToReArrangeAtCenter.Left = screenLeft;
                }

                // Vertical placement follows the same steps as horizontal placement, with the
                // bottom edge checked before the top.
                windowToReArrangeAtCenter.Top = mainWindowDevicePixels.Y + ((Application.Current.MainWindow.ActualHeight - windowToReArrangeAtCenter.ActualHeight) / 2);

                if (windowToReArrangeAtCenter.Top + windowToReArrangeAtCenter.ActualHeight > screenHeight + screenTop)
                {
                    windowToReArrangeAtCenter.Top = screenHeight + screenTop - windowToReArrangeAtCenter.ActualHeight;
                }
                else if (windowToReArrangeAtCenter.Top < screenTop)
                {
                    windowToReArrangeAtCenter.Top = screenTop;
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
            }
        }

        /// <summary>
        /// The log text for dialog closing
        /// </summary>
        public const string DialogCloseButtonLogText = "Pressed Close (X) button";

        /// <summary>
        /// The log text for dialog closing with Escape
        /// </summary>
        public const string DialogEscapeKeyLogText = "Pressed keyboard Escape key";

        /// <summary>
        /// Closes the window and logs the action of the close button used by the user
        /// </summary>
        /// <param name="window">The window.</param>
        /// <param name="sender">The sender.</param>
        public static void CloseDialogAndLogAction(this Window window, object sender)
        {
            // Fallback when the sender is neither a button with text content nor a string, e.g. a
            // button whose content is an image.
            string log = "<Unknown>";
            if (sender is Button buttonSender && buttonSender.Content is string buttonContent)
            {
                log = buttonContent;
            }
            else if (sender is string stringSender)
            {
                // Callers can pass a string such as DialogCloseButtonLogText or
                // DialogEscapeKeyLogText.
                log = stringSender;
            }
            // Logged before Close, so the entry is already written if closing the window throws.
            Log.LogInformation("User responded to diaglog box: {Action}", log);
            window.Close();
        }
    }
}
