/*
 * Converts the composite data store rather than the project database: the resource prefix points
 * at the CompositeDataStoreUpdateScripts folder. It runs one Synchronization.sql and reports one
 * step, matching compositeDataStoreStepCount.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversions applicable to project CompositeDataStore database.
    /// </summary>
    static class Conversion_1_71_07
    {
        /// <summary>
        /// The final folder segment is CompositeDataStoreUpdateScripts, not ProjectUpdateScripts,
        /// so scripts here resolve separately from project scripts with the same file name.
        /// </summary>
        internal const string compositeDataStoreResourcePathPrefix_ConvertTo1_71_07 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_07.CompositeDataStoreUpdateScripts.";

        //Don't forget to update this value if you are adding or removing any conversion steps.
        internal const int compositeDataStoreStepCount = 1;

        /// <summary>
        /// Combine operation conversion
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion information of the CompositeDataStore SQL database in correct order</param>
        internal static void PerformCompositeDataStoreConversion1_71_06To1_71_07(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, compositeDataStoreResourcePathPrefix_ConvertTo1_71_07 + "Synchronization.sql");
            // One step is reported, matching compositeDataStoreStepCount, and only after the
            // script returns.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
