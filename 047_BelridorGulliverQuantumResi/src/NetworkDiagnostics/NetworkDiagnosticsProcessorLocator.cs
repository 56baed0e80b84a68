/*
 * Written here (not in the first commit): settles the network address of the project's processors for
 * the Processor Connection tool, written from ProcessorNetworkDiagnosticViewModel. Refresh starts one
 * discovery (from the factory it was given) for at most Budget and waits for each processor by its
 * serial number (hex, as the discovery's text record carries it). A processor heard at another address
 * takes that address, its cached communication client is dropped (a new connection goes to the new
 * address) and AddressesUpdated is raised; these run through the given UI-thread runner. WaitForAsync
 * completes when the processor was heard or the budget ran out; a processor not being located is
 * settled at once. DropCachedClientAllowance is the time a caller adds for dropping the client.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

public sealed class NetworkDiagnosticsProcessorLocator : IDisposable
{
    public static readonly TimeSpan DropCachedClientAllowance = TimeSpan.FromSeconds(5);

    private readonly Func<INetworkDiagnosticsDiscovery> discoveryFactory;
    private readonly Action<Action> runOnUIThread;
    private readonly object sync = new();
    private readonly Dictionary<ProcessorModelView, TaskCompletionSource> pending = new();
    private INetworkDiagnosticsDiscovery? discovery;
    private CancellationTokenSource? roundEnd;
    private bool disposed;

    public NetworkDiagnosticsProcessorLocator(Func<INetworkDiagnosticsDiscovery> discoveryFactory, Action<Action> runOnUIThread)
    {
        this.discoveryFactory = discoveryFactory;
        this.runOnUIThread = runOnUIThread;
    }

    public event Action? AddressesUpdated;

    /// <summary>
    /// How long one discovery round listens before the processors not heard keep their stored address.
    /// </summary>
    public TimeSpan Budget { get; init; } = TimeSpan.FromSeconds(10);

    public void Refresh(IEnumerable<ProcessorModelView> processors)
    {
        INetworkDiagnosticsDiscovery started;
        lock (sync)
        {
            if (disposed)
            {
                return;
            }

            foreach (var processor in processors.Where(processor => !pending.ContainsKey(processor)))
            {
                pending[processor] = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            }

            if (discovery != null || pending.Count == 0)
            {
                return;
            }

            started = discovery = discoveryFactory();
            roundEnd = new CancellationTokenSource();
            var token = roundEnd.Token;
            Task.Delay(Budget, token).ContinueWith(_ => EndRound(), CancellationToken.None, TaskContinuationOptions.NotOnCanceled, TaskScheduler.Default);
        }

        started.Start(OnProcessorFound);
    }

    public Task WaitForAsync(ProcessorModelView processor)
    {
        lock (sync)
        {
            return pending.TryGetValue(processor, out var waiting) ? waiting.Task : Task.CompletedTask;
        }
    }

    /// <summary>
    /// Ends the discovery round now (the tool closes or the project does): the processors not heard
    /// keep their stored address and every wait settles.
    /// </summary>
    public void Cancel() => EndRound();

    public void Dispose()
    {
        lock (sync)
        {
            disposed = true;
        }

        EndRound();
    }

    private void OnProcessorFound(string serialNumber, IPAddress address)
    {
        if (!uint.TryParse(serialNumber, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint serial))
        {
            return;
        }

        List<KeyValuePair<ProcessorModelView, TaskCompletionSource>> heard;
        lock (sync)
        {
            heard = pending.Where(entry => entry.Key.SerialNumber == serial).ToList();
            heard.ForEach(entry => pending.Remove(entry.Key));
        }

        foreach (var (processor, waiting) in heard)
        {
            runOnUIThread(() =>
            {
                if (!address.Equals(processor.IPAddress))
                {
                    processor.IPAddress = address;
                    processor.RemoveCommunicationClient();
                    AddressesUpdated?.Invoke();
                }

                waiting.TrySetResult();
            });
        }
    }

    private void EndRound()
    {
        INetworkDiagnosticsDiscovery? ended;
        List<TaskCompletionSource> unheard;
        lock (sync)
        {
            ended = discovery;
            discovery = null;
            roundEnd?.Cancel();
            roundEnd?.Dispose();
            roundEnd = null;
            unheard = pending.Values.ToList();
            pending.Clear();
        }

        if (ended != null)
        {
            ended.Stop();
            ended.Dispose();
        }

        unheard.ForEach(waiting => waiting.TrySetResult());
    }
}
