/*
 * Classifies a failed service request by exception kind or by an error response.
 */
namespace Belridor.Gulliver.Infrastructure
{
    public enum ServiceRequestFailureType
    {
        HttpRequestException,
        SocketException,
        ErrorResponse,
        // members named by 047, written here; numbers not in the first commit
        Unauthorized = 3,
        // named by 047's export to My Projects (ExportToMyProjectViewModel): the service is offline
        ProviderNotFound = 4
    }
}
