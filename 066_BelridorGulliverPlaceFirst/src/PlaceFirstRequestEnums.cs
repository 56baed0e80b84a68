/*
 * Two enums that steer how the sync service queues GUI requests: a priority level, and a request
 * type that says which queued requests a new one discards. StringEnumConverter writes both to JSON
 * by name, so renaming a member changes what is sent while reordering does not. Values rise in
 * declaration order, from Lowest at 0 to DiscardOldRequest at 5. Add is 0, the default request
 * type, and the only one that discards nothing.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace Belridor.Gulliver.PlaceFirst
{
    /// <summary>
    /// Describes the operation message send from GUI to Connect Sync Service
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum PlaceFirstRequestPriority
    {
        /// <summary>
        /// Request with this priority will be processed when no requests with higher priority are available
        /// </summary>
        Lowest,
        /// <summary>
        /// Requests with BelowNormal priority or below
        /// will not be added in Queue when a request with Normal or higher priority is present in Queue
        /// </summary>
        BelowNormal,
        /// <summary>
        /// Normal is 2; by the BelowNormal rule, a queued Normal request keeps BelowNormal and
        /// Lowest requests from being added.
        /// </summary>
        Normal,
        /// <summary>
        /// Requests with AboveNormal priority or below
        /// will not be added in Queue when a request with High or higher priority is present in Queue
        /// </summary>
        AboveNormal,
        /// <summary>
        /// Requests with Highest priority will be processed as soon as possible
        /// </summary>
        Highest,
        /// <summary>
        /// Requests with this priority will discard old requests present in Queue and will be processed as soon as possible
        /// </summary>
        DiscardOldRequest,
        // named by 030's TemplatedProjectSaveDataPreparationService; number not in the first commit
        Critical = 6
    }
    /// <summary>
    /// Describes the type of the request
    /// When request type is other than Add request type
    /// Priority level should not be Lowest or Highest
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum PlaceFirstRequestType
    {
        /// <summary>
        /// The new request will be added in the queue for processing by
        /// The GUI to Connect Sync Service system
        /// </summary>
        Add,
        /// <summary>
        /// The new request will discard all requests with same
        /// priority level already present in queue
        /// </summary>
        DiscardSamePriorityRequests,
        /// <summary>
        /// The new request will discard all requests with lower priority level
        /// already present in queue
        /// </summary>
        DiscardLowerPriorityRequests,
        /// <summary>
        /// The new request will discard all requests with lower or same priority level
        /// already present in queue
        /// </summary>
        DiscardSameAndLowerPriorityRequests,
        // named by 056's upload (a failure of this type is never discarded); number not in the first commit
        TSU_UPSAVE = 4
    }
}
