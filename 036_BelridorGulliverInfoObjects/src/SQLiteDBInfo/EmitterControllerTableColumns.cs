/*
 * Numbers emitter-controller columns: the eight shared device members take 0 to 7,
 * CompositeEmitterControllerID is 8 and ExtendedObjectID closes at 14.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum EmitterControllerTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        DeviceComponentNumber,
        CommMasterComponentNumber,
        CommMasterDeviceID,
        CompositeEmitterControllerID,
        EmergencyModeTypeID,
        EmergencyPowerOnStateID,
        DaylightingDesignType,
        DimmingCurveType,
        InFixtureDaylightingGain,
        ExtendedObjectID,
        // named by 011's writers
        Xid
    }
}
