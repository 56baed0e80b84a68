/*
 * Status line strings matched as exact text. Spacing varies: 400 Bad Request has a space but 404
 * NotFound does not, so compare only against these constants.
 */
namespace Belridor.Services.Core.LAPFramework.Enums
{
    public static class ProcessorResponseStatusCode
    {
        public const string OK = "200 OK";
        public const string Created = "201 Created";
        public const string Forbidden = "403 Forbidden";
        public const string Processing = "102 Processing";
        public const string Accepted = "202 Accepted";
        public const string BadRequest = "400 Bad Request";
        public const string MethodNotAllowed = "405 MethodNotAllowed";
        public const string NotFound = "404 NotFound";
        public const string InternalServerError = "500 InternalServerError";
        // named by 033, written here
        public const string NoContent = "204 NoContent";
    }
}
