/*
 * Turns an EmitterControllerData object into a column-name to value dictionary for the
 * EmitterController table, through one shared writer created on first use. Instance hands out that
 * writer, SQLiteTable reports the target table, and GetDataDictionary builds the row from the
 * object's properties. Each key is the name of an EmitterControllerTableColumns member. Any other
 * object type yields an empty dictionary.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class EmitterControllerSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// Stays null until the first read of Instance; after that every caller gets this same
        /// object.
        /// </summary>
        private static EmitterControllerSQLiteDataWriter instance;
        /// <summary>
        /// Guards only the creation of instance; reads after creation take no lock.
        /// </summary>
        private static readonly object objectLock = new object();

        public static EmitterControllerSQLiteDataWriter Instance
        {
            get
            {
                // This outer check lets every call after the first return without locking.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // Checked again inside the lock because a second thread may have waited at
                        // the lock while the first one created the writer; without this check two
                        // writers would be built.
                        if (instance == null)
                        {
                            instance = new EmitterControllerSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.EmitterController; }
        }
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // The as cast gives null for a null argument or for any type other than
            // EmitterControllerData, so such input gets an empty dictionary instead of an
            // exception.
            EmitterControllerData emitterController = dataObject as EmitterControllerData;
            var dictionary = new Dictionary<string, object>();
            if (emitterController != null)
            {
                // Keys are enum member names; for example,
                // EmitterControllerTableColumns.Xid.ToString() gives "Xid". Each member is used
                // only once, since Dictionary.Add throws on a repeated key.
                dictionary.Add(SQLiteDBInfo.EmitterControllerTableColumns.ObjectID.ToString(), emitterController.ObjectID);
                dictionary.Add(SQLiteDBInfo.EmitterControllerTableColumns.ParentID.ToString(), emitterController.ParentID);
                dictionary.Add(SQLiteDBInfo.EmitterControllerTableColumns.ParentType.ToString(), emitterController.ParentType);
                dictionary.Add(SQLiteDBInfo.EmitterControllerTableColumns.Etag.ToString(), emitterController.Etag);
                dictionary.Add(SQLiteDBInfo.EmitterControllerTableColumns.SortOrder.ToString(), emitterController.SortOrder);

                dictionary.Add(SQLiteDBInfo.EmitterControllerTableColumns.DeviceComponentNumber.ToString(), emitterController.DeviceComponentNumber);
                dictionary.Add(SQLiteDBInfo.EmitterControllerTableColumns.CommMasterComponentNumber.ToString(), emitterController.CommMasterComponentNumber);
                dictionary.Add(SQLiteDBInfo.EmitterControllerTableColumns.CommMasterDeviceID.ToString(), emitterController.CommMasterDeviceID);
                dictionary.Add(SQLiteDBInfo.EmitterControllerTableColumns.CompositeEmitterControllerID.ToString(), emitterController.CompositeEmitterControllerID);
                dictionary.Add(SQLiteDBInfo.EmitterControllerTableColumns.EmergencyModeTypeID.ToString(), emitterController.EmergencyModeTypeID);
                dictionary.Add(SQLiteDBInfo.EmitterControllerTableColumns.EmergencyPowerOnStateID.ToString(), emitterController.EmergencyPowerOnStateID);
                dictionary.Add(SQLiteDBInfo.EmitterControllerTableColumns.DaylightingDesignType.ToString(), emitterController.DaylightingDesignType);
                dictionary.Add(SQLiteDBInfo.EmitterControllerTableColumns.DimmingCurveType.ToString(), emitterController.DimmingCurveType);
                dictionary.Add(SQLiteDBInfo.EmitterControllerTableColumns.InFixtureDaylightingGain.ToString(), emitterController.InFixtureDaylightingGain);
                dictionary.Add(SQLiteDBInfo.EmitterControllerTableColumns.Xid.ToString(), emitterController.Xid);
            }
            return dictionary;
        }
    }
}
