/*
 * Declares an attribute placed on a field, at most once per field, that holds one installer
 * string. The string is given to the constructor and exposed through InstallerString, whose
 * private setter keeps the value fixed after construction.
 */
namespace Belridor.Gulliver.Infrastructure.Installer;

/// <summary>
/// Defines the class to provide installer information.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public class InstallerInfoAttribute : Attribute
{
    /// <summary>
    /// Initializes a new instance of the <see cref="InstallerInfoAttribute"/> class.
    /// </summary>
    /// <param name="installerString">Installer type string</param>
    public InstallerInfoAttribute(string installerString)
    {
        this.InstallerString = installerString;
    }

    /// <summary>
    /// Gets the property to get the installer string
    /// </summary>
    public string InstallerString { get; private set; }
}
