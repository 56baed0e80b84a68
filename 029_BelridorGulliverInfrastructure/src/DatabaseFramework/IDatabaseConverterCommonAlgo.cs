/*
 * Declares the shared steps of database conversion: reading an application version from a
 * provider, and converting between versions using per-version conversion data keyed by
 * DatabaseVersion, a conversion context and a cancellation token.
 */
using System.Collections.Generic;
using Belridor.PCDesigner.DatabaseAccessServices;
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    public interface IDatabaseConverterCommonAlgo
    {
        void ConvertDatabase(DatabaseVersion fromVersion, DatabaseVersion toVersion,
                              Dictionary<DatabaseVersion, DatabaseConversionInformation> conversionData,
                              IDBConversionInformation dbConversionInformation, System.Threading.CancellationToken convertToken);
        
        ApplicationVersion GetApplicationVersion(IDBProvider provider);

        void Convert(ApplicationVersion initialVersion, ApplicationVersion currentSoftwareVersion, DatabaseConverterBase databaseConverter);

    }
}
