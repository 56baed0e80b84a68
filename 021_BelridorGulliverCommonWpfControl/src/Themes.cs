namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// The application's UI themes: the classic green (light) theme and the dark theme. The callers
    /// name each theme under more than one name (047's ThemeManager writes ClassicGreen and DarkBlack,
    /// ThemeManagerExtensionMethods ClassicGreenTheme and DarkBlueButtonTheme, 047's resource helpers
    /// Dark, 020's floor plan Daylight), so the other names stand for the same two values.
    /// </summary>
    public enum Themes
    {
        ClassicGreen,
        DarkBlack,
        ClassicGreenTheme = ClassicGreen,
        Daylight = ClassicGreen,
        DarkBlueButtonTheme = DarkBlack,
        Dark = DarkBlack,
    }
}
