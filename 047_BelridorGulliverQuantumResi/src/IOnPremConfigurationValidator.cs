/*
 * Written from its callers (declared nowhere in the first commit): the on-premises screens and the
 * transfer ask InstanceContainer for it to check the on-premises server set-up and to open its
 * configuration dialog; OnPremConfigurationValidator implements it and InstanceContainer registers
 * that class under it.
 */
namespace Belridor.Gulliver.QuantumResi;

public interface IOnPremConfigurationValidator
{
    bool ValidateOnPremConfiguration();

    void OpenConfigureOnPremDialog();
}
