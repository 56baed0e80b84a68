using System.Diagnostics;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.ConnectSyncCommunication;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.TemplateProjectFramework;
using Xunit;

namespace ConnectSyncService.Tests;

/// <summary>
/// The designer's templated-system requests (030), sent through 066's pipe client to the program
/// started as its manager starts it, under the names the program handles, and its replies read as 066 maps them.
/// </summary>
public class TemplatedSystemMessageTests(SignedInService service) : IClassFixture<SignedInService>
{
    [Fact]
    public async Task ATemplatedSystemOpenIsAnsweredWithItsWorkflowAndItsDownloadAndAMissingSystemIsRefused()
    {
        // A place package as an export writes it: a system made from its template's current version.
        Guid place = Guid.NewGuid(), template = Guid.NewGuid(), artifact = Guid.NewGuid(), version = Guid.NewGuid(), system = Guid.NewGuid();
        string package = await MessageTests.Package(Directory.CreateTempSubdirectory("w83d").FullName, place, template, artifact, version, system);

        using var program = ProgramTests.Start(service);
        try
        {
            PlaceFirstServicesContainer.Init();
            var gui = (GuiToConnectSyncCommunicationService)PlaceFirstServicesContainer.GetService<IGuiToConnectSyncServiceCommunicationService>();
            gui.IsInTestMode = true;
            string contents = "";
            for (int attempt = 0; attempt < 60 && contents == "" && !program.HasExited; attempt++)
            {
                contents = await gui.SendRequestAndGetResponse(new PlaceFirstMessageDto { ID = "1", MessageType = "GetCacheContentsRequest" }, 5000);
                if (contents == "") await Task.Delay(500);
            }

            // The open the page sends, asked of the program for its workflow by the designer's own service.
            TemplatedProjectServicesContainer.Init();
            var designer = (TemplatedSystemMessageProcessingService)TemplatedProjectServicesContainer.GetTemplatedSystemMessageProcessingService(ApplicationModeType.BackgroundWorkerMode);
            PlaceFirstMessageDto Open(Guid systemId) => new()
            {
                ID = Guid.NewGuid().ToString(), MessageType = PlaceFirstMessageTypeEnum.OpenTemplatedSystemRequest.ToString(),
                Payload = new OpenTemplatedSystemRequestDto { PlaceId = place.ToString(), SystemId = systemId, IsLocal = true, PackagePath = package },
            };
            var workflow = designer.GetTemplateSystemWorkFlow(Open(system));
            Assert.Equal((OpenTemplatedSystemWorkflowType.OpenTemplatedSystem, version, system), (workflow.WorkflowType, workflow.AssociatedTemplateArtifactVersionId, workflow.TemplatedSystemDTO.Id));

            // The system's download is answered under the type 066 reads as the templated-system reply (no type named).
            var download = await gui.SendRequestAndGetResponse(new PlaceFirstMessageDto
            {
                ID = "4", MessageType = PlaceFirstMessageTypeEnum.DownloadTemplatedCssRequest.ToString(), Payload = ((OpenTemplatedSystemRequestDto)Open(system).Payload!),
            }, (Type)null!);
            Assert.Equal(PlaceFirstMessageTypeEnum.MsgTypeXCAPIConnectionOpenSync.ToString(), download.MessageType);
            Assert.IsType<ConnectSyncToGuiOpenTemplatedSystemResponse>(download.Payload);

            // Refused: opening a system the package does not hold ends in an error with no file.
            PlaceImportUIService.LocalPlacePackagePath = package;
            var refused = designer.OpenTemplatedSystem(Open(Guid.NewGuid()));
            Assert.Equal((StatusCode.Error, null), (refused.StatusCode, refused.SystemFilePath));
        }
        finally
        {
            // Ended without signing out, so the place-first state the later tests share is left as it was.
            program.Kill();
            program.WaitForExit();
        }
    }
}
