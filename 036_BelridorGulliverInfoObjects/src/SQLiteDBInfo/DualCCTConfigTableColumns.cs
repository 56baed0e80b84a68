/*
 * Has no shared ObjectID block: EmitterChannelConfigID is 0, CCTChannelLow 1 and CCTChannelHigh 2.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum DualCCTConfigTableColumns
    {
        EmitterChannelConfigID,
        CCTChannelLow,
        CCTChannelHigh,
        // named by 011's writers
        ObjectID
    }
}
