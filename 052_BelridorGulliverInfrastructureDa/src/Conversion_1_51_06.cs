/*
 * Upgrades a project database from 1.51.05 to 1.51.06 by running a single embedded
 * Synchronization.sql script, then reporting the one step to DatabaseVersionManager.
 */
#pragma warning disable SYSLIB1054

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_51_06
    {
        #region Fields

        /// <summary>
        /// The embedded resource name is this prefix plus the script file name, so the prefix must
        /// end with the dot shown.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_51_06 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_51_06.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        internal static void PerformProjectConversion1_51_05To1_51_06(IDBConversionInformation sqlConversionInformation)
        {
            // If the script throws, the exception propagates and the completion call below is
            // skipped.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_51_06.projectResourcePathPrefix_ConvertTo1_51_06 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    }
}
