/*
 * Runs three checks on the sync service's parts. The place export cache must answer one template
 * and then all templates of the same place. The queue processor must handle a request whose
 * processing throws. The local package cache must write an unzipped package back into its zip on
 * reset. The package test calls the static Reset before its own work, so any cache left behind by
 * earlier use is flushed first.
 */
using System.IO.Compression;
using Belridor.Gulliver.ConnectSyncService;
using Belridor.Gulliver.ConnectSyncService.ExportService;
using Belridor.Gulliver.ConnectSyncService.Infrastructure.CachingFramework;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.TelsaTra.Dto;
using Xunit;

namespace ConnectSyncService.Tests;

public class TemplateRetryAndPackageCacheTests(SignedInService service) : IClassFixture<SignedInService>
{
    [Fact]
    public async Task ATemplateLookedUpAloneDoesNotHideTheOtherTemplatesOfItsPlace()
    {
        Guid place = Guid.NewGuid();
        var templates = TelsaTraContainer.GetTemplateApiService();
        CreateTemplateResponseDto office = await templates.CreateNewTemplateAsync(place, new CreateTemplateRequestDto { Name = "Office" }, default);
        await templates.CreateNewTemplateAsync(place, new CreateTemplateRequestDto { Name = "Lobby" }, default);

        var cache = new PlaceExportCache();
        // The single-template lookup runs first, so the full list fetched after it must still hold
        // both templates; Order makes the comparison independent of return order.
        Assert.Equal("Office", (await cache.GetTemplate(office.Id, place)).Name);
        Assert.Equal(["Lobby", "Office"], (await cache.GetAllTemplates(place)).Select(t => t.Name).Order());
    }

    [Fact]
    public async Task ARequestWhoseProcessingAlwaysThrowsIsTriedOnceAndTheRunEnds()
    {
        // This is a static flag, so it stays set for later tests in the same process.
        PlaceFirstUtilities.IsInTestMode = true; // the request is queued; the run is started below
        var queue = new QueueRequestProcessor("issue-108");
        int calls = 0;
        var request = new SyncServiceRequest
        {
            PlaceFirstMessageDto = new PlaceFirstMessageDto { ID = "failing", RequestType = PlaceFirstRequestType.Add },
            RequestStatus = RequestStatus.WaitingToProcess,
            OnProcessing = _ => { calls++; throw new IOException("disk full"); },
        };
        Assert.True(queue.Add(request));

        Task run = queue.StartProcessing(new CancellationTokenSource());
        // WhenAny returns the run task itself only if the run ends within 10 s; otherwise it
        // returns the delay task and the assertion fails.
        Assert.Same(run, await Task.WhenAny(run, Task.Delay(10000)));
        // Expects one call, the status left at WaitingToProcess, and the request still counted in
        // the queue.
        Assert.Equal((1, RequestStatus.WaitingToProcess, 1), (calls, request.RequestStatus, queue.Count()));
    }

    [Fact]
    public void ChangesInTheLocalPackageCacheSurviveAResetThatCannotWriteThemBack()
    {
        LocalPackageCachingService.Reset();
        string content = Directory.CreateDirectory(Path.Combine(service.Folder, "package-content")).FullName;
        File.WriteAllText(Path.Combine(content, "PlaceCache.sqlite"), "old");
        string packageFolder = Directory.CreateDirectory(Path.Combine(service.Folder, "packages")).FullName;
        string package = Path.Combine(packageFolder, "Lakeside.pl");
        ZipFile.CreateFromDirectory(content, package);

        string cache = LocalPackageCachingService.GetInstance(package).GetUnzippedPackagePath();
        File.WriteAllText(Path.Combine(cache, "PlaceCache.sqlite"), "changed");
        // The package's folder is gone, so zipping the cache back fails.
        Directory.Delete(packageFolder, true);
        // This Reset cannot zip the cache back, so the changed file must stay in the cache folder.
        LocalPackageCachingService.Reset();
        Assert.Equal("changed", File.ReadAllText(Path.Combine(cache, "PlaceCache.sqlite")));

        // Once the folder is back, the next reset writes the changes into the package and clears the cache.
        Directory.CreateDirectory(packageFolder);
        LocalPackageCachingService.Reset();
        Assert.False(Directory.Exists(cache));
        using ZipArchive archive = ZipFile.OpenRead(package);
        using var reader = new StreamReader(archive.GetEntry("PlaceCache.sqlite")!.Open());
        Assert.Equal("changed", reader.ReadToEnd());
    }
}
