/*
 * Turns an exception from a service call into a localized message that a user can read. Only a
 * ServiceRequestFailureException produces text, and each failure type maps to a fixed localized
 * string. The exception is NonSuccessResponse, whose message is searched for a JSON payload, and
 * the error messages found in it are shown instead. Any other exception, or a failure type the
 * switch does not list, yields an empty string.
 */
#region -- Using directives --

using Belridor.Gulliver.CommonServices;
using ServiceRequestFailureException = Belridor.Gulliver.CommonServices.ServiceRequestFailureException;
using ServiceRequestFailureType = Belridor.Gulliver.CommonServices.ServiceRequestFailureType;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Linq;

#endregion

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Contains methods to manage common services
    /// </summary>
    [BelridorLogging]
    public static class CommonServicesUtilities
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// Returns the message for a particular execption from a service call. The messages are tailored based on the response
        /// type to give more detail about the failure.
        /// </summary>
        /// <param name="exception">Exception that caused the failure.</param>
        /// <returns></returns>
        public static string GetCommonServiceFailureErrorMessage(Exception exception)
        {
            // Stays empty for exceptions of any other type and for failure types with no case
            // below, so callers can receive an empty string.
            var message = string.Empty;

            if (exception is ServiceRequestFailureException requestFailureException)
            {
                switch (requestFailureException.FailureType)
                {
                    case ServiceRequestFailureType.ConnectionTimedOut:
                        message = VisualIdManager.GetManager().GetString(I18NStringKey.CommonServicesErrorValidateConnection);
                        break;
                    case ServiceRequestFailureType.ConnectionFailed:
                    // Both connection-level failures share the same check-the-server-address text.
                    case ServiceRequestFailureType.EndpointNotFound:
                        message = VisualIdManager.GetManager().GetString(I18NStringKey.CommonServicesErrorCheckServerAddress);
                        break;
                    case ServiceRequestFailureType.ServiceFailure:
                    case ServiceRequestFailureType.NetworkError:
                        message = VisualIdManager.GetManager().GetString(I18NStringKey.CommonServicesErrorExceptionOccurred);
                        break;
                    case ServiceRequestFailureType.NonSuccessResponse:
                        // This is the only case where the text comes from the server response
                        // rather than from a fixed localized key.
                        message = ProcessErrorResponse(requestFailureException.Message);
                        break;
                    case ServiceRequestFailureType.UserSessionExpired:
                        message = VisualIdManager.GetManager().GetString(I18NStringKey.UserSessionExpired);
                        break;
                }
            }

            return message;
        }

        /// <summary>
        /// Parse LS error response.
        /// </summary>
        /// <param name="exceptionMessage">Full error response.</param>
        /// <returns>Parsed error response.</returns>
        private static string ProcessErrorResponse(string exceptionMessage)
        {
            // Takes the span from the first '{' to the last '}', inclusive. For "Failed: {"a":1}
            // end" the brace is found at 8 and the end at 14, so the substring is 14 - 8 + 1 = 7
            // characters long.
            var startIndex = exceptionMessage.IndexOf('{');
            var lastIndex = exceptionMessage.LastIndexOf('}');

            // If there are no braces, or the last '}' comes before the first '{', the raw
            // exception message is returned unchanged.
            if (startIndex >= 0 && lastIndex > startIndex)
            {
                string jsonContent = exceptionMessage.Substring(startIndex, lastIndex - startIndex + 1);

                if (!string.IsNullOrWhiteSpace(jsonContent))
                {
                    ResponseDetailDto? errorResponse = null;

                    // A parse failure is logged and leaves errorResponse null, which falls through
                    // to the generic message below.
                    try
                    {
                        errorResponse = JsonConvert.DeserializeObject<ResponseDetailDto>(jsonContent);
                    }
                    catch (Exception ex)
                    {
                        Log.LogError(ex, "Error deserializing error response");
                    }

                    // Keeps only entries typed ClientError or Error that have a non-blank Message.
                    // A null response or null OperationResponse list makes the result null.
                    var actionableMessages = errorResponse?.OperationResponse?.Where(response => (response.ServiceOperationResponseType == ServiceOperationResponseType.ClientError ||
                                                                                                 response.ServiceOperationResponseType == ServiceOperationResponseType.Error) &&
                                                                                                 !string.IsNullOrWhiteSpace(response.Message));

                    if (actionableMessages?.Any() == true)
                    {
                        // Joins the messages one per line, replacing the raw exception text.
                        exceptionMessage = string.Join(Environment.NewLine, actionableMessages.Select(response => response.Message));
                    }
                    else
                    {
                        // A JSON payload with nothing usable, including one that failed to parse,
                        // gives the generic localized message instead of the raw JSON.
                        return VisualIdManager.GetManager().GetString(I18NStringKey.CommonServicesErrorExceptionOccurred);
                    }
                }
            }

            // Returns either the joined server messages or the original message untouched.
            return exceptionMessage;
        }
    }
}
