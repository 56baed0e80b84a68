/*
 * Written here (not in the first commit): the activation step that pushes the NTP server settings to a processor (UpdateNtpServerSettingsStep), run by ProcessorActivationPipeline and ActivateProcessorsRightViewModel, as
 * ActivationStepContainer hands it out. It adds nothing to its base step.
 */
namespace Belridor.Gulliver.QuantumResi.Activate
{
    public interface IUpdateNtpServerSettingsStep : IActivationStep
    {
    }
}
