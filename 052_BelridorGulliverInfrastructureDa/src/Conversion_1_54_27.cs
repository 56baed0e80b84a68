/*
 * Runs the embedded Synchronization.sql script with the given conversion information, then reports
 * the step as finished. Nothing is kept between calls, and the completion call runs only after the
 * script returns normally.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using static Belridor.Gulliver.Infrastructure.DatabaseFramework.ConversionUtilities;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class consists of all the upgarde or downgrade logic from version 1.54.26 to 1.54.27
    /// </summary>
    internal static class Conversion_1_54_27
    {

        #region Constants

        /// <summary>
        /// Synchronization.sql is appended to this prefix to build the resource name of the script.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_54_27 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_27.ProjectUpdateScripts.";

        /// <summary>
        /// Equals the one completion call made below.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion

        #region Upgrade Project from Version 1.54.26 to Version 1.54.27

        internal static void PerformProjectConversion1_54_26To1_54_27(IDBConversionInformation sqlConversionInformation)
        {
            ExecuteResourceAsScript(
                                        sqlConversionInformation,
                                        $"{projectResourcePathPrefix_ConvertTo1_54_27}Synchronization.sql"
                                   );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
