/*
 * Holds one queued synchronization request: the PlaceFirst message, its status, a try counter, and
 * the callbacks QueueRequestProcessor calls to process it or clean it up. Those callbacks are set
 * by the code that creates the request.
 */
using System;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.MessagePayload;

namespace Belridor.Gulliver.ConnectSyncService
{
    public class SyncServiceRequest
    {
        /// <summary>
        /// QueueRequestProcessor does not read this field. Its log lines identify requests by
        /// PlaceFirstMessageDto.ID.
        /// </summary>
        public Guid RequestId { get; set; } 

        // Status of Request
        public RequestStatus RequestStatus { get; set; }

        // Function to be called when processing the item in queue
        public Func<SyncServiceRequest, (PlaceFirstMessageDto responseDto, ProcessingResult result)> OnProcessing { get; set; }

        // Function to be called when cleaning the item in queue
        public Action<string, PlaceFirstMessageDto> OnCleanup { get; set; }

        // Function to be called when we encounter error 
        public Action<SyncServiceRequest, ErrorInformation> OnError { get; set; }

        // Wrapper for request coming from PlaceFirst
        public PlaceFirstMessageDto PlaceFirstMessageDto { get; set; }

        //Indicates the number of times this request has been tried for processing
        public int TryCount { get; set; } 

        public string LogPrefix { get; set; }

        // Information that is not as part of main request but needed for processing
        public object MetaData { get; set; } = default;
    }
}
