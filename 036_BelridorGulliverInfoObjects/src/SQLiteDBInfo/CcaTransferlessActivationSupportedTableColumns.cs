/*
 * The columns of the CcaTransferlessActivationSupported table, named by 011's
 * CcaTransferlessActivationSupportedSQLiteDataWriter: the one row's ObjectID and IsSupported (0 or 1).
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum CcaTransferlessActivationSupportedTableColumns
    {
        ObjectID,
        IsSupported
    }
}
