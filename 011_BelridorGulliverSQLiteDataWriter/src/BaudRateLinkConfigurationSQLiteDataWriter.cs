/*
 * Maps a BaudRateLinkConfigurationData object to the BaudRateLinkConfiguration table's columns.
 * The row holds its device component number, the communications master's component number and
 * device ID, and a baud-rate type ID. Column names come from
 * TableColumnsEnum.BaudRateLinkConfigurationTableColumns, reached through the SQLiteDBInfo
 * namespace import. One writer is shared via Instance.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.DataProviderObjects.DataObject;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class BaudRateLinkConfigurationSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        private static BaudRateLinkConfigurationSQLiteDataWriter instance = null;

        /// <summary>
        /// Double-checked lazy creation: a lock-free test once the writer is built, and a locked
        /// test to keep racing first callers to a single writer.
        /// </summary>
        public static BaudRateLinkConfigurationSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new BaudRateLinkConfigurationSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.BaudRateLinkConfiguration;

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Null or an object of another type yields null here and therefore an empty map.
            var baudRateLinkConfigurationData = dataObject as BaudRateLinkConfigurationData;

            var data = new Dictionary<string, object>();

            if (baudRateLinkConfigurationData != null)
            {
                // No Etag or SortOrder column is written for this table, and ObjectID fills
                // ClientDeviceId.
                data.Add(SQLiteDBInfo.TableColumnsEnum.BaudRateLinkConfigurationTableColumns.ClientDeviceId.ToString(), baudRateLinkConfigurationData.ObjectID);
                data.Add(SQLiteDBInfo.TableColumnsEnum.BaudRateLinkConfigurationTableColumns.ParentID.ToString(), baudRateLinkConfigurationData.ParentID);
                data.Add(SQLiteDBInfo.TableColumnsEnum.BaudRateLinkConfigurationTableColumns.ParentType.ToString(), baudRateLinkConfigurationData.ParentType);
                data.Add(SQLiteDBInfo.TableColumnsEnum.BaudRateLinkConfigurationTableColumns.DeviceComponentNumber.ToString(), baudRateLinkConfigurationData.DeviceComponentNumber);
                data.Add(SQLiteDBInfo.TableColumnsEnum.BaudRateLinkConfigurationTableColumns.CommMasterComponentNumber.ToString(), baudRateLinkConfigurationData.CommMasterComponentNumber);
                data.Add(SQLiteDBInfo.TableColumnsEnum.BaudRateLinkConfigurationTableColumns.CommMasterDeviceID.ToString(), baudRateLinkConfigurationData.CommMasterDeviceID);
                // The BaudRateType column takes BaudRateTypeID, so the type's ID is stored under a
                // column name without the ID suffix.
                data.Add(SQLiteDBInfo.TableColumnsEnum.BaudRateLinkConfigurationTableColumns.BaudRateType.ToString(), baudRateLinkConfigurationData.BaudRateTypeID);
            }

            return data;
        }
    }
}
