/*
 * JSON names shared by the LEAP messages.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public static class LeapJsonTags
    {
        public const string HrefTag = "href";
    }
}
