/*
 * Reads the processor's change log for everything after the last sync and turns it into a cleaned
 * list of entries, one per changed object. The select query keeps only the latest log row for each
 * object id and type. PopulateDBDataCollection then drops entries whose type has no property
 * builder and drops inserts later cancelled by a delete. It sends inserts that were also updated
 * as updates, and asks the matching builder to attach parent and property values. Extra queries
 * against the same table decide each case, and all removals happen after the pass.
 */
namespace Belridor.Gulliver.SQLiteDataReaders
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.DBDataProviders;
    using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
    using Belridor.PCDesigner.DatabaseAccessServices;

    using Microsoft.Extensions.Logging;

    [BelridorLogging]
    public class DatabaseModificationsSQLiteDataReader : ProcessorDBDataReaderBase
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        #region Members
        /// <summary>
        /// The sync point: only log rows with a later timestamp are read, both in the main query
        /// and in the per-object checks.
        /// </summary>
        private readonly UInt32 lastSyncTimestamp;
        #endregion

        #region Properties
        public override SQLiteTables SQLiteTable => SQLiteTables.DatabaseModifications;

        public override IList<string> TableColumns => Enum.GetNames(typeof(DatabaseModificationsTableColumns));
        #endregion

        #region Constructor

        public DatabaseModificationsSQLiteDataReader(UInt32 systemId, UInt32 lastSyncTimestamp) : base(systemId)
        {
            this.lastSyncTimestamp = lastSyncTimestamp;
        }
        #endregion

        #region Methods
        protected override string GetSelectQuery()
        {
            string selectQuery = base.GetSelectQuery();

            // B groups the log by object id and type and keeps groups newer than the last sync,
            // with their latest timestamp and highest modification id. The join returns the A row
            // that matches both. For example, object 7 logged as Insert (id 10) and then Update
            // (id 12) after the sync yields only the Update row.
            const string selectQueryFormat = "{0} A Join ( Select Max({6}) as MaxDMI, {1} as RefObjectID,{4} as RefObjectType, Max({2}) as LatestTimestamp From {3} Group by {1}, {4} Having {2} > '{5}') B On A.{1} = B.RefObjectID and A.{2} = B.LatestTimestamp  and B.RefObjectType = A.ObjectType and A.{6} = B.MaxDMI";

            // The timestamp is placed in quotes as the string GetISO8601FormatString returns, so
            // the comparison is between that string and the stored Timestamp.
            return string.Format(selectQueryFormat,
                selectQuery,
                TableDefaultColumns.ObjectID,
                DatabaseModificationsTableColumns.ModifiedTimestamp,
                SQLiteTables.DatabaseModifications,
                DatabaseModificationsTableColumns.ObjectType,
                lastSyncTimestamp.GetISO8601FormatString(),
                DatabaseModificationsTableColumns.DatabaseModificationsID);
        }
        protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader) => new DatabaseModificationsDBData(reader);

        protected override void PopulateDBDataCollection()
        {
            try
            {
                // Fills ProcessorDBDataCollection from the query above before any filtering.
                base.PopulateDBDataCollection();

                // Entries to drop are gathered here and removed after the loop, so the collection
                // is not changed while the foreach walks it.
                List<IProcessorDBData> invalidModifications = new List<IProcessorDBData>();

                foreach (DatabaseModificationsDBData databaseModificationsDBData in ProcessorDBDataCollection.Cast<DatabaseModificationsDBData>())
                {
                    // An object type counts as supported only if the factory returns a builder for
                    // it. Other types never reach the design tool.
                    if (IsObjectTypeSupportedForSync(databaseModificationsDBData.ObjectType) == false)
                    {
                        invalidModifications.Add(databaseModificationsDBData);
                        Log.LogInformation("Database Modification object with id: {ObjectId} and action: {DatabaseUpdateAction} is not considered for syncing as its object type: {ObjectType} is not supported.",
                            databaseModificationsDBData.ObjectID,
                            databaseModificationsDBData.DatabaseUpdateAction,
                            databaseModificationsDBData.ObjectType);
                        continue;
                    }

                    switch (databaseModificationsDBData.DatabaseUpdateAction)
                    {
                        case DatabaseUpdateActions.Insert:
                            // An insert followed by a delete after the last sync means the object
                            // no longer needs sending, so the insert is dropped.
                            using (IBelridorDataReader dataReader = GetDataReader(GetSelectQueryForObjectModifications(databaseModificationsDBData, DatabaseUpdateActions.Delete)))
                            {
                                if (dataReader.Read())
                                {
                                    invalidModifications.Add(databaseModificationsDBData);
                                }
                            }
                            // This is also true when an earlier Delete entry with the same
                            // ObjectID has already marked this one.
                            if (invalidModifications.Contains(databaseModificationsDBData))
                            {
                                break;
                            }
                            // An insert that was also updated is sent as an Update, so the builder
                            // adds the full property set instead of the insert subset.
                            using (IBelridorDataReader dataReader = GetDataReader(GetSelectQueryForObjectModifications(databaseModificationsDBData, DatabaseUpdateActions.Update)))
                            {
                                if (dataReader.Read())
                                {
                                    databaseModificationsDBData.DatabaseUpdateAction = DatabaseUpdateActions.Update;
                                }
                            }
                            FillPropertyData(databaseModificationsDBData);
                            break;
                        case DatabaseUpdateActions.Update:
                            FillPropertyData(databaseModificationsDBData);
                            break;
                        // The Delete entry itself is kept unless an insert after the sync exists.
                        case DatabaseUpdateActions.Delete:
                            using (IBelridorDataReader dataReader = GetDataReader(GetSelectQueryForObjectModifications(databaseModificationsDBData, DatabaseUpdateActions.Insert)))
                            {
                                if (dataReader.Read())
                                {
                                    // A delete that has an insert after the sync drops every entry
                                    // with this ObjectID, itself included. Entries are matched by
                                    // id and type, and the Contains check lists each one
                                    // once.
                                    invalidModifications.AddRange(ProcessorDBDataCollection.Where(data => data.ObjectID == databaseModificationsDBData.ObjectID && ((DatabaseModificationsDBData)data).ObjectType == databaseModificationsDBData.ObjectType && invalidModifications.Contains(data) == false));
                                    break;
                                }
                            }
                            break;
                    }
                }

                invalidModifications.ForEach(invalidModification => ProcessorDBDataCollection.Remove(invalidModification));
            }
            catch (Exception exception)
            {
                // Logs the failure and rethrows with the original stack, so callers still see it.
                Log.LogError(exception, "Error occurs while reading modification data from database");
                throw;
            }
        }

        /// <summary>
        /// Returns at most one row: the newest log row for this object id and type with the given
        /// action after the last sync. Callers only test whether Read finds a row.
        /// </summary>
        private string GetSelectQueryForObjectModifications(DatabaseModificationsDBData modifiedDBData, DatabaseUpdateActions updateAction)
        {
            // For object 42 and Delete, the filter reads ID = 42, ObjectType = the type's number,
            // DatabaseUpdateAction = Delete's number, and Timestamp after the sync string.
            const string selectQueryFormat = "Select {1} From {0} Where {1} = {2} and {3} = {4} and {5} = {6} and {7} > '{8}' Order by {7} desc LIMIT 1";

            return string.Format(selectQueryFormat,
                SQLiteTable,
                TableDefaultColumns.ObjectID,
                modifiedDBData.ObjectID,
                DatabaseModificationsTableColumns.ObjectType,
                (uint)modifiedDBData.ObjectType,
                DatabaseModificationsTableColumns.DatabaseUpdateAction,
                (uint)updateAction,
                DatabaseModificationsTableColumns.ModifiedTimestamp,
                lastSyncTimestamp.GetISO8601FormatString());
        }

        private void FillPropertyData(DatabaseModificationsDBData databaseModificationsDBData)
        {
            // The builder is disposed after use. A null builder means the type has no property
            // data, and the entry is left as it is.
            using (ITweakedPropertyDataBuilder propertyDataBuilder = TweakedPropertyDataReaderFactory.GetPropertyDataBuilder(SystemId, databaseModificationsDBData.ObjectType))
            {
                if (propertyDataBuilder == null)
                {
                    return;
                }
                propertyDataBuilder.PopulatePropertyData(databaseModificationsDBData);
            }
        }
        private bool IsObjectTypeSupportedForSync(ObjectType objectType)
        {
            using (ITweakedPropertyDataBuilder propertyDataBuilder = TweakedPropertyDataReaderFactory.GetPropertyDataBuilder(SystemId, objectType))
            {
                return propertyDataBuilder != null;
            }
        }
        #endregion
    }
}
