/*
 * Moves a project database from 1.71.17 to 1.71.18. It runs the embedded script
 * Update_TblPegasusLinkNode.sql and then reports one completed conversion step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_18
    {
        #region Resource paths and step info

        /// <summary>
        /// The script name is appended straight after the trailing dot, giving
        /// "...UpgradeTo_1_71_18.ProjectUpdateScripts.Update_TblPegasusLinkNode.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_18 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_18.ProjectUpdateScripts.";

        /// <summary>
        /// Equals the one step-completion call made below.
        /// </summary>
        internal const int projectStepCount = 1;
        #endregion
        #region Upgrade and implementation methods

        /// <summary>
        /// Because there is no try/catch, a failing script propagates before the step is reported.
        /// </summary>
        internal static void PerformProjectConversion1_71_17To1_71_18(IDBConversionInformation sqlConversionInformation)
        {
            // Update_TblPegasusLinkNode.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_18.projectResourcePathPrefix_ConvertTo1_71_18 + "Update_TblPegasusLinkNode.sql");

            // Increment the conversion step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
