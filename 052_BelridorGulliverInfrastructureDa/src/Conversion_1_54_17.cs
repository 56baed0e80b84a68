/*
 * Runs the embedded Synchronization.sql script for this upgrade, then signals that the step is
 * done. Nothing is stored between calls, and an exception from the script helper ends the method
 * before progress is reported.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using static Belridor.Gulliver.Infrastructure.DatabaseFramework.ConversionUtilities;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class consists of all the upgarde or downgrade logic from version 1.54.16 to 1.54.17
    /// </summary>
    internal static class Conversion_1_54_17
    {

        #region Constants

        /// <summary>
        /// Appending Synchronization.sql to this prefix gives the resource name passed to the
        /// helper.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_54_17 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_17.ProjectUpdateScripts.";

        /// <summary>
        /// Matches the one completion call below.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion

        #region Upgrade Project from Version 1.54.16 to Version 1.54.17

        internal static void PerformProjectConversion1_54_16To1_54_17(IDBConversionInformation sqlConversionInformation)
        {
            ExecuteResourceAsScript(
                                        sqlConversionInformation,
                                        $"{projectResourcePathPrefix_ConvertTo1_54_17}Synchronization.sql"
                                   );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
