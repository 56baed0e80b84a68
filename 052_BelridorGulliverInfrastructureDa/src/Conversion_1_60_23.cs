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
    internal static class Conversion_1_60_23
    {
        internal const string projectResourcePathPrefix_ConvertTo1_60_23 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_60_23.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;



        internal static void PerformProjectConversion1_60_22To1_60_23(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_60_23 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    }
}
