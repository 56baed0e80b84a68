/*
 * Translates the application's selected theme into the light or dark preferred colour scheme that
 * WebView2 accepts.
 */
using Microsoft.Web.WebView2.Core;

namespace Belridor.Gulliver.CommonWpfControls
{
    public static class ThemeManagerExtensionMethods
    {
        /// <summary>
        /// Maps IBelridor UI themes to WebView2 themes. Webview2 supports only two themes Light and Dark 
        /// </summary>
        /// <param name="selectedTheme"></param>
        /// <returns></returns>
        public static CoreWebView2PreferredColorScheme GetWebViewTheme(this Themes selectedTheme)
        {
            switch (selectedTheme)
            {
                case Themes.DarkBlueButtonTheme:
                    return CoreWebView2PreferredColorScheme.Dark;
                case Themes.ClassicGreenTheme:
                    return CoreWebView2PreferredColorScheme.Light;
                // Every theme value not listed above falls back to Dark, the same as
                // DarkBlueButtonTheme.
                default:
                    {
                        return CoreWebView2PreferredColorScheme.Dark;
                    }
            }
        }
    }
        
}
