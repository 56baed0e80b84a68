/*
 * Maps a domain's settings record to the domain table. The columns cover identity and ordering,
 * time zone and location, default occupancy levels and timeouts, daylighting options, DALI
 * emergency test settings, failure notification delay, compatibility mode and the next object ID.
 * The writer exists once, created on first access, and GetDataDictionary produces either all 29
 * entries or none.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class DomainSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// Separate from the other writers' lock objects; it guards only this class's instance
        /// creation.
        /// </summary>
        private static readonly Object objectLock = new Object();

        private static DomainSQLiteDataWriter instance;
        public static DomainSQLiteDataWriter Instance
        {
            get
            {
                // Read without the lock, so calls after creation take no lock. The re-check under
                // the lock covers two threads that both saw null.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new DomainSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get
            {
                // Fixed for every DomainData; no record decides its own table.
                return SQLiteDBInfo.SQLiteTables.Domain;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Casting with as means a wrong type or a null input gives an empty map, not an
            // InvalidCastException or NullReferenceException.
            DomainData dataObjectConverted = dataObject as DomainData;
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

            if (dataObjectConverted != null)
            {
                // The first five columns (ObjectID, ParentID, ParentType, Etag, SortOrder) are the
                // same header set the emergency and nightlight mode writers also emit.
                dataDictionary.Add(SQLiteDBInfo.DomainTableColumns.ObjectID.ToString(), dataObjectConverted.ObjectID);
                dataDictionary.Add(SQLiteDBInfo.DomainTableColumns.ParentID.ToString(), dataObjectConverted.ParentID);
                dataDictionary.Add(SQLiteDBInfo.DomainTableColumns.ParentType.ToString(), dataObjectConverted.ParentType);
                dataDictionary.Add(SQLiteDBInfo.DomainTableColumns.Etag.ToString(), dataObjectConverted.Etag);
                dataDictionary.Add(SQLiteDBInfo.DomainTableColumns.SortOrder.ToString(), dataObjectConverted.SortOrder);
                // Time zone and location values are copied exactly as the DomainData holds them,
                // with no conversion or range check here.
                dataDictionary.Add(SQLiteDBInfo.DomainTableColumns.TimeZoneString.ToString(), dataObjectConverted.TimeZoneString);
                dataDictionary.Add(SQLiteDBInfo.DomainTableColumns.LatitudeTimesTen.ToString(), dataObjectConverted.LatitudeTimesTen);
                dataDictionary.Add(SQLiteDBInfo.DomainTableColumns.LongitudeTimesTen.ToString(), dataObjectConverted.LongitudeTimesTen);
                dataDictionary.Add(SQLiteDBInfo.DomainTableColumns.DefaultOccupiedLevel.ToString(), dataObjectConverted.DefaultOccupiedLevel);
                dataDictionary.Add(SQLiteDBInfo.DomainTableColumns.DefaultUnoccupiedLevel.ToString(), dataObjectConverted.DefaultUnoccupiedLevel);
                dataDictionary.Add(SQLiteDBInfo.DomainTableColumns.GracePeriod.ToString(), dataObjectConverted.GracePeriod);
                dataDictionary.Add(SQLiteDBInfo.DomainTableColumns.PreCondition.ToString(), dataObjectConverted.PreCondition);
                dataDictionary.Add(SQLiteDBInfo.DomainTableColumns.DefaultTimeout.ToString(), dataObjectConverted.DefaultTimeout);
                dataDictionary.Add(SQLiteDBInfo.DomainTableColumns.DefaultAfterHoursTimeout.ToString(), dataObjectConverted.DefaultAfterHoursTimeout);
                dataDictionary.Add(SQLiteDBInfo.DomainTableColumns.DefaultWarningLevelTimeout.ToString(), dataObjectConverted.DefaultWarningLevelTimeout);
                dataDictionary.Add(SQLiteDBInfo.DomainTableColumns.OccGroupsUseDefaultValue.ToString(), dataObjectConverted.OccGroupsUseDefaultValue);
                // The key keeps the enum member's own spelling, stopQSShadesIfMoving with a
                // lowercase s, while the property is StopQSShadesIfMoving. Dictionary keys compare
                // case-sensitively by default, so this exact spelling is the key.
                dataDictionary.Add(SQLiteDBInfo.DomainTableColumns.StopQsShadesIfMoving.ToString(), dataObjectConverted.StopQSShadesIfMoving);
                dataDictionary.Add(SQLiteDBInfo.DomainTableColumns.DaylightingToOff.ToString(), dataObjectConverted.DaylightingToOff);
                dataDictionary.Add(SQLiteDBInfo.DomainTableColumns.DaylightingAlwaysEnabled.ToString(), dataObjectConverted.DaylightingAlwaysEnabled);
                dataDictionary.Add(SQLiteDBInfo.DomainTableColumns.DaylightingPropertiesDefinitionLevel.ToString(), dataObjectConverted.DaylightingPropertiesDefinitionLevel);
                dataDictionary.Add(SQLiteDBInfo.DomainTableColumns.BaseAddress.ToString(), dataObjectConverted.BaseAddress);
                // DALI settings are copied one to one. Nothing here ties the test recurrences or
                // prolong time to the automatic assignment flag.
                dataDictionary.Add(SQLiteDBInfo.DomainTableColumns.DaliEmergencyGroupAssignmentAutomatic.ToString(), dataObjectConverted.DALIEmergencyGroupAssignmentAutomatic);
                dataDictionary.Add(SQLiteDBInfo.DomainTableColumns.DaliFunctionTestRecurrence.ToString(), dataObjectConverted.DALIFunctionTestRecurrence);
                dataDictionary.Add(SQLiteDBInfo.DomainTableColumns.DaliDurationTestRecurrence.ToString(), dataObjectConverted.DALIDurationTestRecurrence);
                dataDictionary.Add(SQLiteDBInfo.DomainTableColumns.DaliEmergencyProlongTime.ToString(), dataObjectConverted.DALIEmergencyProlongTime);
                dataDictionary.Add(SQLiteDBInfo.DomainTableColumns.LimitedRestrikeEnabled.ToString(), dataObjectConverted.LimitedRestrikeEnabled);
                dataDictionary.Add(SQLiteDBInfo.DomainTableColumns.FailureNotifyDelayInMinutes.ToString(), dataObjectConverted.FailureNotifyDelayInMinutes);
                dataDictionary.Add(SQLiteDBInfo.DomainTableColumns.SeenzaCompatibilityMode.ToString(), dataObjectConverted.SeenzaCompatibilityMode);
                // NextObjectId is stored with the rest of the domain row, so whatever counter
                // value the DomainData holds at write time is the value written.
                dataDictionary.Add(SQLiteDBInfo.DomainTableColumns.NextObjectID.ToString(), dataObjectConverted.NextObjectId);
            }

            // Each Add throws on a repeated key, so the 29 DomainTableColumns names used above
            // must all stay distinct.
            return dataDictionary;
        }
    }
}
