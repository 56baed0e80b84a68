/*
 * Keeps one shared registry that maps each monitor observer's identifier to a single client proxy,
 * and forwards subscriptions, unsubscriptions and value filtering to the Tolerator singleton.
 * Subscribe creates or reuses the proxy, registers the requested identifier and its related
 * wildcard identifiers with a tolerance, then pushes the currently cached values to the proxy at
 * once. The map is guarded by lockHandle, and the SubscriptionInProgress event is reset for the
 * length of each subscription. Clients are also pinged to judge whether they still answer, told
 * about runtime command progress, and separate progress observers are told how subscription work
 * advances.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.CoreInfrastructure;
using System.Threading;
using System.Net.Sockets;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.RuntimeServer
{
    [BelridorLogging]
    public class MonitorServer : MarshalByRefObject, IMonitorSubject, IDisposable, IRuntimeServerSubscriptionProgress
    {
        /// <summary>
        /// Lazily created by Instance and never set back to null, not even by Reset.
        /// </summary>
        private static MonitorServer instance;
        private static ILogger<MonitorServer> Log => Belridor.Gulliver.CoreInfrastructure.Logging.BelridorLogging<MonitorServer>.Log;

        /// <summary>
        /// Guards only the creation of the singleton; lockHandle guards the proxy map.
        /// </summary>
        private static object instanceLocker = new object();
        /// <summary>
        /// Holds exactly one proxy per observer identifier, because Subscribe reuses an existing
        /// entry instead of adding a second one.
        /// </summary>
        private Dictionary<MonitorObserverId, IMonitorClientProxy> monitorClientIdToMonitorClientProxyMapping;
        private List<ISubscriptionProgressObserver> monitorClientObservers;
        /// <summary>
        /// Every read or change of the proxy map inside Subscribe, the Unsubscribe overloads,
        /// Dispose and client validation happens under this lock.
        /// </summary>
        private readonly object lockHandle;

        /// <summary>
        /// Starts signalled, so code waiting on SubscriptionInProgress doesn't block before any
        /// subscription has happened.
        /// </summary>
        private ManualResetEvent subscriptionInProgress = new ManualResetEvent(true);

        private MonitorServer()
        {
            monitorClientIdToMonitorClientProxyMapping = new Dictionary<MonitorObserverId, IMonitorClientProxy>();
            monitorClientObservers = new List<ISubscriptionProgressObserver>();
            lockHandle = new Object();
        }

        /// <summary>
        /// Every access takes instanceLocker, so two threads that race on first use still get the
        /// same object.
        /// </summary>
        public static MonitorServer Instance
        {
            get
            {
                lock (instanceLocker)
                {
                    if (instance == null)
                    {
                        instance = new MonitorServer();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Non-signalled while a Subscribe call is running and signalled again when it finishes,
        /// whether it succeeded or failed.
        /// </summary>
        internal ManualResetEvent SubscriptionInProgress
        {
            get
            {
                return subscriptionInProgress;
            }
        }

        /// <summary>
        /// A concrete identifier yields one update, while a wildcard yields one update for every
        /// matching identifier that MonitorCache already holds, so a new subscriber gets current
        /// values without waiting for the next change.
        /// </summary>
        private void UpdateProxyImmediatelyOnSubscription(MonitorClientProxy proxy, WildcardMonitorIdentifier monitorId)
        {
            if (monitorId is MonitorIdentifier)
            {
                proxy.Update(monitorId as MonitorIdentifier);
            }
            else
            {
                foreach (MonitorIdentifier id in Singleton<MonitorCache>.Instance.GetMonitorIdentifiersInCache(monitorId))
                {
                    proxy.Update(id);
                }
            }
        }

        /// <summary>
        /// The tolerance comes from the client's own subscription policy.
        /// </summary>
        public void Subscribe(IMonitorObserver monitorClient, WildcardMonitorIdentifier monitorId)
        {
            Subscribe(monitorClient, monitorId, monitorClient.GetSubscriptionPolicy().Tolerance);
        }

        public void Subscribe(IMonitorObserver monitorClient, WildcardMonitorIdentifier monitorId, Int32? tolerance)
        {
            lock (lockHandle)
            {
                try
                {
                    // Reset here and Set in the finally block make waiters hold off until the
                    // tolerator registrations and initial updates below are finished, even when an
                    // exception leaves the method.
                    subscriptionInProgress.Reset();
                    MonitorClientProxy monitorClientProxy = null;


                    // The first subscription from an observer creates its proxy, and later ones
                    // reuse it, so all of an observer's identifiers share one proxy.
                    if (!monitorClientIdToMonitorClientProxyMapping.ContainsKey(monitorClient.Identifier))
                    {
                        monitorClientProxy = CreateMonitorClientProxy(monitorClient);
                        monitorClientIdToMonitorClientProxyMapping.Add(monitorClient.Identifier, monitorClientProxy);
                    }
                    else
                    {
                        monitorClientProxy = (MonitorClientProxy)monitorClientIdToMonitorClientProxyMapping[monitorClient.Identifier];
                    }

                    // Registration comes before the immediate update, so filtering for the
                    // identifier is in place by the time its current values are pushed.
                    AddToTolerator(monitorClientProxy, monitorId, tolerance);
                    UpdateProxyImmediatelyOnSubscription(monitorClientProxy, monitorId);

                    // Related wildcard identifiers found by the runtime object manager get the
                    // same tolerance and the same immediate update as the identifier that was
                    // asked for.
                    var wildCardAncestor = ServiceLocator.Instance.RuntimeObjectManager.GetRelatedWildcardMonitorIdentifiers(monitorId);
                    foreach (var wMonitorId in wildCardAncestor)
                    {
                        AddToTolerator(monitorClientProxy, wMonitorId, tolerance);
                        UpdateProxyImmediatelyOnSubscription(monitorClientProxy, wMonitorId);
                    }
                }
                catch(SocketException e)
                {
                    ExceptionProcessor.ProcessException(e, ExceptionSeverity.Critical);
                }
                finally
                {
                    subscriptionInProgress.Set();
                }
            }
        }

        /// <summary>
        /// The expression is split into identifiers, and each one is unsubscribed separately. The
        /// observer check is the same on each call, so an unknown observer throws on the first
        /// identifier.
        /// </summary>
        public void Unsubscribe(MonitorObserverId monitorObserverId, String subscriptionExpression)
        {
            foreach (WildcardMonitorIdentifier monitorId in SubscriptionExpressionParser.GenerateListOfMonitorIdentifiers(subscriptionExpression))
            {
                this.Unsubscribe(monitorObserverId, monitorId);
            }
        }

        /// <summary>
        /// Reads the map without taking lockHandle and returns null for an unknown observer.
        /// </summary>
        internal IMonitorClientProxy GetMonitorClientProxy(MonitorObserverId monitorObserverId)
        {
            if (monitorClientIdToMonitorClientProxyMapping.ContainsKey(monitorObserverId))
            {
                return monitorClientIdToMonitorClientProxyMapping[monitorObserverId];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Removes only this identifier from the Tolerator; the proxy stays in the map even if it
        /// no longer has any identifiers.
        /// </summary>
        public void Unsubscribe(MonitorObserverId monitorObserverId, WildcardMonitorIdentifier monitorId)
        {            
            lock (lockHandle)
            {
                if (monitorClientIdToMonitorClientProxyMapping.ContainsKey(monitorObserverId))
                {
                    var monitorClientProxy = (MonitorClientProxy)monitorClientIdToMonitorClientProxyMapping[monitorObserverId];
                    RemoveFromTolerator(monitorClientProxy, monitorId);

                }
                else
                {
                    // Logs and then throws when the observer has no proxy at all, so callers that
                    // aren't sure should use UnsubscribeIfSubscribed.
                    Log.LogInformation("WildcardMonitorId not present ObjectType & PropertyNumber are: {ObjectType} {PropertyNumber} for monitorClientProxy {MonitorObserverId}", monitorId.ObjectType, monitorId.PropertyNumber, monitorObserverId.ToString());

                    throw new BelridorInvalidArgumentException(R.K989);
                }
            }
        }

        public void Unsubscribe(IMonitorObserver monitorClient)
        {
            Unsubscribe(monitorClient.Identifier);
        }

        /// <summary>
        /// Removes the observer completely, from the Tolerator and from the map, and throws
        /// RuntimeServerException if it isn't registered.
        /// </summary>
        public void Unsubscribe(MonitorObserverId monitorObserverId)
        {
            IMonitorClientProxy monitorClientProxy = null;
            lock (lockHandle)
            {
                if (monitorClientIdToMonitorClientProxyMapping.ContainsKey(monitorObserverId))
                {
                    monitorClientProxy = monitorClientIdToMonitorClientProxyMapping[monitorObserverId];
                    RemoveFromTolerator(monitorClientProxy);
                    RemoveFromMonitorClientIdToMonitorClientProxyMapping(monitorObserverId);
                }
                else
                {
                    throw new RuntimeServerException(R.K989);
                }
            }
            // The proxy is disposed after lockHandle is released, so disposing doesn't hold up
            // other callers that need the map.
            if (monitorClientProxy != null) ((IDisposable)monitorClientProxy).Dispose();
        }

        /// <summary>
        /// Calls the throwing Unsubscribe only when the observer is registered and the Tolerator
        /// holds this identifier for its proxy.
        /// </summary>
        public void UnsubscribeIfSubscribed(IMonitorObserver monitorClient, WildcardMonitorIdentifier monitorId)
        {
            var doUnsubscribe = false;
            lock (lockHandle)
            {
                doUnsubscribe = monitorClientIdToMonitorClientProxyMapping.ContainsKey(monitorClient.Identifier) &&
                    Tolerator.Instance.ContainsMonitorID(monitorId, monitorClientIdToMonitorClientProxyMapping[monitorClient.Identifier]);
            }
            if (doUnsubscribe)
            {
                Unsubscribe(monitorClient.Identifier, monitorId);
            }
        }

        /// <summary>
        /// Same guard as above, for removing an observer completely.
        /// </summary>
        internal void UnsubscribeIfSubscribed(MonitorObserverId monitorObserverId)
        {
            var doUnsubscribe = false;
            lock (lockHandle)
            {
                doUnsubscribe = monitorClientIdToMonitorClientProxyMapping.ContainsKey(monitorObserverId);
            }
            if (doUnsubscribe)
            {
                Unsubscribe(monitorObserverId);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Observer identifiers are copied under the lock first, because each Unsubscribe call
        /// removes an entry from the map, and removing entries while enumerating its Keys would
        /// fail.
        /// </summary>
        private void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                int clientCount;
                lock (lockHandle)
                {
                    clientCount = monitorClientIdToMonitorClientProxyMapping.Count;
                }

                if (clientCount > 0)
                {
                    List<MonitorObserverId> monitorObserverIds = new List<MonitorObserverId>();

                    lock (lockHandle)
                    {
                        foreach (MonitorObserverId monitorObserverId in monitorClientIdToMonitorClientProxyMapping.Keys)
                        {
                            monitorObserverIds.Add(monitorObserverId);
                        }
                    }
                    foreach (MonitorObserverId monitorObserverId in monitorObserverIds)
                    {
                        Unsubscribe(monitorObserverId);
                    }
                }
            }
        }

        /// <summary>
        /// Disposing unsubscribes every client but leaves the instance in place, so later calls to
        /// Instance return the same object with an empty map.
        /// </summary>
        internal static void Reset()
        {
            if (instance != null) instance.Dispose();
        }

        /// <summary>
        /// A push policy with a PushTimerInterval of 0 gets a plain MonitorClientProxy, a non-zero
        /// interval gets a PushTypeMonitorClientProxy, and a pull policy gets a
        /// PullTypeMonitorClientProxy.
        /// </summary>
        private MonitorClientProxy CreateMonitorClientProxy(IMonitorObserver monitorClient)
        {
            SubscriptionPolicy policy = monitorClient.GetSubscriptionPolicy();
            switch (policy.CurrentUpdateMechanisum)
            {
                case SubscriptionPolicy.UpdateMechanisum.Push:
                    {
                        if (policy.PushTimerInterval == 0)
                        {
                            return new MonitorClientProxy(monitorClient);
                        }
                        else
                        {
                            return new PushTypeMonitorClientProxy(monitorClient);
                        }
                    }
                case SubscriptionPolicy.UpdateMechanisum.Pull:
                    {
                        return new PullTypeMonitorClientProxy(monitorClient);
                    }
                default:
                    {
                        return null;
                    }
            }
        }

        /// <summary>
        /// Callers here always pass the default empty subType.
        /// </summary>
        private void AddToTolerator(IMonitorClientProxy monitorClientProxy, WildcardMonitorIdentifier monitorId, int? tolerance, string subType = "")
        {
            Tolerator.Instance.Add(monitorId, tolerance, monitorClientProxy, subType);
        }

        private void RemoveFromTolerator(IMonitorClientProxy monitorClientProxy, WildcardMonitorIdentifier monitorId)
        {
            Tolerator.Instance.Remove(monitorId, monitorClientProxy);
        }

        /// <summary>
        /// Drops every identifier registered for this proxy in a single call.
        /// </summary>
        private void RemoveFromTolerator(IMonitorClientProxy monitorClientProxy)
        {
            Tolerator.Instance.Remove(monitorClientProxy);
        }

        /// <summary>
        /// Takes no lock itself; Unsubscribe calls it while holding lockHandle.
        /// </summary>
        public void RemoveFromMonitorClientIdToMonitorClientProxyMapping(MonitorObserverId monitorObserverId)
        {
            monitorClientIdToMonitorClientProxyMapping.Remove(monitorObserverId);
        }

        /// <summary>
        /// Runtime properties are wrapped as RuntimeTelemetry and everything else as
        /// ConfigurationTelemetry before the Tolerator decides which proxies receive them.
        /// </summary>
        private void NotifyTolerator(MonitorValue value)
        {
            if (value.MonitorIdentifier.IsRuntimeProperty)
            {
                Tolerator.Instance.HandleTelemetry(
                new RuntimeTelemetry(value.MonitorIdentifier, value.ParameterValue));
            }
            else
            {
                Tolerator.Instance.HandleTelemetry(
                new ConfigurationTelemetry(value.MonitorIdentifier, value.ParameterValue));
            }
        }

        /// <summary>
        /// This method is introduced to remove all invalid clients
        /// </summary>
        internal void ValidateClients()
        {
            // The keys are copied under the lock, and each client is pinged outside it, so slow
            // network calls don't block subscription changes.
            List<MonitorObserverId> monitorObserversList = new List<MonitorObserverId>();
            lock (lockHandle)
            {
                monitorObserversList = new List<MonitorObserverId>(monitorClientIdToMonitorClientProxyMapping.Keys);
            }

            foreach (MonitorObserverId monitorObserverId in monitorObserversList)
            {
                ValidateSingleClient(monitorObserverId);
            }
        }

        /// <summary>
        /// A successful ping marks the observer valid and a SocketException marks it invalid;
        /// removal itself is left to MonitorClientLifeManager.
        /// </summary>
        private void ValidateSingleClient(MonitorObserverId monitorObserverId)
        {
            try
            {
                IMonitorClientProxy proxy;
                lock (lockHandle)
                {
                    monitorClientIdToMonitorClientProxyMapping.TryGetValue(monitorObserverId, out proxy);
                }

                if (proxy != null)
                {
                    ((IPingable)proxy.RealMonitorClient).Ping();
                    MonitorClientLifeManager.Instance.MarkAsValid(monitorObserverId);
                }
            }
            catch (SocketException)
            {
                MonitorClientLifeManager.Instance.MarkAsInvalid(monitorObserverId);
            }
        }

        /// <summary>
        /// Duplicate registrations are ignored, so each observer receives every notification
        /// exactly once.
        /// </summary>
        public void RegisterAsSubscriptionStatusObserver(ISubscriptionProgressObserver observer)
        {
            if (!monitorClientObservers.Contains(observer))
            {
                monitorClientObservers.Add(observer);
            }
        }

        public void NotifySubscriptionRequestedToAllObservers()
        {
            foreach (ISubscriptionProgressObserver observer in monitorClientObservers)
            {
                NotifySubscriptionRequestedToSingleObserver(observer);
            }
        }

        public void NotifySubscriptionStartedToAllObservers(string subscriptionExpression)
        {
            foreach (ISubscriptionProgressObserver observer in monitorClientObservers)
            {
                NotifySubscriptionStartedToSingleObserver(observer, subscriptionExpression);
            }
        }

        public void NotifySubscriptionCompletedToAllObservers(string subscriptionExpression)
        {
            foreach (ISubscriptionProgressObserver observer in monitorClientObservers)
            {
                NotifySubscriptionCompletedToSingleObserver(observer, subscriptionExpression);
            }
        }

        public void NotifySubscriptionProgressToAllObservers(Int32 totalObjectsToSubscribeCount,
            Int32 objectsAlreadySubscribedCount, ObjectType objectType)
        {
            foreach (ISubscriptionProgressObserver observer in monitorClientObservers)
            {
                NotifySubscriptionProgressToSingleObserver(observer, totalObjectsToSubscribeCount,
                    objectsAlreadySubscribedCount, objectType);
            }
        }

        public void NotifyAllSubscriptionsCompletedToAllObservers()
        {
            foreach (ISubscriptionProgressObserver observer in monitorClientObservers)
            {
                NotifyAllSubscriptionsCompletedToSingleObserver(observer);
            }
        }

        /// <summary>
        /// Only proxies whose subscription policy asks for runtime command progress are notified.
        /// </summary>
        public void NotifyClientOnRuntimeCommandProgress(Int32 remainingCount, Int32 maxCount)
        {
            List<KeyValuePair<MonitorObserverId, IMonitorClientProxy>> clients;
            lock (lockHandle)
            {
                clients = new List<KeyValuePair<MonitorObserverId, IMonitorClientProxy>>(monitorClientIdToMonitorClientProxyMapping);
            }
            foreach (KeyValuePair<MonitorObserverId, IMonitorClientProxy> client in clients)
            {
                if (((MonitorClientProxy)client.Value).SubscriptionPolicy.RequireRuntimeCommandProgress)
                {
                    NotifyClientOnRuntimeCommandProgressToSingleClientProxy(client.Value,
                        client.Key, remainingCount, maxCount);
                }
            }
        }

        private void NotifySubscriptionRequestedToSingleObserver(ISubscriptionProgressObserver observer)
        {
            observer.NotifySubscriptionRequested();
        }

        private void NotifySubscriptionStartedToSingleObserver(ISubscriptionProgressObserver observer, string subscriptionExpression)
        {
            observer.NotifySubscriptionStarted(subscriptionExpression);
        }

        private void NotifySubscriptionCompletedToSingleObserver(ISubscriptionProgressObserver observer, string subscriptionExpression)
        {
            observer.NotifySubscriptionCompleted(subscriptionExpression);
        }

        private void NotifySubscriptionProgressToSingleObserver(ISubscriptionProgressObserver observer, Int32 totalObjectsToSubscribeCount,
            Int32 objectsAlreadySubscribedCount, ObjectType objectType)
        {
            observer.NotifySubscriptionForAChildCompleted(totalObjectsToSubscribeCount, objectsAlreadySubscribedCount,
                objectType);
        }

        private void NotifyAllSubscriptionsCompletedToSingleObserver(ISubscriptionProgressObserver observer)
        {
            observer.NotifyAllSubscriptionsCompleted();
        }

        /// <summary>
        /// A SocketException from one client is swallowed, so an unreachable client doesn't stop
        /// the others from being notified.
        /// </summary>
        private void NotifyClientOnRuntimeCommandProgressToSingleClientProxy(
            IMonitorClientProxy clientProxy, MonitorObserverId monitorObserverId,
            Int32 remainingCount, Int32 maxCount)
        {
            try
            {
                clientProxy.RealMonitorClient.NotifyRuntimeCommandProgress(remainingCount, maxCount);
            }
            catch (SocketException)
            {
            }
        }
    }
}
