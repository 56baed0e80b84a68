namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;

    /// <summary>
    /// The conversion steps for 1.69.03 to 1.69.04
    /// </summary>
    internal static class Conversion_1_69_04
    {
        #region Resource Path Names

        internal const string projectResourcePathPrefix_ConvertTo1_69_04 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_69_04.ProjectUpdateScripts.";

        #endregion Resource Path Names

        #region Step Count Definitions

        // The value of 3 refers to the end of the PreSync, Synchronization and PostSync steps
        internal const int projectStepCount = 3;

        #endregion Step Count Definitions

        #region Project Conversion

        internal static void PerformProjectConversion1_69_03To1_69_04(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_69_04 + "PreSync.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // Created fresh on each call, so this method adds at most this one entry to the
            // message store.
            var messageDictionary = new System.Collections.Generic.Dictionary<string, object>();
            // The using block disposes the provider once the count has been read.
            using (var findSwitchlegsForMRF26ND = DataAccessManager.NewProjectProvider("SEL_SWITCHLEGSTOUPDATEFORMRF26ND"))
            {
                // A count of zero or below adds no warning; the check runs after PreSync.sql and
                // before Synchronization.sql.
                if (findSwitchlegsForMRF26ND.ExecuteInt32Scalar() > 0)
                {
                    messageDictionary.Add("10", Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.Conversionmessage113));
                    // Stored with ConversionMessageType.Warn; the method goes on to
                    // Synchronization.sql whether or not a warning was added.
                    DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.Warn, messageDictionary);
                }
            }

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_69_04 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_69_04 + "PostSync.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Conversion
    }
}
