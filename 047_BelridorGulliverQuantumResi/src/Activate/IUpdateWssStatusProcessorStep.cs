/*
 * A security-setting step that also stores a readable and writable ProcessorInterConnectionStatus.
 */
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public interface IUpdateWssStatusProcessorStep : ISecuritySettingStep
    {
        ProcessorInterConnectionStatus ProcessorInterconnectionStatus { get; set; }
    }
}
