/*
 * The language manager whose exceptions the application logs (App.OnStartup subscribes to OnException, "to handle
 * any exceptions in the language changed service"). The first commit names only this event; no part of it raises it.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class LanguageManager
    {
        public static event EventHandler<Exception> OnException;
    }
}
