using Belridor.Gulliver.CommonWpfControls;
using Microsoft.Web.WebView2.Core;
using Xunit;

namespace Belridor.Gulliver.CommonWpfControls.Tests;

/// <summary>
/// GUIWebView gives the web pages the application's theme as WebView2's light or dark colour scheme.
/// </summary>
public class ThemeTests
{
    [Theory]
    [InlineData(Themes.ClassicGreen, CoreWebView2PreferredColorScheme.Light)] // the names 047's ThemeManager sets
    [InlineData(Themes.DarkBlack, CoreWebView2PreferredColorScheme.Dark)]
    public void SelectedThemeGivesTheWebViewScheme(Themes theme, CoreWebView2PreferredColorScheme expected)
    {
        Assert.Equal(expected, theme.GetWebViewTheme());
    }
}
