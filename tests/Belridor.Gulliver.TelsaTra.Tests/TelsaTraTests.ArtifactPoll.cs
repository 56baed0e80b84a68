using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.TelsaTra.Dto;
using Xunit;

namespace Belridor.Gulliver.TelsaTra.Tests;

/// <summary>
/// The last poll of an artifact version decides whether it is uploaded. Part of TelsaTraTests, whose
/// constructor signs a user in and builds the containers.
/// </summary>
public partial class TelsaTraTests
{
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
