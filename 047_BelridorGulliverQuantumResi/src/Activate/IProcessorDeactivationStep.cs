/*
 * Written here (not in the first commit): the activation step that deactivates a processor (ProcessorDeactivationStep), run by ProcessorDeactivationPipeline, as
 * ActivationStepContainer hands it out. It adds nothing to its base step.
 */
namespace Belridor.Gulliver.QuantumResi.Activate
{
    public interface IProcessorDeactivationStep : IActivationStep
    {
    }
}
