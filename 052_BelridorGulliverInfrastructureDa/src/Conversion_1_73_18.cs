/*
 * Upgrades a project database from 1.73.17 to 1.73.18 by running a script whose call returns a
 * flag. When the flag is true, the rows in the global temporary table ##DeletedZoneAssignments are
 * buffered, the table is dropped, and each row is logged. A localized warning about deleted
 * conflicting zone assignments is then stored under the key 1.73.18. One step is reported whether
 * or not the flag is set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.Configuration;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	[BelridorLogging]
	internal static partial class Conversion_1_73_18
	{
		internal const string projectResourcePathPrefix_ConvertTo1_73_18 =
			@"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_73_18.ProjectUpdateScripts.";

		/// <summary>
		/// Matches the single OnConversionStepCompletedInternal call, which runs on both branches
		/// of the flag.
		/// </summary>
		internal const int projectStepCount = 1;

		/// <summary>
		/// Performs the project conversion 1.73.17 to 1.73.18
		/// </summary>
		/// <param name="sqlConversionInformation">Conversion Information to do the conversion</param>
		internal static void PerformProjectConversion1_73_17To1_73_18(IDBConversionInformation sqlConversionInformation)
		{
			bool conversionWithReturn = ConversionUtilities.ExecuteResourceAsScriptWithReturn(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_73_18 + "Synchronization.sql", Array.Empty<KeyValuePair<string, object>>());
			
			// Only the returned flag decides whether the deleted-assignment logs and the warning
			// are produced.
			if (conversionWithReturn)
			{
				// Failures inside are caught and logged there, so the warning below is still
				// stored and the step is still reported.
				WriteAllConversionLogs();
				Dictionary<string, object> conversionMessageBindings = new Dictionary<string, object>();
				conversionMessageBindings.Add("1.73.18", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PROJECTDBCONVERSION__DeletedConflictingZoneAssignments, (CultureInfo)null));
				DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.WarningWithMyBelridorMessage, conversionMessageBindings);
			}

			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}

        /// <summary>
        /// Reads through the common project connection string rather than sqlConversionInformation.
        /// Rows are held in memory so that the table can be dropped before logging. Any exception
        /// is logged and swallowed; if the select fails, neither the drop nor any per-row log
        /// happens.
        /// </summary>
        internal static void WriteAllConversionLogs()
        {
            List<DeletedZoneMessage> deletedZoneMessages = new List<DeletedZoneMessage>();

            try
            {
                // In SQL Server the ## prefix marks a global temporary table, which this separate
                // connection can see; if the table is missing, the select throws into the catch
                // below.
                using (IDBProvider provider = DataAccessManager.NewSQLTextProvider("Select AreaName, ZoneName, AssignableObjectID from ##DeletedZoneAssignments", GulliverConfiguration.Instance.CommonProjectConnectionString, DataStorageType.SQLServer))
                {
                    IBelridorDataReader reader = provider.ExecuteReader();

                    while (reader.Read())
                    {
                        DeletedZoneMessage deletedZoneMessage = default(DeletedZoneMessage);
                        deletedZoneMessage.AreaName = reader.GetNotNullString("AreaName");
                        deletedZoneMessage.ZoneName = reader.GetNotNullString("ZoneName");
                        deletedZoneMessage.AssignableObjectID = reader.GetNotNullUInt32("AssignableObjectID");
                        deletedZoneMessages.Add(deletedZoneMessage);
                    }
                }

                //drop temp table as it is no longer needed
                using (IDBProvider provider = DataAccessManager.NewSQLTextProvider("DROP TABLE ##DeletedZoneAssignments", GulliverConfiguration.Instance.CommonProjectConnectionString, DataStorageType.SQLServer))
                {
                    provider.ExecuteNonQuery();
                }

                // Reached only after the drop succeeds, so a failed drop also suppresses every
                // per-row log.
                foreach (var deletedZoneMessage in deletedZoneMessages)
                {
                    Log.LogInformation("Delete zone assignments which conflict with area scene assignments conversion log. Deleted Zone Name : {ZoneName}, Area Name : {AreaName}, ZoneId : {AssignableObjectId}", deletedZoneMessage.ZoneName, deletedZoneMessage.AreaName, deletedZoneMessage.AssignableObjectID);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
            }
        }

        /// <summary>
        /// For Logger
        /// </summary>
        private class LogT { }
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;

        /// <summary>
        /// Holds one row of ##DeletedZoneAssignments; as a struct, each list entry is its own copy,
        /// built from default values.
        /// </summary>
        internal struct DeletedZoneMessage
        {
            internal string AreaName { get; set; }
            internal string ZoneName { get; set; }
            internal uint AssignableObjectID { get; set; }
        }
    }
}
