/*
 * Maps a processor object to the 38 column values of the processor table and exposes one lazily
 * built writer. The whole mapping is a flat run of Add calls: identity and ordering first, then
 * name and model, placement on the system and link, hardware and device fields, network settings,
 * RS232 settings, and Xid last. No value is converted, defaulted or checked, so whatever the
 * properties hold, nulls included, goes into the dictionary as is.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.DataProviderObjects.DataObject;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class ProcessorSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        private static ProcessorSQLiteDataWriter instance = null;

        public static ProcessorSQLiteDataWriter Instance
        {
            get
            {
                // The outer check skips the lock after first use, and the inner one keeps racing
                // threads to a single writer.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new ProcessorSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }
        public override SQLiteTables SQLiteTable
        {
            get
            {
                return SQLiteTables.Processor;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {

            // A null argument or another type yields zero entries, so an empty result is the only
            // sign of a mismatch.
            ProcessorData processorData = dataObject as ProcessorData;
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
            if (processorData != null)
            {
                // Each key is the ToString name of a ProcessorTableColumns member. A new column
                // needs one member and one Add; repeating a member makes Add throw
                // ArgumentException, so nothing is returned.
                dataDictionary.Add(ProcessorTableColumns.ObjectID.ToString(), processorData.ObjectID);
                dataDictionary.Add(ProcessorTableColumns.ParentID.ToString(), processorData.ParentID);
                dataDictionary.Add(ProcessorTableColumns.ParentType.ToString(), processorData.ParentType);
                dataDictionary.Add(ProcessorTableColumns.Etag.ToString(), processorData.Etag);
                dataDictionary.Add(ProcessorTableColumns.SortOrder.ToString(), processorData.SortOrder);
                // IntegrationId, ModelInfoId, SerialNumber and ProgrammingId are separate columns,
                // and none is derived from another here.
                dataDictionary.Add(ProcessorTableColumns.IntegrationID.ToString(), processorData.IntegrationId);
                dataDictionary.Add(ProcessorTableColumns.Name.ToString(), processorData.Name);
                dataDictionary.Add(ProcessorTableColumns.ModelInfoID.ToString(), processorData.ModelInfoId);
                dataDictionary.Add(ProcessorTableColumns.SerialNumber.ToString(), processorData.SerialNumber);
                dataDictionary.Add(ProcessorTableColumns.ProgrammingID.ToString(), processorData.ProgrammingId);
                dataDictionary.Add(ProcessorTableColumns.System.ToString(), processorData.System);
                // ProcessorNumberOnSystem, LinkNumberOnProc and RFDeviceSlot are copied raw, with
                // no range check against each other or against NumComponents.
                dataDictionary.Add(ProcessorTableColumns.ProcessorNumberOnSystem.ToString(), processorData.ProcessorNumberOnSystem);
                dataDictionary.Add(ProcessorTableColumns.LinkNumberOnProc.ToString(), processorData.LinkNumberOnProc);
                dataDictionary.Add(ProcessorTableColumns.RfDeviceSlot.ToString(), processorData.RFDeviceSlot);
                dataDictionary.Add(ProcessorTableColumns.SerialNumberState.ToString(), processorData.SerialNumberState);
                dataDictionary.Add(ProcessorTableColumns.HardwareRevision.ToString(), processorData.HardwareRevision);
                dataDictionary.Add(ProcessorTableColumns.ModelIsLocked.ToString(), processorData.ModelIsLocked);
                // CommunicationsMasterDeviceId and CommunicationsMasterDeviceType are two
                // independent columns, and nothing checks that the type matches the id.
                dataDictionary.Add(ProcessorTableColumns.CommunicationsMasterDeviceID.ToString(), processorData.CommunicationsMasterDeviceId);
                dataDictionary.Add(ProcessorTableColumns.CommunicationsMasterDeviceType.ToString(), processorData.CommunicationsMasterDeviceType);
                dataDictionary.Add(ProcessorTableColumns.NumComponents.ToString(), processorData.NumComponents);
                dataDictionary.Add(ProcessorTableColumns.DeviceType.ToString(), processorData.DeviceType);
                dataDictionary.Add(ProcessorTableColumns.DeviceClass.ToString(), processorData.DeviceClass);
                dataDictionary.Add(ProcessorTableColumns.ManualProgrammed.ToString(), processorData.ManualProgrammed);
                dataDictionary.Add(ProcessorTableColumns.BACnetID.ToString(), processorData.BACnetID);
                dataDictionary.Add(ProcessorTableColumns.Position.ToString(), processorData.Position);
                dataDictionary.Add(ProcessorTableColumns.Notes.ToString(), processorData.Notes);
                // PowerSupplyOutputAssignedToId is stored as given, without checking that the
                // referenced output exists.
                dataDictionary.Add(ProcessorTableColumns.PowerSupplyOutputAssignedToID.ToString(), processorData.PowerSupplyOutputAssignedToId);
                dataDictionary.Add(ProcessorTableColumns.OrderOnCommunicationLink.ToString(), processorData.OrderOnCommunicationLink);
                dataDictionary.Add(ProcessorTableColumns.IsSceneSaveEnabled.ToString(), processorData.IsSceneSaveEnabled);
                dataDictionary.Add(ProcessorTableColumns.AddressOfProcessorInSystem.ToString(), processorData.AddressOfProcessorInSystem);
                // MacAddress, IPAddress and DHCPEnabled are copied independently, and nothing here
                // clears IPAddress when DHCPEnabled is set.
                dataDictionary.Add(ProcessorTableColumns.MacAddress.ToString(), processorData.MacAddress);
                dataDictionary.Add(ProcessorTableColumns.IpAddress.ToString(), processorData.IPAddress);
                dataDictionary.Add(ProcessorTableColumns.RefSystemID.ToString(), processorData.RefSystemId);
                dataDictionary.Add(ProcessorTableColumns.DHCPEnabled.ToString(), processorData.DHCPEnabled);
                // The three RS232 values are copied separately, with no check that the baud rate
                // and parameters suit the connection type.
                dataDictionary.Add(ProcessorTableColumns.Rs232ConnectionType.ToString(), processorData.RS232ConnectionType);
                dataDictionary.Add(ProcessorTableColumns.Rs232BaudRate.ToString(), processorData.RS232Baudrate);
                dataDictionary.Add(ProcessorTableColumns.Rs232Parameters.ToString(), processorData.RS232Parameters);
                // Xid is added last, but lookups by key do not depend on the order of Add calls.
                dataDictionary.Add(ProcessorTableColumns.Xid.ToString(), processorData.Xid);
            }

            return dataDictionary;
        }
    }
}
