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
    internal static class Conversion_1_60_14
    {
        internal const string projectResourcePathPrefix_ConvertTo1_60_14 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_60_14.ProjectUpdateScripts.";
        internal const int projectStepCount = 3;
        internal static void PerformProjectConversion1_60_13To1_60_14(IDBConversionInformation sqlConversionInformation)
        {
            // presync

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_60_14 + "PreSync.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            using (var db = DataAccessManager.NewProjectProvider("sel_NeedToChangeLocation"))
            {
                var reader = db.ExecuteReader();
                if (reader.Read())
                {
                    //projectConvertMessage
                    Dictionary<string, Object> convertMessageModelPairs = new Dictionary<string, object>();

                    convertMessageModelPairs.Add("0", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LocationBinfixInfo, null));
                    DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.FRCInfo, convertMessageModelPairs);

                    //resume sync
                    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_60_14 + "Synchronization.sql");
                }
            }

            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // post sync
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_60_14 + "PostSync.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    }
}
