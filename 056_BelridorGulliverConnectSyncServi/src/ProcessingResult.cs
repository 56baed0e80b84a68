/*
 * Outcome of handling one sync request: its status and, on failure, what went wrong. The download,
 * upload and export services return it beside the reply message.
 */
using Belridor.Gulliver.PlaceFirst.MessagePayload;

namespace Belridor.Gulliver.ConnectSyncService
{
    public class ProcessingResult
    {
        public ProcessingResultStatus ProcessingResultStatus { get; set; }

        public ErrorInformation ErrorInformation { get; set; }
    }
}
