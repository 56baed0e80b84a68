/*
 * Upgrades a project database from 1_75_02 to 1_75_03 by running two embedded scripts in a fixed
 * order and then reporting a single finished step. The two scripts together count as one step.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Class that contains the Conversions to convert a 1_75_02 NWK, CD, PROJECT into 1_75_03
    /// </summary>
    internal static class Conversion_1_75_03
    {
        #region PROJECT

        /// <summary>
        /// Both script names below begin with this prefix.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_75_03 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_75_03.ProjectUpdateScripts.";
        /// <summary>
        /// Stays 1 although two scripts run, because the method reports completion only once.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        /// <summary>
        /// Runs the Project conversion 1_75_02 ==&gt; 1_75_03.
        /// </summary>
        /// <param name="sqlConversionInformation">The SQL conversion information.</param>
        internal static void PerformProjectConversion1_75_02To1_75_03(IDBConversionInformation sqlConversionInformation)
        {
            // Runs first, and the second script starts only after this call has returned.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_75_03.ProjectUpdateScripts.AddSensorLinkAssociation.sql"
                );
            // If either script throws, the completion report below is skipped.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_75_03.ProjectUpdateScripts.Update_del_ObjectByObject.sql"
                );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
