/*
 * Runs a real named-pipe round trip between PipeClient and an IPCCommunicationService. The
 * service's handler parses each request and answers with an OpenLocalResponse that carries the
 * request's package path, which the test expects back unchanged. One case sends a path long enough
 * to span several reads. The other stops and restarts the server before the client connects. Each
 * run uses a fresh pipe name.
 */
using System.Collections.Concurrent;
using Belridor.Gulliver.PlaceFirst.ConnectSyncCommunication;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.Gulliver.TelsaTra;
using Newtonsoft.Json;
using Xunit;

namespace Belridor.Gulliver.PlaceFirst.Tests;

public class PipeServerTests
{
    // The connect-sync end echoes the request's package path back to the program's pipe client.
    private static async Task<string> EchoAsync(bool restartServer, string packagePath)
    {
        // A GUID-based name keeps a run from meeting a pipe that another test left open.
        string pipeName = "pf-" + Guid.NewGuid().ToString("N");
        // The finally block stops every instance the service places in this bag, along with the
        // service itself.
        var servers = new ConcurrentBag<IPCCommunicationService>();
        var server = new IPCCommunicationService(request =>
        {
            PlaceFirstMessageDto.TryParse(request, out var dto);
            return JsonConvert.SerializeObject(new PlaceFirstMessageDto { ID = dto!.ID, MessageType = nameof(PlaceFirstMessageTypeEnum.OpenLocalResponse),
                Payload = new OpenLocalRequestDto { PackagePath = ((OpenArtifactRequestDto)dto.Payload!).PackagePath } });
        }, servers);
        server.StartCommunicationServer(pipeName);
        try
        {
            if (restartServer)
            {
                server.StopCommunicationServer(pipeName);
                server.StartCommunicationServer(pipeName);
            }
            var client = new PipeClient(pipeName, 3000);
            await client.StartAsync();
            client.Send(JsonConvert.SerializeObject(new PlaceFirstMessageDto { ID = "1", MessageType = nameof(PlaceFirstMessageTypeEnum.OpenArtifactRequest),
                Payload = new OpenArtifactRequestDto { ArtifactID = "a1", PackagePath = packagePath } }));
            // The ten-second wait turns a lost reply into a TimeoutException instead of a hung
            // test.
            string reply = await client.Receive().WaitAsync(TimeSpan.FromSeconds(10));
            client.Stop();
            // The payload class is passed explicitly, and a caller's class takes precedence over
            // the one the message type names.
            Assert.True(PlaceFirstMessageDto.TryParse(reply, out var answer, typeof(OpenLocalRequestDto)));
            return ((OpenLocalRequestDto)answer!.Payload!).PackagePath!;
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
    public async Task A_request_whose_characters_straddle_two_reads_arrives_whole()
    {
        // three-byte characters across the 1024- and 2048-byte marks: one of the two splits a character
        string path = "C:\\" + new string('\u20ac', 1000);
        Assert.Equal(path, await EchoAsync(false, path));
    }

    [Fact]
    public async Task A_server_started_again_after_a_stop_serves_the_next_client()
    {
        Assert.Equal("C:\\p", await EchoAsync(true, "C:\\p"));
    }
}
