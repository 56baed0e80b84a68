/*
 * Builds the row values for the scene-controller table from a SceneControllerData object. A single
 * writer is shared and is created on the first read of Instance. SQLiteTable names the target
 * table. GetDataDictionary maps nine columns: identity, parent link, ETag, sort order, the device
 * and communication-master component numbers, the master device ID and the scene-save option.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class SceneControllerSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// This lock belongs to this writer type alone and guards only the creation of its
        /// instance.
        /// </summary>
        private static readonly object objectLock = new object();
        private static SceneControllerSQLiteDataWriter instance;
        public static SceneControllerSQLiteDataWriter Instance
        {
            get
            {
                // The instance is tested twice. The first test avoids locking on every call, and
                // the second, under the lock, keeps a thread that waited from building another
                // writer.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new SceneControllerSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }


        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.SceneController;
        /// <summary>
        /// If dataObject is null or not a SceneControllerData, the cast gives null and an empty
        /// dictionary is returned.
        /// </summary>
        protected override Dictionary<string, Object> GetDataDictionary(IDataObject dataObject)
        {
            SceneControllerData sceneControllerData = dataObject as SceneControllerData;
            Dictionary<string, object> myDict = new Dictionary<string, object>();

            // For a matching object exactly nine entries are added. Their keys are the ToString
            // texts of the column identifiers, so two identifiers with the same text would make
            // Add throw.
            if (sceneControllerData != null)
            {
                myDict.Add(SQLiteDBInfo.SceneControllerTableColumns.ObjectID.ToString(), sceneControllerData.ObjectID);
                myDict.Add(SQLiteDBInfo.SceneControllerTableColumns.ParentID.ToString(), sceneControllerData.ParentID);
                myDict.Add(SQLiteDBInfo.SceneControllerTableColumns.ParentType.ToString(), sceneControllerData.ParentType);
                myDict.Add(SQLiteDBInfo.SceneControllerTableColumns.Etag.ToString(), sceneControllerData.Etag);
                myDict.Add(SQLiteDBInfo.SceneControllerTableColumns.SortOrder.ToString(), sceneControllerData.SortOrder);
                myDict.Add(SQLiteDBInfo.SceneControllerTableColumns.DeviceComponentNumber.ToString(), sceneControllerData.DeviceComponentNumber);
                // The column identifier CommunicationMasterDeviceId is paired with the property
                // CommunicationMasterDeviceID. The pairing is written by hand, so both sides must
                // be kept in step when either is renamed.
                myDict.Add(SQLiteDBInfo.SceneControllerTableColumns.CommunicationMasterComponentNumber.ToString(), sceneControllerData.CommunicationMasterComponentNumber);
                myDict.Add(SQLiteDBInfo.SceneControllerTableColumns.CommunicationMasterDeviceId.ToString(), sceneControllerData.CommunicationMasterDeviceID);
                myDict.Add(SQLiteDBInfo.SceneControllerTableColumns.SceneSaveOption.ToString(), sceneControllerData.SceneSaveOption);
            }
            return myDict;
        }
    }
}
