/*
 * Maps a daylighting set point level assignment record onto the level assignment table. The common
 * identity and ordering columns go in first, then calibration state, target light level, level and
 * dual-stage level. Both a set point definition reference and a set point number are written, as
 * separate columns. Instance provides the shared writer, and GetDataDictionary produces a fresh
 * dictionary of column values per call.
 */
using System.Collections.Generic;

using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class DaylightingSetPointLevelAssignmentSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();

        public DaylightingSetPointLevelAssignmentSQLiteDataWriter()
        {
        }

        private static DaylightingSetPointLevelAssignmentSQLiteDataWriter instance = null;
        /// <summary>
        /// The static instance and lock belong to this class alone. The lock is entered only while
        /// the instance is still null.
        /// </summary>
        public static DaylightingSetPointLevelAssignmentSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new DaylightingSetPointLevelAssignmentSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get
            {
                return Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SQLiteTables.DaylightingSetpointLevelAssignment;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // For null or any other record type, the as cast yields null and the method returns an
            // empty dictionary.
            DaylightingSetPointLevelAssignmentData daylightingSetPointLevelAssignmentData = dataObject as DaylightingSetPointLevelAssignmentData;

            Dictionary<string, object> propertyValues = new();

            if (daylightingSetPointLevelAssignmentData != null)
            {
                // Keys are column enum member names, so ObjectId becomes "ObjectId". Each name may
                // appear only once, because Add throws on a duplicate key.
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingSetPointLevelAssignmentTableColumns.ObjectId.ToString(), daylightingSetPointLevelAssignmentData.ObjectID);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingSetPointLevelAssignmentTableColumns.ParentID.ToString(), daylightingSetPointLevelAssignmentData.ParentID);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingSetPointLevelAssignmentTableColumns.ParentType.ToString(), daylightingSetPointLevelAssignmentData.ParentType);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingSetPointLevelAssignmentTableColumns.Etag.ToString(), daylightingSetPointLevelAssignmentData.Etag);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingSetPointLevelAssignmentTableColumns.SortOrder.ToString(), daylightingSetPointLevelAssignmentData.SortOrder);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingSetPointLevelAssignmentTableColumns.IsCalibrated.ToString(), daylightingSetPointLevelAssignmentData.IsCalibrated);
                // TargetLightLevel, Level and DualStageLevel are three separate values, copied
                // without conversion or range checks.
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingSetPointLevelAssignmentTableColumns.TargetLightLevel.ToString(), daylightingSetPointLevelAssignmentData.TargetLightLevel);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingSetPointLevelAssignmentTableColumns.Level.ToString(), daylightingSetPointLevelAssignmentData.Level);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingSetPointLevelAssignmentTableColumns.DualStageLevel.ToString(), daylightingSetPointLevelAssignmentData.DualStageLevel);
                // The definition reference and the set point number are both stored. This method
                // does not check that they agree with each other.
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingSetPointLevelAssignmentTableColumns.RefDaylightingSetPointDefinition.ToString(), daylightingSetPointLevelAssignmentData.RefDaylightingSetPointDefinition);
                // A matching record yields eleven entries, with SetPointNumber added last.
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingSetPointLevelAssignmentTableColumns.SetPointNumber.ToString(), daylightingSetPointLevelAssignmentData.SetPointNumber);
            }

            return propertyValues;
        }
    }
}
