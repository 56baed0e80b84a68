/*
 * Runs the 1.63.16 to 1.63.17 project script and turns one specific SQL Server error number into a
 * localized message-dialog entry in the project conversion message store, so that error does not
 * propagate as an exception. The step is reported complete after the try/catch.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_63_17
    {
        internal const string projectResourcePathPrefix_ConvertTo1_63_17 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_63_17.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        // SQL error number for DAO dialog
        const int AddressNotProvidedTelneriaELIExceptionNumber = 513907;

        internal static void PerformProjectConversion1_63_16To1_63_17(IDBConversionInformation sqlConversionInformation)
        {
            try
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_63_17.projectResourcePathPrefix_ConvertTo1_63_17 + "Synchronization.sql");
            }
            catch(SqlException e)
            {
                // Only this number queues the dialog message; the dictionary key "0" carries the
                // localized address-not-provided text.
                if (e.Number == AddressNotProvidedTelneriaELIExceptionNumber)
                {
                    Dictionary<string, Object> messageParameterDictionary = new Dictionary<string, Object>();
                    messageParameterDictionary.Add("0", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.S_DBU_ADDRESS_NOT_PROVIDED_DIALOG_LOG, null));
                    DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(Belridor.Gulliver.Infrastructure.DatabaseFramework.ConversionMessageType.MessageDialog, messageParameterDictionary);
                }
                else
                {
                    throw;
                }
            }
            // Placed outside the try, so the step is counted both on success and after the matched
            // error has been handled.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
