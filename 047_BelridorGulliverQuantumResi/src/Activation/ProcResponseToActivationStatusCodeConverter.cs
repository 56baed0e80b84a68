/*
 * Maps the status-line text a processor sends back, such as "201 Created", to a
 * DeviceActivationStatusCode. Any text not listed gives null, so null stands for a reply the tool
 * does not recognise.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Activation
{
    [BelridorLogging]
    public static partial class ProcResponseToActivationStatusCodeConverter
    {
        /// <summary>
        /// Matching is exact and case-sensitive. Only BadRequest and NoContent accept both the
        /// spaced and the unspaced spelling, so "404 Not Found" or a null string reaches the
        /// default branch.
        /// </summary>
        public static DeviceActivationStatusCode? GetProcessorResponseStatusCode(string statusCode)
        {
            switch (statusCode)
            {
                case "200 OK":
                    return DeviceActivationStatusCode.Ok;
                case "201 Created":
                    return DeviceActivationStatusCode.Created;
                case "403 Forbidden":
                    return DeviceActivationStatusCode.Forbidden;
                case "102 Processing":
                    return DeviceActivationStatusCode.Processing;
                case "202 Accepted":
                    return DeviceActivationStatusCode.Accepted;
                case "400 BadRequest":
                case "400 Bad Request":
                    return DeviceActivationStatusCode.BadRequest;
                case "405 MethodNotAllowed":
                    return DeviceActivationStatusCode.MethodNotAllowed;
                case "404 NotFound":
                    return DeviceActivationStatusCode.NotFound;
                case "500 InternalServerError":
                    return DeviceActivationStatusCode.InternalServerError;
                case "204 NoContent":
                case "204 No Content":
                    return DeviceActivationStatusCode.NoContent;
                default:
                    // Unrecognised codes are logged at information level rather than as errors,
                    // and the caller receives null.
                    Log.LogInformation("ProcResponseToActivationStatusCodeConverter | Unsupported status code: {StatusCode}", statusCode);
                    return null;
            }
        }

        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
    }
}
