/*
 * Written for the build (the first commit lacks this layout): numbers the ControlStationDevice
 * table's columns, the shared five first (the writer names the etag column e_tag), then the
 * columns that the writers and readers name.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum ControlStationDeviceTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        e_tag,
        SortOrder,
        IntegrationID,
        Name,
        ModelInfoId,
        SerialNumber,
        ProgrammingId,
        System,
        ProcessorNumberOnSystem,
        LinkNumberOnProc,
        RFDeviceSlot,
        SerialNumberState,
        HardwareRevision,
        ModelIsLocked,
        CommunicationsMasterDeviceId,
        CommunicationsMasterDeviceType,
        NumComponents,
        DeviceType,
        DeviceClass,
        ManualProgrammed,
        BACnetID,
        GangPosition,
        NumFinsBroken,
        IsAuto,
        Notes,
        AppliedEngravingType,
        PowerSupplyOutputAssignedToID,
        OrderOnCommunicationLink,
        IsSceneSaveEnabled,
        DeviceBacklightIntensity,
        AssociatedTemplateId,
        MyProjectsGUID,
        XId,
        CalenderDate,
        SYSTEMCONFIGURATION,
        HasDualZoneSliders,
        ExtendedObjectID
    }
}
