/*
 * Rejects setting a shade to Manual communication when its controller's device draws from a power
 * supply output, has links, or sits in a shade group with sensor associations. It also stops
 * sensor associations being added to groups that hold manual shades. Both the command overload and
 * the property overload run only when the configured product type passes
 * IsQuantumOrStandAloneOrMyRoomProduct. Otherwise everything is accepted. Each target type is
 * reduced to its shade switch legs by ValidateShadeCommunicationType, and each leg is then judged
 * by CheckIfShadeCommunicationTypeCanBeSet.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// A rule to prevent manual-immovable/manual-movable shades to be assigned to ShadeGroup/Fixture
    /// </summary>
    class CannotAssignManualShades : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Command-bound form, reporting the group error code. The property-bound constructor
        /// reports the fixture error code instead.
        /// </summary>
        private CannotAssignManualShades(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotAssignManualShadesErrorInGroup;
        }

        public static CannotAssignManualShades Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CannotAssignManualShades(commandType, domainObjectType, errorMessageStringKey);
        }

        private CannotAssignManualShades(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotAssignManualShadesErrorInFixture;
        }

        public static CannotAssignManualShades Create(Type domainObjectType,  string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new CannotAssignManualShades(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool isValid = true;

            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {
                if (command is AddNewShadeGroupSensorAssociationCommand && target is ShadeGroup)
                {
                    // A group is refused a new sensor association if any switch leg in its zones
                    // is Manual, whatever its power supply or links.
                    if (((ShadeGroup)target).ObservableAssignedZones.SelectMany(zone => zone.GetAssignedShadeSwitchLegs()).Any(shadeSWL => shadeSWL.ShadeCommunicationType == ShadeCommunicationType.Manual))
                    {
                        isValid = false;
                    }
                }
                else if (command is AssignItemCommand && target is ShadeGroup)
                {
                    AssignItemCommand assignFixtureCommand = (AssignItemCommand)command;

                    if (assignFixtureCommand.Child is ShadeZone)
                    {
                        ShadeZone shadeZone = (ShadeZone)assignFixtureCommand.Child;

                        // Checked only when the zone already belongs to a group whose
                        // communication type differs from the target group's. A zone with no
                        // group, or moving between groups of the same type, is accepted.
                        if (shadeZone.ShadeGroupAssignedTo != null && shadeZone.ShadeGroupAssignedTo.ShadeCommunicationType != ((ShadeGroup)target).ShadeCommunicationType)
                        {
                            isValid = ValidateShadeCommunicationType(shadeZone, ((ShadeGroup)target).ShadeCommunicationType);                            
                        }
                    }
                }
            }

            return isValid;
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool isValid = true;

            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {
                // Assigning a shade fixture tests the fixture's communication type against the
                // target.
                if (PropertyName == "AssignedFixture" && propertyValue is ShadeFixture)
                {
                    ShadeCommunicationType shadeCommunicationType = ((ShadeFixture)propertyValue).ShadeCommunicationType;
                    isValid = ValidateShadeCommunicationType(target, shadeCommunicationType);
                }
                else if (PropertyName == "ShadeCommunicationType")
                {
                    // The new value is unboxed directly as ShadeCommunicationType.
                    isValid = ValidateShadeCommunicationType(target, (ShadeCommunicationType)propertyValue);
                }
            }

            return isValid;
        }

        /// <summary>
        /// Each target kind is turned into the switch legs it controls. Unknown target types pass.
        /// All over an empty set also returns true, so a fixture or group with no legs or zones
        /// passes.
        /// </summary>
        private bool ValidateShadeCommunicationType(IDomainObject target, ShadeCommunicationType shadeCommunicationType)
        {
            bool isValid = true;

            if (target is ShadeFixture)
            {
                isValid = ((ShadeFixture)target).GetAssociatedShadeSwitchlegs().All(ssl => CheckIfShadeCommunicationTypeCanBeSet(ssl, shadeCommunicationType));
            }
            else if (target is ShadeSwitchLeg)
            {
                ShadeSwitchLeg ssl = (ShadeSwitchLeg)target;
                isValid = CheckIfShadeCommunicationTypeCanBeSet(ssl, shadeCommunicationType);
            }
            else if (target is ShadeGroup)
            {
                isValid = ((ShadeGroup)target).GetAssignedZones().All(shadeZone =>CheckIfShadeCommunicationTypeCanBeSet(shadeZone.AssociatedShadeSwitchLeg, shadeCommunicationType));
            }
            else if(target is FixtureAssignment)
            {
                // The FixtureAssignment's parent is cast to ShadeSwitchLeg.
                var shadeSwitchLeg = (ShadeSwitchLeg)((FixtureAssignment)target).BelridorParent;
                isValid = CheckIfShadeCommunicationTypeCanBeSet(shadeSwitchLeg, shadeCommunicationType);
            }
            else if(target is ShadeZone)
            {
                ShadeZone shadeZone = (ShadeZone)target;
                isValid = CheckIfShadeCommunicationTypeCanBeSet(shadeZone.AssociatedShadeSwitchLeg, shadeCommunicationType);
            }

            return isValid;
        }        

        /// <summary>
        /// Only Manual is restricted. Other types, and shades with no zonable controller, always
        /// pass. For Manual, any one of power supply output, links or group sensor associations
        /// rejects.
        /// </summary>
        private bool CheckIfShadeCommunicationTypeCanBeSet(ShadeSwitchLeg shade, ShadeCommunicationType shadeCommunicationType)
        {
            bool isValid = true;

            if (shade.ZonableControllerAssignedTo != null && shadeCommunicationType == ShadeCommunicationType.Manual)
            {
                // The controller's parent is cast to DomainDeviceBase to reach its power supply
                // and link assignments.
                DomainDeviceBase domainDevice = (DomainDeviceBase)shade.ZonableControllerAssignedTo.BelridorParent;

                if (domainDevice.PowerSupplyOutputAssignedTo != null) 
                {
                    isValid = false;
                }
                else if (domainDevice.GetLinksAssignedTo().Any()) 
                {
                    isValid = false;
                }
                else if (shade.AssociatedZone != null && shade.AssociatedZone is ShadeZone && ((ShadeZone) shade.AssociatedZone).ShadeGroupAssignedTo != null && ((ShadeZone) shade.AssociatedZone).ShadeGroupAssignedTo.ObservableChildShadeGroupSensorAssociations.Count > 0)
                {
                    // The shade's zone must be a ShadeZone in a group that has at least one sensor
                    // association for this branch to reject.
                    isValid = false;
                }
            }

            return isValid;
        }
    }
}
