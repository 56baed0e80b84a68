/*
 * Upgrades a project from 1.64.25 to 1.64.26 by running three bundled scripts in a fixed order
 * (Synchronization, SpaceTypeSolution, then AreaTemplate) and reporting one completed step after
 * each.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Data.SqlClient;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_64_26
    {
        internal const string projectResourcePathPrefix_ConvertTo1_64_26 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_26.ProjectUpdateScripts.";
        /// <summary>
        /// Three: one for each script, and one for each OnConversionStepCompletedInternal call in
        /// the method below.
        /// </summary>
        internal const int projectStepCount = 3;

        #region Performs the conversion steps

        internal static void PerformProjectConversion1_64_25To1_64_26(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_64_26.projectResourcePathPrefix_ConvertTo1_64_26 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // Starts only after the first script returned and its step was reported; if this
            // script throws, AreaTemplate.sql never runs and just one step has been reported.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_64_26.projectResourcePathPrefix_ConvertTo1_64_26 + "SpaceTypeSolution.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // The last of the three, reached only when both earlier scripts returned without
            // throwing.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_64_26.projectResourcePathPrefix_ConvertTo1_64_26 + "AreaTemplate.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
