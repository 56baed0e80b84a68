/*
 * Signs a user in and initialises the service containers before each test. The test then drives
 * ProjectUploadToCloudHelper against the cloud that the shared Cloud collection configures. It
 * updates a place's details from project info, reads all places across pages, and tries an update
 * on an unknown place. Dispose removes the user detail, so each test signs in afresh.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService;
using Belridor.Gulliver.QuantumResi.ProjectUploadToCloud;
using Belridor.Gulliver.TelsaTra;
using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>The cloud calls under the project upload, against the design cloud stand-in.</summary>
[Collection("Cloud")]
public class CloudAndWizardsTests : IDisposable
{
    public CloudAndWizardsTests()
    {
        CommonServicesContainer.Init();
        // The test fails here if sign-in does not succeed, before the place services are
        // initialised.
        Assert.Equal(AuthenticationResult.AuthenticationSuccess, UserManager.Instance.AuthenticateNewUser());
        TelsaTraContainer.Init();
    }

    public void Dispose() => UserManager.Instance.RemoveUserDetail();

    [Fact]
    public async Task TheUploadWritesTheProjectsNameAndLocationToItsPlaceReadsEveryPageOfPlacesAndRefusesAnUnknownPlace()
    {
        IPlaceApiService places = TelsaTraContainer.GetPlaceApiService();
        ShareableDto<PlaceDto> created = await places.CreateNewPlaceAsync(new PlaceDto { Name = "Lobby", TimeZone = "Europe/London" }, default);
        IProjectUploadToCloudHelper helper = ProjectUploadToCloudHelper.Instance;

        // The project's name and location go to its place.
        var code = new ShareClaimCodeDTO { Passcode = created.PassCode.Passcode };
        await helper.UpdatePlaceDetails(created.Dto.Id.Value, code,
            new ProjectInfo { RootAreaName = "Lobby East", CityName = "Leeds", StateName = "West Yorkshire", CountryName = "UK", Latitiude = 53, Longitude = -1 }, default);
        PlaceDto updated = (await places.GetPlaceAsync(created.Dto.Id.Value, code, default)).Dto;
        // Latitude and longitude come back as the strings "53" and "-1". The time zone set at
        // creation survives the update, which does not touch it.
        Assert.Equal(("Lobby East", "Leeds", "West Yorkshire", "UK", "53", "-1", "Europe/London"),
            (updated.Name, updated.Location.Address.City, updated.Location.Address.State, updated.Location.Address.Country,
             updated.Location.Geometry.Coordinate.Latitude, updated.Location.Geometry.Coordinate.Longitude, updated.TimeZone));

        // Every page of places is read (restore from the cloud, moving a system cluster; the stand-in pages two at a time).
        await places.CreateNewPlaceAsync(new PlaceDto { Name = "Atrium" }, default);
        await places.CreateNewPlaceAsync(new PlaceDto { Name = "Cellar" }, default);
        // With three places created, both the first and the last created appear only if more than
        // one page is read.
        List<PlaceDto> all = await helper.GetAllPlaces(default);
        Assert.Contains(all, place => place.Id == created.Dto.Id && place.Name == "Lobby East");
        Assert.Contains(all, place => place.Name == "Cellar");

        // Refused: a place the cloud does not hold.
        var refused = await Assert.ThrowsAsync<ServiceRequestFailureException>(() => helper.UpdatePlaceDetails(Guid.NewGuid(), code, new ProjectInfo { RootAreaName = "Nowhere" }, default));
        Assert.Equal(ServiceRequestFailureType.ResourceNotFound, refused.FailureType);
    }
}
