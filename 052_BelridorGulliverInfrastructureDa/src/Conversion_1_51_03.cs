/*
 * Upgrades a project database from 1.51.02 to 1.51.03 by running one embedded Synchronization.sql
 * script and then reporting one finished step to DatabaseVersionManager.
 */
#pragma warning disable SYSLIB1054

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_51_03
    {
        #region Fields

        /// <summary>
        /// Appending a script file name to this prefix gives the full embedded resource name, for
        /// example the prefix followed by "Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_51_03 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_51_03.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        internal static void PerformProjectConversion1_51_02To1_51_03(IDBConversionInformation sqlConversionInformation)
        {
            // There is no try/catch here, so a failing script leaves the method before the step is
            // reported complete.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_51_03.projectResourcePathPrefix_ConvertTo1_51_03 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    }
}
