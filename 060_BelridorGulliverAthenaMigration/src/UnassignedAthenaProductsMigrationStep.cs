/*
 * Decides which unassigned items the shared UnassignedProductsMigrationStep handles as Athena
 * products. These are devices with an Athena toolbox platform type, switch legs with at least one
 * Athena fixture that are not non-Athena receptacles, groups holding any such switch leg, and all
 * smart lamps and emitters. The rules mirror UnassignedNonAthenaProductsMigrationStep, but a
 * switch leg carrying both Athena and non-Athena fixtures matches both steps.
 */
using System.Linq;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.AthenaMigration
{
    /// <summary>
    /// For gemini, there are templates with unassigned product (Unassigned Lighting Device, Unassigned Wallstation, Advanced Dimming device control, lift operation, non-dimming ....)
    /// whereas for athena, we don't have any unassigned product. This step handles the unassigned devices that are applicable for Athena.
    /// </summary>
    internal class UnassignedAthenaProductsMigrationStep : UnassignedProductsMigrationStep
    {
        protected override bool IsDeviceApplicableForStep(ProjectDomainObjectBase projectDomainObjectBase)
        {
            return ModelInfoMigrationHelper.IsAthenaToolboxPlatformType(GetToolboxPlatformTypes(projectDomainObjectBase));
        }
        protected override bool IsSwitchLegApplicableForStep(SwitchLeg switchLeg)
        {
            // A switch leg with no associated fixtures never qualifies here, because Any on an
            // empty sequence is false.
            return switchLeg.GetAssociatedFixtures().Any(fixture => !FixtureHelper.IsNonAthenaFixture(fixture))
                        && !FixtureHelper.IsNonAthenaReceptacle(switchLeg);
        }

        protected override bool IsSwitchLegGroupApplicableForStep(SwitchLegGroup switchLegGroup)
        {
            // This uses Any, not All: a group is taken when one switch leg qualifies, and an empty
            // group never is.
            return switchLegGroup.GetAssociatedSwitchLegs().Any(swl => IsSwitchLegApplicableForStep(swl));
        }
        protected override bool IsSmartLampApplicableForStep(SmartLamp smartLamp)
        {
            return true;
        }
        protected override bool IsEmitterApplicableForStep(Emitter emitter)
        {
            return true;
        }
    }
}
