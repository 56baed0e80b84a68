/*
 * Immutable record of where a subnet gets its system time: a configuration type and a host name,
 * read from and written to two named database columns and shown as a localized display string.
 */
using System.Text;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Services.Core.LAPFramework.Enums;

namespace Belridor.Gulliver.DomainObjects;

/// <summary>
/// Defines the source of system time.
/// Local: Project -> Subnet -> ServerInfo -> Receive system time locally
/// Remote: Project -> Subnet -> ServerInfo -> NTPServer -> Receive system time from remote server
/// </summary>
public record NtpServerProperties
{
    internal const string ConfigurationTypePropertyNameForDatabase = "NtpServerConfigurationType";
    internal const string HostNamePropertyNameForDatabase = "NtpServerHostname";

    /// <summary>
    /// Defaults to the enum's zero value and an empty host name; as a record it compares by these
    /// values.
    /// </summary>
    public NtpServerConfigurationType ConfigurationType { get; init; } = 0;

    public string Hostname { get; init; } = string.Empty;

    /// <summary>
    /// The stored byte is cast to the enum without a range check, and a null host name becomes
    /// empty, so Hostname is never null after loading.
    /// </summary>
    public static NtpServerProperties InitializeFromDatabase(IBelridorDataReader reader)
    {
        return new NtpServerProperties()
        {
            ConfigurationType = (NtpServerConfigurationType)reader.GetByte(ConfigurationTypePropertyNameForDatabase),
            Hostname = reader.GetString(HostNamePropertyNameForDatabase) ?? string.Empty
        };
    }

    public void Write(IWriter writer)
    {
        // Writes the same names and byte encoding that InitializeFromDatabase reads, so writing
        // and then reading gives the same values back.
        writer.Write(ConfigurationTypePropertyNameForDatabase, (byte)ConfigurationType);
        writer.Write(HostNamePropertyNameForDatabase, Hostname);
    }

    public override string ToString()
    {
        var stringReader = BelridorI18NReader.GetReader().GetInstance();
        // Only Static shows the host name. None shows the localized local-designer label and Dhcp
        // shows the unlocalized enum name, both in the shared format. Any other value shows the
        // localized Unknown label in the shared format.
        var serverConfigurationType = this.ConfigurationType switch
        {
            NtpServerConfigurationType.None => stringReader.GetString(I18NStringKey.NtpServerDisplayStringShared,
                stringReader.GetString(I18NStringKey.NtpServerTypeLocalDesigner)),
            NtpServerConfigurationType.Static => stringReader.GetString(I18NStringKey.NtpServerDisplayStringIndividual, Hostname),
            NtpServerConfigurationType.DHCP => stringReader.GetString(I18NStringKey.NtpServerDisplayStringShared, NtpServerConfigurationType.DHCP.ToString()),
            _ => stringReader.GetString(I18NStringKey.NtpServerDisplayStringShared, stringReader.GetString(I18NStringKey.Unknown))
        };

        return serverConfigurationType;
    }
}
