/*
 * Runs the embedded Synchronization.sql through the script helper variant that returns a flag, and
 * aborts the conversion when that flag is true. Progress for the single step is reported only
 * after the script passes.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using static Belridor.Gulliver.Infrastructure.DatabaseFramework.ConversionUtilities;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class consists of all the upgarde or downgrade logic from version 1.54.17 to 1.54.18
    /// </summary>
    internal static class Conversion_1_54_18
    {

        #region Constants

        /// <summary>
        /// The script file name is appended to this prefix to form the resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_54_18 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_18.ProjectUpdateScripts.";

        /// <summary>
        /// One step, reported only once the script has passed.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion

        #region Upgrade Project from Version 1.54.17 to Version 1.54.18

        internal static void PerformProjectConversion1_54_17To1_54_18(IDBConversionInformation sqlConversionInformation)
        {
            // Only a true result throws; false lets the step complete normally.
            if (ExecuteResourceAsScriptWithReturn(
                                        sqlConversionInformation,
                                        $"{projectResourcePathPrefix_ConvertTo1_54_18}Synchronization.sql"
                                   ) == true)
            {
                // The localized exception text comes from the I18N reader, and throwing here
                // leaves the completion notification below unraised.
                throw new DatabaseConversionFailedException(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.Database_Conversion_1_54_176To1_54_18));
            }

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
