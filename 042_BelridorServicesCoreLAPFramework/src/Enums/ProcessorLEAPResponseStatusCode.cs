/*
 * LEAP status text. 400 BadRequest has no space, unlike ProcessorResponseStatusCode.BadRequest.
 */
namespace Belridor.Services.Core.LAPFramework.Enums
{
    public static class ProcessorLEAPResponseStatusCode
    {
        public const string NoContent = "204 NoContent";
        public const string BadRequest = "400 BadRequest";
    }
}
