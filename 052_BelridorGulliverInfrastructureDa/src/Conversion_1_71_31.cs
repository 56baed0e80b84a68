/*
 * Moves a project database from 1.71.30 to 1.71.31. It runs no script and only reports one
 * completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_31
    {
        #region Resource paths and step info

        /// <summary>
        /// The method below makes no use of this prefix.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_31 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_31.ProjectUpdateScripts.";

        /// <summary>
        /// One, matching the single report call even though no script runs.
        /// </summary>
        internal const int projectStepCount = 1;
        #endregion
        #region Upgrade and implementation methods

        /// <summary>
        /// With no script call, reporting the step is the method's only effect.
        /// </summary>
        internal static void PerformProjectConversion1_71_30To1_71_31(IDBConversionInformation sqlConversionInformation)
        {
            // Increment the conversion step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
