/*
 * Converts a project database from 1_76_03 to 1_76_04 by running this package's embedded
 * synchronization script and then reporting one completed step.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Class that contains the Conversions to convert a 1_76_03 NWK, CD, PROJECT into 1_76_04
    /// </summary>
    internal static class Conversion_1_76_04
    {
        #region PROJECT

        /// <summary>
        /// The resource name passed below begins with this prefix.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_76_04 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_76_04.ProjectUpdateScripts.";
        /// <summary>
        /// One step, matching the one completion call in the method.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        /// <summary>
        /// Runs the Project conversion 1_76_03 ==&gt; 1_76_04.
        /// </summary>
        /// <param name="sqlConversionInformation">The SQL conversion information.</param>
        internal static void PerformProjectConversion1_76_03To1_76_04(IDBConversionInformation sqlConversionInformation)
        {
            // The completion call is reached only if this script call returns without throwing.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_76_04.ProjectUpdateScripts.Synchronization.sql"
                    );
            // Called exactly once per run of the method.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
