using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService;
using Xunit;
using HttpClientProvider = Belridor.Gulliver.CommonServices.HttpClientProvider;
using ServiceRequestFailureException = Belridor.Gulliver.CommonServices.ServiceRequestFailureException;
using ServiceRequestFailureType = Belridor.Gulliver.CommonServices.ServiceRequestFailureType;

namespace Belridor.Gulliver.Engraving.Tests;

/// <summary>
/// The engraving store's four calls, the queue of fetches and the data provider, with the services the
/// way EngravingServicesContainer.Init joins them (the application's Bootstrapper calls it).
/// </summary>
public class PStoreTests : IClassFixture<ServiceFolder>, IDisposable
{
    private const string Model = "PJ2-3BRL-GWH";
    private readonly IUserManager users = UserManager.Instance;

    /// <summary>
    /// The model info database is SQL Server, which is not on this machine: the map from button kits to
    /// models that it loads once is given empty (no kit has a model), so no button is split as raise/lower.
    /// </summary>
    static PStoreTests() => typeof(ModelInfoToPStoreButtonKitNumberMap).GetField("listOfModelInfoToPStoreEngravingIdMap", BindingFlags.NonPublic | BindingFlags.Static)!
        .SetValue(null, new List<Tuple<uint, Dictionary<uint, string>>>());

    public PStoreTests(ServiceFolder folder)
    {
        Assert.Equal(AuthenticationResult.AuthenticationSuccess, users.AuthenticateNewUser());
        EngravingServicesContainer.Init();
    }

    public void Dispose()
    {
        EngravingServicesContainer.TearDown();
        users.RemoveUserDetail();
    }

    private static PStoreService Service() => new(new HttpClientProvider(new CompressionHelper()), new AccessTokenRefresher(UserManager.Instance));

    private static JsonObject Line(int line, string text, int size, string horizontal = "Center") => new()
    {
        ["Line"] = line, ["String"] = text, ["Size"] = size, ["Vertical_Alignment"] = "Top", ["Horizontal_Alignment"] = horizontal,
    };

    /// <summary>An engraving in the store with its images: two buttons on gang 1 and one on gang 2.</summary>
    private static Guid Personalization(string horizontalOfLastLine = "Center")
    {
        Guid id = Guid.NewGuid();
        ServiceFolder.PStore.AddImage($"{id}_g1b1.png", Encoding.UTF8.GetBytes("lights"));
        ServiceFolder.PStore.AddImage($"{id}_g2b1.png", Encoding.UTF8.GetBytes("shades"));
        ServiceFolder.PStore.AddPersonalization(id, Model, new JsonArray
        {
            new JsonObject
            {
                ["Number"] = 3, ["gangNumber"] = 1, ["Button_Alias"] = "Scene", ["Engraving_Style"] = "text_only",
                ["Engraving_Text"] = new JsonArray { Line(2, "On", 12), Line(0, "Lights", 10) },
                ["Button_Images"] = new JsonObject { ["Transparent_Image"] = $"{id}_g1b1.png" },
            },
            new JsonObject { ["Number"] = 5, ["gangNumber"] = 1, ["Button_Alias"] = "Off", ["Engraving_Style"] = "icon_only" },
            new JsonObject
            {
                ["Number"] = 1, ["gangNumber"] = 2, ["Button_Alias"] = "Shades", ["Engraving_Style"] = "text_and_icon",
                ["Engraving_Text"] = new JsonArray { Line(0, "Shades", 9, horizontalOfLastLine) },
                ["Button_Images"] = new JsonObject { ["Transparent_Image"] = $"{id}_g2b1.png" },
            },
        });
        return id;
    }

