/*
 * Moves a project database from 1.85.02 to 1.85.03 by running one bundled SQL script and then
 * signalling one completed conversion step.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    static class Conversion_1_85_03
    {
        #region Private Readonly Fields

        /// <summary>
        /// Combined with the file name Synchronization.sql; the trailing dot is the separator
        /// between the two.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_85_03 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_85_03.ProjectUpdateScripts.";

        #endregion

        #region Private Fields

        // ProjectProgressInfo adds a new step...
        // A total of 1 new step, to total N+1
        internal const Int32 projectStepCount = 1;

        #endregion

        #region Internal Methods

        internal static void PerformProjectConversion1_85_02To1_85_03(IDBConversionInformation sqlConversionInformation)
        {
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_85_03 + "Synchronization.sql");
                // Placed after the script so progress counts finished work; one call for
                // projectStepCount of 1.
                DatabaseVersionManager.OnConversionStepCompletedInternal();
            }
        }
        #endregion
    }
}
