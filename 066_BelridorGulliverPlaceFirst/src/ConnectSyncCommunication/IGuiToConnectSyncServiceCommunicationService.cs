/*
 * Contract the GUI uses to reach the sync service. It has two request-and-reply overloads, one
 * returning raw reply text and one a parsed message, plus a send that reports only whether it went
 * out.
 */
using System;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.PlaceFirst.ConnectSyncCommunication
{
    public interface IGuiToConnectSyncServiceCommunicationService
    {
        public const long SyncServiceResponseTimeout = 300000; //5 * 60 *1000 5 mins

        public Task<PlaceFirstMessageDto> SendRequestAndGetResponse(PlaceFirstMessageDto guiToConnectSyncRequestDto, Type type);
        /// <summary>
        /// timeoutMilliseconds limits the wait for the reply, and logLevel sets how the outgoing
        /// request is logged.
        /// </summary>
        public Task<string> SendRequestAndGetResponse(PlaceFirstMessageDto guiToConnectSyncRequestDto, long timeoutMilliseconds = SyncServiceResponseTimeout, LogLevel logLevel = LogLevel.Information);

        public bool SendRequestToConnectSyncService(PlaceFirstMessageDto guiToConnectSyncRequestDto, bool startCssIfNotRunning = true);
    }
}
