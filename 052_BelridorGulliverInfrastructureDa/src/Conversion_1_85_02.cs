/*
 * Upgrades a project database from 1.85.01 to 1.85.02 along a path picked from the configured
 * product type. When IsRadioRa3Product holds, one script runs and three steps are reported
 * together; when IsQuantumResiProduct holds, three scripts run in order with a count query between
 * the first two, and a positive count adds a localized notice to the conversion message store.
 * Either branch reports exactly three steps, matching projectStepCount; a product type passing
 * neither check runs nothing and reports nothing.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    [BelridorLoggingAttribute]
    static partial class Conversion_1_85_02
    {
        #region Private Readonly Fields

        internal const String projectResourcePathPrefix_ConvertTo1_85_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_85_02.ProjectUpdateScripts.";

        #endregion

        #region Private Fields

        // ProjectProgressInfo adds new steps...
        // A total of 3 new steps, to total N+3
        internal const Int32 projectStepCount = 3;

        #endregion

        #region Private Properties

        /// <summary>
        /// Fetches the logger from BelridorLogging&lt;LogT&gt; on every access rather than holding
        /// it in a field.
        /// </summary>
        private class LogT { }
        private static ILogger<LogT> Log
        {
            get
            {
                return BelridorLogging<LogT>.Log;
            }
        }

        #endregion

        #region Internal Methods

        internal static void PerformProjectConversion1_85_01To1_85_02(IDBConversionInformation sqlConversionInformation)
        {
            #region RA3 check for sunnata dimmer
            // IsRadioRa3Product is tested first, so a product type matching both checks takes only
            // this branch.
            if (ProductTypeExtensionMethods.IsRadioRa3Product(GulliverConfiguration.Instance.ProductType))
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_85_02 + "SynchronizationForRA3.sql");
                LoggerExtensions.LogInformation(Log, "Sunnata Dimmer support Incadescent loads with 10W or greater only");
                // Three calls for one script keep the reported total at projectStepCount of 3, the
                // same as the other branch.
                DatabaseVersionManager.OnConversionStepCompletedInternal();
                DatabaseVersionManager.OnConversionStepCompletedInternal();
                DatabaseVersionManager.OnConversionStepCompletedInternal();
            }
            #endregion
            #region HWQS processors check for sunnata dimmer
            else if (ProductTypeExtensionMethods.IsQuantumResiProduct(GulliverConfiguration.Instance.ProductType))
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_85_02 + "PreSync.sql");
                DatabaseVersionManager.OnConversionStepCompletedInternal();
                LoggerExtensions.LogInformation(Log, "Incadescent loads on Sunnata dimmer have been deleted as they dont support < 10W");

                // A fresh dictionary on each run; it receives at most one entry, keyed by the
                // target version string.
                Dictionary<String, Object> additionalDatabaseErrorData = new Dictionary<String, Object>();
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("SEL_SWITCHLEGSTOUPDATEFORSunnataDimmer"))
                {
                    Int32 count = provider.ExecuteInt32Scalar();

                    // Only a positive count adds the notice: a result of 2 stores it, while 0 or a
                    // negative value leaves the message store untouched.
                    if (count > 0)
                    {
                        additionalDatabaseErrorData.Add("1.85.02", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Maintenance_DeviceLoad_Update_Exception_Message));

                        // To Report in the Generate Message Pack
                        DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.Updated, additionalDatabaseErrorData);
                    }
                }

                // Runs after the count is taken, so the query sees the database as PreSync.sql
                // left it and before this script changes it.
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_85_02 + "SynchronizationForHW.sql");
                DatabaseVersionManager.OnConversionStepCompletedInternal();
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_85_02 + "PostSync.sql");
                DatabaseVersionManager.OnConversionStepCompletedInternal();
            }
            #endregion
        }
        #endregion
    }
}
