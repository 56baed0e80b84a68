/*
 * Holds one error for an imported line item: its position, part identifier, quantity, area path,
 * message and optional device details and link. The short constructors pass defaults to the
 * six-argument constructor. That constructor and the seven-argument device constructor check their
 * input and throw ValidationException when it breaks the rules. Both keep the URL only when it is
 * a well-formed absolute URI and store null otherwise. A non-empty malformed URL is also logged
 * and sent as a monitoring event.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Microsoft.Extensions.Logging;

    /// <summary>
    /// Model for Error Response.
    /// </summary>
    [BelridorLogging]
    public class ErrorResponse
    {
        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Gets or sets the  identifier of line item.
        /// </summary>
        public string LineItemIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the quantity.
        /// </summary>
        public int? Quantity { get; set; }

        /// <summary>
        /// Gets or sets AreaPath.
        /// </summary>
        public string AreaPath { get; set; }

        /// <summary>
        /// Gets or sets the error.
        /// </summary>
        public string Error { get; set; }

        /// <summary>
        /// Gets or sets device type.
        /// </summary>
        public string DeviceType { get; private set; }

        /// <summary>
        /// Gets or sets device name.
        /// </summary>
        public string DeviceName { get; private set; }

        /// <summary>
        /// Gets or sets url.
        /// </summary>
        public string Url { get; private set; }

        /// <summary>
        /// A static logger for IsUrlValid, read from BelridorLogging each time the property is used.
        /// </summary>
        private static ILogger<ErrorResponse> Log => BelridorLogging<ErrorResponse>.Log;

        /// <summary>
        /// Creates a new instance of the <see cref="ErrorResponse"/> class.
        /// </summary>
        /// <param name="index">Line index.</param>
        /// <param name="error">The error.</param>
        public ErrorResponse(int index, string error)
            : this(
                  index,
                  null,
                  null,
                  string.Empty,
                  error,
                  string.Empty)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="ErrorResponse"/> class.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="lineItemIdentifier">Adfx part number.</param>
        /// <param name="quantity">The quantity.</param>
        /// <param name="error">The error.</param>
        /// <param name="url">The url.</param>
        public ErrorResponse(int index, string lineItemIdentifier, int? quantity, string error, string url = "")
            : this(
                index,
                lineItemIdentifier,
                quantity,
                string.Empty,
                error,
                url)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="ErrorResponse"/> class.
        /// </summary>
        /// <param name="index">The Index.</param>
        /// <param name="lineItemIdentifier">Adfx part number.</param>
        /// <param name="quantity">The quantity.</param>
        /// <param name="areaPath">The areapath.</param>
        /// <param name="error">The error.</param>
        /// <param name="url">Adfx part number URL.</param>
        public ErrorResponse(int index, string lineItemIdentifier, int? quantity, string areaPath, string error, string url)
        {
            // A null quantity passes, because a lifted comparison of null with 0 is false.
            // areaPath may be empty but not null. Example: ErrorResponse(2, "bad") reaches here
            // with an empty areaPath and URL, so it is accepted, and Url becomes null.
            if (index < 0 || quantity < 0 || areaPath == null || error == null)
            {
                throw new ValidationException("ErrorResponse data fields can neither be null nor negative");
            }

            Index = index;
            LineItemIdentifier = lineItemIdentifier;
            Quantity = quantity;
            AreaPath = areaPath;
            Error = error;
            // An empty or null url gives null here with no log entry; only a malformed non-empty
            // one is reported.
            Url = IsUrlValid(url) ? url : null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorResponse"/> class.
        /// </summary>
        /// <param name="index">Line index.</param>
        /// <param name="areaPath">The areapath.</param>
        /// <param name="deviceType">device type (control device/BOM/Link Container).</param>
        /// <param name="deviceName">name of the device (control device/BOM).</param>
        /// <param name="lineItemIdentifier">Adfx part number.</param>
        /// <param name="error">The error.</param>
        /// <param name="url">Adfx part number URL.</param>
        public ErrorResponse(int index, string areaPath, string deviceType, string deviceName, string lineItemIdentifier, string error, string url = "")
        {
            // This overload is stricter than the one above: an empty areaPath or error is
            // rejected, not just null. Quantity is never assigned, so it stays null.
            if (index < 0 || string.IsNullOrEmpty(areaPath) || string.IsNullOrEmpty(error))
            {
                throw new ValidationException("ErrorResponse data fields can neither be null nor negative");
            }

            Index = index;
            AreaPath = areaPath;
            DeviceType = deviceType;
            DeviceName = deviceName;
            LineItemIdentifier = lineItemIdentifier;
            Error = error;
            Url = IsUrlValid(url) ? url : null;
        }

        /// <summary>
        /// Returns true only for a non-empty, well-formed absolute URI. Null or empty returns false
        /// quietly. A malformed value is logged, raised as a monitoring event, and then returns
        /// false.
        /// </summary>
        private static bool IsUrlValid(string url)
        {
            if (!string.IsNullOrEmpty(url) && !Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                Log.LogError("ErrorResponse | Url was present in response but was not valid: {Url}", url);
                DaldeVoUtilities.LogAppCenterEvent("Error Response Contained Invalid Url", new Dictionary<string, string>() { { "Url", url } });
                return false;
            }

            // At this point url is either empty or a valid absolute URI, so the result is true
            // exactly when it is non-empty.
            return !string.IsNullOrEmpty(url);
        }
    }
}
