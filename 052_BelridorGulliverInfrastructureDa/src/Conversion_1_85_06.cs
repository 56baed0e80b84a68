/*
 * Takes a project database from 1.85.05 to 1.85.06 by executing one bundled SQL script and then
 * reporting its single step to the version manager.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    static class Conversion_1_85_06
    {
        #region Private Readonly Fields

        /// <summary>
        /// Ends in a dot so the appended file name forms a complete resource name.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_85_06 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_85_06.ProjectUpdateScripts.";

        #endregion

        #region Private Fields

        // ProjectProgressInfo adds a new step...
        // A total of 1 new step, to total N+1
        internal const Int32 projectStepCount = 1;

        #endregion

        #region Internal Methods

        internal static void PerformProjectConversion1_85_05To1_85_06(IDBConversionInformation sqlConversionInformation)
        {
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_85_06 + "Synchronization.sql");
                // Reached only after the script returns; one call per declared step.
                DatabaseVersionManager.OnConversionStepCompletedInternal();
            }
        }
        #endregion
    }
}
