/*
 * Collects the paths of devices found not responding during the checks run before a channel
 * change, with the state of those checks.
 */
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.ModelViews;
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Record equality compares the list field by reference, so two results are equal only when
    /// they share one list instance, even if their paths match.
    /// </summary>
    public record ChannelChangePrerequisiteResult
    {
        private readonly List<string> notRespondingDevices;

        public IEnumerable<string> NotRespondingDevices { get => notRespondingDevices; }

        public ChannelChangePrerequisiteChecksState State { get; set; }

        public ChannelChangePrerequisiteResult()
        {
            notRespondingDevices = new List<string>();
        }

        public void AddNotRespondingDevice(string devicePath)
        {
            notRespondingDevices.Add(devicePath);
        }
    }
}
