/*
 * Blocks changes that would let a fixture's wattage exceed what its ballast interface can deliver
 * at the fixture's voltage, and blocks ballast interfaces that don't fit a zone. One constructor
 * and Create pair binds the rule to a property, which the property overload of ValidateRule
 * handles by rebuilding the fixture's values with the proposed one swapped in. The other pair
 * binds the rule to a command, which the command overload handles by checking each fixture of a
 * white-tuning group through ValidateFixture. Both compare watts with the ballast interface's
 * maximum power for the voltage, in watts.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Validate  the wattage for Fixture being assigned to Zone with respective BallastInterface
    /// </summary>
    internal class MaxFixtureWattageRuleForFixtureWithBallastInterface : PreValidationBusinessRuleBase
    {
        private MaxFixtureWattageRuleForFixtureWithBallastInterface(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        public static MaxFixtureWattageRuleForFixtureWithBallastInterface Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new MaxFixtureWattageRuleForFixtureWithBallastInterface(domainObjectType, propertyName, errorMessageStringKey);
        }

        private MaxFixtureWattageRuleForFixtureWithBallastInterface(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        public static MaxFixtureWattageRuleForFixtureWithBallastInterface Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new MaxFixtureWattageRuleForFixtureWithBallastInterface(commandType, domainObjectType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // A ballast interface chosen for a zone must be in the zone's compatible list. A null
            // choice clears the interface and passes.
            if (command is UpdateBallastInterfaceForDeviceCommand)
            {
                UpdateBallastInterfaceForDeviceCommand updateBallastInterfaceCommand = (UpdateBallastInterfaceForDeviceCommand)command;
                Zone zone = updateBallastInterfaceCommand.ZoneToUpdate;
                if (updateBallastInterfaceCommand.BallastInterface != null)
                {
                    if (!zone.GetCompatibleBallastInterfaceList().Any(model => model.Equals(updateBallastInterfaceCommand.BallastInterface)))
                    {
                        return false;
                    }
                }
            }
            if (target is FixtureGroup)
            {
                if (command is UpdateWhiteTuningFixtureGroupDataCommand)
                {
                    bool allFixturesValidation = true;
                    FixtureGroup fixtureGroup = (FixtureGroup)target;
                    WhiteTuningFixtureGroupData whiteTuningFixtureGroupData = ((UpdateWhiteTuningFixtureGroupDataCommand)command).WhiteTuningFixtureGroupData;
                    // Each fixture is checked against the group data entry for its own white-tune
                    // fixture type. The loop stops at the first failure, and an empty group
                    // passes.
                    foreach (Fixture fixture in fixtureGroup.GetAssignedFixtures())
                    {

                        allFixturesValidation = ValidateFixture(fixture, whiteTuningFixtureGroupData[fixture.GetWhiteTuneFixtureType()]);
                        if (!allFixturesValidation)
                        {
                            break;
                        }
                    }
                    return allFixturesValidation;
                }
            }
            return true;
        }

        private bool ValidateFixture(Fixture fixture, WhiteTuneFixtureData fixtureData)
        {
            // Only fixtures driven through a ballast interface are limited. Other load types, and
            // fixtures with no ballast interface, pass.
            if (fixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.BallastInterface)
            {
                ModelInfo ballastInterface = fixture.BallastInterface;
                // Total wattage is the number of lamps times the watts per lamp. For example, 2
                // lamps of 40 W give 80 W, which fails if the interface allows less at that
                // voltage.
                uint wattage = fixtureData.LampQuantity * fixtureData.LampWattage;
                VoltageTypes voltageType = fixtureData.VoltageType;
                if (ballastInterface != null)
                {
                    if (wattage > ballastInterface.GetMaximumPower(voltageType, PowerUnitType.Watts))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // A null proposed value, such as clearing the ballast interface, always passes.
            if (propertyValue == null)
            {
                return true;
            }
            if (target is Fixture)
            {
                Fixture fixture = (Fixture)target;
                // The check starts from the fixture's current ballast interface, total wattage and
                // voltage, then replaces only the value the property change affects. This way it
                // sees the fixture as it would be after the change.
                if (fixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.BallastInterface)
                {
                    ModelInfo ballastInterface = fixture.BallastInterface;
                    uint wattage = fixture.FixtureWattage;
                    VoltageTypes voltageType = fixture.Voltage;
                    // A property name outside these cases leaves all current values, so the check
                    // runs on the fixture as it stands.
                    switch (PropertyName)
                    {
                        case "BallastInterface":
                            ballastInterface = propertyValue as ModelInfo;
                            break;
                        // A new total wattage replaces the current one directly.
                        case "FixtureWattage":
                            wattage = UInt32.Parse(propertyValue.ToString());
                            break;
                        // A lamp value is combined with the fixture's other current lamp value, so
                        // a new quantity of 3 with 50 W lamps gives 150 W. Text that isn't a
                        // non-negative whole number makes UInt32.Parse throw.
                        case "LampWattage":
                            wattage = UInt32.Parse(propertyValue.ToString()) * fixture.LampQuantity;
                            break;
                        case "LampQuantity":
                            wattage = UInt32.Parse(propertyValue.ToString()) * fixture.LampWattage;
                            break;
                        case "Voltage":
                            voltageType = (VoltageTypes)propertyValue;
                            break;

                    }
                    // A fixture with no ballast interface has no limit.
                    if (ballastInterface != null)
                    {
                        if (wattage > ballastInterface.GetMaximumPower(voltageType, PowerUnitType.Watts))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
    }
}
