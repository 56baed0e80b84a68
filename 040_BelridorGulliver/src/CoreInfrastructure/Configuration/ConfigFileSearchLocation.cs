/*
 * Lists the places a configuration file may be looked for. Exe is set to 1 and the rest follow as
 * 2 to 6, so an unset value of 0 matches no member.
 */
namespace Belridor.Gulliver.CoreInfrastructure.Configuration
{
    /// <summary>
    /// Identifies where to look for a configuration file.  This enum is ordered - it is important that Exe be first,
    /// since the default is value=0 and we the caller to have to set this field for most cases.
    /// </summary>
    public enum ConfigFileSearchLocation
    {
        Exe = 1,
        CurrentDirectory,
        EnvironmentVariable,
        ApplicationData,
        ApplicationDomainForConversion,
        ApplicationDomainForAsBuilt
    }
}
