/*
 * Upgrades a project database from 1.51.12 to 1.51.13 by running one embedded Synchronization.sql
 * script and then reporting one finished conversion step.
 */
#pragma warning disable SYSLIB1054

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_51_13
    {
        #region Fields

        /// <summary>
        /// The embedded script's resource name is this prefix concatenated with the file name
        /// passed below.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_51_13 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_51_13.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        internal static void PerformProjectConversion1_51_12To1_51_13(IDBConversionInformation sqlConversionInformation)
        {
            // Completion is signalled only after this call returns normally; a thrown exception
            // leaves the step unreported.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_51_13.projectResourcePathPrefix_ConvertTo1_51_13 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    }
}
