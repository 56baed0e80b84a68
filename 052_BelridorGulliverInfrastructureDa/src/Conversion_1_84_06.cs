/*
 * Steps a project database from 1.84.05 to 1.84.06 with one bundled SQL script followed by one
 * progress report.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    static class Conversion_1_84_06
    {
        #region Private Readonly Fields

        /// <summary>
        /// Every resource this class requests is this prefix followed by a file name, here
        /// Synchronization.sql.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_84_06 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_84_06.ProjectUpdateScripts.";

        #endregion

        #region Private Fields

        // ProjectProgressInfo adds a new step...
        // A total of 1 new step, to total N+1
        internal const Int32 projectStepCount = 1;

        #endregion

        #region Internal Methods

        internal static void PerformProjectConversion1_84_05To1_84_06(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_84_06 + "Synchronization.sql");
            // Counts the one step declared by projectStepCount; reached only when the script
            // completes without throwing.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
        #endregion
    }
}
