#if NATIVE
using Microsoft.Data.SqlClient;
#else
using System.Data.SqlClient;
#endif

using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion

{
    internal static class Conversion_1_60_32
    {
        internal const string projectResourcePathPrefix_ConvertTo1_60_32 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_60_32.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;



        internal static void PerformProjectConversion1_60_31To1_60_32(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_60_32 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    }
}
