/*
 * Pre-validation rule that rejects assignments linking switch legs, daylight gain groups, sensors,
 * devices and fixtures in combinations the daylighting design does not support.
 * ValidateRule(command, target) looks at the command type and the target, finds the device or
 * fixture controller model involved, and delegates to CanAssignSwitchlegOnDevice (sensor and
 * device pairing) or IsFixtureAssignmentValid (external sensor support). ValidateRule(target,
 * propertyValue) applies the same fixture check when a fixture's controller model or an
 * assignment's fixture is edited directly. Every unmatched command, target or property passes, so
 * the rule only restricts the listed cases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
   /// <summary>
   /// Registered either against a command type or against a domain object property; the base class
   /// decides which ValidateRule overload runs.
   /// </summary>
   internal class DaylightSensorMustOnDeviceForLoadDaylighting : PreValidationBusinessRuleBase
   {
      // Written here: the message key the gain group registers the rule with, the key named after the rule.
      internal static readonly I18NStringKey DaylightAssignError = I18NStringKey.DaylightSensorMustBeOnDeviceForLoadDaylighting;

      #region Ctors
      private DaylightSensorMustOnDeviceForLoadDaylighting(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
         : base(commandType, domainObjectType, errorMessageStringKey)
      {
         // Both constructors report failures under the same error code, whichever registration
         // path created the rule.
         base.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.SomeSwitchLegDoesnotMatchDeviceType;
      }

      private DaylightSensorMustOnDeviceForLoadDaylighting(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
         : base(domainObjectType, propertyName, errorMessageStringKey)
      {
         base.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.SomeSwitchLegDoesnotMatchDeviceType;
      }

      #endregion

      #region Factory Methods
      /// <summary>
      /// Factory for command-based validation, which goes through ValidateRule(ICommand,
      /// IDomainObject).
      /// </summary>
      public static DaylightSensorMustOnDeviceForLoadDaylighting Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
      {
         return new DaylightSensorMustOnDeviceForLoadDaylighting(commandType, domainObjectType, errorMessageStringKey);
      }

      /// <summary>
      /// Factory for property-based validation, which goes through ValidateRule(IDomainObject,
      /// object).
      /// </summary>
      public static DaylightSensorMustOnDeviceForLoadDaylighting Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
      {
         return new DaylightSensorMustOnDeviceForLoadDaylighting(domainObjectType, propertyName, errorMessageStringKey);
      }

      #endregion

      #region Methods
      /// <summary>
      /// Validates the rule.
      /// </summary>
      /// <param name="command">The command.</param>
      /// <param name="target">The target.</param>
      /// <returns></returns>
      protected override bool ValidateRule(ICommand command, IDomainObject target)
      {
         // Starts as valid, so any command or target combination not matched below is accepted.
         bool result = true;
         if (command is AssignItemCommand)
         {
            AssignItemCommand assignCommand = command as AssignItemCommand;
            // Assigning a zone control UI to a zone implies all of the zone's switch legs end up
            // on that UI's device, so each one is checked against it.
            if (target is Zone && assignCommand.Child is ZoneControlUI)
            {
               ZoneControlUI zoneControlUI = (ZoneControlUI)assignCommand.Child;
               // The device is the UI's parent; this cast throws if the parent is not a
               // DomainDeviceBase.
               DomainDeviceBase assignedDevice = (DomainDeviceBase)zoneControlUI.BelridorParent;

               //only validate when assigning switchlegs to ETP/Vive device
               if (assignedDevice.ModelInfo.IsETPOrViveModel())
               {
                  // Fails as soon as one assigned switch leg has a gain group whose sensor is not
                  // associated with this device; a zone with no switch legs passes.
                  result = !((Zone)target).GetAssignedSwitchLegs().Any(swl => (!CanAssignSwitchlegOnDevice(assignedDevice, swl)));
               }
            }
            else if (target is SwitchLegController && assignCommand.Child is SwitchLeg)
            {
               // The device that would own the switch leg is the parent of the target controller.
               DomainDeviceBase assignedDevice = (DomainDeviceBase)((SwitchLegController)target).BelridorParent;
               if (assignedDevice.ModelInfo.IsETPOrViveModel())
               {
                  result = CanAssignSwitchlegOnDevice(assignedDevice, (SwitchLeg)assignCommand.Child);
               }
            }
            else if (target is GainGroup)
            {
               // Assigning a switch leg into a gain group ties that leg to the group's owning
               // sensor.
               GainGroup gainGroup = (GainGroup)target;
               //check sensor assigned to ETP Device
               if (assignCommand.Child is SwitchLeg)
               {
                  SwitchLeg switchleg = (SwitchLeg)assignCommand.Child;
                  // Legs not yet on a zonable controller, or whose controller's communications
                  // master device is not an ETP device, are not checked.
                  if (switchleg.ZonableControllerAssignedTo != null 
                     && switchleg.ZonableControllerAssignedTo.CommunicationsMasterDevice.ModelInfo.IsETPDevice()) //only check when controller is assigned to ETP device.
                  {
                     // Valid only if the owning sensor has an association with the same
                     // communications master device as the leg's controller.
                     result = (gainGroup.ConnectionOwner as Sensor).ObservableAssignedDeviceSensorAssociation.Any(sensorAssociation => sensorAssociation.CommunicationsMasterDevice == switchleg.ZonableControllerAssignedTo.CommunicationsMasterDevice);
                  }
               }
            }
         }
         else if (command is AssignToLinkCommand)
         {
            // Linking a switch leg uses the device that owns the link's owner node as the
            // destination device.
            AssignToLinkCommand assignCommand = (AssignToLinkCommand)command;
            if (target is SwitchLeg)
            {
               DomainDeviceBase assignedDevice = assignCommand.Link.GetOwnerLinkNode().BelridorParent as DomainDeviceBase;
               if(assignedDevice.ModelInfo.IsETPOrViveModel())
               {
                  result = CanAssignSwitchlegOnDevice(assignedDevice, (SwitchLeg)target);
               }
            }
         }
        else if(command is UpdateAssignedFixtureCommand)
        {
            // Both fixture update commands carry the new fixture or fixture group plus the
            // assignments it replaces, and share one check.
            UpdateAssignedFixtureCommand updateAssignedFixtureCommand = (UpdateAssignedFixtureCommand)command;
            result = CanUpdateFixtureAssignement(updateAssignedFixtureCommand.NewFixtureObject, updateAssignedFixtureCommand.FixtureAssignmentsToUpdate);
        }
        else if (command is UpdateMultiZoneFixtureAssignmentCommand)
        {
            UpdateMultiZoneFixtureAssignmentCommand fixtureAssignmentCommand = (UpdateMultiZoneFixtureAssignmentCommand)command;
            result = CanUpdateFixtureAssignement(fixtureAssignmentCommand.NewFixtureObject, fixtureAssignmentCommand.FixtureAssignmentsToUpdate);
        }
        else if (command is ChangeZoneTypeCommand)
        {
            // Here the target is taken to be a FixtureAssignment; the cast throws for any other
            // target.
            ChangeZoneTypeCommand changeZoneTypeCommand = (ChangeZoneTypeCommand)command;
            FixtureAssignment fixtureAssignment = (FixtureAssignment)target;
            // A fixture with no controller model info is not checked.
            if(changeZoneTypeCommand.FixtureToSet.FixtureControllerModelInfo != null)
            {
                result = IsFixtureAssignmentValid(fixtureAssignment, changeZoneTypeCommand.FixtureToSet.FixtureControllerModelInfo);
            }
        }
         return result;
      }

      /// <summary>
      /// Property path, used when a fixture's controller model or an assignment's fixture is edited
      /// directly.
      /// </summary>
      protected override bool ValidateRule(IDomainObject target, object propertyValue)
      {
         bool result = true;
         if (target is Fixture)
         {
            Fixture targetFixture = (Fixture)target;
            // When a grouped fixture's controller model changes, every fixture in its group is
            // checked, not only the edited one.
            if (this.PropertyName == "FixtureControllerModelInfo" && propertyValue is Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo)
            {
                Func<Fixture, bool> validateFixture = (fixture) =>
                {
                    // A fixture passes only if none of its assignments sits under a parent already
                    // assigned to a gain group; a fixture with no assignments passes.
                    return fixture.GetAllFixtureAssignments().All(fa => (fa.BelridorParent as IDaylightable).GainGroupAssignedTo == null);
                };

                // Daylight sensor was already assigned.
                // When moving a already assigned fixture the fixture model info value might gets updated during
                // the fixture equalization. We will be getting this in such cases.
                result = targetFixture.AssociatedFixtureGroup == null ?
                    validateFixture(targetFixture) : targetFixture.AssociatedFixtureGroup.ObservableAssignedFixtures.All(fixture => validateFixture(fixture));
            }
         }
        else if(target is FixtureAssignment && this.PropertyName == "AssignedFixture" && propertyValue != null)
        {
            // Only non-null assignments of a new fixture reach this check; clearing the fixture is
            // always accepted.
            FixtureAssignment fixtureAssignment = (FixtureAssignment)target;
            Fixture targetFixture = (Fixture)propertyValue;
            if(targetFixture.FixtureControllerModelInfo != null)
            {
                result = IsFixtureAssignmentValid(fixtureAssignment, targetFixture.FixtureControllerModelInfo);
            }
        }
         return result;
      }

        /// <summary>
        /// Resolves which controller model the new fixture object brings and checks every affected
        /// assignment against it.
        /// </summary>
        private bool CanUpdateFixtureAssignement(DomainObjectBase newFixtureObject, IEnumerable<FixtureAssignment> fixtureAssignmentsToUpdate)
        {
            bool isEnabled = true;
            Fixture targetFixture = newFixtureObject as Fixture;
            // A single fixture with a controller model: every assignment must accept that model,
            // and an empty list passes.
            if (targetFixture != null && targetFixture.FixtureControllerModelInfo != null)
            {
                isEnabled = fixtureAssignmentsToUpdate.All(fa => IsFixtureAssignmentValid(fa, targetFixture.FixtureControllerModelInfo));
            }
            else
            {
                FixtureGroup fixtureGroup = newFixtureObject as FixtureGroup;
                // A fixture group counts only when it has integrated control, and its first
                // assigned fixture stands for the controller model of the whole group.
                if (fixtureGroup != null && fixtureGroup.HasIntegratedControl)
                {
                    // First() throws if the group has no assigned fixtures.
                    isEnabled = fixtureAssignmentsToUpdate.All(fa => IsFixtureAssignmentValid(fa, fixtureGroup.GetAssignedFixtures().First().FixtureControllerModelInfo));
                }

            }
            // Objects that are neither a fixture with a controller model nor an integrated fixture
            // group pass unchanged.
            return isEnabled;
        }

        /// <summary>
        /// Checks a fixture controller model only when the assignment's parent switch leg uses the
        /// ExternalSensor daylighting design; any other design passes.
        /// </summary>
        private bool IsFixtureAssignmentValid(FixtureAssignment fixtureAssignment, ModelInfo newFixtureControllerModelInfo)
        {
           // The assignment's parent is cast to SwitchLeg, so this assumes fixture assignments
           // always hang under switch legs.
           if (((SwitchLeg)fixtureAssignment.BelridorParent).DaylightingDesignType == DaylightingDesignType.ExternalSensor)
           {
                FixtureControllerInfo fixtureControllerInfo = FixtureControllerCalculator.GetCalculator().GetFixtureControllerInfo(newFixtureControllerModelInfo);
                // A controller model the calculator cannot resolve is treated as unable to use an
                // external sensor.
                if (fixtureControllerInfo == null)
                {
                    return false;
                }
                // Flag test: if the controller type contains UsesExternalDaylightSensor among
                // other bits, masking leaves exactly that bit and the result is true; without the
                // bit, the mask gives zero and the result is false.
                return (fixtureControllerInfo.FixtureControllerType & FixtureControllerType.UsesExternalDaylightSensor)
                    == FixtureControllerType.UsesExternalDaylightSensor;
           }
           return true;
        }

        /// <summary>
        /// Decides whether a switch leg may be placed on a device, judged by the sensor behind its
        /// gain group.
        /// </summary>
        private bool CanAssignSwitchlegOnDevice(DomainDeviceBase device, SwitchLeg switchLeg)
        {
           bool result = true;
           // Legs without a gain group have no sensor constraint and always pass.
           if (switchLeg.GainGroupAssignedTo != null)
           {
              //only validate when a None daylight switchleg assigned a gaingroup which is associated to a external sensor.
              result = (switchLeg.GainGroupAssignedTo.ConnectionOwner as Sensor).ObservableAssignedDeviceSensorAssociation.Any(deviceSensorAssociation => deviceSensorAssociation.BelridorParent == device);
           }
           // True when there is no gain group, or when the gain group's owning sensor has a
           // device-sensor association whose parent is the given device.
           return result;
        }

      #endregion
    }
}
