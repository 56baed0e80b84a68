/*
 * Runs and caches per-processor checks of whether lighting processors can use the integration
 * protocol, and summarises them for a set of processors, for a set of systems or for the whole
 * project. The internal entry point picks the scope and expands systems to their assigned
 * processors. It then tests every processor on its own task under one lock, and each task reads or
 * fills a shared cache keyed by processor id. A processor's test goes from its activation state,
 * to opening a LEAP connection and agreeing a version, to reading server definitions. After each
 * run only compatible entries stay cached, so failing processors are retested on the next call.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.NetworkFramework;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    public class ProcIPLConnectionValidator
    {
        public delegate void IPLCompatibilityUpdateEventHandler(object sender, IPLCompatibilityUpdateEventArgs e);

        /// <summary>
        /// Single shared instance, created on first use of Instance; the private constructor keeps
        /// other code from creating more.
        /// </summary>
        private static Lazy<ProcIPLConnectionValidator> lazyIntance = new Lazy<ProcIPLConnectionValidator>(() => { return new ProcIPLConnectionValidator(); });
        /// <summary>
        /// Static lock that serialises whole test runs with Remove and Clean, so the cache is not
        /// cleared or pruned partway through a run.
        /// </summary>
        private static object lockObject = new object();
        /// <summary>
        /// Per-processor results; after each run it holds only CompatibleWithIPL entries. Clean
        /// sets it to null, and the property recreates it on next access.
        /// </summary>
        private ConcurrentDictionary<uint, IPLCompatibilityTestResult> compatibilityTestCache = null;
        /// <summary>
        /// Highest protocol major version accepted; a server declaring major version 2 or more is
        /// reported as IPLHigherVersion.
        /// </summary>
        private const int CompatibleIplMajorVersion = 1;
        private const string TLS_EndpointProtocol = "tls";

        private ProcIPLConnectionValidator() { }

        public event IPLCompatibilityUpdateEventHandler IPLCompatibilityChanged;

        public static ProcIPLConnectionValidator Instance
        {
            get
            {
                return lazyIntance.Value;
            }
        }

        private static ILogger<ProcIPLConnectionValidator> Log => BelridorLogging<ProcIPLConnectionValidator>.Log;

        private ConcurrentDictionary<uint, IPLCompatibilityTestResult> CompatibilityTestCache
        {
            get
            {
                if (compatibilityTestCache == null)
                {
                    Interlocked.CompareExchange(ref compatibilityTestCache, new ConcurrentDictionary<uint, IPLCompatibilityTestResult>(), null);
                }
                return compatibilityTestCache;
            }
        }

        /// <summary>
        /// Inspects server definitions over a LEAP client that is already connected and has an
        /// agreed version. The result starts as Failed, which is returned only when no definitions
        /// come back. Otherwise the checks run in order: protocol entry present, then major
        /// version, then any endpoints, then an endpoint whose transport matches how the system
        /// connects.
        /// </summary>
        private IPLCompatibilityTestResult GetIPLCompatibilityTestResult(ProcessorLeapClient processorLeapClient, bool useTcpConnection)
        {
            IPLCompatibilityTestResult compatibilityTestResult = IPLCompatibilityTestResult.Failed;
            IList<ServerDefinition> serverDefinitions = processorLeapClient.ReadMultipleServerDefinitions();
            if (serverDefinitions != null && serverDefinitions.Any())
            {
                //Check for server definition declaring support for "Belridor Integration Protocol"
                ServerDefinition iplServerDefinition = serverDefinitions.FirstOrDefault(server => server.Type.ToLower() == BelridorProtocol.IPL.ToString().ToLower());

                if (iplServerDefinition != null)
                {
                    Log.LogInformation("Protocol version received from server definition {ProtocolVersion}", iplServerDefinition.ProtocolVersion);

                    // Takes the text before the first dot: "2.0" gives "2", which is above 1, so
                    // the result is IPLHigherVersion; "1.3" gives "1" and the checks go on. A
                    // missing version yields null and skips the version check.
                    string majorIplVersion = iplServerDefinition.ProtocolVersion?.Split('.')[0];
                    if (!string.IsNullOrEmpty(majorIplVersion) && Convert.ToInt32(majorIplVersion) > CompatibleIplMajorVersion) //Check if the version of IPL is improper
                    {
                        compatibilityTestResult = IPLCompatibilityTestResult.IPLHigherVersion;
                    }
                    else
                    {
                        if (iplServerDefinition.EndPoints == null || !iplServerDefinition.EndPoints.Any())
                        {
                            compatibilityTestResult = IPLCompatibilityTestResult.IPLEndpointsNotFound;
                        }
                        else if (useTcpConnection == false && !iplServerDefinition.EndPoints.Any(ep => ep.Protocol.ToLower() == ProtocolType.Udp.ToString().ToLower()))//IPL needs to support Multicast
                        {
                            compatibilityTestResult = IPLCompatibilityTestResult.IPLMulticastNotSupported;
                        }
                        else if (useTcpConnection == true && !iplServerDefinition.EndPoints.Any(ep => ep.Protocol.ToLower() == ProtocolType.Tcp.ToString().ToLower() || ep.Protocol.ToLower() == TLS_EndpointProtocol))//LEAP small instance support
                        {
                            compatibilityTestResult = IPLCompatibilityTestResult.IPLOnTcpNotSupported;
                        }
                        else
                        {
                            compatibilityTestResult = IPLCompatibilityTestResult.CompatibleWithIPL;
                        }
                    }
                }
                else
                {
                    compatibilityTestResult = IPLCompatibilityTestResult.IPLNotSupported;
                }
            }
            return compatibilityTestResult;
        }

        /// <summary>
        /// Tests all given processors in parallel and folds their cached results into one. A null
        /// or empty list counts as compatible. A cancellation before starting returns Unknown
        /// without touching the cache.
        /// </summary>
        private IPLCompatibilityTestResult GetIPLCompatibilityTestResultForProcessors(ReadOnlyCollection<uint> procIds, CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            IPLCompatibilityTestResult iplCompatibilityTestResult = IPLCompatibilityTestResult.Unknown;

            // Holding the lock for the whole run stops concurrent callers, Remove and Clean from
            // changing the cache between the tests and the cleanup.
            lock (lockObject)
            {
                List<Task> tasks = new List<Task>();
                if (procIds != null && procIds.Any())
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return iplCompatibilityTestResult;
                    }

                    foreach (uint processorId in procIds)
                    {
                        // Each foreach iteration captures its own processorId, so every task tests
                        // a different processor; WaitAll below blocks until all tasks finish and
                        // rethrows any task exception as an AggregateException.
                        Task task = new Task(() => UpdateIPLCompatibilityResult(processorId, cancellationToken));
                        tasks.Add(task);
                        task.Start();
                    }

                    Task.WaitAll(tasks.ToArray());

                    // Earlier runs leave only compatible entries, so any incompatibility found
                    // here comes from this run. Only these four results count as incompatible;
                    // ProcessorNotActivated, LeapConnectionFailed, LeapVersionInCompatible,
                    // IPLEndpointsNotFound, Failed and Unknown do not. The dictionary's order is
                    // unspecified, so when several processors fail, which failure is returned is
                    // not fixed.
                    IPLCompatibilityTestResult incompatibleTestResult = CompatibilityTestCache.Values.FirstOrDefault(result =>
                    result == IPLCompatibilityTestResult.IPLMulticastNotSupported ||
                    result == IPLCompatibilityTestResult.IPLNotSupported ||
                    result == IPLCompatibilityTestResult.IPLHigherVersion ||
                    result == IPLCompatibilityTestResult.IPLOnTcpNotSupported);

                    // This comparison expects Unknown to be what FirstOrDefault yields when no
                    // entry matches; that case becomes CompatibleWithIPL.
                    iplCompatibilityTestResult = (incompatibleTestResult == IPLCompatibilityTestResult.Unknown) ? IPLCompatibilityTestResult.CompatibleWithIPL : incompatibleTestResult;

                    // Cleaning up cache by removing processor ids not having 'IPLCompatibilityTestResult' as 'CompatibleWithIPL' so that they are retested every time till they return a compatible result
                    foreach (KeyValuePair<uint, IPLCompatibilityTestResult> compatibilityTestResult in CompatibilityTestCache.ToList())
                    {
                        // Iterating a ToList snapshot lets entries be removed inside the loop.
                        if (compatibilityTestResult.Value != IPLCompatibilityTestResult.CompatibleWithIPL)
                        {
                            CompatibilityTestCache.TryRemove(compatibilityTestResult.Key, out IPLCompatibilityTestResult removedTestResult);
                        }
                    }
                }
                else
                {
                    iplCompatibilityTestResult = IPLCompatibilityTestResult.CompatibleWithIPL;
                }
            }
            return iplCompatibilityTestResult;
        }

        /// <summary>
        /// Fills the cache entry for one processor. Missing or deleted processors get no entry, so
        /// they do not affect the summary. Processors whose serial number is not verified are
        /// recorded as ProcessorNotActivated without connecting; verified ones reuse a cached
        /// result or open a connection.
        /// </summary>
        private void UpdateIPLCompatibilityResult(uint processorId, CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            IPLCompatibilityTestResult compatibilityTestResult = IPLCompatibilityTestResult.Unknown;
            Processor processor = Processor.Fetch(processorId);
            if (processor != null && processor.IsDeleted == false)
            {
                if (processor.SerialNumberState == SerialNumberState.Verified)
                {
                    // Only compatible results survive between runs, so a hit here avoids
                    // reconnecting to a processor already known to pass.
                    if (CompatibilityTestCache.ContainsKey(processor.Id))
                    {
                        compatibilityTestResult = CompatibilityTestCache[processor.Id];
                    }
                    else
                    {
                        compatibilityTestResult = GetIPLCompatibilityTestResultForActivatedProcessor(processor, cancellationToken);
                    }
                }
                else
                {
                    compatibilityTestResult = IPLCompatibilityTestResult.ProcessorNotActivated;
                }
                // Stored under the requested id; any result other than CompatibleWithIPL is
                // dropped again by the caller's cleanup.
                CompatibilityTestCache[processorId] = compatibilityTestResult;
            }
        }

        /// <summary>
        /// Opens a LEAP connection, which is disposed when the test ends, and agrees a protocol
        /// version before reading server definitions. The system the processor is assigned to
        /// decides whether TCP/TLS or UDP endpoints are required.
        /// </summary>
        private IPLCompatibilityTestResult GetIPLCompatibilityTestResultForActivatedProcessor(Processor processor, CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            IPLCompatibilityTestResult compatibilityTestResult = IPLCompatibilityTestResult.Unknown;
            using (ProcessorLeapClient leapClient = processor.CreateLeapConnection(processor.IPAddress, cancellationToken))
            {
                if (leapClient.IsConnected)
                {
                    // A cancellation after connecting returns Unknown, which does not count as an
                    // incompatibility and is removed from the cache afterwards.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return compatibilityTestResult;
                    }
                    LeapVersionResult processorLeapVersion = leapClient.SetLeapVersion();
                    if (processorLeapVersion.IsVersionValid)
                    {
                        compatibilityTestResult = GetIPLCompatibilityTestResult(leapClient, processor.ProcessorSystemAssignedTo.UseTcpConnection);
                    }
                    else
                    {
                        compatibilityTestResult = IPLCompatibilityTestResult.LeapVersionInCompatible;
                    }
                }
                else
                {
                    Log.LogInformation("LeapConnection not made with processor with ipAddress {IpAddress}", processor.IPAddress);
                    compatibilityTestResult = IPLCompatibilityTestResult.LeapConnectionFailed;
                }
            }
            return compatibilityTestResult;
        }

        /// <summary>
        /// Chooses the scope by precedence: processor ids if there are any, otherwise system ids,
        /// otherwise every system in the project; the lower-precedence lists are ignored.
        /// </summary>
        internal IPLCompatibilityTestResult GetIPLCompatibilityTestResultAndRaiseUpdateEvent(ReadOnlyCollection<uint> processorIds, ReadOnlyCollection<uint> systemIds, CancellationToken cancellationToken = default(CancellationToken))
        {
            IPLCompatibilityTestResult iplCompatibilityTestResult = IPLCompatibilityTestResult.Unknown;
            if (processorIds != null && processorIds.Any())
            {
                iplCompatibilityTestResult = GetIPLCompatibilityTestResultForProcessors(processorIds, cancellationToken);
            }
            else if (systemIds != null && systemIds.Any())
            {
                iplCompatibilityTestResult = GetIPLCompatibilityTestResultForSystems(systemIds, cancellationToken);
            }
            else
            {
                iplCompatibilityTestResult = GetIPLCompatibilityTestResultFromProject(cancellationToken);
            }

            // Raise Event only when other result is found but neither of these two results:
            // - "ProcessorNotActivated", as it may be caused due to an unexpected exception, 
            // - "CompatibleWithIPL", as it may trigger unnecessary invalidation/popup of license in case of auto-assigned systems
            if (iplCompatibilityTestResult != IPLCompatibilityTestResult.ProcessorNotActivated && iplCompatibilityTestResult != IPLCompatibilityTestResult.CompatibleWithIPL)
            {
                // On these paths the result can only be one of the four incompatibilities, or
                // Unknown after an early cancellation, so those are what listeners receive; the
                // property name passed is the enum's type name.
                IPLCompatibilityChanged?.Invoke(this, new IPLCompatibilityUpdateEventArgs(nameof(IPLCompatibilityTestResult), iplCompatibilityTestResult));
            }

            return iplCompatibilityTestResult;
        }

        private IPLCompatibilityTestResult GetIPLCompatibilityTestResultFromProject(CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Includes every system in the project; systems with no assigned processors add
            // nothing.
            return GetIPLCompatibilityTestResultForSystems(new ReadOnlyCollection<uint>(Project.Fetch().AllProcessorSystems.Select(processorSystem => processorSystem.Id).ToList()), cancellationToken);
        }

        /// <summary>
        /// Collects processor ids from each system and skips system ids that fetch nothing. If
        /// nothing is collected, the processor test reports CompatibleWithIPL.
        /// </summary>
        private IPLCompatibilityTestResult GetIPLCompatibilityTestResultForSystems(ReadOnlyCollection<uint> systemIds, CancellationToken cancellationToken = default(CancellationToken))
        {
            List<uint> procIds = new List<uint>();
            if (systemIds != null && systemIds.Any())
            {
                foreach (uint systemId in systemIds)
                {
                    ProcessorSystem processorSystem = ProcessorSystem.Fetch(systemId);
                    if (processorSystem != null)
                    {
                        procIds.AddRange(processorSystem.GetAssignedProcessors().Select(processor => processor.Id));
                    }
                }
            }
            return GetIPLCompatibilityTestResultForProcessors(procIds.AsReadOnly(), cancellationToken);
        }

        /// <summary>
        /// Drops one processor's cached result so that its next check reconnects; it first waits
        /// for any running test to finish.
        /// </summary>
        public void Remove(uint processorId)
        {
            lock (lockObject)
            {
                CompatibilityTestCache.TryRemove(processorId, out _);
            }
        }
        /// <summary>
        /// Empties and discards the cache; the next access through the property creates a new one.
        /// </summary>
        public void Clean()
        {
            lock (lockObject)
            {
                CompatibilityTestCache?.Clear();
                compatibilityTestCache = null;
            }
        }
    }
}
