/*
 * Supplies SQL Server specifics to the base converter: the earliest convertible version, a version
 * provider, conversion settings drawn from the shared configuration singleton, and a SQL
 * conversion algorithm.
 */
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer
{
    internal partial class SQLServerProjectDatabaseConverter : ProjectDatabaseConverterBase
    {
        protected override DatabaseVersion EarliestConvertibleVersion
        {
            get
            {
                return this.earliestConvertibleVersion;
            }
        }

        protected override IVersionProvider VersionProvider
        {
            get
            {
                // Every read of this property constructs a new provider instance.
                return new SQLServerProjectDBVersionProvider();
            }
        }

        protected override IDBConversionInformation GenerateDBConversionInformation()
        {
            // Connection string and timeout are read from configuration on each call, not cached.
            return new SQLConversionInformation(GulliverConfiguration.Instance.CommonProjectConnectionString, false, GulliverConfiguration.Instance.ProjectConversionCommandTimeout);
        }

        protected override IDatabaseConverterCommonAlgo NewDatabaseConverterCommonAlgo()
        {
            // Returns a new algorithm instance on every call.
            return new SQLDatabaseConverterCommonAlgo();
        }
    }
}
