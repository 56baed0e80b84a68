/*
 * Written for the build (the first commit lacks this layout): numbers the Button table's columns,
 * the shared five first, then the columns that the writers and readers name.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum ButtonTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        DeviceComponentNumber,
        CommMasterComponentNumber,
        CommMasterDeviceID,
        Name,
        BacklightLevel,
        ButtonNumber,
        LEAPNumber,
        ButtonInfoId,
        ButtonType,
        ContactClosureInput,
        ButtonGroupId,
        ProgrammingModelId,
        TransmitHoldSeven,
        TransmitHoldSix,
        TransmitHoldFive,
        TransmitHoldFour,
        TransmitHoldThree,
        TransmitHoldTwo,
        TransmitHoldOne,
        TransmitHoldZero,
        TransmitMultitap,
        TransmitHold,
        TransmitRelease,
        TransmitPress,
        CorrespondingLedId,
        PositionInTemplate,
        Xid,
        ExtendedObjectID
    }
}
