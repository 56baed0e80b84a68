/*
 * Upgrades a project database from 1.86.00 to 1.86.01 by running one bundled SQL script with three
 * localized text parameters, then reporting one step. The parameter values come from the I18N
 * reader, so what the script receives depends on the localized strings available at conversion
 * time.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    static class Conversion_1_86_01
    {
        #region Internal Fields
        internal const String projectResourcePathPrefix_ConvertTo1_86_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_86_01.ProjectUpdateScripts.";
        #endregion
        #region Private Fields
        // ProjectProgressInfo adds a new step...
        // A total of 1 new step, to total N+1
        internal const Int32 projectStepCount = 1;
        #endregion

        #region Internal Methods

        internal static void PerformProjectConversion1_86_00To1_86_01(IDBConversionInformation sqlConversionInformation)
        {
            IBelridorI18NReaderInstance readerInstance = BelridorI18NReader.GetReader().GetInstance();
            KeyValuePair<String, Object>[] paramKeyValuePairArray = new KeyValuePair<String, Object>[3];
            // Prenote text plus a trailing space; with no ?? here, a null string still
            // concatenates to a single space, and a value such as "Clock" becomes "Clock ".
            paramKeyValuePairArray[0] = new KeyValuePair<String, Object>("@TimeClockName", (Object)(readerInstance.GetString(I18NStringKey.TimeClock_TimeClockName_prenote) + " "));
            // Asks for the string with an explicit null CultureInfo and substitutes an empty
            // string when null comes back.
            paramKeyValuePairArray[1] = new KeyValuePair<String, Object>("@FunctionTestName", (Object)(readerInstance.GetString(I18NStringKey.FunctionTest_FunctionTestName, (System.Globalization.CultureInfo)null) ?? ""));
            paramKeyValuePairArray[2] = new KeyValuePair<String, Object>("@DurationTestName", (Object)(readerInstance.GetString(I18NStringKey.DurationTest_DurationTestName, (System.Globalization.CultureInfo)null) ?? ""));

            {
                // Same call as the other upgrades, but with the parameter array passed as an extra
                // argument.
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_86_01 + "Synchronization.sql", paramKeyValuePairArray);
                DatabaseVersionManager.OnConversionStepCompletedInternal();
            }
        }
        #endregion
    }
}
