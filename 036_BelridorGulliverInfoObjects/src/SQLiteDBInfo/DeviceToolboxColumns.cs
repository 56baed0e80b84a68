/*
 * The columns of the global database's device toolbox table that the device toolbox reader selects
 * and filters on: the toolbox row's own ID and the product type it belongs to. The names are the
 * ones the global data manager (007) passes to DeviceToolboxSQLiteDataReader.GetReader; no other
 * column of that table is named anywhere.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum DeviceToolboxColumns
    {
        GlobalDeviceToolBoxID,
        ProductTypeID,
        // members named by 007, written here; numbers not in the first commit
        DeviceToolboxId,
        Name,
        ActionId,
        ToolBoxData,
        ProductType
    }
}
