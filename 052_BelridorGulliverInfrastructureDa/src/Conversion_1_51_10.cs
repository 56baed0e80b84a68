/*
 * Upgrades a project database from 1.51.09 to 1.51.10 by running one embedded Synchronization.sql
 * script and then reporting one completed conversion step.
 */
#pragma warning disable SYSLIB1054

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_51_10
    {
        #region Fields

        /// <summary>
        /// The resource name is formed as this prefix plus the script file name, so the prefix
        /// keeps its trailing dot.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_51_10 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_51_10.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        internal static void PerformProjectConversion1_51_09To1_51_10(IDBConversionInformation sqlConversionInformation)
        {
            // A failing script throws out of the method, which leaves the step below unreported.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_51_10.projectResourcePathPrefix_ConvertTo1_51_10 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    }
}