    [Fact]
    public async Task TheStoreServiceFetchesValidatesCopiesAndLocksAnEngravingForTheSignedInUser()
    {
        PStoreService service = Service();
        Guid id = Personalization();
        string upper = id.ToString().ToUpper();

        EngravingInfo info = (await service.GetEngravingData([new() { Personalization_ID = upper }], default)).Payload.EngravingInfos.Single();
        Assert.Equal((upper, Model, ServiceFolder.PStore.ImageBaseUrl), (info.Personalization_ID, info.PStore_Model, info.Image_Base_URL));
        Assert.Equal(["Scene", "Off", "Shades"], info.Position_Information.Select(p => p.Button_Alias));
        Assert.Equal("Lights", info.Position_Information[0].Engraving_Text.Single(t => t.Line == 0).String);

        ValidationResponseDto validation = await service.ValidateEngravingInfo(
            [new() { EngravingID = upper, ModelNumber = Model }, new() { EngravingID = upper, ModelNumber = "PJ2-2B-GWH" }], default);
        Assert.Equal([true, false], validation.Payload.ValidationInfos.Select(v => v.IsValid));

        CloneEngravingInfoDto copy = (await service.CloneEngravingInfo([new() { EngravingID = upper, TargetModelNumber = "PJ2-2B-GWH" }], default)).Payload.CloneEngravingInfos.Single();
        Assert.Equal((upper, Model, "PJ2-2B-GWH", 200), (copy.SourceEngravingID, copy.SourceModelNumber, copy.NewModelNumber, copy.Status.StatusCode));
        Assert.Equal("PJ2-2B-GWH", ServiceFolder.PStore.ModelOf(Guid.Parse(copy.NewEngravingID)));

        LockEngravingResponseDto locked = await service.LockEngravingID([new() { EngravingID = upper, ProjectNumber = "P-1024" }], default);
        Assert.Equal("Locked", locked.Payload.LockEngravingStatusInfos.Single().LockStatus);
        Assert.Equal("P-1024", ServiceFolder.PStore.LockedTo(id));
    }

    [Fact]
    public async Task TheStoreServiceSendsNothingOnceCancelledAndAnUnknownEngravingIsNotFound()
    {
        PStoreService service = Service();
        Assert.Null(await service.GetEngravingData([new() { Personalization_ID = Guid.NewGuid().ToString() }], new CancellationToken(true)));

        var failure = await Assert.ThrowsAsync<ServiceRequestFailureException>(() => service.GetEngravingData([new() { Personalization_ID = Guid.NewGuid().ToString() }], default));
        Assert.Equal(ServiceRequestFailureType.ResourceNotFound, failure.FailureType);
    }

    /// <summary>Subscribes the id with the queue handler that Init made, and waits for its callback.</summary>
    private static List<EngravingDownloadedData> Subscribe(Guid id)
    {
        var found = new TaskCompletionSource<(Guid, List<EngravingDownloadedData>)>();
        EngravingServicesContainer.GetEngravingRequestQueueHandler().Subscribe(id, (guid, data) => found.SetResult((guid, data)));
        Assert.True(found.Task.Wait(TimeSpan.FromSeconds(30)));
        Assert.Equal(id, found.Task.Result.Item1);
        return found.Task.Result.Item2;
    }

    [Fact]
    public void TheQueueHandlerFetchesAnEngravingAndDownloadsItsButtonImagesSlotByGang()
    {
        Guid id = Personalization();
        List<EngravingDownloadedData> buttons = Subscribe(id);

        // Slots restart at 0 for each gang; text-only buttons take their lines in order, the others their alias.
        Assert.Equal([(1, 0), (1, 1), (2, 0)], buttons.Select(b => (b.Gang, b.PostionNumber)));
        Assert.Equal(["Lights", "", "On"], buttons[0].AliasText);
        Assert.Equal(["Off"], buttons[1].AliasText);
        Assert.Equal(["Shades"], buttons[2].AliasText);
        Assert.Equal((12, "Top", "Center", "text_only"), (buttons[0].FontSize, buttons[0].VerticalAlignment, buttons[0].HorizontalAlignment, buttons[0].Style));
        Assert.Equal((0, ""), (buttons[1].FontSize, buttons[1].VerticalAlignment));
        Assert.Equal("lights", File.ReadAllText(buttons[0].DownloadedImagePath));
        Assert.Equal("", buttons[1].DownloadedImagePath);
        Assert.Equal(Path.Combine(EngravingServicesContainer.GetDownloadManager().GetDownloadPath(), id.ToString(), "g2b1.png"), buttons[2].DownloadedImagePath);

        // Lines that disagree leave the shared horizontal alignment empty.
        Assert.All(Subscribe(Personalization(horizontalOfLastLine: "Left")), b => Assert.Equal("", b.HorizontalAlignment));

        // An engraving the store does not know still gets its callback, with nothing in it.
        Assert.Empty(Subscribe(Guid.NewGuid()));
    }

