/*
 * Applies one Synchronization.sql to the composite data store, not to the project database, and
 * then reports the single step counted in compositeDataStoreStepCount. The resource name combines
 * the composite-store prefix with the file name.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversions applicable to project CompositeDataStore database.
    /// </summary>
    static class Conversion_1_71_09
    {
        /// <summary>
        /// The CompositeDataStoreUpdateScripts folder keeps these scripts apart from the
        /// project-database scripts of the same version family.
        /// </summary>
        internal const string compositeDataStoreResourcePathPrefix_ConvertTo1_71_09 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_09.CompositeDataStoreUpdateScripts.";

        //Don't forget to update this value if you are adding or removing any conversion steps.
        internal const int compositeDataStoreStepCount = 1;

        /// <summary>
        /// Combine operation conversion
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion information of the CompositeDataStore SQL database in correct order</param>
        internal static void PerformCompositeDataStoreConversion1_71_08To1_71_09(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, compositeDataStoreResourcePathPrefix_ConvertTo1_71_09 + "Synchronization.sql");
            // A single report here matches compositeDataStoreStepCount; a throwing script skips
            // it.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
