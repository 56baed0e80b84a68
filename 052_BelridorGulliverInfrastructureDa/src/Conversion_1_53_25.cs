/*
 * Applies one upgrade step by executing the embedded Synchronization.sql script with the supplied
 * conversion information, then signals that the step is done. No state is kept between calls, and
 * an exception from the script call leaves the notification unraised.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using static Belridor.Gulliver.Infrastructure.DatabaseFramework.ConversionUtilities;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class consists of all the upgarde or downgrade logic from version 1.53.24 to 1.53.25
    /// </summary>
    internal static class Conversion_1_53_25
    {

        #region Constants

        /// <summary>
        /// The file name Synchronization.sql is appended to this prefix to build the resource name
        /// of the script.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_53_25 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_53_25.ProjectUpdateScripts.";

        /// <summary>
        /// One step, matching the single completion call below.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion

        #region Upgrade Project from Version 1.53.24 to Version 1.53.25

        internal static void PerformProjectConversion1_53_24To1_53_25(IDBConversionInformation sqlConversionInformation)
        {
            ExecuteResourceAsScript(
                                        sqlConversionInformation,
                                        $"{projectResourcePathPrefix_ConvertTo1_53_25}Synchronization.sql"
                                   );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
