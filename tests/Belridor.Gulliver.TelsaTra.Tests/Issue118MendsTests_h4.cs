using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService;
using Belridor.Gulliver.TelsaTra.Dto;
using Xunit;

namespace Belridor.Gulliver.TelsaTra.Tests;

/// <summary>
/// Issue 118: the last poll of an artifact version decides whether it is uploaded.
/// </summary>
public class Issue118MendsTests_h4 : IClassFixture<ServiceFolder>, IDisposable
{
    private readonly ServiceFolder folder;

    public Issue118MendsTests_h4(ServiceFolder folder)
    {
        this.folder = folder;
        CommonServicesContainer.Init();
        Assert.Equal(AuthenticationResult.AuthenticationSuccess, UserManager.Instance.AuthenticateNewUser());
        TelsaTraContainer.Init();
    }

    public void Dispose() => UserManager.Instance.RemoveUserDetail();

    [Fact]
    public async Task AVersionUploadedByTheLastPollCountsAsUploaded()
    {
        Guid place = Guid.NewGuid();
        ArtifactDto artifact = await TelsaTraContainer.GetArtifactApiService().CreateNewArtifactAsync(new ArtifactDto { PlaceId = place, Name = "project.db", ArtifactType = "ProjectDatabase" }, default);
        ITemplatedArtifactVersionApiService versions = TelsaTraContainer.GetTemplatedArtifactVersionAPIService();
        CreateTemplateArtifactVersionResponseDto created = await versions.CreateTemplateArtifactVersionAsync(place, Guid.NewGuid(), artifact.Id.Value,
            new CreateTemplateArtifactVersionRequestDto { Tags = new() { ["ARTIFACT_ID"] = artifact.Id.ToString() } }, default);
        string file = Path.Combine(folder.Folder, "last-poll.db");
        File.WriteAllBytes(file, [1, 2, 3]);
        await CommonServicesContainer.GetFileUploadService().UploadFileAsync(created.FileUploadDetails.PreSignedURL, created.FileUploadDetails.Headers, file, default);

        // No retries are left, so this one poll's status is the answer.
        Assert.True(await versions.IsVersionUploaded(created.VersionHref, 0));
    }
}
