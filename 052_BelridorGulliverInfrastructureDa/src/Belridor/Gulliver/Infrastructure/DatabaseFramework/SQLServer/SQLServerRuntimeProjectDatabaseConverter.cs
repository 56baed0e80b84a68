/*
 * Runtime-project form of the SQL Server project converter: it supplies a version provider, a SQL
 * common-algorithm object and conversion information built from the runtime project connection
 * string, and writes the version through a runtime provider.
 */
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;

internal class SQLServerRuntimeProjectDatabaseConverter : SQLServerProjectDatabaseConverter
{
    /// <summary>
    /// Without an assigned versionProvider, a new runtime provider is built on every access, since
    /// the fallback is never stored.
    /// </summary>
    protected override IVersionProvider VersionProvider => this.versionProvider ?? new SQLServerRuntimeProjectVersionProvider();

    protected override IDatabaseConverterCommonAlgo NewDatabaseConverterCommonAlgo() => new SQLDatabaseConverterCommonAlgo();

    public sealed override void WriteVersion(ApplicationVersion applicationVersion)
    {
        using (IDBProvider provider = DataAccessManager.NewRuntimeProjectProvider("upd_Version"))
        {
            this.WriteDatabaseVersion(provider, applicationVersion);
        }
    }

    protected override IDBConversionInformation GenerateDBConversionInformation()
    {
        return new SQLConversionInformation(GulliverConfiguration.Instance.RuntimeProjectConnectionString, false);
    }
}
