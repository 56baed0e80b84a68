using CloudServices;
using Xunit;

namespace Belridor.Gulliver.CommonServices.Tests;

/// <summary>Faults mended in the REST base, through the services CommonServicesContainer.Init joins.</summary>
public class RestDownloadCancellationTests : IClassFixture<ServiceFolder>
{
    private readonly ServiceFolder folder;

    public RestDownloadCancellationTests(ServiceFolder folder)
    {
        this.folder = folder;
        CommonServicesContainer.Init();
    }

    [Fact]
    public async Task ACancelledDownloadWithRetriesSendsNoRequest()
    {
        using var storage = new FileStorageStandIn();
        using var cancelled = new CancellationTokenSource();
        // The token is cancelled before the call, so the very first try must already see it.
        // ThrowsAnyAsync also accepts TaskCanceledException.
        cancelled.Cancel();

        IFileDownloadService download = CommonServicesContainer.GetFileDownloadService();
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() =>
            download.DownloadFileAsyncWithRetries(storage.PreSign("GET", "projects/project.zip"), Path.Combine(folder.Folder, "cancelled.zip"), cancelled.Token));
        Assert.Equal(0, storage.RequestCount);
    }
}
