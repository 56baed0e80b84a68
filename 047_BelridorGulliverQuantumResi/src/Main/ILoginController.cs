/*
 * The sign-in checks the shell asks of the login screen's view model (written from its callers;
 * the first commit lacks it).
 */
namespace Belridor.Gulliver.QuantumResi.Main
{
    public interface ILoginController
    {
        bool IsUserAuthenticated();

        bool IsUserAllowedToAccessCurrentProduct();
    }
}
