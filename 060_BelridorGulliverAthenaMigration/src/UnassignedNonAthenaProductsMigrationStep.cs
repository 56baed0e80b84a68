/*
 * Decides which unassigned items the shared UnassignedProductsMigrationStep treats as non-Athena
 * products. These are devices whose toolbox platform type is not Athena, switch legs with a
 * non-Athena fixture or that are non-Athena receptacles, and groups whose switch legs all qualify.
 * Smart lamps and emitters are never included here.
 */
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.AthenaMigration
{
    /// <summary>
    /// Delete Unassigned Non-Athena product for Athena file.
    /// This step will come into picture when there are some unassigned products that are not applicable for migration after removing the devices like shade, fixtures, links, cross connections..
    /// </summary>
    internal class UnassignedNonAthenaProductsMigrationStep : UnassignedProductsMigrationStep
    {

        protected override bool IsDeviceApplicableForStep(ProjectDomainObjectBase projectDomainObjectBase)
        {
            // This is the exact negation of the Athena step's device check on the same platform
            // types, so each device matches exactly one of the two steps.
            return !ModelInfoMigrationHelper.IsAthenaToolboxPlatformType(GetToolboxPlatformTypes(projectDomainObjectBase));
        }

        protected override bool IsSwitchLegApplicableForStep(SwitchLeg switchLeg)
        {
            /**
             * A switch leg is applicable when any of its fixtures is a non-Athena fixture
             * or when it is a non-Athena receptacle.
             * */
            return switchLeg.GetAssociatedFixtures().Any(fixture => FixtureHelper.IsNonAthenaFixture(fixture))
                         || FixtureHelper.IsNonAthenaReceptacle(switchLeg);
        }

        protected override bool IsSwitchLegGroupApplicableForStep(SwitchLegGroup switchLegGroup)
        {
            //All the switch legs should be non Athena switchlegs in a shared load group
            return switchLegGroup.GetAssociatedSwitchLegs().All(swl => IsSwitchLegApplicableForStep(swl));
        }

        protected override bool IsSmartLampApplicableForStep(SmartLamp smartLamp)
        {
            // Smart lamps and emitters are left to UnassignedAthenaProductsMigrationStep, which
            // accepts all of them.
            return false;
        }

        protected override bool IsEmitterApplicableForStep(Emitter emitter)
        {
            return false;
        }
    }
}
