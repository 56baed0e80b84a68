/*
 * Sets the protocol version of a processor connection to 3 and checks that the session is
 * authorized. A temporary LeapCommunicationManager wraps the given client, sends the request and
 * waits for a client-settings reply with the configured timeout. The result is true only for
 * status "200 OK" when the reply has no permissions or a session role other than "Unauthorized".
 * Every other outcome, including exceptions, gives false.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using Microsoft.Extensions.Logging;
using System;
using System.Windows.Threading;

namespace Belridor.Services.Core.LAPFramework
{
    [BelridorLogging]
    public class LeapVersionUpdater
    {
        private static ILogger<LeapVersionUpdater> Log => BelridorLogging<LeapVersionUpdater>.Log;

        // Out of line, so that IsVersionUpdated compiles where WPF's WindowsBase is absent.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static IWorkSequencer CreateDispatcherWorkSequencer() => new DefaultWorkSequencer(Dispatcher.CurrentDispatcher);

        public static bool IsVersionUpdated(ICommunicationClient communicationClient, IWorkSequencer workSequencer = null)
        {
            // Without a sequencer, one is created on the calling thread's dispatcher.
            workSequencer ??= CreateDispatcherWorkSequencer();

            bool isUpdated = false;

            try
            {
                SetLeapVersionCommandRequest request = new SetLeapVersionCommandRequest(3);

                Log.LogDebug("LeapVersionUpdater | Sending Leap version update command to Processor: {IpAddress} | {Request}",
                    communicationClient.IPAddress, request);

                // With the client-taking constructor, a lost connection is not replaced here.
                // Disposal at the end detaches the manager's handler, but the manager's Dispose
                // does not dispose the client.
                using (LeapCommunicationManager communicationManager = new LeapCommunicationManager(communicationClient, 2000) { WorkSequencer = workSequencer })
                {
                    // Null when no reply arrives; reading its Header then throws, and the catch
                    // returns false.
                    ClientSettingCommandResponse response = communicationManager.SendRequestAndGetBackResponse<ClientSettingCommandResponse>(request);

                    if (response.Header?.StatusCode == "200 OK"
                        && (response.Body.ClientSetting.Permissions == null
                            || response.Body.ClientSetting.Permissions.SessionRole != "Unauthorized")
                        )
                    {
                        Log.LogDebug("LeapVersionUpdater | Leap version successfully updated to {LeapVersion} | Leap connection authorized successfully | Processor: {IpAddress} | StatusCode: {StatusCode} | Session Role: {SessionRole}",
                            3,
                            communicationClient.IPAddress,
                            response.Header?.StatusCode,
                            response.Body.ClientSetting.Permissions != null
                                ? response.Body.ClientSetting.Permissions.SessionRole.ToString()
                                : "Not Received"
                            );

                        isUpdated = true;
                    }
                    else
                    {
                        Log.LogDebug("LeapVersionUpdater | Error in updating Leap Version to {LeapVersion} | Error in authorization of Leap connection | Processor: {IpAddress} | StatusCode: {StatusCode} | Session Role: {SessionRole}",
                            3,
                            communicationClient.IPAddress,
                            response.Header?.StatusCode,
                            response.Body.ClientSetting.Permissions != null
                                ? response.Body.ClientSetting.Permissions.SessionRole.ToString()
                                : "Not Received"
                            );
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "LeapVersionUpdater | Error in updating LEAP version for processor : {IpAddress}", communicationClient.IPAddress);
            }

            return isUpdated;
        }
    }
}
