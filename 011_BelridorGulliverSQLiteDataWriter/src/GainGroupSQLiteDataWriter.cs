/*
 * Builds the column-value map for a gain group record so it can be stored in the gain group table,
 * and exposes one lazily created writer through Instance. The map holds the shared identity
 * columns first and then the gain and photo sensor values, each copied straight from the matching
 * property with no conversion or range check.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class GainGroupSQLiteDataWriter : SQLiteDataWriterBase
    {
        #region Singleton
        private static readonly object objectLock = new object();
        private static GainGroupSQLiteDataWriter instance;

        /// <summary>
        /// Created on the first read under objectLock and returned unchanged on every later read.
        /// </summary>
        public static GainGroupSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new GainGroupSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion

        #region Configuration related
        /// <summary>
        /// Fixes the table this writer targets; it does not depend on the record passed in.
        /// </summary>
        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.GainGroup;
        #endregion

        #region Protected methods
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            Dictionary<string, object> dictGainGroupData = new ();

            // Anything that is not a GainGroupData, null included, skips every Add and yields an
            // empty map.
            if (dataObject is GainGroupData gainGroupData)
            {
                // Object ID, parent ID, parent type, etag and sort order are the same identity
                // columns that the function group and global preference writers emit.
                dictGainGroupData.Add(GainGroupTableColumns.ObjectID.ToString(), gainGroupData.ObjectID);
                dictGainGroupData.Add(GainGroupTableColumns.ParentID.ToString(), gainGroupData.ParentID);
                dictGainGroupData.Add(GainGroupTableColumns.ParentType.ToString(), gainGroupData.ParentType);
                dictGainGroupData.Add(GainGroupTableColumns.Etag.ToString(), gainGroupData.Etag);
                dictGainGroupData.Add(GainGroupTableColumns.SortOrder.ToString(), gainGroupData.SortOrder);
                dictGainGroupData.Add(GainGroupTableColumns.Name.ToString(), gainGroupData.Name);

                // No value is checked or converted here; a zero Gain or Hysteresis, for example,
                // is written as zero.
                dictGainGroupData.Add(GainGroupTableColumns.NormalizedValue.ToString(), gainGroupData.NormalizedValue);
                dictGainGroupData.Add(GainGroupTableColumns.Gain.ToString(), gainGroupData.Gain);
                dictGainGroupData.Add(GainGroupTableColumns.WorkPlaneLightLevelOff.ToString(), gainGroupData.WorkPlaneLightLevelOff);
                dictGainGroupData.Add(GainGroupTableColumns.XpjOn.ToString(), gainGroupData.XPJOn);
                dictGainGroupData.Add(GainGroupTableColumns.XpjOff.ToString(), gainGroupData.XPJOff);
                dictGainGroupData.Add(GainGroupTableColumns.Hysteresis.ToString(), gainGroupData.Hysteresis);
                dictGainGroupData.Add(GainGroupTableColumns.PhotoSensorReadingOn.ToString(), gainGroupData.PhotoSensorReadingOn);
                dictGainGroupData.Add(GainGroupTableColumns.PhotoSensorReadingOff.ToString(), gainGroupData.PhotoSensorReadingOff);
            }

            return dictGainGroupData;
        }
        #endregion
    }
}
