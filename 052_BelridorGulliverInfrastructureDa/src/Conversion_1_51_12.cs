/*
 * Upgrades a project database from 1.51.11 to 1.51.12 by running a single embedded
 * Synchronization.sql script and then reporting that step as done.
 */
#pragma warning disable SYSLIB1054

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_51_12
    {
        #region Fields

        /// <summary>
        /// Appending a file name such as "Synchronization.sql" to this prefix gives the full
        /// embedded resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_51_12 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_51_12.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        internal static void PerformProjectConversion1_51_11To1_51_12(IDBConversionInformation sqlConversionInformation)
        {
            // There is no catch, so if this script fails the method exits before the completion
            // call.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_51_12.projectResourcePathPrefix_ConvertTo1_51_12 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    }
}
