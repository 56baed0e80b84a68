/*
 * Installer names that stand as constants, so that InstallerInfoAttribute can take them. The first
 * commit names InstallerStrings.RadioRA2NameKey on GulliverApplicationId.RadioRA2 but holds no
 * declaration; its value is the application's name, as the other members' installer strings are.
 */
namespace Belridor.Gulliver.Infrastructure.Installer;

/// <summary>
/// Installer strings shared by the application ids.
/// </summary>
public static class InstallerStrings
{
    /// <summary>
    /// Installer name of the RadioRA2 application.
    /// </summary>
    public const string RadioRA2NameKey = "RadioRA2";
}
