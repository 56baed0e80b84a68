/*
 * Creates one IdFetcher per resolver and returns that same instance on every ResolveIdFetcher
 * call.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    internal class SingletonIdFetcherResolver : IIdFetcherResolver
    {
        private readonly IIdFetcher idFetcher = new IdFetcher();

        public IIdFetcher ResolveIdFetcher()
        {
            return idFetcher;
        }
    }
}
