/*
 * Maps an EnclosureDeviceData object onto the EnclosureDevice table as a dictionary of column
 * names to values, using a single writer created lazily under a lock. Instance returns the writer,
 * and SQLiteTable fixes the table. GetDataDictionary copies each property into the entry keyed by
 * the matching EnclosureDeviceTableColumns member name. Null or wrongly typed input gives an empty
 * dictionary, so callers get no columns for it.
 */
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.DataProviderObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class EnclosureDeviceSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// Holds the one writer; it is null only until Instance first runs.
        /// </summary>
        private static EnclosureDeviceSQLiteDataWriter instance;
        /// <summary>
        /// Static and readonly, so every thread locks on the same object.
        /// </summary>
        private static readonly object objectLock = new object();

        public static EnclosureDeviceSQLiteDataWriter Instance
        {
            get
            {
                // Skips the lock on every read after the writer has been created.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // Repeated inside the lock so that a thread which blocked while another
                        // created the writer sees it here and does not build a second one.
                        if (instance == null)
                        {
                            instance = new EnclosureDeviceSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.EnclosureDevice; }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // The as cast leaves enclosureDevice null for null or other types, and the if below
            // then adds nothing.
            EnclosureDeviceData enclosureDevice = dataObject as EnclosureDeviceData;
            var dictionary = new Dictionary<string, object>();
            if (enclosureDevice != null)
            {
                // These columns are shared with the other writers: identity, parent link, Etag and
                // SortOrder.
                dictionary.Add(SQLiteDBInfo.EnclosureDeviceTableColumns.ObjectID.ToString(), enclosureDevice.ObjectID);
                dictionary.Add(SQLiteDBInfo.EnclosureDeviceTableColumns.ParentID.ToString(), enclosureDevice.ParentID);
                dictionary.Add(SQLiteDBInfo.EnclosureDeviceTableColumns.ParentType.ToString(), enclosureDevice.ParentType);
                dictionary.Add(SQLiteDBInfo.EnclosureDeviceTableColumns.Etag.ToString(), enclosureDevice.Etag);
                dictionary.Add(SQLiteDBInfo.EnclosureDeviceTableColumns.SortOrder.ToString(), enclosureDevice.SortOrder);
                // IntegrationId is spelled with "Id" here, while EmitterData uses IntegrationID;
                // the keys follow this table's enum names.
                dictionary.Add(SQLiteDBInfo.EnclosureDeviceTableColumns.IntegrationID.ToString(), enclosureDevice.IntegrationId);
                // Column DeviceName is filled from the Name property, so a rename on either side
                // must keep this pairing.
                dictionary.Add(SQLiteDBInfo.EnclosureDeviceTableColumns.DeviceName.ToString(), enclosureDevice.Name);
                dictionary.Add(SQLiteDBInfo.EnclosureDeviceTableColumns.ModelInfoID.ToString(), enclosureDevice.ModelInfoId);
                dictionary.Add(SQLiteDBInfo.EnclosureDeviceTableColumns.SerialNumber.ToString(), enclosureDevice.SerialNumber);
                dictionary.Add(SQLiteDBInfo.EnclosureDeviceTableColumns.ProgrammingID.ToString(), enclosureDevice.ProgrammingId);
                dictionary.Add(SQLiteDBInfo.EnclosureDeviceTableColumns.System.ToString(), enclosureDevice.System);
                dictionary.Add(SQLiteDBInfo.EnclosureDeviceTableColumns.ProcessorNumberOnSystem.ToString(), enclosureDevice.ProcessorNumberOnSystem);
                dictionary.Add(SQLiteDBInfo.EnclosureDeviceTableColumns.LinkNumberOnProc.ToString(), enclosureDevice.LinkNumberOnProc);
                dictionary.Add(SQLiteDBInfo.EnclosureDeviceTableColumns.RfDeviceSlot.ToString(), enclosureDevice.RFDeviceSlot);
                dictionary.Add(SQLiteDBInfo.EnclosureDeviceTableColumns.SerialNumberState.ToString(), enclosureDevice.SerialNumberState);
                dictionary.Add(SQLiteDBInfo.EnclosureDeviceTableColumns.HardwareRevision.ToString(), enclosureDevice.HardwareRevision);
                dictionary.Add(SQLiteDBInfo.EnclosureDeviceTableColumns.ModelIsLocked.ToString(), enclosureDevice.ModelIsLocked);
                dictionary.Add(SQLiteDBInfo.EnclosureDeviceTableColumns.CommunicationsMasterDeviceID.ToString(), enclosureDevice.CommunicationsMasterDeviceId);
                dictionary.Add(SQLiteDBInfo.EnclosureDeviceTableColumns.CommunicationsMasterDeviceType.ToString(), enclosureDevice.CommunicationsMasterDeviceType);
                dictionary.Add(SQLiteDBInfo.EnclosureDeviceTableColumns.NumComponents.ToString(), enclosureDevice.NumComponents);
                dictionary.Add(SQLiteDBInfo.EnclosureDeviceTableColumns.DeviceType.ToString(), enclosureDevice.DeviceType);
                dictionary.Add(SQLiteDBInfo.EnclosureDeviceTableColumns.DeviceClass.ToString(), enclosureDevice.DeviceClass);
                dictionary.Add(SQLiteDBInfo.EnclosureDeviceTableColumns.ManualProgrammed.ToString(), enclosureDevice.ManualProgrammed);
                // Every entry uses Dictionary.Add, which throws on a key that is already present,
                // so each column enum member may appear only once in this list.
                dictionary.Add(SQLiteDBInfo.EnclosureDeviceTableColumns.BACnetID.ToString(), enclosureDevice.BACnetID);
                dictionary.Add(SQLiteDBInfo.EnclosureDeviceTableColumns.Position.ToString(), enclosureDevice.Position);
                dictionary.Add(SQLiteDBInfo.EnclosureDeviceTableColumns.Notes.ToString(), enclosureDevice.Notes);
                dictionary.Add(SQLiteDBInfo.EnclosureDeviceTableColumns.PowerSupplyOutputAssignedToID.ToString(), enclosureDevice.PowerSupplyOutputAssignedToId);
                dictionary.Add(SQLiteDBInfo.EnclosureDeviceTableColumns.OrderOnCommunicationLink.ToString(), enclosureDevice.OrderOnCommunicationLink);
                dictionary.Add(SQLiteDBInfo.EnclosureDeviceTableColumns.IsSceneSaveEnabled.ToString(), enclosureDevice.IsSceneSaveEnabled);
            }
            // The dictionary is empty when the input was not an EnclosureDeviceData; otherwise it
            // holds all 29 columns above.
            return dictionary;
        }
    }
}
