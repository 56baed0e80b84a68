/*
 * Holds two separate upgrades from 1.70.06 to 1.70.07, one for a project database and one for a
 * composite data store. Each runs one embedded SQL script from its own resource folder,
 * ProjectUpdateScripts or CompositeDataStoreUpdateScripts, and reports one finished step. That
 * matches projectStepCount and compositeDataStoreStepCount, both 1. The two methods share no state
 * and neither calls the other.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversion steps for the transition from version 1.70.06 to version 1.70.07.
    /// </summary>
    internal static class Conversion_1_70_07
    {
        #region Project Scope ConvertTo1_70_07

        /// <summary>
        /// The prefix added to the beginning of the project resource name when the resource is accessed.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_70_07 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_07.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the conversion process from version 1.70.06 to version 1.70.07
        /// triggered on open.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform the slave database conversion from version 1.70.06 to version 1.70.07
        /// triggered on open.
        /// </summary>
        /// <param name="sqlConversionInformation"></param>
        internal static void PerformProjectConversion1_70_06To1_70_07(IDBConversionInformation sqlConversionInformation)
        {
            // In the project upgrade, the script is read from the ProjectUpdateScripts folder, and
            // the step is reported only if the script returns without throwing. An exception
            // leaves the method with nothing counted.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_07.ProjectUpdateScripts.Synchronization.sql"); DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Scope ConvertTo1_70_07

        #region CompositeDataStore Scope ConvertTo1_70_07

        /// <summary>
        /// The prefix added to the beginning of the project resource name when the resource is accessed.
        /// </summary>
        internal const string compositeDataStoreResourcePathPrefix_ConvertTo1_70_07 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_07.CompositeDataStoreUpdateScripts.";

        /// <summary>
        /// The number of steps in the conversion process from version 1.70.06 to version 1.70.07
        /// triggered on open.
        /// </summary>
        internal const int compositeDataStoreStepCount = 1;

        /// <summary>
        /// Perform the slave database conversion from version 1.70.06 to version 1.70.07
        /// triggered on open.
        /// </summary>
        /// <param name="sqlConversionInformation"></param>
        internal static void PerformCompositeDataStoreConversion1_70_06To1_70_07(IDBConversionInformation sqlConversionInformation)
        {
            // The composite data store upgrade follows the same pattern as the project method, but
            // its script comes from CompositeDataStoreUpdateScripts. The two Synchronization.sql
            // files are therefore different resources even though their file names match. An
            // exception skips the report and reaches the caller.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_07.CompositeDataStoreUpdateScripts.Synchronization.sql"); DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion CompositeDataStore Scope ConvertTo1_70_07
    }
}
