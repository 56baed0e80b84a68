/*
 * Measures the display's physical pixel density from the screen's size in millimetres and its
 * resolution in pixels, and falls back to the system's logical DPI when that gives no usable
 * number. The measurement is taken once and cached. DpiX and DpiY return the cached values, while
 * sysDpiX and sysDpiY query the logical DPI again on every read. The Calculate methods scale a
 * length by the cached density.
 */
using System;
using System.Runtime.InteropServices;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    public class ScreenDpiInfo
    {
        [DllImport("user32.dll")]
        static extern IntPtr GetDC(IntPtr hWnd);
        [DllImport("gdi32.dll")]
        static extern int GetDeviceCaps(IntPtr hdc, int capindex);
        [DllImport("user32.dll")]
        static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
        /// <summary>
        /// Capability indices passed to GetDeviceCaps, named after the Win32 constants they select.
        /// </summary>
        const int HORZSIZE = 4;
        const int VERTSIZE = 6;
        const int HORZRES = 8;
        const int VERTRES = 10;
        const int LOGPIXELSX = 88;
        const int LOGPIXELSY = 90;

        const double mmToInches = 25.4;  // mm per inch

        /// <summary>
        /// Built by the static field initializer, so the measurement runs once per process and
        /// every static property reads this one instance.
        /// </summary>
        static ScreenDpiInfo instance = new ScreenDpiInfo();

        double currentDpiX;
        double currentDpiY;
        private ScreenDpiInfo()
        { 
            // A null window handle requests the device context for the whole screen; the finally
            // block releases it even if a query throws.
            var hdc = GetDC(IntPtr.Zero);
            try
            {
                double horizSizeMm = GetDeviceCaps(hdc, HORZSIZE); // Horizontal width of screen in mm
                double vertSizeMm = GetDeviceCaps(hdc, VERTSIZE); // Vertical height of screen in mm
                int horizRes = GetDeviceCaps(hdc, HORZRES); // Horizontal width of screen in pixels
                int vertRes = GetDeviceCaps(hdc, VERTRES); // Vertical height of screen in pixels

                double horizSizeInch = horizSizeMm / mmToInches;
                double vertSizeInch = vertSizeMm / mmToInches;

                // Example: 1920 pixels across 527 mm gives 527 / 25.4 ≈ 20.75 inches, and 1920 /
                // 20.75 ≈ 92.5 DPI.
                var horizDpi = horizRes / horizSizeInch;
                var vertDpi = vertRes / vertSizeInch;

                currentDpiX = horizDpi;
                currentDpiY = vertDpi;

            }
            finally
            {
                ReleaseDC(IntPtr.Zero, hdc);
            }

            // Fall back to the system DPI when the physical size is not available
            if (double.IsNaN(currentDpiX) || double.IsNaN(currentDpiY) || double.IsInfinity(currentDpiX) || double.IsInfinity(currentDpiY) || currentDpiX == 0.0 || currentDpiY == 0.0)
            {
                // A Graphics created from a null handle reports the screen's logical DPI rather
                // than a physically measured one.
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
                {
                    this.currentDpiX = g.DpiX;
                    this.currentDpiY = g.DpiY;
                }
            }
        }

        public static double sysDpiX
        {
            get
            {
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
                {
                    return g.DpiX;
                }
            }
        }
        public static double sysDpiY
        {
            get
            {
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
                {
                    return g.DpiY;
                }
            }
        }

        public static double DpiX
        {
            get
            {
                return instance.currentDpiX;
            }
        }
        public static double DpiY
        {
            get
            {
                return instance.currentDpiY;
            }
        }
        /// <summary>
        /// Multiplies by the cached density, so a length in inches becomes a pixel count, e.g. 0.5
        /// × 96 = 48.
        /// </summary>
        public static double CalculateDpiX(double value)
        {

            return ScreenDpiInfo.DpiX * value;
        }
        public static double CalculateDpiY(double value)
        {
            return ScreenDpiInfo.DpiY * value;
        }
    }
}
