/*
 * Legacy notification payload that reports an error against a place and an artifact, together with
 * the ErrorInformation the export retry check reads.
 */
using Belridor.Gulliver.TelsaTra;
using System;

namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    [PlaceFirstMessageType(PlaceFirstMessageTypeEnum.PlaceFirstNotification)]
    [Obsolete("This DTO is only used for backward compatibility of old GUI version with latest connect sync service. Please refer to NotificationManifestDto for creating notification.")]
    public class ErrorManifestDto : IPlaceFirstMessagePayload
    {
        public string? RequestId { get; set; }
        public PlaceFirstRequestPriority RequestPriority { get; set; }
        public string? LocalFilePath { get; set; }

        public Guid PlaceId { get; set; }
        public string? PlaceName { get; set; }

        public Guid ArtifactId { get; set; }
        public string? ArtifactName { get; set; }
        public string? ArtifactProjectType { get; set; }

        public ErrorInformation? ErrorInformation { get; set; }

        /// <summary>
        /// Only the two identifiers must be non-empty. Names, path, request id and error details
        /// may all be null.
        /// </summary>
        public bool Validate()
        {
            return PlaceId != Guid.Empty && 
                ArtifactId != Guid.Empty;
        }


    }

    /// <summary>
    /// Error details shared by the open-artifact response and this manifest; the code is kept as a
    /// string.
    /// </summary>
    public class ErrorInformation
    {
        public Operation Operation { get; set; }
        public string? Code { get; set; }
        public string? Message { get; set; }
        public string? Timestamp { get; set; }
    }

    public static class ErrorInformationExtensionMethods
    {
        public static bool CanRetryExport(this ErrorInformation errorInformation) 
        {
            bool isRetryAble = true;
            // Retry is refused only when the code exactly matches the enum name text of
            // ServiceRequestFailureType.Unlicensed. Any other code, including null, stays
            // retryable.
            if (errorInformation.Code == ServiceRequestFailureType.Unlicensed.ToString()) 
            {
                isRetryAble = false;
            }
            return isRetryAble;
        }
    }
}
