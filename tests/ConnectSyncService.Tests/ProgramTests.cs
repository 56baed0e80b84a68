using System.Diagnostics;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.ConnectSyncCommunication;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.TelsaTra.Dto;
using Xunit;

namespace ConnectSyncService.Tests;

/// <summary>
/// The program itself, started as the desktop program's manager starts it (one argument: not a Windows package), from
/// the signed-in service folder; the desktop side talks to it through 066's pipe client.
/// </summary>
public class ProgramTests(SignedInService service) : IClassFixture<SignedInService>
{
    /// <summary>Starts the program as the desktop program's manager does, from the signed-in service folder.</summary>
    internal static Process Start(SignedInService service) => Process.Start(new ProcessStartInfo("dotnet", [Path.Combine(AppContext.BaseDirectory, "ConnectSyncService.dll"), "False"])
    {
        WorkingDirectory = service.Folder,
        UseShellExecute = false,
    })!;

    /// <summary>The desktop program's side of the pipe, once the program answers its cache survey (nothing queued yet).</summary>
    private static async Task<GuiToConnectSyncCommunicationService> Connect(Process program)
    {
        PlaceFirstServicesContainer.Init();
        var gui = (GuiToConnectSyncCommunicationService)PlaceFirstServicesContainer.GetService<IGuiToConnectSyncServiceCommunicationService>();
        gui.IsInTestMode = true; // the program is started here, not by the manager
        string contents = "";
        for (int attempt = 0; attempt < 60 && contents == "" && !program.HasExited; attempt++)
        {
            contents = await gui.SendRequestAndGetResponse(new PlaceFirstMessageDto { ID = "1", MessageType = "GetCacheContentsRequest" }, 5000);
            if (contents == "") await Task.Delay(500);
        }
        Assert.True(PlaceFirstMessageDto.TryParse(contents, out PlaceFirstMessageDto survey, typeof(GetCacheContentsResponseDto)), contents);
        Assert.Equal("1", survey.ID);
        Assert.Empty(((GetCacheContentsResponseDto)survey.Payload!).CacheContents);
        return gui;
    }

    private static async Task SignOut(Process program, GuiToConnectSyncCommunicationService gui)
    {
        await gui.SendRequestAndGetResponse(new PlaceFirstMessageDto { ID = "3", MessageType = "UserLoggingOut" }, 5000);
        Assert.True(program.WaitForExit(30000));
        Assert.Equal(0, program.ExitCode);
    }

    [Fact]
    public async Task TheProgramAnswersThroughThePipeRefusesAnUnknownRequestAndEndsAtSignOut()
    {
        using var program = Start(service);
        try
        {
            var gui = await Connect(program);

            // Refused: a message type the program does not know.
            Assert.Equal("Error", await gui.SendRequestAndGetResponse(new PlaceFirstMessageDto { ID = "2", MessageType = "NoSuchRequest" }, 5000));

            // Sign-out ends the program.
            await SignOut(program, gui);
        }
        finally
        {
            if (!program.HasExited) program.Kill();
        }
    }

    [Fact]
    public async Task APlaceSaveTheStorageRefusesReachesTheDesktopProgramAsAPlaceFirstNotice()
    {
        using var program = Start(service);
        try
        {
            var gui = await Connect(program);

            // A place's project saved where the desktop program leaves it (the program's place-first folder), its upload
            // refused by the storage: the program writes the failure's notice beside the file.
            Guid place = Guid.NewGuid(), artifact = Guid.NewGuid();
            string folder = Path.Combine(GulliverConfiguration.Instance.PlaceFirstDirectory, "notice-test", "Save", "1");
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "project.db"), [7]);
            SignedInService.Storage.AnswerUnavailable(1000);
            List<NotificationManifestDto> notices = [];
            try
            {
                await gui.SendRequestAndGetResponse(new PlaceFirstMessageDto
                {
                    ID = "failing-2", MessageType = "UploadPlaceFirst", Timestamp = DateTime.Now.ToString(PlaceFirstUtilities.TimestampFormat),
                    Payload = new SaveArtifactRequestDto
                    {
                        LocalFilePath = Path.Combine(folder, "project.db"), GuiGuid = Guid.NewGuid().ToString(), Action = SaveArtifactRequestAction.UploadOnly,
                        PlaceFirstIntegrationDetails = new PlaceFirstIntegrationDetails
                        {
                            Place = new PlaceDto { Id = place, Name = "Head office" },
                            Artifact = new ArtifactDto { Id = artifact, Name = "Head office", ArtifactProjectType = "myRoomPRO" },
                            SystemCluster = new SystemClusterDTO(),
                            DesignOption = new DesignOptionDto { Name = "Option 1" },
                        },
                    },
                }, 5000);

                // The notification feed of the desktop program (015's place-first poller asks it so).
                for (int attempt = 0; attempt < 120 && !notices.Any(n => n.RequestMessage.ID == "failing-2"); attempt++)
                {
                    await Task.Delay(500);
                    notices = await PlaceFirstMessageProcessingService.GetNotifications();
                }
            }
            finally
            {
                SignedInService.Storage.AnswerUnavailable(0);
            }

            NotificationManifestDto notice = notices.Single(n => n.RequestMessage.ID == "failing-2");
            Assert.Equal(Operation.UploadFile, notice.NotificationInformation!.Operation);
            Assert.Equal(artifact, ((SaveArtifactRequestDto)notice.RequestMessage.Payload!).PlaceFirstIntegrationDetails.Artifact.Id);
            await SignOut(program, gui);
        }
        finally
        {
            if (!program.HasExited) program.Kill();
        }
    }
}
