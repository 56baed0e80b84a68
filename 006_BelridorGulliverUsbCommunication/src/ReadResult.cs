/*
 * Outcome of a read: successful, no data on the stream, or connection lost.
 */
namespace Belridor.Gulliver.UsbCommunicationFramework;

internal enum ReadResult
{
    Successful,
    NoDataOnStream,
    ConnectionLost
}
