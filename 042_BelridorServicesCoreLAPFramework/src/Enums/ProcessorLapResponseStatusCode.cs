/*
 * LAP no-content status text, spelled with a space, unlike the LEAP variant.
 */
namespace Belridor.Services.Core.LAPFramework.Enums
{
    public static class ProcessorLAPResponseStatusCode
    {
        public const string NoContent = "204 No Content";
    }
}
