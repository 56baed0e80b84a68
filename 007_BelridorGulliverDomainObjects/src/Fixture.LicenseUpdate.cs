/*
 * Written here from Fixture.SetProperty.cs's SetPropertyInternal, their one caller. CheckForLicenseUpdate is the
 * designed system's licences in its bill of materials: a new phase control re-evaluates them for the fixture's load
 * type through QuantumLicenseManager, as Area does when a load changes (inferred). _deviceModelChangeAllowed is the
 * flag the controller change reads; nothing in the first commit sets it, so it stays false.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Fixture
    {
        /// <summary>
        /// Whether the controller model may change while a device of the fixture sits on a floor plan.
        /// </summary>
        private bool _deviceModelChangeAllowed;

        /// <summary>
        /// Re-evaluates the project's licences for the fixture's load type when the phase control changes.
        /// </summary>
        private void CheckForLicenseUpdate(PhaseControl newPhaseControl)
        {
            if (newPhaseControl != PhaseControl)
            {
                QuantumLicenseManager.Instance.ReEvaluateLicenseForLoadType(LoadType);
            }
        }
    }
}