    [Fact]
    public void TheDataProviderShowsTheLoadingImageThenCallsBackWithTheDownloadedImageAndKeepsIt()
    {
        IEngravingDataProvider provider = EngravingServicesContainer.GetEngravingDataProvider();
        Assert.Same(provider, EngravingServicesContainer.GetEngravingDataProvider());
        Guid id = Personalization();
        var request = new EngravingStoreData(id, Model);
        var found = new List<EngravingDownloadedData>();

        EngravingDownloadedData first = provider.GetEngravingData(1, 0, request, found.Add);
        Assert.True(first.IsLoadingImage);
        Assert.EndsWith(Path.Combine("Engraving", "Loading.png"), first.DownloadedImagePath);
        Assert.True(File.Exists(first.DownloadedImagePath));

        provider.WaitForDataLoading();
        EngravingDownloadedData image = Assert.Single(found);
        Assert.Equal((id, false, "lights"), (image.PersonalizationId, image.IsCorrupted, File.ReadAllText(image.DownloadedImagePath)));
        Assert.Null(ServiceFolder.PStore.LockedTo(id));

        // Now served from the cache, without a callback; gang -1 matches any gang.
        Assert.Equal(image.DownloadedImagePath, provider.GetEngravingData(0, request, null).DownloadedImagePath);
        Assert.Equal("shades", File.ReadAllText(provider.GetEngravingData(2, 0, request, null).DownloadedImagePath));
        // Loaded means every button of every engraving has its image; the Off button has none.
        Assert.True(provider.IsAllDataLoaded([]));
        Assert.False(provider.IsAllDataLoaded([request]));

        provider.CleanUp();
        Assert.True(provider.GetEngravingData(1, 0, request, null).IsLoadingImage);
        Assert.False(File.Exists(image.DownloadedImagePath));
    }

    [Fact]
    public void AnEngravingMadeForAnotherModelIsCopiedAndLockedAndAnUnknownOneIsFlaggedCorrupted()
    {
        IEngravingDataProvider provider = EngravingServicesContainer.GetEngravingDataProvider();
        Guid id = Personalization();
        var found = new List<EngravingDownloadedData>();

        // Validation refuses the model, so the store copies the engraving onto it and the copy is locked.
        provider.GetEngravingData(1, 0, new EngravingStoreData(id, "PJ2-2B-GWH"), found.Add);
        provider.WaitForDataLoading();
        EngravingDownloadedData copy = Assert.Single(found);
        Assert.NotEqual(id, copy.PersonalizationId);
        Assert.Equal("PJ2-2B-GWH", ServiceFolder.PStore.ModelOf(copy.PersonalizationId));
        Assert.True(SpinWait.SpinUntil(() => ServiceFolder.PStore.LockedTo(copy.PersonalizationId) is not null, 5000));
        Assert.Equal("lights", File.ReadAllText(copy.DownloadedImagePath));

        // An id the store does not know can be neither validated nor copied (404): it is flagged, with the error image.
        found.Clear();
        provider.GetEngravingData(1, 0, new EngravingStoreData(Guid.NewGuid(), Model), found.Add);
        provider.WaitForDataLoading();
        EngravingDownloadedData unknown = Assert.Single(found);
        Assert.True(unknown.IsCorrupted);
        Assert.EndsWith(Path.Combine("Engraving", "Error.png"), unknown.DownloadedImagePath);
    }
}
