using System;
using System.Collections.Generic;
using System.Text;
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
    internal static class Conversion_1_60_26
    {
        internal const string projectResourcePathPrefix_ConvertTo1_60_26 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_60_26.ProjectUpdateScripts.";
        internal const int projectStepCount = 2;



        internal static void PerformProjectConversion1_60_25To1_60_26(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_60_26 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            //projectConvertMessage
            Dictionary<string, Object> convertMessageModelPairs = new Dictionary<string, object>();

            using (var dbProvider1 = DataAccessManager.NewProjectProvider("SEL_NeedToUnassignZones"))
            {
                int count = dbProvider1.ExecuteInt32Scalar();

                if (count > 0)
                {
                    convertMessageModelPairs.Add("8", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UnassignZones, null));
                    DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.UnassignZones, convertMessageModelPairs);
                }
            }
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_60_26 + "PostSync.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    }
}
