#if NATIVE
using Microsoft.Data.SqlClient;
#else
using System.Data.SqlClient;
#endif

using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion

{
    internal static class Conversion_1_60_25
    {
        internal const string projectResourcePathPrefix_ConvertTo1_60_25 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_60_25.ProjectUpdateScripts.";
        internal const int projectStepCount = 2;



        internal static void PerformProjectConversion1_60_24To1_60_25(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_60_25 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_60_25 + "Synchronization2.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    }
}
