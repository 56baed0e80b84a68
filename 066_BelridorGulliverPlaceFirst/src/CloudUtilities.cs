/*
 * Written for this build: the first commit names CloudUtilities in 066, 056, 030, 015 and 047 and declares it
 * nowhere. The cloud's error replies reach the callers as the message of 057's ServiceRequestFailureException
 * (its body, a JSON object with "code" or "error_code"); these helpers read that code, tell a system that moved
 * to another place, turn a failure into the observer's sync status, and hand on the shared save metadata.
 */
using Belridor.Gulliver.BelteVan;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.TelsaTra;
using Newtonsoft.Json;

namespace Belridor.Gulliver.PlaceFirst
{
    public static class CloudUtilities
    {
        /// <summary>The error code with which the cloud refuses a system that now belongs to another place.</summary>
        public const string SystemMovedToDifferentPlaceErrorCode = "system_moved_to_different_place";

        /// <summary>The cloud's error reply carried by an exception message; null when the message is no such reply.</summary>
        public static CloudApiErrorDTOWithCode GetCloudApiErrorCodeFromExceptionMessage(string message)
        {
            try
            {
                return string.IsNullOrWhiteSpace(message) ? null : JsonConvert.DeserializeObject<CloudApiErrorDTOWithCode>(message);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public static bool IsSystemMovedToDifferentPlace(string errorMessage)
        {
            var error = GetCloudApiErrorCodeFromExceptionMessage(errorMessage);
            return (error?.Error_Code ?? error?.Code) == SystemMovedToDifferentPlaceErrorCode;
        }

        public static bool IsSystemMovedToDifferentPlaceException(this ServiceRequestFailureException exception)
        {
            return IsSystemMovedToDifferentPlace(exception?.Message);
        }

        /// <summary>Sets the observer's status from a failed cloud call.</summary>
        public static void SetCloudSyncStatus(Exception exception, ISyncStatusObserver syncStatusObserver)
        {
            if (syncStatusObserver == null)
            {
                return;
            }

            syncStatusObserver.CloudSyncStatus = exception is ServiceRequestFailureException failure
                ? failure.FailureType switch
                {
                    ServiceRequestFailureType.Forbidden when failure.IsSystemMovedToDifferentPlaceException() => CloudSyncStatusEnum.SystemMovedToDifferentPlace,
                    ServiceRequestFailureType.Forbidden or ServiceRequestFailureType.Unauthorized => CloudSyncStatusEnum.AccessDenied,
                    ServiceRequestFailureType.ConflictingState => CloudSyncStatusEnum.ConflictingState,
                    ServiceRequestFailureType.ResourceNotFound => CloudSyncStatusEnum.SystemNotFound,
                    _ => CloudSyncStatusEnum.Failed
                }
                : CloudSyncStatusEnum.Failed;
        }

        /// <summary>The metadata of the save in progress, held by the container's single save-metadata service.</summary>
        public static PlaceFirstUploadMetaData GetSaveMetaData()
        {
            return PlaceFirstServicesContainer.GetBelridorConnectSaveMetaDataService()?.SaveMetadata;
        }
    }
}
