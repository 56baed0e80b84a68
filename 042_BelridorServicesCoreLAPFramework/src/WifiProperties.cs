/*
 * Wraps Wi-Fi Credentials, which can be set only through the constructor.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class WifiProperties
    {
        public WifiProperties(Credentials credentials)
        {
            this.Credentials = credentials;
        }
        public Credentials Credentials { get; private set; }
    }
}
