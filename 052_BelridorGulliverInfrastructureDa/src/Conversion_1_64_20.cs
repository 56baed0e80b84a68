/*
 * Upgrades a project from 1.64.19 to 1.64.20 by running one bundled script. When that script fails
 * with the incompatible-loads SQL error number, a localized error goes into the shared conversion
 * message store instead of the exception leaving the method, and progress is reported once either
 * way.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Data.SqlClient;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;
using System.Data;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_64_20
    {
        /// <summary>
        /// Compared with SqlException.Number to pick out the incompatible-loads failure; a
        /// SqlException with any other number is rethrown and leaves the method.
        /// </summary>
        private const int IncompatibleLoadsExceptionNumber = 513908;
        internal const string projectResourcePathPrefix_ConvertTo1_64_20 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_20.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #region Performs the conversion steps

        internal static void PerformProjectConversion1_64_19To1_64_20(IDBConversionInformation sqlConversionInformation)
        {
            try
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                    Conversion_1_64_20.projectResourcePathPrefix_ConvertTo1_64_20 + "Synchronization.sql");
            }
            catch (SqlException sqlEx)
            {
                if (sqlEx.Number == IncompatibleLoadsExceptionNumber)
                {
                    // Loads with multiple control stations loaded via PCDesigner 1.64 dd 2023/12/09 or
                    // earlier cannot continue because it was impossible for users to specify separate
                    // control station addresses for separately loaded load sets with 1.64 dd 2023/12/09
                    // or earlier.
                    var placeholders = new Dictionary<string, object>();
                    // The localized failure text is stored under key "8" in the placeholder
                    // dictionary that AddMessages receives together with the Error message type.
                    placeholders.Add("8", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.czStr_Project_Conversion_Failure_Incompatible_Loads_Due_To_Multiple_Control_Stations, null));
                    DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.Error, placeholders);
                }
                else
                {
                    throw;
                }
            }
            // Runs after success and after the caught incompatible-loads error, so the one counted
            // step completes in those cases; any other exception bypasses it.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
