/*
 * Fills the ButtonController table's column map from a ButtonControllerData object. The map covers
 * its identity, parent link, Etag, sort order, device and communications-master numbers, model
 * info ID, multi-tap time, wake-up-and-activate setting and Xid. A single writer is shared via
 * Instance.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class ButtonControllerSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        private static ButtonControllerSQLiteDataWriter instance = null;

        /// <summary>
        /// Lazy, double-checked creation: the lock is entered only while no writer exists yet.
        /// </summary>
        public static ButtonControllerSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new ButtonControllerSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable { get { return SQLiteDBInfo.SQLiteTables.ButtonController; } }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            var data = new Dictionary<string, object>();

            // A null or non-ButtonControllerData input gives null, and the map stays empty.
            var buttonControllerData = dataObject as ButtonControllerData;

            if (buttonControllerData != null)
            {
                // ObjectID is stored as ClientDeviceId, the same key the other writers use for it.
                data.Add(SQLiteDBInfo.ButtonControllerTableColumns.ClientDeviceId.ToString(), buttonControllerData.ObjectID);
                data.Add(SQLiteDBInfo.ButtonControllerTableColumns.ParentID.ToString(), buttonControllerData.ParentID);
                data.Add(SQLiteDBInfo.ButtonControllerTableColumns.ParentType.ToString(), buttonControllerData.ParentType);
                data.Add(SQLiteDBInfo.ButtonControllerTableColumns.Etag.ToString(), buttonControllerData.Etag);
                data.Add(SQLiteDBInfo.ButtonControllerTableColumns.SortOrder.ToString(), buttonControllerData.SortOrder);
                data.Add(SQLiteDBInfo.ButtonControllerTableColumns.DeviceComponentNumber.ToString(), buttonControllerData.DeviceComponentNumber);
                data.Add(SQLiteDBInfo.ButtonControllerTableColumns.CommunicationsMasterComponentNumber.ToString(), buttonControllerData.CommunicationsMasterComponentNumber);
                // Column and property spellings differ (CommunicationsMasterDeviceId versus
                // CommunicationsMasterDeviceID); the enum member decides the column name.
                data.Add(SQLiteDBInfo.ButtonControllerTableColumns.CommunicationsMasterDeviceId.ToString(), buttonControllerData.CommunicationsMasterDeviceID);
                data.Add(SQLiteDBInfo.ButtonControllerTableColumns.ModelInfoId.ToString(), buttonControllerData.ModelInfoID);
                // MultiTapTime and WakeUpAndActivate are copied unchanged, with no range or
                // default applied here.
                data.Add(SQLiteDBInfo.ButtonControllerTableColumns.MultitapTime.ToString(), buttonControllerData.MultiTapTime);
                data.Add(SQLiteDBInfo.ButtonControllerTableColumns.WakeUpAndActivate.ToString(), buttonControllerData.WakeUpAndActivate);
                // The XId column takes the Xid property. As with every entry, Dictionary.Add would
                // throw if the same column key were added twice.
                data.Add(SQLiteDBInfo.ButtonControllerTableColumns.XId.ToString(), buttonControllerData.Xid);
            }

            return data;
        }
    }
}
