using CloudServices;
using Xunit;

namespace Belridor.Gulliver.CommonServices.Tests;

/// <summary>Faults mended under issue 108 in the REST base, through the services CommonServicesContainer.Init joins.</summary>
public class Issue108MendsTests_h3 : IClassFixture<ServiceFolder>
{
    private readonly ServiceFolder folder;

    public Issue108MendsTests_h3(ServiceFolder folder)
    {
        this.folder = folder;
        CommonServicesContainer.Init();
    }

    [Fact]
    public async Task ACancelledDownloadWithRetriesSendsNoRequest()
    {
        using var storage = new FileStorageStandIn();
        using var cancelled = new CancellationTokenSource();
        cancelled.Cancel();

        IFileDownloadService download = CommonServicesContainer.GetFileDownloadService();
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() =>
            download.DownloadFileAsyncWithRetries(storage.PreSign("GET", "projects/project.zip"), Path.Combine(folder.Folder, "cancelled.zip"), cancelled.Token));
        Assert.Equal(0, storage.RequestCount);
    }
}
