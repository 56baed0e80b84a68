/*
 * Builds the row values for the RF property-address table from an RFPropertyAddressData object.
 * One shared writer is created lazily through Instance. SQLiteTable names the target table.
 * GetDataDictionary maps fourteen columns: the object's identity, parent, ETag and sort order, its
 * component numbers and device ID, the ID it is linked to, and the address, type, size and info ID
 * of the property.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class RFPropertyAddressSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// This lock is private to this class, so concurrent first use of different writer types
        /// does not serialise on one lock.
        /// </summary>
        private static readonly object objectLock = new object();
        private static RFPropertyAddressSQLiteDataWriter instance;
        public static RFPropertyAddressSQLiteDataWriter Instance
        {
            get
            {
                // The outer null test avoids locking on later calls. The inner test under the lock
                // lets only the first thread to enter construct the writer, so later arrivals
                // reuse it.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new RFPropertyAddressSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }


        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.RfPropertyAddress;
        /// <summary>
        /// Gives back an empty dictionary if dataObject is null or is a different data type, since
        /// the as cast then yields null and the fill block is skipped.
        /// </summary>
        protected override Dictionary<string, Object> GetDataDictionary(IDataObject dataObject)
        {
            RFPropertyAddressData rfPropertyAddressData = dataObject as RFPropertyAddressData;
            Dictionary<string, object> myDict = new Dictionary<string, object>();

            // A matching object always produces exactly fourteen entries, because the adds below
            // are unconditional.
            if (rfPropertyAddressData != null)
            {
                // Each key is the ToString text of a column identifier. Dictionary.Add throws on a
                // repeated key, so two identifiers must never give the same text.
                myDict.Add(SQLiteDBInfo.RFPropertyAddressTableColumns.ObjectID.ToString(), rfPropertyAddressData.ObjectID);
                myDict.Add(SQLiteDBInfo.RFPropertyAddressTableColumns.ParentID.ToString(), rfPropertyAddressData.ParentID);
                myDict.Add(SQLiteDBInfo.RFPropertyAddressTableColumns.ParentType.ToString(), rfPropertyAddressData.ParentType);
                myDict.Add(SQLiteDBInfo.RFPropertyAddressTableColumns.Etag.ToString(), rfPropertyAddressData.Etag);
                myDict.Add(SQLiteDBInfo.RFPropertyAddressTableColumns.SortOrder.ToString(), rfPropertyAddressData.SortOrder);
                myDict.Add(SQLiteDBInfo.RFPropertyAddressTableColumns.DeviceComponentNumber.ToString(), rfPropertyAddressData.DeviceComponentNumber);
                myDict.Add(SQLiteDBInfo.RFPropertyAddressTableColumns.CommMasterComponentNumber.ToString(), rfPropertyAddressData.CommMasterComponentNumber);
                myDict.Add(SQLiteDBInfo.RFPropertyAddressTableColumns.CommMasterDeviceID.ToString(), rfPropertyAddressData.CommMasterDeviceID);
                // LinkAssignedToID, PropertyAddress, PropertyType and PropertySize are copied as
                // they are, with no lookup or validation here.
                myDict.Add(SQLiteDBInfo.RFPropertyAddressTableColumns.LinkAssignedToID.ToString(), rfPropertyAddressData.LinkAssignedToID);
                myDict.Add(SQLiteDBInfo.RFPropertyAddressTableColumns.PropertyAddress.ToString(), rfPropertyAddressData.PropertyAddress);
                myDict.Add(SQLiteDBInfo.RFPropertyAddressTableColumns.PropertyType.ToString(), rfPropertyAddressData.PropertyType);
                myDict.Add(SQLiteDBInfo.RFPropertyAddressTableColumns.PropertySize.ToString(), rfPropertyAddressData.PropertySize);
                myDict.Add(SQLiteDBInfo.RFPropertyAddressTableColumns.RefComponentNumber.ToString(), rfPropertyAddressData.RefComponentNumber);
                // RFPropertyAddressInfoID is stored as an ordinary column next to ObjectID;
                // nothing here ties the two together.
                myDict.Add(SQLiteDBInfo.RFPropertyAddressTableColumns.RFPropertyAddressInfoID.ToString(), rfPropertyAddressData.RFPropertyAddressInfoID);
            }
            return myDict;
        }
    }
}
