/*
 * Checks whether a fixture, reaching a switch-leg controller through an AssignItemCommand, fits
 * the enclosure type of the device that owns that controller. The enclosure type is read from the
 * controller's parent, and the fixture product type is read from the first fixture assignment of
 * the switch leg being assigned. The switch then allows only one product type for each special
 * enclosure and keeps both of those product types away from every other controller.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Validates Assignment of a fixture based on its Product type to Switch leg either of Spin or Orluna
    /// A LightbarSlim fixture cannot be assigned to Spin,Orluna switch legs
    /// A Orluna fixture cannot be assigned to Spin switch leg
    /// </summary>
    internal class FixtureProductTypeCompatibleToSwitchLegController : PreValidationBusinessRuleBase
    {
        private FixtureProductTypeCompatibleToSwitchLegController(System.Type domainObjectType,
            System.Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        public static FixtureProductTypeCompatibleToSwitchLegController Create(System.Type domainObjectType, System.Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new FixtureProductTypeCompatibleToSwitchLegController(domainObjectType, commandType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Both casts assume the rule is registered only for AssignItemCommand on
            // SwitchLegController targets. Any other type throws instead of failing the rule.
            AssignItemCommand assignItemCommand = (AssignItemCommand)command;
            SwitchLegController switchlegController = ((SwitchLegController)target);

            var parentDeviceType = GetParentDeviceType(switchlegController.BelridorParent);

            var fixtureProductType = GetFixtureProductType(assignItemCommand.Child);

            // For example, a LightBarSlim fixture passes under a Spin enclosure but fails under
            // any enclosure that is neither Spin nor Orluna. A child that gives
            // SmartLampFixtureType.None fails under Spin and Orluna and passes everywhere else.
            switch (parentDeviceType)
            {
                case EnclosureType.Spin://spin
                    return fixtureProductType == SmartLampFixtureType.LightBarSlim;

                case EnclosureType.Orluna://orluna
                    return fixtureProductType == SmartLampFixtureType.OrlunaFloorWash;

                default:
                    return ((fixtureProductType != SmartLampFixtureType.LightBarSlim) &&
                            (fixtureProductType != SmartLampFixtureType.OrlunaFloorWash));
            }
        }

        private EnclosureType GetParentDeviceType(DomainObjectBase device)
        {
            // When the parent is not an EnclosureDevice, or has no EnclosureInfo, the default enum
            // value is returned, which sends the switch above to its default case unless that
            // value is Spin or Orluna.
            EnclosureType parentDeviceType = default(EnclosureType);

            EnclosureDevice parentIfEnclosureDevice = device as EnclosureDevice;

            if (parentIfEnclosureDevice != null && parentIfEnclosureDevice.ModelInfo.EnclosureInfo != null)
                parentDeviceType = parentIfEnclosureDevice.ModelInfo.EnclosureInfo.EnclosureType;

            return parentDeviceType;
        }

        private SmartLampFixtureType GetFixtureProductType(DomainObjectBase domainObjectBase)
        {
            //During assignment it will have only one fixture assignment.
            SmartLampFixtureType fixtureProductType = SmartLampFixtureType.None;
            // Only a SwitchLeg child yields a product type. Any other child, or a switch leg with
            // no fixture assignments, gives SmartLampFixtureType.None.
            SwitchLeg switchLeg = domainObjectBase as SwitchLeg;
            if (switchLeg != null)
            {
                FixtureAssignment fixtureAssignment = switchLeg.ObservableFixtureAssignments.FirstOrDefault();

                if (fixtureAssignment != null)
                {
                    fixtureProductType = fixtureAssignment.AssignedFixture.FixtureProductType;
                }
            }

            return fixtureProductType;
        }
    }
}
