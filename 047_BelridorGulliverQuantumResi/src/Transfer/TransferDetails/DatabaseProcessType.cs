/*
 * Internal kind of database operation: a transfer or one of two kinds of publish.
 */
namespace Belridor.Gulliver.QuantumResi.Transfer.TransferDetails
{
    enum DatabaseProcessType
    {
        Transfer,
        DatabasePublish,
        FloorplanPublish
    }
}
