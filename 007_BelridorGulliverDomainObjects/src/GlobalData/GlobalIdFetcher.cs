/*
 * Reserves a block of global object IDs from the global SQLite database and queues them for
 * IdFetcherBase to hand out.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.DomainObjects.GlobalData
{
    class GlobalIdFetcher : IdFetcherBase<GlobalIdFetcher>
    {
        private GlobalIdFetcher() { }

        protected override void RequestIds(int numberOfIdsToReserve)
        {
            int nextId = 0;
            using (IGlobalDBDataManager globalDBManager = new GlobalDBDataManagerProvider().GetGlobalDBDataManager())
            {
                nextId = globalDBManager.GetNextObjectID(numberOfIdsToReserve);
            }
            // Enqueues the whole reserved range: nextId 500 with 3 requested queues 500, 501 and
            // 502.
            for (int i = nextId; i < nextId + numberOfIdsToReserve; i++)
            {
                availableIds.Enqueue((uint)i);
            }
        }

        protected override IDBProvider GetDBProvider()
        {
            throw new System.NotImplementedException();
        }
    }
}
