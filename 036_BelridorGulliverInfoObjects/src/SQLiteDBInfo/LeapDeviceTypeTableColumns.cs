/*
 * Numbers two columns with no ObjectID: LeapDeviceTypeID 0, LeapDeviceTypeValue 1.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum LeapDeviceTypeTableColumns
    {
        LeapDeviceTypeID,
        LeapDeviceTypeValue
    }
}
