/*
 * Checks that a bulk transfer whose request carries an already-cancelled token returns a result
 * with no step results.
 */
using Belridor.ProcessorTransfer.BulkRemoteTransfer;
using Xunit;

namespace Belridor.ProcessorTransfer.Tests;

public class BulkTransferTests
{
    [Fact]
    public void ACancelledBulkTransferRunsNoneOfItsSteps()
    {
        using var cancelled = new CancellationTokenSource();
        // Cancelled before the request is built, so the token is cancelled from the moment
        // Transfer sees it.
        cancelled.Cancel();
        var request = new RemoteTransferViaBackgroundWorkerRequest(Guid.NewGuid(), Guid.NewGuid(), "transfer.db", "session") { CancellationToken = cancelled.Token };

        ITransferResult result = new SingleProcessorTransferForBulkTransfer().Transfer(request);

        Assert.Empty(result.TransferStepResults);
    }
}
