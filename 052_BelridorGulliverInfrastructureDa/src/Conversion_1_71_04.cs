/*
 * Upgrades a project database in two reported steps. PreSync.sql runs first. A stored-procedure
 * query then lists processors, and the rows are gathered into one user-facing message. If at least
 * one row comes back, that message is stored as an IncorrectLinkTypeIdentified conversion message
 * and Synchronization.sql runs. PostSync.sql always runs last. The local variables carry state
 * from the read loop to the decision that follows it.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversions applicable to project database
    /// </summary>
    static class Conversion_1_71_04
    {
        internal const string projectResourcePathPrefix_ConvertTo1_71_04 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_04.ProjectUpdateScripts.";

        //Don't forget to update this value if you are adding or removing any conversion steps.
        internal const int projectStepCount = 2;

        /// <summary>
        /// Combine operation conversion
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion information of the project SQL database in correct order</param>
        internal static void PerformProjectConversion1_71_03To1_71_04(IDBConversionInformation sqlConversionInformation)
        {
            // Holds a single entry under key "0", which is added only when processors were found.
            Dictionary<string, object> parameterList = new Dictionary<string, object>();
            StringBuilder message = new StringBuilder();
            // This is set to true by the first row read; it alone decides whether the message is
            // stored and whether Synchronization.sql runs.
            bool foundRecord = false;

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_04 + "PreSync.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // The query runs after PreSync.sql has completed, so it reads the database as that
            // script left it. The provider is disposed when the block ends.
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_ProcessorsWithIncorrectLinks"))
            {
                IBelridorDataReader belridorDataReader = dbProvider.ExecuteReader();

                // The heading is always appended, but the builder is used only when at least one
                // row exists.
                message.Append("Following processors had incompatible links whose link type is now changed to QS link.");
                while (belridorDataReader.Read())
                {
                    foundRecord = true;
                    // Each row starts with a line break, which keeps the heading on the first line
                    // and puts every processor on its own line.
                    message.AppendLine();
                    string separator = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.InfrastructureDatabaseFramework_LABEL_Separator, (CultureInfo)null);
                    string floorName = belridorDataReader.GetString("FloorName");
                    // A null or empty floor name is skipped along with its separator. For example,
                    // a row with floor "F1", area "A", and processor "P" gives "F1<sep>A<sep>P",
                    // and the same row with no floor gives "A<sep>P".
                    if (!string.IsNullOrEmpty(floorName))
                    {
                        message.Append(floorName);
                        message.Append(separator);
                    }
                    message.Append(belridorDataReader.GetString("AreaName"));
                    message.Append(separator);
                    message.Append(belridorDataReader.GetString("ProcessorName"));
                }
            }

            if (foundRecord)
            {
                // The StringBuilder object itself is stored as the value, not a string made from
                // it.
                parameterList.Add("0", message);
                DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.IncorrectLinkTypeIdentified, parameterList);

                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_04 + "Synchronization.sql");
            }

            // PostSync.sql and the second step report happen whether or not any processor was
            // found.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_04 + "PostSync.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
