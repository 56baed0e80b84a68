/*
 * Shared data types for cloud push requests. They include status and stage enums serialized by
 * name rather than by number, the base DTO the poller reads status from, a lenient enum converter,
 * a failure classification, and a quote-readiness test on stages.
 */
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;
using System;
using System.Net.Http;

namespace Belridor.Gulliver.CommonServices
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum BelridorCloudPushRequestStatus
    {
        /// <summary>
        /// Values start at 1. A status left at the default 0 therefore matches no member, and
        /// AsyncRequestPoller treats it as finished.
        /// </summary>
        InQueue = 1,
        InProgress = 2,
        Completed = 3,
        Failed = 4,
        Aborted = 5,
        // members named by 047, written here; numbers not in the first commit
        Succeeded = 6,
        Success = 7
    }
    [JsonConverter(typeof(StringEnumConverter))]
    public enum BelridorCloudPushRequestStage
    {
        Received = 1,
        CreatePlace = 2,
        CreateDesignOption = 3,
        CreateAreaTree = 4,
        CreateAreas = 5,
        CreateLineItems = 6,
        CreateProductInstances = 7,
        CreateDesignAreaTrees = 8,
        CreateNonPhysicalProducts = 9,
        CreateDesignAreas = 10,
        CalculateBomDiff = 11,
        GenerateQuote = 12,
        LineItemsPrepared = 13
    }
    /// <summary>
    /// AsyncRequestPoller.PollRequestAsync reads only RequestStatus from this type. RequestStage
    /// and ErrorMessage are left for callers to examine.
    /// </summary>
    public class AsyncRequestBaseDto
    {
        public BelridorCloudPushRequestStage RequestStage { get; set; }
        public BelridorCloudPushRequestStatus RequestStatus { get; set; }
        public string ErrorMessage { get; set; }
    }
    /// <summary>
    /// Any exception from the base converter is swallowed. An unreadable or unknown enum value
    /// therefore yields DefaultValue instead of failing the whole deserialization.
    /// </summary>
    public class BelridorStringEnumConverter : StringEnumConverter
    {
        public readonly object DefaultValue;
        public BelridorStringEnumConverter(object defaultValue) 
        {
            DefaultValue = defaultValue;
        }
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            try
            {
                return base.ReadJson(reader, objectType, existingValue, serializer);
            }
            catch
            {
                return DefaultValue;
            }
        }
    }

    /// <summary>
    /// AccessTokenRefresher refreshes and retries only on the Unauthorized value.
    /// </summary>
    public enum ServiceRequestFailureType
    {
        HttpRequestException,
        SocketException,
        ErrorResponse,
        TaskCancelledException,
        JsonException,
        TimeOutException,
        RequestTimedOut,
        Unauthorized,
        Forbidden,
        NotResponding, 
        InternetNotAvailable,
        ConflictingState,
        InternalServerError,
        BadRequest,
        ResourceNotFound,
        Unknown,
        /// <summary>
        /// A template or templated system has no version of its artifact uploaded to the cloud (024).
        /// </summary>
        LatestArtifactVersionNotInCloud,
        /// <summary>
        /// The user holds no licence for the request; 066's ErrorManifestDto.IsRetryAble refuses a retry on it.
        /// </summary>
        Unlicensed,
        /// <summary>
        /// Codes that 056 writes into an export's error information when the place cache cannot be
        /// written, or holds no version row.
        /// </summary>
        PlaceCacheWriteFailed,
        PlaceCacheVersionDataNotFound,
        // named by 066's PlaceFirstUtilities; numbers not in the first commit
        NoPubSubConnection = 20,
        MissingMessagePayload = 21,
        BelridorUpdateAvailableAndInstalled = 22,
        // named by 015's PlaceFirstNotificationService; numbers not in the first commit
        MarkedForDeletion = 23,
        TemplateRevisionConflict = 24,
        // named by 030's TemplatedProjectSaveBackendService; number not in the first commit
        TooManyRequests = 25,
        // named by 047 (the quotes and the cloud quote data), written here; numbers not in the first commit
        AtvError = 26,
        ConfigProductAvailabilityPriceListForbidden = 27,
        ConfigProductAvailabilityPriceListUnauthorized = 28,
        OK = 29,
        PricingRequestForbidden = 30,
        // members named by 047, written here; numbers not in the first commit
        ConnectionSecureChannelFailure = 31,
        HttpRequestNotAuthorized = 32,
        LocalCancel = 33,
        NoDataFound = 34,
        NoProcessorFoundForSystem = 35,
        PlaceNotFound = 36,
        Request = 37,
        RequestCanceled = 38,
        SystemClusterNotFound = 39,
        SystemClusterPlaceMismatch = 40,
        Timeout = 41,
        UserCancelled = 42,
        // members named by 047, written here; numbers not in the first commit
        ConnectionFailed = 43,
        ConnectionTimedOut = 44,
        EndpointNotFound = 45,
        NetworkError = 46,
        NonSuccessResponse = 47,
        ServiceFailure = 48,
        UserSessionExpired = 49
    }

    public static class BelridorCloudPushRequestStageExtensionMethods
    {
        /// <summary>
        /// This is not a threshold test. Later stages such as CalculateBomDiff and GenerateQuote
        /// return false, and so do the stages between the three listed.
        /// </summary>
        public static bool IsQuoteReady(this BelridorCloudPushRequestStage requestStage)
        {
            return requestStage == BelridorCloudPushRequestStage.LineItemsPrepared || requestStage == BelridorCloudPushRequestStage.CreateProductInstances || requestStage == BelridorCloudPushRequestStage.CreateNonPhysicalProducts;
        }
    }
}
