/*
 * The event data that ProcessorDiscoverer raises for a device found or lost: the device's text record.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure;

/// <summary>
/// Carries the text record of a device that discovery found or lost.
/// </summary>
public class DeviceDiscoveryEventArgs : EventArgs
{
    public DeviceDiscoveryEventArgs(Dictionary<TxtRecordFields, string> textRecords)
    {
        this.TextRecords = textRecords;
    }

    /// <summary>
    /// The device's text record, by field.
    /// </summary>
    public Dictionary<TxtRecordFields, string> TextRecords { get; }
}
