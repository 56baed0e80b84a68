/*
 * Carries a project database from 1.64.13 to 1.64.14: one bundled SQL script runs, and then one
 * finished conversion step is reported.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Data.SqlClient;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_64_14
    {
        /// <summary>
        /// Prefix for this version's scripts; appending "Synchronization.sql" yields
        /// "...UpgradeTo_1_64_14.ProjectUpdateScripts.Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_64_14 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_14.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #region Performs the conversion steps

        internal static void PerformProjectConversion1_64_13To1_64_14(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_64_14.projectResourcePathPrefix_ConvertTo1_64_14 + "Synchronization.sql");
            // Runs only after the script call returns normally, so a failing script reports no
            // progress for this step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }


        #endregion
    }
}
