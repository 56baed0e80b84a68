/*
 * Hands out one live connection per controller, cached by controller id. A lookup first drops and
 * disposes a cached connection that has lost its link. When nothing usable is cached, either a
 * requested kind is created directly, or every valid kind is attempted at once on background work
 * while the caller blocks until a winner is picked. The LeapCommunicationClient kind wins outright; otherwise
 * the first connected one to finish wins, and the losing connections are disposed later on
 * background work. All public methods lock on the controller object, and the helpers they call
 * re-enter that same lock, which Monitor allows on the same thread.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using System.Collections.Concurrent;
using System.Windows.Threading;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    public class CommunicationClientProvider : Singleton<CommunicationClientProvider>
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Created when the singleton is first built, so background work goes through the
        /// dispatcher of the thread that built it. OnCleanUp rebuilds it on the cleaning thread's
        /// dispatcher.
        /// </summary>
        public IWorkSequencer WorkSequencer { get; set; } = new DefaultWorkSequencer(Dispatcher.CurrentDispatcher);
        /// <summary>
        /// Keyed by controller id and holds at most one connection per controller, whatever its
        /// kind. Storing a new connection disposes the old one.
        /// </summary>
        protected readonly ConcurrentDictionary<uint, ICommunicationClient> communicationClientCache;
        private readonly ICommunicationClientFactory communicationClientFactory;

        private CommunicationClientProvider()
        {
            communicationClientCache = new ConcurrentDictionary<uint, ICommunicationClient>();
            communicationClientFactory = Singleton<CommunicationClientFactoryProvider>.Instance.GetCommunicationClientFactory();
        }

        /// <summary>
        /// Returns the cached connection if it is still connected, otherwise races every kind. A
        /// failure while creating is logged and gives null, which is not cached, so the next call
        /// tries again.
        /// </summary>
        public ICommunicationClient? GetCommunicationClient(ProcessorModelView processor)
        {
            lock (processor)
            {
                ICommunicationClient? communicationClient = GetClientFromCache(processor);

                if (communicationClient == null)
                {
                    try
                    {
                        communicationClient = CreateClient(processor);
                        if (communicationClient is not null)
                        {
                            AddClientToCache(processor, communicationClient);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.LogError(ex, "CommunicationClientFactory | Error while creating communication client for processor: {IPAddress}", processor.IPAddress);
                    }
                }
                else
                {
                    Log.LogInformation("Communication client from cache with IP address {IPAddress}, communication client type {CommunicationClientType}, id {ProcessorId}, IsConnected status {IsConnected}, and hashcode {HashCode}",
                        processor.IPAddress, communicationClient.CommunicationClientType, processor.Id, communicationClient.IsConnected, communicationClient.GetHashCode());
                }

                return communicationClient;
            }
        }

        /// <summary>
        /// Reuses the cached connection only when it is connected and of the requested kind.
        /// Otherwise it creates that kind, which replaces and disposes any cached connection of
        /// another kind. Unlike the overload above, exceptions from the factory reach the caller.
        /// </summary>
        public ICommunicationClient? GetCommunicationClient(ProcessorModelView processor, CommunicationClientType clientType, int? tcpConnectionTimeout = null)
        {
            lock (processor)
            {
                ICommunicationClient? communicationClient = GetClientFromCache(processor, clientType);

                if (communicationClient is null)
                {
                    communicationClient = CreateClient(processor, clientType, tcpConnectionTimeout);
                    if (communicationClient is not null)
                    {
                        AddClientToCache(processor, communicationClient);
                    }
                }

                return communicationClient;
            }
        }

        /// <summary>
        /// Checks presence only, so a cached connection that has since dropped still counts until a
        /// lookup removes it.
        /// </summary>
        public bool DoesCommunicationClientExist(ProcessorModelView processor)
        {
            lock (processor)
            {
                return communicationClientCache.ContainsKey(processor.Id);
            }
        }

        public bool RemoveCommunicationClient(ProcessorModelView processor)
        {
            lock (processor)
            {
                Log.LogInformation("Remove communication client from cache with IP address {IPAddress}, id {ProcessorId}, and hashcode {HashCode}",
                    processor.IPAddress, processor.Id, processor.GetHashCode());

                return RemoveClientFromCache(processor.Id);
            }
        }

        /// <summary>
        /// The removal first disposes whatever was cached for this controller, so a replaced
        /// connection is not left open. It takes the controller lock again, which works because the
        /// caller already holds that lock on this thread.
        /// </summary>
        private void AddClientToCache(ProcessorModelView processor, ICommunicationClient? communicationClient)
        {
            Log.LogInformation("Add communication client to cache with IP address {IPAddress}, communication client type {CommunicationClientType}, id {ProcessorId}, IsConnected status {IsConnected}, and hashcode {HashCode}",
                 communicationClient?.IPAddress, communicationClient?.CommunicationClientType,
                 processor.Id, communicationClient?.IsConnected, communicationClient?.GetHashCode());

            RemoveCommunicationClient(processor);
            communicationClientCache[processor.Id] = communicationClient;
        }


        /// <summary>
        /// A connected client of another kind yields null here but stays cached. It is disposed
        /// only when the caller stores its replacement.
        /// </summary>
        private ICommunicationClient? GetClientFromCache(ProcessorModelView processor, CommunicationClientType communicationClientType)
        {
            ICommunicationClient? validCommunicationClient = null;
            ICommunicationClient? communicationClient = GetClientFromCache(processor);
            if (communicationClient != null && communicationClient.CommunicationClientType == communicationClientType)
            {
                validCommunicationClient = communicationClient;
            }

            return validCommunicationClient;
        }

        protected ICommunicationClient? GetClientFromCache(ProcessorModelView processor)
        {
            ICommunicationClient? communicationClient = null;

            if (communicationClientCache.ContainsKey(processor.Id))
            {
                communicationClient = communicationClientCache[processor.Id];
                // A disconnected connection is disposed and removed as part of the lookup, so
                // callers receive only a connected connection or null.
                if (communicationClient is not null && !communicationClient.IsConnected)
                {
                    Log.LogInformation("Removing communication client {CommunicationClientType} with IP address {ProcessorId} from cache as it is not connected",
                        communicationClient?.CommunicationClientType, processor.Id);

                    RemoveCommunicationClient(processor);
                    communicationClient = null;
                }
            }

            Log.LogInformation("Fetch processor {ProcessorId}, {IPAddress} and connection status {IsConnected} from cache", processor.Id, processor.IPAddress, communicationClient?.IsConnected);

            return communicationClient;
        }

        /// <summary>
        /// TryRemove decides the outcome, so if another thread removed the entry after the
        /// ContainsKey check, false is returned and only the thread whose TryRemove succeeded
        /// disposes the connection.
        /// </summary>
        private bool RemoveClientFromCache(uint processorId)
        {
            if (communicationClientCache.ContainsKey(processorId))
            {
                if (communicationClientCache.TryRemove(processorId, out ICommunicationClient? communicationClient))
                {
                    communicationClient?.Dispose();
                    return true;
                }
            }

            return false;
        }

        private ICommunicationClient? CreateClient(ProcessorModelView processor)
        {
            // Only kinds that pass IsValidCommunicationClientType are tried, and each attempt
            // starts as background work. The tasks go into the list under a lock because
            // Parallel.ForEach adds to it from several threads.
            IEnumerable<CommunicationClientType> communicationClientTypes = Enum.GetValues<CommunicationClientType>().Where(CommunicationClientTypeExtensionMethods.IsValidCommunicationClientType);

            List<Task<ICommunicationClient?>> tasks = new List<Task<ICommunicationClient?>>();
            Parallel.ForEach(communicationClientTypes, communicationClientType =>
            {
                Task<ICommunicationClient?> task = CreateClientAsync(processor, communicationClientType);
                Log.LogInformation("Task:{TaskId}, communicationClientType:{CommunicationClientType}, processor:{IPAddress}", task.Id, communicationClientType, processor.IPAddress);

                lock (tasks)
                {
                    tasks.Add(task);
                }
            });

            ICommunicationClient? prioritizedCommunicationClient = GetConnectedClient(processor, tasks);
            return prioritizedCommunicationClient;
        }

        /// <summary>
        /// A connection the factory returns unconnected is disposed at once and reported as null,
        /// so only connections that were connected when created reach the cache.
        /// </summary>
        private ICommunicationClient? CreateClient(ProcessorModelView processor, CommunicationClientType clientType, int? tcpCommunicationTimeout)
        {
            ICommunicationClient? communicationClient = communicationClientFactory.CreateClient(processor, clientType, WorkSequencer, tcpCommunicationTimeout);

            if (communicationClient is not null && !communicationClient.IsConnected)
            {
                communicationClient.Dispose();
                communicationClient = null;
            }

            return communicationClient;
        }

        private Task<ICommunicationClient?> CreateClientAsync(ProcessorModelView processor, CommunicationClientType communicationClientType)
        {
            // Exceptions from the factory are logged inside the work item and turned into null, so
            // they leave the task with a null result instead of faulting it.
            return WorkSequencer.ScheduleBackgroundWork(() =>
            {
                ICommunicationClient? communicationClient = null;

                try
                {
                    communicationClient = CreateClient(processor, communicationClientType, null);

                    Log.LogInformation("Communication client created with IP address {IPAddress}, communication client type {CommunicationClientType}, IsConnected status {IsConnected}, and hashcode {HashCode}",
                        processor.IPAddress, communicationClientType, communicationClient?.IsConnected, communicationClient?.GetHashCode());
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "communication client is not created. IPAddress {IPAddress} and communication client type is {CommunicationClientType}", processor.IPAddress, communicationClientType);
                }

                return communicationClient;
            });
        }

        /// <summary>
        /// Blocks the calling thread and takes the tasks in the order they finish. For example,
        /// with kinds A, LeapCommunicationClient and B: if A finishes connected first, it is held. If LeapCommunicationClient
        /// then finishes connected, it replaces A and the loop stops without waiting for B. If
        /// LeapCommunicationClient gives null, the loop waits for all tasks and returns A. Null comes back only
        /// when no kind connected.
        /// </summary>
        private ICommunicationClient? GetPreferredConnectedClient(List<Task<ICommunicationClient?>> tasks)
        {
            ICommunicationClient? prioritizedConnectedClient = null;
            List<Task<ICommunicationClient?>> runningTasks = tasks.ToList();
            while (runningTasks.Any())
            {
                Task<ICommunicationClient?> completedTask = Task.WhenAny(runningTasks).Result;
                runningTasks.Remove(completedTask);

                if (!completedTask.IsCompleted || completedTask.IsFaulted)
                {
                    continue;
                }

                ICommunicationClient? communicationClient = completedTask.Result;
                if (communicationClient is null)
                {
                    continue;
                }

                Log.LogInformation("CommunicationClientProvider | GetPreferredConnectedClient connected client: {IPAddress}, CommunicationClientType: {CommunicationClientType}",
                    communicationClient.IPAddress, communicationClient.CommunicationClientType);

                // LeapCommunicationClient (local) ends the search at once; any other kind is kept only if nothing has
                // been kept yet.
                if (communicationClient.CommunicationClientType == CommunicationClientType.LeapCommunicationClient)
                {
                    prioritizedConnectedClient = communicationClient;
                    break;
                }

                prioritizedConnectedClient ??= communicationClient;
            }

            return prioritizedConnectedClient;
        }

        private ICommunicationClient? GetConnectedClient(ProcessorModelView processor, List<Task<ICommunicationClient?>> tasks)
        {
            Log.LogInformation("GetConnectedClient : Before GetPreferredConnectedClient");
            ICommunicationClient? prioritizedCommunicationClient = GetPreferredConnectedClient(tasks);
            Log.LogInformation("GetConnectedClient : After  GetPreferredConnectedClient");

            if (prioritizedCommunicationClient is null)
            {
                Log.LogInformation("GetConnectedClient | No communication client could be created for processor : {IPAddress}", processor.IPAddress);
            }

            // Runs on background work once every attempt has finished, so the caller is not held up.
            // Each task that ran to completion with a connection other than the chosen one has that
            // connection disposed, and then the task itself is disposed.
            Task.WhenAll(tasks).ContinueWith(_ => WorkSequencer.ScheduleBackgroundWork(() =>
            {
                tasks.ForEach(task =>
                {
                    if (task.Status == TaskStatus.RanToCompletion
                        && task.Result != prioritizedCommunicationClient
                        && task.Result != null)
                    {
                        task.Result.Dispose();
                    }

                    task.Dispose();
                });

            }));
            return prioritizedCommunicationClient;

        }

        /// <summary>
        /// Empties the cache and disposes each connection; ConcurrentDictionary enumeration
        /// tolerates removals during the loop. The sequencer is then rebuilt for the current
        /// thread's dispatcher.
        /// </summary>
        protected override void OnCleanUp()
        {
            foreach (var item in communicationClientCache)
            {
                RemoveClientFromCache(item.Key);
            }
            WorkSequencer = new DefaultWorkSequencer(Dispatcher.CurrentDispatcher);
        }
    }
}
