/*
 * Written here (not in the first commit): the activation step that sets the WSS status on a processor system (UpdateWssStatusOnProcessorSystemStep), run by ApplySecuitySettingsPipeline, as
 * ActivationStepContainer hands it out. It adds nothing to its base step.
 */
namespace Belridor.Gulliver.QuantumResi.Activate
{
    public interface IUpdateWssStatusProcessorSystemStep : ISecuritySettingStep
    {
    }
}
