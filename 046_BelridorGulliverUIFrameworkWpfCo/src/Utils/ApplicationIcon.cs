/*
 * Supplies one shared window icon, loaded on first read. It uses the entry assembly's logo if that
 * loads, otherwise the system Error icon, otherwise null.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Belridor.Gulliver.UIFramework.WpfCore.Utils
{
    /// <summary>
    /// Provides the shared window icon. The icon is loaded once and frozen so that it
    /// can be used from any thread.
    /// </summary>
    public static class ApplicationIcon
    {
        private static ImageSource? windowIcon;

        /// <summary>The shared window icon: the application logo, falling back to the system Error icon.</summary>
        public static ImageSource? WindowIcon => windowIcon ??= Load();

        private static ImageSource? Load()
        {
            try
            {
                // The outer catch covers failures in the fallback itself, such as building a
                // bitmap from the system icon handle.
                return TryLoadLogo() ?? LoadSystemErrorIcon();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>Loads the logo from the entry assembly's resources.</summary>
        private static ImageSource? TryLoadLogo()
        {
            try
            {
                var bi = new BitmapImage(UtilityFunctions.GetEntryAssemblyResourceUri("Resources/Images/logo.ico"));
                bi.Freeze();
                return bi;
            }
            catch
            {
                return null; // logo missing/corrupt — caller falls back to the system Error icon
            }
        }

        /// <summary>Creates the fallback icon from the system Error icon.</summary>
        private static ImageSource LoadSystemErrorIcon()
        {
            var bs = Imaging.CreateBitmapSourceFromHIcon(
                SystemIcons.Error.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            bs.Freeze();
            return bs;
        }
    }
}
