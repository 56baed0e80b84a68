/*
 * Turns a ControlStationDeviceData object into a dictionary keyed by
 * ControlStationDeviceTableColumns member names, one entry per column, and names
 * ControlStationDevice as its table through the SQLiteTable override. Callers reach one shared
 * writer through Instance, which is created on first access. GetDataDictionary does all the
 * per-object work and keeps no state between calls, so the single instance can serve every device.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class ControlStationDeviceSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// Lock object that guards creation of the singleton. Because it is static and protected,
        /// any derived class uses this same lock.
        /// </summary>
        protected static readonly object objectLock = new object();
        private static ControlStationDeviceSQLiteDataWriter instance;
        /// <summary>
        /// Creates the single writer on first access. The outer null check skips the lock once the
        /// instance exists. The inner check, made under the lock, stops a thread that was waiting
        /// on the lock from building a second instance.
        /// </summary>
        public static ControlStationDeviceSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new ControlStationDeviceSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Selects the ControlStationDevice member of SQLiteDBInfo.SQLiteTables as this writer's
        /// table, which the column keys built below belong with.
        /// </summary>
        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.ControlStationDevice;

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // The `as` cast gives null both for a null argument and for an object of another type,
            // without throwing. In either case the method returns an empty dictionary instead of
            // failing.
            ControlStationDeviceData data = dataObject as ControlStationDeviceData;
            Dictionary<string, object> controlStationDeviceData = new Dictionary<string, object>();
            if (data != null)
            {
                // Each key is the enum member name produced by ToString(), so
                // ControlStationDeviceTableColumns.ParentID gives "ParentID". Values are added as
                // they are, nulls included, with no conversion. Dictionary.Add throws
                // ArgumentException on a repeated key, so each column member must appear only
                // once.
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.ObjectID.ToString(), data.ObjectID);
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.ParentID.ToString(), data.ParentID);
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.ParentType.ToString(), data.ParentType);
                // Here the column and property names differ: the e_tag member takes the Etag
                // property.
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.e_tag.ToString(), data.Etag);
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.SortOrder.ToString(), data.SortOrder);
                // The column is IntegrationID and the property is IntegrationId; the key follows
                // the enum spelling, not the property's.
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.IntegrationID.ToString(), data.IntegrationId);
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.Name.ToString(), data.Name);
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.ModelInfoId.ToString(), data.ModelInfoId);
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.SerialNumber.ToString(), data.SerialNumber);
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.ProgrammingId.ToString(), data.ProgrammingId);
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.System.ToString(), data.System);
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.ProcessorNumberOnSystem.ToString(), data.ProcessorNumberOnSystem);
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.LinkNumberOnProc.ToString(), data.LinkNumberOnProc);
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.RFDeviceSlot.ToString(), data.RFDeviceSlot);
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.SerialNumberState.ToString(), data.SerialNumberState);
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.HardwareRevision.ToString(), data.HardwareRevision);
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.ModelIsLocked.ToString(), data.ModelIsLocked);
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.CommunicationsMasterDeviceId.ToString(), data.CommunicationsMasterDeviceId);
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.CommunicationsMasterDeviceType.ToString(), data.CommunicationsMasterDeviceType);
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.NumComponents.ToString(), data.NumComponents);
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.DeviceType.ToString(), data.DeviceType);
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.DeviceClass.ToString(), data.DeviceClass);
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.ManualProgrammed.ToString(), data.ManualProgrammed);
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.BACnetID.ToString(), data.BACnetID);
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.GangPosition.ToString(), data.GangPosition);
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.NumFinsBroken.ToString(), data.NumFinsBroken);
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.IsAuto.ToString(), data.IsAuto);
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.Notes.ToString(), data.Notes);
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.AppliedEngravingType.ToString(), data.AppliedEngravingType);
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.PowerSupplyOutputAssignedToID.ToString(), data.PowerSupplyOutputAssignedToID);
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.OrderOnCommunicationLink.ToString(), data.OrderOnCommunicationLink);
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.IsSceneSaveEnabled.ToString(), data.IsSceneSaveEnabled);
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.DeviceBacklightIntensity.ToString(), data.DeviceBacklightIntensity);
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.AssociatedTemplateId.ToString(), data.AssociatedTemplateId);
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.MyProjectsGUID.ToString(), data.MyProjectsGUID);
                // The Xid property goes into the XId column. This is the last of 36 entries, so a
                // filled dictionary always has 36 keys.
                controlStationDeviceData.Add(ControlStationDeviceTableColumns.XId.ToString(), data.Xid);
            }

            // A new dictionary is built on every call, so a caller can change the one it gets
            // without affecting later calls.
            return controlStationDeviceData;
        }
    }
}
