/*
 * Extension methods that report either the full bounds or the taskbar-excluded working area of the
 * monitor a WPF window is on. Both are returned as Windows Forms screen rectangles
 * (System.Drawing.Rectangle), not in WPF device-independent units. Both resolve the monitor from
 * the window's native handle through Screen.FromHandle.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using Screen = System.Windows.Forms.Screen;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    public static class WindowExtensionMethods
    {
        /// <summary>
        /// This simply determines the screen that the window is current visible.
        /// <param name="window">The window to determine where it is visible</param>
        /// <returns> the current screen that the window is visible on. </returns>
        /// </summary>
        private static Screen GetCurrentWorkingScreen(Window window)
        {
            // Screen.FromHandle picks the display holding the largest part of the window, so a
            // window straddling two monitors reports the one that holds more of it.
            return Screen.FromHandle(new WindowInteropHelper(window).Handle);
        }

        /// <summary>
        /// This extension gets the entire screen size that the window is currently visible in.
        /// <param name="window">The window to calculate the screen width and height.</param>
        /// <returns> the Rectangle Size object for the window's size and location. </returns>
        /// </summary>
        public static Rectangle GetScreenBounds(this Window window)
        {
            return GetCurrentWorkingScreen(window).Bounds;
        }

        /// <summary>
        /// This extension gets the working area (the screen area, minus the TaskBar area) that the window is currently visible in.
        /// <param name="window">The window to calculate the area</param>
        /// <returns> the Rectangle Size object for the screen's work area size and location. </returns>
        /// </summary>
        public static Rectangle GetScreenWorkingAreaBounds(this Window window)
        {
            return GetCurrentWorkingScreen(window).WorkingArea;
        }
    }
}
