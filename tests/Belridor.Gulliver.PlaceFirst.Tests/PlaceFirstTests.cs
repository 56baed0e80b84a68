/*
 * Covers place-first messaging, starting with envelopes whose type picks the payload class and a
 * notification manifest that wraps an earlier request. It also checks the bulk firmware upgrade's
 * per-system failure reports and the pipe exchange between client and service. Last, it checks the
 * save metadata and actions that set a save request's type and priority. Several classes use the
 * static PlaceFirstServicesContainer, whose save metadata SaveTests sets and resets.
 */
using System.Collections.Concurrent;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.PlaceFirst.ConnectSyncCommunication;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.Gulliver.TelsaTra;
using Newtonsoft.Json;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Belridor.Gulliver.PlaceFirst.Tests;

public class MessageTests
{
    /// <summary>
    /// One test blanks this ArtifactID so that the payload fails its check.
    /// </summary>
    private const string OpenArtifact =
        "{\"type\":\"OpenArtifactRequest\",\"id\":\"7\",\"timestamp\":\"20261216023000000\"," +
        "\"payload\":{\"ArtifactID\":\"3f2c\",\"PlaceID\":\"9a1b\",\"IsLatest\":false}}";

    [Fact]
    public void A_message_is_read_with_the_payload_class_that_its_type_names()
    {
        Assert.True(PlaceFirstMessageDto.TryParse(OpenArtifact, out var dto));

        var payload = Assert.IsType<OpenArtifactRequestDto>(dto!.Payload);
        Assert.Equal(("7", "3f2c", "9a1b", false), (dto.ID, payload.ArtifactID, payload.PlaceID, payload.IsLatest));
        // GetMessageType maps the envelope's type string to the enum member of the same name.
        Assert.Equal(PlaceFirstMessageTypeEnum.OpenArtifactRequest, PlaceFirstMessageDto.GetMessageType(OpenArtifact));
        // the caller's class comes before the type's
        Assert.True(PlaceFirstMessageDto.TryParse(OpenArtifact, out dto, typeof(OpenLocalRequestDto)));
        Assert.IsType<OpenLocalRequestDto>(dto!.Payload);
    }

    [Fact]
    public void A_malformed_message_or_a_payload_that_fails_its_check_is_refused()
    {
        // Truncated JSON gives false and a null message, and an unknown type name maps to NotSet
        // instead of throwing.
        Assert.False(PlaceFirstMessageDto.TryParse("{\"type\":\"OpenArtifactRequest\",\"id\":", out var dto));
        Assert.Null(dto);
        Assert.Equal(PlaceFirstMessageTypeEnum.NotSet, PlaceFirstMessageDto.GetMessageType("{\"type\":\"NoSuchMessage\"}"));

        // With an empty ArtifactID the parse returns false yet still hands back the message with
        // its payload read, so a caller can see which value failed the check.
        Assert.False(PlaceFirstMessageDto.TryParse(OpenArtifact.Replace("3f2c", ""), out dto));
        Assert.Equal("", Assert.IsType<OpenArtifactRequestDto>(dto!.Payload).ArtifactID);
        // An envelope with an empty id and no payload is refused as well.
        Assert.False(PlaceFirstMessageDto.TryParse("{\"type\":\"OpenArtifactRequest\",\"id\":\"\"}", out dto));
    }

