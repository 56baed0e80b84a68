/*
 * Adds the current state of a control station device to a change-log entry so the design tool can
 * sync it. The entry's ObjectID selects the device row, and the device's parent is always copied.
 * The properties then depend on the action: a short set for Insert, the full set for Update and
 * none for Delete. The same class also reads the device table through the base reader.
 */
namespace Belridor.Gulliver.SQLiteDataReaders
{
    using System;
    using System.Collections.Generic;

    using Belridor.Gulliver.DBDataProviders;
    using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
    using Belridor.PCDesigner.DatabaseAccessServices;

    /// <summary>
    /// Implements ITweakedPropertyDataBuilder, so it can fill change-log entries for devices as
    /// well as read its own table.
    /// </summary>
    public class ControlStationDeviceSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
    {
        #region Properties

        public override SQLiteTables SQLiteTable => SQLiteTables.ControlStationDevice;

        public override IList<string> TableColumns => Enum.GetNames(typeof(ControlStationDeviceTableColumns));

        #endregion

        #region Constructors

        public ControlStationDeviceSQLiteDataReader(UInt32 systemId) : base(systemId)
        { }

        #endregion

        #region Methods

        /// <summary>
        /// Builds one ControlStationDeviceDBData from the row the reader currently points at.
        /// </summary>
        protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader) => new ControlStationDeviceDBData(reader);

