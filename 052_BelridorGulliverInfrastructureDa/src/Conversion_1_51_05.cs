/*
 * Upgrades a project database from 1.51.04 to 1.51.05 by running its embedded Synchronization.sql
 * script and then signalling one completed conversion step.
 */
#pragma warning disable SYSLIB1054

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_51_05
    {
        #region Fields

        /// <summary>
        /// Joined with a file name such as "Synchronization.sql", this prefix forms the resource
        /// name that the script runner loads.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_51_05 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_51_05.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        internal static void PerformProjectConversion1_51_04To1_51_05(IDBConversionInformation sqlConversionInformation)
        {
            // The conversion information is passed through unchanged; progress is reported only
            // after this call returns without throwing.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_51_05.projectResourcePathPrefix_ConvertTo1_51_05 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    }
}
