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
    internal static class Conversion_1_60_13
    {
        internal const string projectResourcePathPrefix_ConvertTo1_60_13 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_60_13.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;


        internal static void PerformProjectConversion1_60_12To1_60_13(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_60_13 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
 
    }
}