        public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
        {
            // The lookup by ObjectID goes through the base reader. Anything other than a
            // ControlStationDeviceDBData, null included, leaves the entry untouched and logs
            // nothing.
            if (GetProcessorDBData(databaseModificationsDBData.ObjectID) is ControlStationDeviceDBData controlStationDeviceDBData)
            {
                // Parent details are copied before the action switch, so even a Delete entry
                // carries them.
                databaseModificationsDBData.ParentID = controlStationDeviceDBData.ParentID;
                databaseModificationsDBData.ParentType = controlStationDeviceDBData.ParentType;

                // Delete has no case, so a deleted device's entry carries only its parent.
                switch (databaseModificationsDBData.DatabaseUpdateAction)
                {
                    // A new device sends only its serial number, serial number state and device
                    // class. These are keyed by ControlStationDeviceTableColumns values, not by
                    // the object property enum that Update uses.
                    case DatabaseUpdateActions.Insert:
                        databaseModificationsDBData.AddProperty((uint)ControlStationDeviceTableColumns.SerialNumber, controlStationDeviceDBData.SerialNumber);
                        databaseModificationsDBData.AddProperty((uint)ControlStationDeviceTableColumns.SerialNumberState, controlStationDeviceDBData.SerialNumberState);
                        databaseModificationsDBData.AddProperty((uint)ControlStationDeviceTableColumns.DeviceClass, controlStationDeviceDBData.DeviceClass);
                        break;

                    // An Insert that the change-log reader found to be updated after the last sync
                    // arrives here as an Update and gets the full set.
                    case DatabaseUpdateActions.Update:
                        // Every tracked property is sent on each Update, whether or not it
                        // changed, because the log row only records that the device changed. A
                        // property with no line here is never synced on change.
                        databaseModificationsDBData.AddProperty((uint)ControlStationDeviceObjectProperties.SerialNumber, controlStationDeviceDBData.SerialNumber);
                        databaseModificationsDBData.AddProperty((uint)ControlStationDeviceObjectProperties.SerialNumberState, controlStationDeviceDBData.SerialNumberState);
                        databaseModificationsDBData.AddProperty((uint)ControlStationDeviceObjectProperties.DeviceClass, controlStationDeviceDBData.DeviceClass);
                        databaseModificationsDBData.AddProperty((uint)ControlStationDeviceObjectProperties.AppliedEngravingType, controlStationDeviceDBData.AppliedEngravingType);
                        databaseModificationsDBData.AddProperty((uint)ControlStationDeviceObjectProperties.AssociatedTemplateId, controlStationDeviceDBData.AssociatedTemplateId);
                        databaseModificationsDBData.AddProperty((uint)ControlStationDeviceObjectProperties.BACnetID, controlStationDeviceDBData.BACnetID);
                        // The communications master's id and type are sent together, the same way
                        // the entry carries ParentID and ParentType.
                        databaseModificationsDBData.AddProperty((uint)ControlStationDeviceObjectProperties.CommunicationsMasterDeviceId, controlStationDeviceDBData.CommunicationsMasterDeviceId);
                        databaseModificationsDBData.AddProperty((uint)ControlStationDeviceObjectProperties.CommunicationsMasterDeviceType, controlStationDeviceDBData.CommunicationsMasterDeviceType);
                        databaseModificationsDBData.AddProperty((uint)ControlStationDeviceObjectProperties.DeviceBacklightIntensity, controlStationDeviceDBData.DeviceBacklightIntensity);
                        databaseModificationsDBData.AddProperty((uint)ControlStationDeviceObjectProperties.HardwareRevision, controlStationDeviceDBData.HardwareRevision);
                        databaseModificationsDBData.AddProperty((uint)ControlStationDeviceObjectProperties.IntegrationId, controlStationDeviceDBData.IntegrationId);
                        databaseModificationsDBData.AddProperty((uint)ControlStationDeviceObjectProperties.IsAuto, controlStationDeviceDBData.IsAuto);
                        databaseModificationsDBData.AddProperty((uint)ControlStationDeviceObjectProperties.IsSceneSaveEnabled, controlStationDeviceDBData.IsSceneSaveEnabled);
                        // The link number, the order on the link and the processor number each go
                        // in as separate properties, as stored.
                        databaseModificationsDBData.AddProperty((uint)ControlStationDeviceObjectProperties.LinkNumberOnProc, controlStationDeviceDBData.LinkNumberOnProc);
                        databaseModificationsDBData.AddProperty((uint)ControlStationDeviceObjectProperties.ManualProgrammed, controlStationDeviceDBData.ManualProgrammed);
                        databaseModificationsDBData.AddProperty((uint)ControlStationDeviceObjectProperties.ModelInfoId, controlStationDeviceDBData.ModelInfoId);
                        databaseModificationsDBData.AddProperty((uint)ControlStationDeviceObjectProperties.ModelIsLocked, controlStationDeviceDBData.ModelIsLocked);
                        databaseModificationsDBData.AddProperty((uint)ControlStationDeviceObjectProperties.MyProjectsGUID, controlStationDeviceDBData.MyProjectsGUID);
                        databaseModificationsDBData.AddProperty((uint)ControlStationDeviceObjectProperties.Notes, controlStationDeviceDBData.Notes);
                        databaseModificationsDBData.AddProperty((uint)ControlStationDeviceObjectProperties.OrderOnCommunicationLink, controlStationDeviceDBData.OrderOnCommunicationLink);
                        databaseModificationsDBData.AddProperty((uint)ControlStationDeviceObjectProperties.PowerSupplyOutputAssignedToID, controlStationDeviceDBData.PowerSupplyOutputAssignedToID);
                        databaseModificationsDBData.AddProperty((uint)ControlStationDeviceObjectProperties.ProcessorNumberOnSystem, controlStationDeviceDBData.ProcessorNumberOnSystem);
                        databaseModificationsDBData.AddProperty((uint)ControlStationDeviceObjectProperties.ProgrammingId, controlStationDeviceDBData.ProgrammingId);
                        databaseModificationsDBData.AddProperty((uint)ControlStationDeviceObjectProperties.RFDeviceSlot, controlStationDeviceDBData.RFDeviceSlot);
                        databaseModificationsDBData.AddProperty((uint)ControlStationDeviceObjectProperties.System, controlStationDeviceDBData.System);
                        // Name and ExtendedObjectID are sent only on Update. A new device's name
                        // reaches the entry only through an Update or an upgraded Insert.
                        databaseModificationsDBData.AddProperty((uint)ControlStationDeviceObjectProperties.Name, controlStationDeviceDBData.Name);
                        databaseModificationsDBData.AddProperty((uint)ControlStationDeviceObjectProperties.ExtendedObjectID, controlStationDeviceDBData.ExtendedObjectID);
                        break;
                }
            }
        }
        #endregion
    }
}
