/*
 * Written for the build: the outcome a file client puts in the TransferStatus parameter of the
 * activity it raises after a publish (FileClient.RaiseActivityEvent), which the first commit
 * names and declares nowhere; only the two named members, numbers not in the first commit.
 */
namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    public enum TransferStatus
    {
        SuccessfulTransfer,
        FailureTransfer
    }
}
