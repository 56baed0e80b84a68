/*
 * Builds the row values for the radio-controller table from an RFControllerData object, through
 * one writer shared across callers and created on first use of Instance. SQLiteTable names the
 * target table. GetDataDictionary pairs each column identifier's text with the matching property
 * of the controller, including its component numbers, RF channel and desense setting.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class RFControllerSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// This lock is private to this writer type, so the lazy creation below is serialised only
        /// against itself.
        /// </summary>
        private static readonly object objectLock = new object();
        private static RFControllerSQLiteDataWriter instance;
        public static RFControllerSQLiteDataWriter Instance
        {
            get
            {
                // Checking before and again inside the lock means the lock is taken only while no
                // writer exists yet, and only one thread's new writer is stored.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new RFControllerSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }


        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.RfController;
        /// <summary>
        /// A null argument or one that is not an RFControllerData yields an empty dictionary, not
        /// an exception.
        /// </summary>
        protected override Dictionary<string, Object> GetDataDictionary(IDataObject dataObject)
        {
            RFControllerData rfControllerData = dataObject as RFControllerData;
            Dictionary<string, object> myDict = new Dictionary<string, object>();

            // With a valid controller the dictionary holds ten entries. Keys come from each column
            // identifier's ToString, and Add would throw if two of them produced the same text.
            if (rfControllerData != null)
            {
                myDict.Add(SQLiteDBInfo.RFControllerTableColumns.ObjectID.ToString(), rfControllerData.ObjectID);
                myDict.Add(SQLiteDBInfo.RFControllerTableColumns.ParentID.ToString(), rfControllerData.ParentID);
                myDict.Add(SQLiteDBInfo.RFControllerTableColumns.ParentType.ToString(), rfControllerData.ParentType);
                myDict.Add(SQLiteDBInfo.RFControllerTableColumns.Etag.ToString(), rfControllerData.Etag);
                myDict.Add(SQLiteDBInfo.RFControllerTableColumns.SortOrder.ToString(), rfControllerData.SortOrder);
                myDict.Add(SQLiteDBInfo.RFControllerTableColumns.DeviceComponentNumber.ToString(), rfControllerData.DeviceComponentNumber);
                // Column identifiers and property names are used exactly as they are spelled. Each
                // pair is matched by hand, so a renamed property or column must be changed here as
                // well.
                myDict.Add(SQLiteDBInfo.RFControllerTableColumns.CommmunicationsMasterComponentNumber.ToString(), rfControllerData.CommmunicationsMasterComponentNumber);
                myDict.Add(SQLiteDBInfo.RFControllerTableColumns.CommunicationsMasterDeviceId.ToString(), rfControllerData.CommunicationsMasterDeviceID);
                myDict.Add(SQLiteDBInfo.RFControllerTableColumns.RfChannel.ToString(), rfControllerData.RfChannel);
                myDict.Add(SQLiteDBInfo.RFControllerTableColumns.DesenseRadio.ToString(), rfControllerData.DesenseRadio);
            }
            return myDict;
        }
    }
}
