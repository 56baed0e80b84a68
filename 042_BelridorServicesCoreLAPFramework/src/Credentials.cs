/*
 * Wi-Fi password sent in an authentication request; it is set only through the constructor.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class Credentials
    {
        public Credentials(string password)
        {
            this.Password = password;
        }

        public string Password { get; private set; }
    }
}
