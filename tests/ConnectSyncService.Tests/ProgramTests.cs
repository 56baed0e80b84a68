using System.Diagnostics;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.ConnectSyncCommunication;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Xunit;

namespace ConnectSyncService.Tests;

/// <summary>
/// The program itself, started as the desktop program's manager starts it (one argument: not a Windows package), from
/// the signed-in service folder; the desktop side talks to it through 066's pipe client.
/// </summary>
public class ProgramTests(SignedInService service) : IClassFixture<SignedInService>
{
    [Fact]
    public async Task TheProgramAnswersThroughThePipeRefusesAnUnknownRequestAndEndsAtSignOut()
    {
        using var program = Process.Start(new ProcessStartInfo("dotnet", [Path.Combine(AppContext.BaseDirectory, "ConnectSyncService.dll"), "False"])
        {
            WorkingDirectory = service.Folder,
            UseShellExecute = false,
        })!;
        try
        {
            PlaceFirstServicesContainer.Init();
            var gui = (GuiToConnectSyncCommunicationService)PlaceFirstServicesContainer.GetService<IGuiToConnectSyncServiceCommunicationService>();
            gui.IsInTestMode = true; // the program is started here, not by the manager

            // The cache survey, once the pipe is up: nothing queued yet.
            string contents = "";
            for (int attempt = 0; attempt < 60 && contents == "" && !program.HasExited; attempt++)
            {
                contents = await gui.SendRequestAndGetResponse(new PlaceFirstMessageDto { ID = "1", MessageType = "ShowCacheContentsRequest" }, 5000);
                if (contents == "") await Task.Delay(500);
            }
            Assert.True(PlaceFirstMessageDto.TryParse(contents, out PlaceFirstMessageDto survey, typeof(GetCacheContentsResponseDto)), contents);
            Assert.Equal("1", survey.ID);
            Assert.Empty(((GetCacheContentsResponseDto)survey.Payload!).CacheContents);

            // Refused: a message type the program does not know.
            Assert.Equal("Error", await gui.SendRequestAndGetResponse(new PlaceFirstMessageDto { ID = "2", MessageType = "NoSuchRequest" }, 5000));

            // Sign-out ends the program.
            await gui.SendRequestAndGetResponse(new PlaceFirstMessageDto { ID = "3", MessageType = "SignOutRequest" }, 5000);
            Assert.True(program.WaitForExit(30000));
            Assert.Equal(0, program.ExitCode);
        }
        finally
        {
            if (!program.HasExited) program.Kill();
        }
    }
}
