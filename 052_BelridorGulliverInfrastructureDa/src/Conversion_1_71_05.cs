/*
 * Uses a Boolean result from PreSync.sql to decide whether further work is needed. When
 * PreSync.sql reports true, Synchronization.sql runs, and a localized message about repeaters with
 * an invalid multiplex factor identifier is stored. The single step is reported in both cases, so
 * the step count of 1 holds on either path.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversions applicable to project database
    /// </summary>
    static class Conversion_1_71_05
    {
        internal const string projectResourcePathPrefix_ConvertTo1_71_05 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_05.ProjectUpdateScripts.";
        //Don't forget to update this value if you are adding or removing any conversion steps.
        internal const int projectStepCount = 1;

        /// <summary>
        /// Combine operation conversion
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion information of the project SQL database in correct order</param>
        internal static void PerformProjectConversion1_71_04To1_71_05(IDBConversionInformation sqlConversionInformation)
        {
            // When this returns false, neither Synchronization.sql runs nor a message is recorded.
            if (ConversionUtilities.ExecuteResourceAsScriptWithReturn(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_05 + "PreSync.sql"))
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_05 + "Synchronization.sql");

                Dictionary<string, object> parameterList = new Dictionary<string, object>();
                // The message text comes from the I18N string table and is stored under key "0",
                // with null passed as the culture.
                parameterList.Add("0", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.InfrastructureDatabaseFramework_MESSAGE_Conversion_QSRepeater_With_Invalid_MultiplexFactorIdentifier_Detected, (CultureInfo)null));
                DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.QSRepeaterHavingInvalidMultiplexFactorIdentifier, parameterList);
            }

            // This sits outside the if, so exactly one step is reported on both paths, matching
            // projectStepCount.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
