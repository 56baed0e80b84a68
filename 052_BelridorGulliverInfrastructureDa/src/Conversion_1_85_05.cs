/*
 * Advances a project database from 1.85.04 to 1.85.05: one bundled SQL script runs, after which
 * one conversion step is marked complete.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    static class Conversion_1_85_05
    {
        #region Private Readonly Fields

        /// <summary>
        /// Appending Synchronization.sql to this dotted prefix gives the resource name used below.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_85_05 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_85_05.ProjectUpdateScripts.";

        #endregion

        #region Private Fields

        // ProjectProgressInfo adds a new step...
        // A total of 1 new step, to total N+1
        internal const Int32 projectStepCount = 1;

        #endregion

        #region Internal Methods

        /// <summary>
        /// Makes no version or product check; every call runs the script.
        /// </summary>
        internal static void PerformProjectConversion1_85_04To1_85_05(IDBConversionInformation sqlConversionInformation)
        {
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_85_05 + "Synchronization.sql");
                // One step reported, as projectStepCount declares.
                DatabaseVersionManager.OnConversionStepCompletedInternal();
            }
        }
        #endregion
    }
}
