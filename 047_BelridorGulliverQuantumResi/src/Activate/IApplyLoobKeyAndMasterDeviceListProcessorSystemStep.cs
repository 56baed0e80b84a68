/*
 * Written here (not in the first commit): the activation step that applies the LOOB key and the master device list on a processor system (ApplyLoobKeyAndMasterDeviceListSecuritySettingOnProcessorSystem), run by ApplySecuitySettingsPipeline, as
 * ActivationStepContainer hands it out. It adds nothing to its base step.
 */
namespace Belridor.Gulliver.QuantumResi.Activate
{
    public interface IApplyLoobKeyAndMasterDeviceListProcessorSystemStep : ISecuritySettingStep
    {
    }
}
