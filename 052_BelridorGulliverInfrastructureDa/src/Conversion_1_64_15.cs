/*
 * Brings a project database from 1.64.14 to 1.64.15 by executing one bundled SQL script and then
 * reporting the single completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Data.SqlClient;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_64_15
    {
        /// <summary>
        /// With "Synchronization.sql" added, this prefix names the resource
        /// "...UpgradeTo_1_64_15.ProjectUpdateScripts.Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_64_15 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_15.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #region Performs the conversion steps

        internal static void PerformProjectConversion1_64_14To1_64_15(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_64_15.projectResourcePathPrefix_ConvertTo1_64_15 + "Synchronization.sql");
            // This is the only progress call, so it matches projectStepCount of 1; it is not
            // reached when the script throws.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }


        #endregion
    }
}
