/*
 * Hands out one GlobalPreferenceManager created along with the resolver, so every call on that
 * resolver returns the same instance.
 */
namespace Belridor.Gulliver.DomainObjects.Preferences
{
    public class SingletonGlobalPreferenceManagerResolver : IGlobalPreferenceManagerResolver
    {
        private readonly GlobalPreferenceManager globalPreferenceManager = new GlobalPreferenceManager();

        public IGlobalPreferenceManager ResolveGlobalPreferenceManager()
        {
            return globalPreferenceManager;
        }
    }
}
