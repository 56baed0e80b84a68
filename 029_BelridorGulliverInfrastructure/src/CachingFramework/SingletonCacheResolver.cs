/*
 * Answers every request with the one Cache this resolver creates, so all callers of Cache.GetCache
 * share it.
 */
namespace Belridor.Gulliver.Infrastructure.CachingFramework
{
    internal class SingletonCacheResolver : ICacheResolver
    {
        private readonly ICache cacheImplementation = new Cache();

        public ICache ResolveCache()
        {
            return this.cacheImplementation;
        }
    }
}
