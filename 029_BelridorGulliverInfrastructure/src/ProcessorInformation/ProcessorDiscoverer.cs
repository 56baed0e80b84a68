/*
 * Discovers the processors on this machine's networks with the device discovery protocol that
 * ProcessorCommunicator and 038's CommunicationManager speak: the <BELRIDOR=1> request to the multicast
 * group that CommunicationManager.MulticastEndPoint sets, and <BELRIDOR=2><NAME=VALUE>... replies.
 * StartDiscovery returns at once; a background thread runs discovery rounds, one on every IPv4 interface
 * at a time, until StopDiscovery or Dispose. Each processor that answers a round is reported by
 * DeviceFound with its text record; one that answered the round before and not this one, by DeviceLost.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Belridor.DeviceIP;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.ProcessorInformation;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure;

/// <summary>
/// Finds the processors that answer discovery on any network interface of this machine.
/// </summary>
[BelridorLogging]
public sealed class ProcessorDiscoverer : IDisposable
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }

    private volatile bool discovering;

    /// <summary>
    /// Raised, with <see cref="DeviceDiscoveryEventArgs"/>, for each processor that answers a round.
    /// </summary>
    public event EventHandler DeviceFound;

    /// <summary>
    /// Raised, with <see cref="DeviceDiscoveryEventArgs"/>, for a processor that stopped answering.
    /// </summary>
    public event EventHandler DeviceLost;

    /// <summary>
    /// Starts discovering in the background, unless discovery already runs.
    /// </summary>
    public void StartDiscovery()
    {
        if (!this.discovering)
        {
            this.discovering = true;
            new Thread(this.DiscoveryRoutine) { IsBackground = true }.Start();
        }
    }

    public Task StartDiscoveryAsync() => Task.Run(this.StartDiscovery);

    /// <summary>
    /// Stops discovering; the round under way reports nothing more.
    /// </summary>
    public void StopDiscovery() => this.discovering = false;

    public void Dispose() => this.StopDiscovery();

    private void DiscoveryRoutine()
    {
        IDictionary<string, Dictionary<TxtRecordFields, string>> previousRound = new Dictionary<string, Dictionary<TxtRecordFields, string>>();

        // Discover checks each reply against 038's device catalogue, which is built on first use with no
        // guard against two threads (033 calls Discover under a lock, one NIC at a time). Built here, before
        // the NICs are discovered side by side, so that no two rounds build it at once and leave it broken.
        _ = DeviceInfo.DeviceTagInfos;
        while (this.discovering)
        {
            ConcurrentDictionary<string, Dictionary<TxtRecordFields, string>> round = new ();
            Parallel.ForEach(LocalIPAddressInformation.GetAllIPV4AddressesOnThisMachine(), localIPAddress =>
            {
                try
                {
                    foreach (Belridor.DeviceIP.DiscoveredDevice device in CommunicationManager.Discover(localIPAddress))
                    {
                        ProcessorInformation.DiscoveredDevice processor = new (device.ReceivedDataString);
                        Dictionary<TxtRecordFields, string> textRecords = TextRecordsOf(device);

                        // A processor seen on two interfaces is reported once a round.
                        if (processor.IsProcessor && this.discovering && round.TryAdd(processor.MacAddress ?? device.ReceivedDataString, textRecords))
                        {
                            this.DeviceFound?.Invoke(this, new DeviceDiscoveryEventArgs(textRecords));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An interface that can't bind or join the group is left out of this round.
                    Log.LogError(ex);
                }
            });

            foreach (KeyValuePair<string, Dictionary<TxtRecordFields, string>> lost in previousRound.Where(device => !round.ContainsKey(device.Key)))
            {
                if (this.discovering)
                {
                    this.DeviceLost?.Invoke(this, new DeviceDiscoveryEventArgs(lost.Value));
                }
            }

            previousRound = round;
        }
    }

    /// <summary>
    /// The reply's tags that name a text-record field; the protocol's IPADDR is the record's IPADDRESS.
    /// </summary>
    private static Dictionary<TxtRecordFields, string> TextRecordsOf(Belridor.DeviceIP.DiscoveredDevice device)
    {
        Dictionary<TxtRecordFields, string> textRecords = new ();
        foreach (DiscoveredDeviceTag tag in device.DiscoveredDeviceTags.Values)
        {
            if (Enum.TryParse(tag.Name, out TxtRecordFields field) && Enum.IsDefined(field))
            {
                textRecords[field] = tag.DisplayValue;
            }
            else if (tag.Name == "IPADDR")
            {
                textRecords[TxtRecordFields.IPADDRESS] = tag.DisplayValue;
            }
        }

        return textRecords;
    }
}
