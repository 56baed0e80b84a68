/*
 * Moves a composite data store, not a project database, from 1.71.31 to 1.71.32. It runs
 * Synchronization.sql from the CompositeDataStoreUpdateScripts folder and reports one step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_32
    {
        #region Resource paths and step info

        /// <summary>
        /// Unlike the other versions, this points at CompositeDataStoreUpdateScripts, giving
        /// "...UpgradeTo_1_71_32.CompositeDataStoreUpdateScripts.Synchronization.sql".
        /// </summary>
        internal const string compositeDataStoreResourcePathPrefix_ConvertTo1_71_32 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_32.CompositeDataStoreUpdateScripts.";

        /// <summary>
        /// Counts composite-data-store steps: one, matching the report call below.
        /// </summary>
        internal const int compositeDataStoreStepCount = 1;
        #endregion
        #region Upgrade and implementation methods

        /// <summary>
        /// The step is reported only after the script call returns.
        /// </summary>
        internal static void PerformCompositeDataStoreConversion1_71_31To1_71_32(
            IDBConversionInformation sqlConversionInformation)
        {
            // Synchronization.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_32.compositeDataStoreResourcePathPrefix_ConvertTo1_71_32 + "Synchronization.sql");

            // Increment the conversion step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
