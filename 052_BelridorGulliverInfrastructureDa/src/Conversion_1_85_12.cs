/*
 * Brings a project database from 1.85.11 to 1.85.12 through a single bundled SQL script and a
 * single completed-step notification.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    static class Conversion_1_85_12
    {
        #region Private Readonly Fields

        /// <summary>
        /// Forms the resource name with the file name appended in the method; the dot is the
        /// separator.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_85_12 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_85_12.ProjectUpdateScripts.";

        #endregion

        #region Private Fields

        // ProjectProgressInfo adds a new step...
        // A total of 1 new step, to total N+1
        internal const Int32 projectStepCount = 1;

        #endregion

        #region Internal Methods

        internal static void PerformProjectConversion1_85_11To1_85_12(IDBConversionInformation sqlConversionInformation)
        {
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_85_12 + "Synchronization.sql");
                // Progress follows the script, once, matching projectStepCount; a throwing script
                // skips it.
                DatabaseVersionManager.OnConversionStepCompletedInternal();
            }
        }
        #endregion
    }
}
