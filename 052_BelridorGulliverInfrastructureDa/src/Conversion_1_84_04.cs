/*
 * Carries a project database from 1.84.03 to 1.84.04: one bundled SQL script runs, then a single
 * conversion step is reported as done.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_84_04
    {
        #region Private Readonly Fields

        /// <summary>
        /// The trailing dot lets the script file name be appended directly, giving the resource
        /// name ExecuteResourceAsScript receives.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_84_04 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_84_04.ProjectUpdateScripts.";

        #endregion

        #region Private Fields

        // ProjectProgressInfo adds a new step...
        // A total of 1 new step, to total N+1
        internal const Int32 projectStepCount = 1;

        #endregion

        #region Internal Methods

        internal static void PerformProjectConversion1_84_03To1_84_04(IDBConversionInformation sqlConversionInformation)
        {
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_84_04 + "Synchronization.sql");
                // One progress call per step; if the script throws, this line is never reached.
                DatabaseVersionManager.OnConversionStepCompletedInternal();                
            }
        }
        #endregion
    }
}
