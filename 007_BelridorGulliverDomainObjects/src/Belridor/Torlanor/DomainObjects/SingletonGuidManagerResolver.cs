/*
 * Hands out one GuidManager, created together with the resolver, so every call on the same
 * resolver returns the same instance.
 */
namespace Belridor.Gulliver.DomainObjects
{
    internal class SingletonGuidManagerResolver : IGuidManagerResolver
    {
        public IGuidManager ResolveGuidManager()
        {
            return this.guidManager;
        }

        private readonly IGuidManager guidManager = new GuidManager();
    }
}
