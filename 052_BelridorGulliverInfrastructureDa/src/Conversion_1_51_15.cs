/*
 * Upgrades a project database from 1.51.14 to 1.51.15 by running one embedded Synchronization.sql
 * script and then reporting one completed step to DatabaseVersionManager.
 */
#pragma warning disable SYSLIB1054

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_51_15
    {
        #region Fields

        /// <summary>
        /// The trailing dot lets this prefix be joined directly with a script file name to form the
        /// embedded resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_51_15 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_51_15.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        internal static void PerformProjectConversion1_51_14To1_51_15(IDBConversionInformation sqlConversionInformation)
        {
            // The step is counted only after this call returns; with no catch here, an exception
            // ends the method first.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_51_15.projectResourcePathPrefix_ConvertTo1_51_15 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    }
}