    [Fact]
    public void A_notification_is_read_as_the_current_manifest_with_the_request_it_reports_on()
    {
        string save = "{\"type\":\"UploadPlaceFirst\",\"id\":\"1\",\"payload\":{\"GuiGuid\":\"g-1\",\"Action\":\"RegisterInCache\"}}";
        // RequestMessage is a whole envelope nested in the payload, so its own type picks
        // SaveArtifactRequestDto for the inner payload.
        string manifest = $"{{\"type\":\"PlaceFirstNotification\",\"id\":\"2\",\"payload\":{{\"Status\":0,\"RequestMessage\":{save}}}}}";

        Assert.True(PlaceFirstMessageDto.TryParse(manifest, out var dto));
        var notification = Assert.IsType<NotificationManifestDto>(dto!.Payload);
        var request = Assert.IsType<SaveArtifactRequestDto>(notification.RequestMessage.Payload);
        Assert.Equal(("g-1", SaveArtifactRequestAction.RegisterInCache), (request.GuiGuid, request.Action));

        // Serializing the manifest alone and parsing it back still restores the inner request's
        // payload class.
        Assert.True(NotificationManifestDto.TryParse(JsonConvert.SerializeObject(notification), out NotificationManifestDto again));
        Assert.IsType<SaveArtifactRequestDto>(again.RequestMessage.Payload);
    }
}

public class BulkOperationTests
{
    [Fact]
    public void Each_system_is_reported_failed_when_its_copy_of_the_program_cannot_start()
    {
        // Here the running program (the test host) has no executable copy beside it to start.
        var results = new ConcurrentBag<XCBulkOperationSystemResult>();
        // Results arrive through OnSystemResultReceived, and the ConcurrentBag lets adds from
        // several threads go in without a lock.
        var bulk = new XCBulkOperationMessageProcessingService();
        bulk.OnSystemResultReceived += results.Add;
        // Each random id becomes a cluster whose name is "Floor " followed by the id's first four
        // characters.
        string[] clusters = [Guid.NewGuid().ToString(), Guid.NewGuid().ToString()];

        bulk.MultiSystemQSFirmwareUpgrade(new BulkUploadDto { PlaceId = Guid.NewGuid(), SystemClusters = clusters.Select(id => new SystemClusterInfo { Id = id, Name = "Floor " + id[..4] }).ToList() });

        // Comparing the sorted ids checks that each cluster is reported exactly once, whatever
        // order the results arrive in.
        Assert.Equal(clusters.Order(), results.Select(r => r.SystemClusterId).Order());
        Assert.All(results, r => Assert.False(r.Success));
        Assert.All(results, r => Assert.False(string.IsNullOrEmpty(r.ErrorMessage)));
    }
}

public class PipeTests
{
    [Fact]
    public async Task The_program_and_the_connect_sync_service_exchange_messages_over_the_pipe()
    {
        string pipeName = "pf-" + Guid.NewGuid().ToString("N");
        var servers = new ConcurrentBag<IPCCommunicationService>();
        // The reply holds the path's length and the artifact id, which shows the whole
        // 3000-character path arrived without echoing it back.
        var server = new IPCCommunicationService(request =>
        {
            PlaceFirstMessageDto.TryParse(request, out var dto);
            var open = (OpenArtifactRequestDto)dto!.Payload!;
            return JsonConvert.SerializeObject(new PlaceFirstMessageDto
            {
                ID = dto.ID, MessageType = nameof(PlaceFirstMessageTypeEnum.OpenLocalResponse),
                Payload = new OpenLocalRequestDto { PackagePath = open.PackagePath!.Length + ":" + open.ArtifactID }
            });
        }, servers);
        server.StartCommunicationServer(pipeName);
        // Init prepares the container before GetCSSCommunicationClient hands out clients.
        PlaceFirstServicesContainer.Init();
        try
        {
            // Two rounds, each with a fresh client, check that the same server serves a second
            // connection after the first client stops.
            for (int call = 1; call <= 2; call++)
            {
                IIpcClient client = PlaceFirstServicesContainer.GetCSSCommunicationClient(pipeName);
                await client.StartAsync();
                Assert.True(client.IsConnected);
                // longer than one 1024-byte read
                client.Send(JsonConvert.SerializeObject(new PlaceFirstMessageDto
                {
                    ID = call.ToString(), MessageType = nameof(PlaceFirstMessageTypeEnum.OpenArtifactRequest),
                    Payload = new OpenArtifactRequestDto { ArtifactID = "a" + call, PackagePath = new string('p', 3000) }
                }));
                string reply = await client.Receive().WaitAsync(TimeSpan.FromSeconds(10));
                client.Stop();

                Assert.True(PlaceFirstMessageDto.TryParse(reply, out var answer, typeof(OpenLocalRequestDto)));
                Assert.Equal((call.ToString(), "3000:a" + call), (answer!.ID, ((OpenLocalRequestDto)answer.Payload!).PackagePath));
            }
        }
        finally
        {
            server.StopCommunicationServer(pipeName);
            foreach (var sibling in servers)
            {
                sibling.StopCommunicationServer(pipeName);
            }
        }
    }

