/*
 * Upgrades a project database from 1.51.06 to 1.51.07 by running one embedded Synchronization.sql
 * script, then marking one conversion step complete.
 */
#pragma warning disable SYSLIB1054

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_51_07
    {
        #region Fields

        /// <summary>
        /// Concatenated with "Synchronization.sql" below to name the embedded script; the trailing
        /// dot separates the prefix from the file name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_51_07 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_51_07.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        internal static void PerformProjectConversion1_51_06To1_51_07(IDBConversionInformation sqlConversionInformation)
        {
            // The step is reported only after this returns; an exception here skips the report and
            // ends the method.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_51_07.projectResourcePathPrefix_ConvertTo1_51_07 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    }
}
