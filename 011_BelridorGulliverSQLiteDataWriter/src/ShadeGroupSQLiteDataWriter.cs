/*
 * Maps a ShadeGroupData record onto the columns of one SQLite table, keyed by column enum member
 * names, behind a single shared writer instance. Instance creates the writer once under a lock,
 * SQLiteTable names the fixed target table, and GetDataDictionary builds the row values. A
 * non-matching or null data object produces an empty dictionary, while a matching one always
 * produces the same 25 keys.
 */
using System.Collections.Generic;
using InfoObjects = Belridor.Gulliver.InfoObjects;
using DataProviderObjects = Belridor.Gulliver.DataProviderObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class ShadeGroupSQLiteDataWriter : SQLiteDataWriterBase
    {

        #region Properties

        /// <summary>
        /// Static lock used only while the shared writer is first created.
        /// </summary>
        private static readonly object objectLock = new object();

        private static ShadeGroupSQLiteDataWriter instance;

        public static ShadeGroupSQLiteDataWriter Instance
        {
            get
            {
                // Double-checked creation: the outer test skips the lock once the writer exists,
                // and the inner one makes sure two threads racing past the outer test still end up
                // sharing one instance.
                if (instance == null)
                {
                    // Ensure thread safety
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new ShadeGroupSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Returns the same table member on every call, whatever data object is later mapped.
        /// </summary>
        public override InfoObjects.SQLiteDBInfo.SQLiteTables SQLiteTable
        { get { return InfoObjects.SQLiteDBInfo.SQLiteTables.ShadeGroup; } }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the key value pair dictionary from the data object needed to insert or update into the database
        /// </summary>
        /// <param name="dataObject">IDataobject to read and construct the dictionary object from</param>
        /// <returns>Dictionary of KeyValuePair</returns>
        protected override Dictionary<string, object> GetDataDictionary(DataProviderObjects.IDataObject dataObject)
        {
            // A failed as-cast leaves this null, so the block below is skipped and nothing is
            // added.
            DataProviderObjects.ShadeGroupData ShadeGroupDataObject = dataObject as DataProviderObjects.ShadeGroupData;
            Dictionary<string, object> keyValuePairs = new Dictionary<string, object>();
			
			if (ShadeGroupDataObject != null)
            {
                // The first five columns, ObjectID through SortOrder, are the same leading set
                // that the other writers here emit; the remaining columns are specific to shade
                // groups.
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeGroupTableColumns.ObjectID.ToString(), ShadeGroupDataObject.ObjectID);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeGroupTableColumns.ParentID.ToString(), ShadeGroupDataObject.ParentID);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeGroupTableColumns.ParentType.ToString(), ShadeGroupDataObject.ParentType);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeGroupTableColumns.Etag.ToString(), ShadeGroupDataObject.Etag);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeGroupTableColumns.SortOrder.ToString(), ShadeGroupDataObject.SortOrder);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeGroupTableColumns.IntegrationID.ToString(), ShadeGroupDataObject.IntegrationID);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeGroupTableColumns.Name.ToString(), ShadeGroupDataObject.Name);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeGroupTableColumns.ShadeGroupNumber.ToString(), ShadeGroupDataObject.ShadeGroupNumber);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeGroupTableColumns.ShadeTypeGui.ToString(), ShadeGroupDataObject.ShadeTypeGui);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeGroupTableColumns.ControlTypeID.ToString(), ShadeGroupDataObject.ControlTypeID);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeGroupTableColumns.FabricTypeGui.ToString(), ShadeGroupDataObject.FabricTypeGui);
                // Values are boxed into object and passed through unchanged, so a null property
                // becomes a null value in the dictionary rather than a missing key.
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeGroupTableColumns.BacNetID.ToString(), ShadeGroupDataObject.BACNetID);
                // The Hyperion and brightness-related settings IDs from here on are copied as
                // plain values; nothing here checks that the settings they point to exist.
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeGroupTableColumns.AssociatedHyperionWindowType.ToString(), ShadeGroupDataObject.AssociatedHyperionWindowType);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeGroupTableColumns.HyperionVisorLevel.ToString(), ShadeGroupDataObject.HyperionVisorLevel);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeGroupTableColumns.AssociatedHyperionShadowSettingsID.ToString(), ShadeGroupDataObject.AssociatedHyperionShadowSettingsID);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeGroupTableColumns.IsHyperionShadowSensorOverrideEnabled.ToString(), ShadeGroupDataObject.IsHyperionShadowSensorOverrideEnabled);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeGroupTableColumns.AssociatedBrightnessSettingsID.ToString(), ShadeGroupDataObject.AssociatedBrightnessSettingsID);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeGroupTableColumns.IsHyperionBrightnessSensorOverrideEnabled.ToString(), ShadeGroupDataObject.IsHyperionBrightnessSensorOverrideEnabled);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeGroupTableColumns.ShadeGroupAttributes.ToString(), ShadeGroupDataObject.ShadeGroupAttributes);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeGroupTableColumns.HyperionEveningScene.ToString(), ShadeGroupDataObject.HyperionEveningScene);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeGroupTableColumns.AssociatedIndirectBrightnessSettingsID.ToString(), ShadeGroupDataObject.AssociatedIndirectBrightnessSettingsID);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeGroupTableColumns.AssociatedHoldVisorSettingsID.ToString(), ShadeGroupDataObject.AssociatedHoldVisorSettingsID);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeGroupTableColumns.IsHoldVisorSettingsEnabled.ToString(), ShadeGroupDataObject.IsHoldVisorSettingsEnabled);

                // Key count: 23 entries from ObjectID to IsHoldVisorSettingsEnabled, plus
                // MyProjectsGUID and Xid, gives 25; adding a column needs a new enum member and a
                // new Add line, or this writer never supplies it.
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeGroupTableColumns.MyProjectsGUID.ToString(), ShadeGroupDataObject.MyProjectsGUID);

                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeGroupTableColumns.Xid.ToString(), ShadeGroupDataObject.Xid);

            }

            // A new dictionary is built on each call, so callers may alter the result without
            // affecting later calls.
            return keyValuePairs;
        }

        #endregion

    }
}
