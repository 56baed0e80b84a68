/*
 * Upgrades a project database from 1.51.07 to 1.51.08 by running its embedded Synchronization.sql
 * script and then reporting the single step as completed.
 */
#pragma warning disable SYSLIB1054

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_51_08
    {
        #region Fields

        /// <summary>
        /// Adding a script file name to this prefix yields the embedded resource name, for example
        /// the prefix followed by "Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_51_08 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_51_08.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        internal static void PerformProjectConversion1_51_07To1_51_08(IDBConversionInformation sqlConversionInformation)
        {
            // There is no exception handling here, so a script failure propagates and the step is
            // never reported.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_51_08.projectResourcePathPrefix_ConvertTo1_51_08 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    }
}
