/*
 * Written for the build (the first commit lacks these layouts): the columns
 * that the button group, button controller, advanced toggle and schedule readers select and key their
 * change records by, with the shared ObjectID, ParentID and ParentType prefix that every processor row
 * starts with (071's ProcessorDBDataBase reads it). Only the columns the readers and 071's records name
 * are listed.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum ButtonGroupTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        ExtendedObjectID,
        SortOrder,
        Note,
        ButtonGroupProgrammingType,
        GroupType,
        AllowRaiseLowerEvent,
        StandaloneQsTemplateButtonGroupInfoIdProcessor,
        ButtonGroupInfoId,
        // named by 011's writers
        ClientDeviceId,
        Etag,
        DeviceComponentNumber,
        ComponentNumberInCommunicationsMaster,
        CommunicationsMasterDeviceId,
        Notes,
        ProgrammingModelId,
        ButtonGroupNumber,
        LastButtonPressRaiseLowerType,
        IsValid,
        ButtonGroupObjectType,
        StandaloneQSTemplateButtonGroupInfoId,
        ButtonGroupEngravingKitID,
        XId
    }

    public enum ButtonControllerTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        ExtendedObjectID,
        SortOrder,
        MultitapTime,
        // named by 011's writers
        ClientDeviceId,
        Etag,
        DeviceComponentNumber,
        CommunicationsMasterComponentNumber,
        CommunicationsMasterDeviceId,
        ModelInfoId,
        WakeUpAndActivate,
        XId
    }

    public enum AdvancedToggleProgrammingModelTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        ExtendedObjectID,
        RefPressOnPresetID,
        RefPressOffPresetID,
        RefDoubleTapPresetID,
        // named by 011's writers
        Etag,
        SortOrder,
        LedLogic,
        UseReverseLedLogic,
        Notes,
        LightingControlType,
        ReferencePresetForLed,
        AllowDoubleTap,
        HeldButtonAction,
        HoldTime,
        StopQedShadesIfMoving,
        RefHoldPresetID,
        NoLastButtonPressRaiseLower,
        Xid
    }

    public enum ScheduleBaseTableColumns
    {
        ObjectID,
        ParentId,
        ParentType,
        StartDate,
        EndDate
    }
}
