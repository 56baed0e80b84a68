/*
 * Moves a project database from 1.64.30 to 1.64.31 by running one bundled SQL script and then
 * reporting one completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Data.SqlClient;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_64_31
    {
        /// <summary>
        /// This prefix plus "Synchronization.sql" names the resource
        /// "...UpgradeTo_1_64_31.ProjectUpdateScripts.Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_64_31 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_31.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #region Performs the conversion steps

        internal static void PerformProjectConversion1_64_30To1_64_31(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_64_31.projectResourcePathPrefix_ConvertTo1_64_31 + "Synchronization.sql");
            // The only progress report here, equal to projectStepCount of 1; an exception from the
            // script bypasses it.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
