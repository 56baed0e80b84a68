/*
 * An activation step extended with a settable DiscoveredProcessor property.
 */
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public interface IProcessorActivationStep : IActivationStep
    {
        DiscoveredProcessorModelView DiscoveredProcessor { get; set; }
    }
}
