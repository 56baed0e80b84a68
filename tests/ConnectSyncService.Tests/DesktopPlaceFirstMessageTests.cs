using System.Diagnostics;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.ConnectSyncCommunication;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.TelsaTra.Dto;
using Xunit;

namespace ConnectSyncService.Tests;

/// <summary>
/// The five requests the desktop program's own place-first code (066) sends, answered by the program started as
/// its manager starts it, each read as 066 reads its reply.
/// </summary>
public class DesktopPlaceFirstMessageTests(SignedInService service) : IClassFixture<SignedInService>
{
    [Fact]
    public async Task TheDesktopsCacheSurveyAreasCacheFolderAndSignOutAreAnsweredUnderTheNamesItSends()
    {
        Guid place = Guid.NewGuid(), template = Guid.NewGuid(), artifact = Guid.NewGuid(), version = Guid.NewGuid(), system = Guid.NewGuid();
        string package = await MessageTests.Package(Directory.CreateTempSubdirectory("f90b").FullName, place, template, artifact, version, system);

        using var program = ProgramTests.Start(service);
        try
        {
            PlaceFirstServicesContainer.Init();
            var gui = (GuiToConnectSyncCommunicationService)PlaceFirstServicesContainer.GetService<IGuiToConnectSyncServiceCommunicationService>();
            gui.IsInTestMode = true;

            // A save kept in the program's cache (as the desktop queues it beside the file), sent once the program answers.
            Guid queue = Guid.NewGuid();
            string folder = Path.Combine(PlaceFirstUtilities.PlaceFirstDirectory, PlaceFirstUtilities.StripDelimiters(queue), "Save", DateTime.Now.ToString(PlaceFirstUtilities.TimestampFormat));
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "project.db"), [1, 2]);
            var save = new PlaceFirstMessageDto
            {
                ID = "cache-1", MessageType = PlaceFirstMessageTypeEnum.UploadPlaceFirst.ToString(), Timestamp = DateTime.Now.ToString(PlaceFirstUtilities.TimestampFormat),
                Payload = new SaveArtifactRequestDto
                {
                    LocalFilePath = Path.Combine(folder, "project.db"), GuiGuid = queue.ToString(), Action = SaveArtifactRequestAction.RegisterInCache, ArtifactVersion = "v3",
                    PlaceFirstIntegrationDetails = new PlaceFirstIntegrationDetails
                    {
                        Place = new PlaceDto { Id = place, Name = "Lakeside" }, Artifact = new ArtifactDto { Id = artifact, Name = "Lakeside", ArtifactProjectType = "myRoomPRO" },
                        SystemCluster = new SystemClusterDTO(), DesignOption = new DesignOptionDto { Name = "Option 1" },
                    },
                },
            };
            string sent = "";
            for (int attempt = 0; attempt < 60 && sent == "" && !program.HasExited; attempt++)
            {
                sent = await gui.SendRequestAndGetResponse(save, 5000);
                if (sent == "") await Task.Delay(500);
            }

            // The bulk transfer's cache survey (GetCacheContentsRequest) lists it: the program's reply, not the empty fallback.
            PlaceFirstMessageDto survey = PlaceFirstMessageProcessingService.GetCacheContents("survey-1");
            Assert.Equal("survey-1", survey.ID);
            Assert.Equal("v3", ((GetCacheContentsResponseDto)survey.Payload!).CacheContents[artifact.ToString()].LatestCachedVersion);

            // The import's areas of a local place file (ImportTemplatedAreasRequest), read as the import reads them.
            Assert.Equal("Floor 1", Assert.Single(PlaceImportUIService.GetAreasDataFromLocalPlaceFile(package)!).Name);
            // The floor and room lookup sends the same request with the place and reads the reply as ImportTemplatedAreasResponse.
            string areas = await gui.SendRequestAndGetResponse(new PlaceFirstMessageDto
            {
                MessageType = PlaceFirstMessageTypeEnum.ImportTemplatedAreasRequest.ToString(),
                Payload = new ImportPlaceChildDetailsRequestDto { PlaceID = place, PackagePath = package },
            }, 300000);
            Assert.True(PlaceFirstMessageDto.TryParse(areas, out PlaceFirstMessageDto areasReply, typeof(ImportTemplatedAreasResponse)), areas);
            Assert.Equal("Floor 1", Assert.Single(((ImportTemplatedAreasResponse)areasReply.Payload!).Items!).Name);
            // Refused: a package that is not there.
            Assert.Null(PlaceImportUIService.GetAreasDataFromLocalPlaceFile(Path.Combine(service.Folder, "missing.zip")));

            // The myRoom cache folder (GetMyRoomXCLocalCachePath) of a package opened locally: the unzipped folder, a path 066 uses as is.
            await gui.SendRequestAndGetResponse(new PlaceFirstMessageDto
            {
                ID = "open-1", MessageType = PlaceFirstMessageTypeEnum.OpenLocalRequest.ToString(),
                Payload = new OpenArtifactRequestDto { ArtifactID = artifact.ToString(), IsLocal = true, PackagePath = package },
            }, 300000);
            string cache = PlaceFirstUtilities.GetMyRoomXCLocalCacheDirectory();
            Assert.True(File.Exists(Path.Combine(cache, "Templates", artifact.ToString())), cache);

            // Sign-out (UserLoggingOut) from the desktop's logout ends the program.
            PlaceFirstMessageProcessingService.OnUserLogout();
            Assert.True(program.WaitForExit(30000));
            Assert.Equal(0, program.ExitCode);
        }
        finally
        {
            if (!program.HasExited)
            {
                program.Kill();
                program.WaitForExit();
            }
        }
    }
}
