/*
 * Command that rounds thermostat setpoints on a target to whole degrees when the project uses
 * Celsius and the object cannot hold half-degree Celsius values. The target's ObjectType selects
 * the branch, and each branch calls that object's own adjustment method. Preset assignments and
 * range-based conditions look through to the HVAC zone they refer to before deciding. Any other
 * target type, a project in other units, or a product type excluded by the configuration check
 * leaves the target unchanged.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    class AdjustSetpointsToIntegerValueCommand : CommandBase
    {
        public AdjustSetpointsToIntegerValueCommand(ProjectDomainObjectBase parent)
            : base(parent)
        {
        }

        protected override void ExecuteDo()
        {
            // Both checks must pass: the configured product type's check must return false, and
            // the project returned by Project.Fetch must use Celsius. Otherwise execution does
            // nothing.
            if ((!GulliverConfiguration.Instance.ProductType.IsRadioRaProduct())
                 && (Project.Fetch().TemperatureUnits == TemperatureUnitType.Celsius))
            {
                // Target must implement the identifier-and-enumerated-type interface, otherwise
                // this cast throws.
                switch (((IObjectWithIdentifierAndEnumeratedType<uint, ObjectType>)Target).ObjectType)
                {
                    case ObjectType.HVACZone:
                    case ObjectType.ShingleThermostatElement:
                        {
                            // Both ObjectType values share this branch and treat the target as an
                            // HVACZone.
                            HVACZone currentSelectedHvacZone = Target as HVACZone;
                            if (!currentSelectedHvacZone.DoesSupportHalfDegreeCelsius)
                            {
                                currentSelectedHvacZone.AdjustSetpointsToIntegerValueInternal();
                            }
                            break;
                        }
                    case ObjectType.PresetAssignment:
                        {
                            PresetAssignment currentSelectedPresetAssignment = Target as PresetAssignment;
                            // The zone is the assignment's assignable object. Assignments whose
                            // object is not an HVACZone fail the null check and are left alone.
                            HVACZone currentPresetSelectedHvacZone = currentSelectedPresetAssignment.AssignableObject as HVACZone;
                            if ((currentPresetSelectedHvacZone != null) && (!currentPresetSelectedHvacZone.DoesSupportHalfDegreeCelsius))
                            {
                                // Single-setpoint zones and dual-setpoint zones use different
                                // rounding routines on the assignment.
                                if (currentPresetSelectedHvacZone.DoesSupportSingleSetPoint)
                                {
                                    currentSelectedPresetAssignment.AdjustSetpointsToSingleSetPointHVACZone();
                                }
                                else
                                {
                                    currentSelectedPresetAssignment.AdjustSetpointsToDualSetPointHVACZone();
                                }
                            }
                            break;
                        }
                    case ObjectType.RangeBasedCondition:
                        {
                            RangeBasedCondition condition = Target as RangeBasedCondition;
                            // The condition's first operand decides the outcome. Conditions whose
                            // first operand is not an HVACZone are skipped.
                            HVACZone conditionHvacZone = condition.FirstOperandObject as HVACZone;
                            if ((conditionHvacZone != null) && (!conditionHvacZone.DoesSupportHalfDegreeCelsius))
                            {
                                condition.AdjustSetpointsToIntegerValueInternal();
                            }
                            break;
                        }
                    case ObjectType.HvacDailySchedule:
                        {
                            HvacDailySchedule dailySchedule = Target as HvacDailySchedule;
                            if (!dailySchedule.DoesSupportHalfDegreeCelsius)
                            {
                                dailySchedule.AdjustSetpointsToIntegerValueInternal();
                            }
                            break;
                        }
                    case ObjectType.ThirdPartyDevice:
                        {
                            ThirdPartyDevice device = Target as ThirdPartyDevice;
                            if (!device.DoesSupportHalfDegreeCelsius)
                            {
                                device.AdjustSetpointsToIntegerValueInternal();
                            }
                            break;
                        }
                }
            }
        }

        protected override void UndoDo()
        {
        }

        protected override string GetName()
        {
            return "AdjustSetpointsToIntegerValueCommand";
        }

        public override object[] CommandParameters
        {
            // Reports only the target, because the command takes no other input.
            get { return new object[] { Target }; }
        }
    }
}
