/*
 * Upgrades a project database from 1.51.13 to 1.51.14 by running its embedded Synchronization.sql
 * script, then marking the single step complete.
 */
#pragma warning disable SYSLIB1054

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_51_14
    {
        #region Fields

        /// <summary>
        /// This prefix followed by "Synchronization.sql" names the embedded resource that is
        /// executed below.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_51_14 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_51_14.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        internal static void PerformProjectConversion1_51_13To1_51_14(IDBConversionInformation sqlConversionInformation)
        {
            // A failing script propagates its exception, so the progress report below is skipped.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_51_14.projectResourcePathPrefix_ConvertTo1_51_14 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    }
}
