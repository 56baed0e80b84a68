/*
 * Classifies a failed service request by exception kind or by an error response.
 */
namespace Belridor.Gulliver.Infrastructure
{
    public enum ServiceRequestFailureType
    {
        HttpRequestException,
        SocketException,
        ErrorResponse
    }
}
