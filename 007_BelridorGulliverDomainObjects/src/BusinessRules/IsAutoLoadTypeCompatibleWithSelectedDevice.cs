/*
 * Validation rule that fails when a fixture or switch leg with the AutoDetect load type would end
 * up controlled by a device model that the PhaseControlHelper check flags. It runs in two ways.
 * One is a property change on a Fixture, SwitchLeg or FixtureAssignment, where the control station
 * device is found by walking up from the switch leg's zonable controller. The other is a command:
 * a model change, a zone or switch-leg assignment, a fixture update or a control station
 * replacement. Every branch reduces to a load type and a ModelInfo, which go to
 * IsCompatibleForDevice. Any case the rule does not recognise passes.
 */
using System;
using System.Linq;

using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;


namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Represents the business rules for checking the compatibility of device's Autoload type with control type of other devices.
    /// </summary>
    internal class IsAutoLoadTypeCompatibleWithSelectedDevice : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// constructor of IsAutoLoadTypeCompatibleWithSelectedDevice Class
        /// </summary>
        /// <param name="domainObjectType"> The domain object type  </param>
        /// <param name="errorMessageStringKey"> The error message string key for business rule </param>
        private IsAutoLoadTypeCompatibleWithSelectedDevice(Type commandType, Type domainObjectType,
            I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Both constructors set the same error code, so a failure is reported as
            // NotCompatibleLoadTypeAndControlType whichever way the rule was built.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.NotCompatibleLoadTypeAndControlType;
        }

        /// <summary>
        /// constructor of IsAutoLoadTypeCompatibleWithSelectedDevice Class
        /// </summary>
        /// <param name="domainObjectType"> The domain object type  </param>
        /// <param name="errorMessageStringKey"> The error message string key for business rule </param>
        private IsAutoLoadTypeCompatibleWithSelectedDevice(Type domainObjectType, string propertyName,
            I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.NotCompatibleLoadTypeAndControlType;
        }

        /// <summary>
        /// Builds the command-driven form of the rule; the base receives the command type first and
        /// then the domain object type.
        /// </summary>
        public static IsAutoLoadTypeCompatibleWithSelectedDevice Create(Type commandType, Type domainObjectType,
            I18NStringKey errorMessageStringKey)
        {
            return new IsAutoLoadTypeCompatibleWithSelectedDevice(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Builds the property-driven form of the rule, keyed on the domain object type and the
        /// name of the property being changed.
        /// </summary>
        public static IsAutoLoadTypeCompatibleWithSelectedDevice Create(Type domainObjectType, string propertyName,
            I18NStringKey errorMessageStringKey)
        {
            return new IsAutoLoadTypeCompatibleWithSelectedDevice(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Property-change path: propertyValue holds the value about to be set, and its meaning
        /// depends on the type of the target.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool isCompatible = true;

            // For a Fixture, propertyValue is the new load type. It is checked against the
            // controlling device of every switch leg above the fixture's assignments, and the loop
            // stops at the first incompatible one.
            if (target is Fixture fixture)
            {
                LoadType loadType = (LoadType)propertyValue;
                foreach (FixtureAssignment fixtureAssignment in fixture.GetAllFixtureAssignments())
                {
                    var switchLeg = fixtureAssignment.GetAncestorObject(ObjectType.SwitchLeg) as SwitchLeg;
                    // Assignments with no switch-leg ancestor, no zonable controller, or a
                    // controller that is not under a ControlStationDevice are skipped and leave
                    // the result true.
                    if (switchLeg?.ZonableControllerAssignedTo != null)
                    {
                        if (switchLeg.ZonableControllerAssignedTo.GetAncestorObject(ObjectType.ControlStationDevice) is ControlStationDevice newControlStationDevice)
                        {
                            isCompatible = IsCompatibleForDevice(loadType, newControlStationDevice.ModelInfo);
                            if (!isCompatible)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            else if (target is SwitchLeg switchLeg)
            {
                // For a SwitchLeg, the check uses the leg's own current LoadType rather than
                // propertyValue.
                if (switchLeg?.ZonableControllerAssignedTo != null)
                {
                    if (switchLeg.ZonableControllerAssignedTo.GetAncestorObject(ObjectType.ControlStationDevice) is ControlStationDevice newControlStationDevice)
                    {
                        isCompatible = IsCompatibleForDevice(switchLeg.LoadType, newControlStationDevice.ModelInfo);
                    }
                }
            }
            else if (target is FixtureAssignment fixtureAssignment)
            {
                // For a FixtureAssignment, propertyValue is the fixture being assigned; a null
                // fixture passes without any check.
                Fixture assignedFixtureToNew = (Fixture)propertyValue;
                var ancestorSwitchLeg = fixtureAssignment.GetAncestorObject(ObjectType.SwitchLeg) as SwitchLeg;
                if (assignedFixtureToNew != null && ancestorSwitchLeg?.ZonableControllerAssignedTo != null)
                {
                    if (ancestorSwitchLeg.ZonableControllerAssignedTo.GetAncestorObject(ObjectType.ControlStationDevice) is ControlStationDevice newControlStationDevice)
                    {
                        isCompatible = IsCompatibleForDevice(assignedFixtureToNew.LoadType, newControlStationDevice.ModelInfo);
                    }
                }
            }

            return isCompatible;
        }

        /// <summary>
        /// Command path: each branch works out the load type that will be in place and the model of
        /// the device that will control it.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool isCompatible = true;

            // With a null command or target there is nothing to compare, so the rule passes.
            if (command == null || target == null)
            {
                isCompatible = true;
            }
            else if (target is ControlStationDevice controlStationDevice && command is ChangeModelInfoForDeviceCommand modeltoChange)
            {
                
                // Every assigned switch leg with a non-empty AssignedFixture collection is
                // examined, and the check stops at the first incompatible one.
                isCompatible = controlStationDevice.GetAssignedSwitchLegs()
                    .Where(switchLeg => switchLeg.AssignedFixture != null && switchLeg.AssignedFixture.Count > 0)
                    .All(switchLeg => IsCompatibleForDevice(switchLeg.LoadType, modeltoChange.NewModelInfo));
            }
            else if (target is Zone zone)
            {
                // A zone receiving a ZoneControlUI through AssignItemCommand is checked against
                // the UI's parent device, using the zone's first switch leg, and only when the
                // zone already has fixtures.
                ZoneControlUI zoneControlUIToBeAssigned = (command as AssignItemCommand)?.Child as ZoneControlUI;

                if (zoneControlUIToBeAssigned != null)
                {
                    var targetDevice = zoneControlUIToBeAssigned.BelridorParent as ControlStationDevice;
                    var assignedSwitchLeg = zone.GetAssignedSwitchLegs().OfType<SwitchLeg>().FirstOrDefault();
                    
                    if (targetDevice != null && assignedSwitchLeg != null && zone.AssignedFixture.Count > 0)
                    {
                        isCompatible = IsCompatibleForDevice(assignedSwitchLeg.LoadType, targetDevice.ModelInfo);
                    }
                }
                else
                {
                    // Otherwise the zone is checked only for an UpdateAssignedFixtureCommand, and
                    // only when the zone already has zone control UIs assigned.
                    UpdateAssignedFixtureCommand updateAssignedFixtureCommand = command as UpdateAssignedFixtureCommand;

                    if (updateAssignedFixtureCommand != null)
                    {
                        Fixture assignedFixtureToNew = updateAssignedFixtureCommand.NewFixtureObject as Fixture;

                        if (assignedFixtureToNew != null && zone.GetAllAssignedZoneControlUIs().Count > 0)
                        {
                            
                            // The switch leg is the parent of the first fixture assignment in the
                            // command; the other assignments in the command are not examined.
                            SwitchLeg assignedSwitchLeg = (SwitchLeg)updateAssignedFixtureCommand.FixtureAssignmentsToUpdate.
                                FirstOrDefault().BelridorParent;
                            if (assignedSwitchLeg?.ZonableControllerAssignedTo != null)
                            {
                                if (assignedSwitchLeg.ZonableControllerAssignedTo.GetAncestorObject(ObjectType.ControlStationDevice) is ControlStationDevice newControlStationDevice)
                                {
                                    isCompatible = IsCompatibleForDevice(assignedFixtureToNew.LoadType, newControlStationDevice.ModelInfo);
                                }
                            }
                        }
                    }
                }
            }
            else if (command is ReplaceCanvasChildItemCommand replaceCanvasChildItemCommand && replaceCanvasChildItemCommand.DomainObjectToBeReplaced is ControlStation target1)
            {
                // This branch is matched on the command alone, whatever the target. The template's
                // model is tested against every device of the control station being replaced, and
                // the loop stops at the first failure.
                ModelInfo newModelInfo = replaceCanvasChildItemCommand.Template.ModelInfo;
                foreach (ControlStationDevice device in target1.GetControlStationDevices())
                {
                    isCompatible = device.GetAssignedSwitchLegs()
                        .Where(switchLeg => switchLeg.AssignedFixture != null && switchLeg.AssignedFixture.Any())
                        .All(switchLeg => IsCompatibleForDevice(switchLeg.LoadType, newModelInfo));
                    if (!isCompatible)
                    {
                        break;
                    }
                }
            }
            else if(target is SwitchLegController switchLegController && command is AssignItemCommand assignSwitchLegCommand)
            {
                var targetDevice = switchLegController.BelridorParent as ControlStationDevice;

                if (targetDevice != null)
                {
                    // CommandParameters is read as an object array whose element at index 1 is the
                    // switch leg being assigned to the controller.
                    var switchLeg = ((object[])assignSwitchLegCommand.CommandParameters)[1] as SwitchLeg;
                    if (switchLeg != null)
                    {
                        isCompatible = IsCompatibleForDevice(switchLeg.LoadType, targetDevice.ModelInfo);
                    }
                    // When the controller already holds a switch leg whose zone has fixtures, this
                    // second check runs after the first one, and both must pass.
                    if (switchLegController.AssignedSwitchLeg != null)
                    {
                        Zone associatedZone = switchLegController.AssignedSwitchLeg.AssociatedZone;
                        if (switchLegController.AssignedSwitchLeg != null && targetDevice != null && associatedZone != null && associatedZone.AssignedFixture.Count > 0)
                        {
                            isCompatible = isCompatible && IsCompatibleForDevice(associatedZone.AssignedFixture.FirstOrDefault().LoadType, targetDevice.ModelInfo);
                        }
                    }
                }
            }

            return isCompatible;
        }

        /// <summary>
        /// Returns false only when the load type is AutoDetect and the PhaseControlHelper check
        /// returns true for the model. For example, AutoDetect on such a model fails, while any
        /// other load type on the same model passes.
        /// </summary>
        private bool IsCompatibleForDevice(LoadType loadType, ModelInfo newModelInfo)
        {
            bool isCompatible = true;
            // Token values are set on every call, before the test, so the error message names the
            // load type from the most recent check.
            this.tokenReplacementValues = new object[] { BelridorEnum.GetValueString(loadType, TextFlavor.Long) };
            if (PhaseControlHelper.IsDeviceNotSupportAutoDetectLoadTypeAndPhaseControl(newModelInfo) && loadType == LoadType.AutoDetect)
            {
                isCompatible = false;
            }
            return isCompatible;
        }
    }
}
