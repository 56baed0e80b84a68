/*
 * Contract for a queue of sync requests, which the container binds to a queue id, that can add,
 * remove, count and list requests and process them asynchronously under a cancellation token
 * source.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.ConnectSyncService
{
    public interface IQueueRequestProcessor
    {
        bool Add(SyncServiceRequest syncServiceRequest);

        bool Remove();

        int Count();

        Task StartProcessing(CancellationTokenSource cancellationTokenSource);

        SyncServiceRequest GetLastMember();

        IEnumerable<SyncServiceRequest> GetMembers();
    }
}
