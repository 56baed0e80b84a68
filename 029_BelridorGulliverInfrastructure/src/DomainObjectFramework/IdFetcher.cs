/*
 * Hands out object ids by passing every call to a strategy, DBIdFetcher or MemoryIdFetcher, chosen
 * from GulliverConfiguration on first use. GetFetcher returns the resolver's shared instance, and
 * assigning IdFetcherResolver changes what later callers get. Reset drops the strategy so the next
 * call re-reads the configured mode. Nothing the old strategy held is carried over.
 */
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    internal class IdFetcher : IIdFetcher
    {
        /// <summary>
        /// Initialized once for the type; the default resolver owns a single IdFetcher, so
        /// GetFetcher keeps returning that one instance.
        /// </summary>
        public static IIdFetcherResolver IdFetcherResolver { get; set; } = new SingletonIdFetcherResolver();

        public static IIdFetcher GetFetcher()
        {
            return IdFetcherResolver.ResolveIdFetcher();
        }

        private IIdFetcher idFetcher;

        private IIdFetcher IdFetcherStrategy
        {
            get
            {
                if (null == idFetcher)
                {
                    // Any mode other than InMemory, unknown values included, gives the database
                    // fetcher.
                    IdFetcherMode idFetcherMode = GulliverConfiguration.Instance.ObjectIdFetcherMode;
                    switch (idFetcherMode)
                    {
                        case IdFetcherMode.Database:
                            idFetcher = new DBIdFetcher();
                            break;

                        case IdFetcherMode.InMemory:
                            idFetcher = new MemoryIdFetcher();
                            break;

                        default:
                            idFetcher = new DBIdFetcher();
                            break;
                    }
                }
                return idFetcher;
            }
        }

        public uint NextId()
        {
            return IdFetcherStrategy.NextId();
        }

        public uint NextId(int numberOfIds)
        {
            return IdFetcherStrategy.NextId(numberOfIds);
        }

        public void Reset()
        {
            this.idFetcher = null;
        }

        public void MoveNextObjectID(uint noOfUnitsToMove)
        {
            IdFetcherStrategy.MoveNextObjectID(noOfUnitsToMove);
        }

        public void Save()
        {
            IdFetcherStrategy.Save();
        }
    }
}
