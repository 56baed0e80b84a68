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
    internal static class Conversion_1_60_17
    {
        internal const string projectResourcePathPrefix_ConvertTo1_60_17 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_60_17.ProjectUpdateScripts.";
        internal const int projectStepCount = 3;



        internal static void PerformProjectConversion1_60_16To1_60_17(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_60_17 + "PreSync.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_60_17 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_60_17 + "PostSync.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    }
}