    [Fact]
    public async Task A_client_finds_no_service_on_a_pipe_that_nobody_serves()
    {
        var client = new PipeClient("pf-" + Guid.NewGuid().ToString("N"), 300);
        await client.StartAsync();

        // With no server on the pipe, StartAsync returns without throwing, IsConnected stays
        // false, and Receive yields an empty string.
        Assert.False(client.IsConnected);
        Assert.Equal("", await client.Receive());
    }
}

public class SaveTests
{
    [Fact]
    public void A_milestone_set_for_the_next_save_is_held_until_it_is_reset()
    {
        PlaceFirstServicesContainer.Init();
        PlaceFirstServicesContainer.GetBelridorConnectSaveMetaDataService()
            .SetSaveMetaData(VersionOperationTypes.RenamedProject, false, "renamed");

        var save = new SaveArtifactRequestDto { SaveMetadata = PlaceFirstServicesContainer.GetBelridorConnectSaveMetaDataService().SaveMetadata };
        Assert.Equal((VersionOperationTypes.RenamedProject, "renamed"), (save.SaveMetadata!.MilestoneType, save.SaveMetadata.Comments));
        // A milestone save discards lower-priority queued requests at the highest priority. After
        // a reset, a normal save discards same- and lower-priority requests at normal priority.
        Assert.Equal((PlaceFirstRequestType.DiscardLowerPriorityRequests, PlaceFirstRequestPriority.Highest),
            (save.GetPlaceFirstRequestType(), save.GetPlaceFirstRequestPriority()));

        PlaceFirstServicesContainer.GetBelridorConnectSaveMetaDataService().ResetSaveMetaData();
        save.SaveMetadata = PlaceFirstServicesContainer.GetBelridorConnectSaveMetaDataService().SaveMetadata;
        Assert.Equal(VersionOperationTypes.None, save.SaveMetadata.MilestoneType);
        Assert.Equal((PlaceFirstRequestType.DiscardSameAndLowerPriorityRequests, PlaceFirstRequestPriority.Normal),
            (save.GetPlaceFirstRequestType(), save.GetPlaceFirstRequestPriority()));
    }

    [Fact]
    public void Moving_a_system_discards_older_requests_and_registering_in_the_cache_waits_for_everything_else()
    {
        // A system-cluster move gets DiscardOldRequest priority, but the RegisterInCache action
        // drops it to Lowest, so cache registration comes after other requests.
        var move = new SaveArtifactRequestDto { SaveMetadata = new PlaceFirstUploadMetaData { MilestoneType = VersionOperationTypes.MoveSystemCluster } };
        Assert.Equal(PlaceFirstRequestPriority.DiscardOldRequest, move.GetPlaceFirstRequestPriority());

        move.Action = SaveArtifactRequestAction.RegisterInCache;
        Assert.Equal(PlaceFirstRequestPriority.Lowest, move.GetPlaceFirstRequestPriority());
        // A normal save uploads only and does not register in the cache.
        Assert.Equal(SaveArtifactRequestAction.UploadOnly, SaveArtifactRequestDto.GetNormalSaveAction());
    }

    [Fact]
    public void An_export_refused_for_want_of_a_licence_is_not_tried_again()
    {
        // Only the error code decides here: Unlicensed is not retried, while Timeout is.
        Assert.False(new ErrorInformation { Code = "Unlicensed" }.CanRetryExport());
        Assert.True(new ErrorInformation { Code = "Timeout" }.CanRetryExport());
    }
}
