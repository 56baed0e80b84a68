/*
 * Pre-validation rule that acts only when the configured product type is QSE_CV and rejects
 * commands or ShadeType changes that would put enclosure devices, or the devices they power, on
 * link types that they or their associated shade sensors cannot use. The command overload of
 * ValidateRule picks a branch by command type and target type, reads positional values from
 * CommandParameters, and either returns false or throws PreValidationException carrying a
 * sensor-specific message that names the link type. The property overload checks a proposed shade
 * type against every affected switch leg through IsShadeCompatible.
 * UpdateErrorMessageForShadeSensor is shared by several branches and throws only when a shade
 * sensor is the cause. Otherwise the caller simply returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Interfaces;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Cannot assign shade driver device to uncompatible link.
    /// </summary>
    internal class CannotAssignShadeGroupToIncompatibleLink : PreValidationBusinessRuleBase
    {

        /// <summary>
        /// String key for the shade-sensor message. Every throw casts it to I18NStringKey and
        /// passes the link type's value string as the argument.
        /// </summary>
        private const int shadowSensorErrorStringId = 31423;

        #region Constructors

        private CannotAssignShadeGroupToIncompatibleLink(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Both constructors set the same error code, so every exception thrown carries it
            // whichever factory built the rule.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotAssignShadeGroupToIncompatibleLink;
        }
        private CannotAssignShadeGroupToIncompatibleLink(Type domainObjectType, String propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotAssignShadeGroupToIncompatibleLink;
        }
        #endregion

        #region Factory

        /// <summary>
        /// Create Business rule for adding/assigning devices to a link
        /// </summary>
        public static CannotAssignShadeGroupToIncompatibleLink Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            // Command-keyed form, used by the command overload of ValidateRule. The other factory
            // supplies the property name that the property overload compares with "ShadeType".
            return new CannotAssignShadeGroupToIncompatibleLink(commandType, domainObjectType,errorMessageStringKey);
        }

        /// <summary>
        /// Create Business rule for adding/assigning devices to a link. This rule will get executed only based on property name.
        /// </summary>        
        public static CannotAssignShadeGroupToIncompatibleLink Create(Type domainObjectType, String propertyName, I18NStringKey errorMessageStringKey)
        {
            return new CannotAssignShadeGroupToIncompatibleLink(domainObjectType, propertyName, errorMessageStringKey);
        }
        #endregion

        /// <summary>
        /// Branches are tested in order and only the first match runs. Any command and target pair
        /// that no branch matches, and every product type other than QSE_CV, yields true.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            Boolean isRuleValid = true;

            if (GulliverConfiguration.Instance.ProductType == ProductType.QSE_CV)
            {
                // Assign Single Device to link
                if ((command is AssignToLinkCommand || command is AssignAndReArrangeDevicesOnLink) && target is LinkNode)
                {
                    // CommandParameters is an object array for these commands, and index 1 is read
                    // as the destination link.
                    Link link = ((Object[])command.CommandParameters)[1] as Link;
                    EnclosureDevice enclosureDevice = ((LinkNode)target).BelridorParent as EnclosureDevice;
                
                    // A link node whose parent is not an EnclosureDevice always passes. On failure
                    // the helper may throw the sensor message; if it does not, false is returned.
                    isRuleValid = enclosureDevice == null || link.CanAssignDevice(enclosureDevice);

                    if (!isRuleValid)
                    {
                        UpdateErrorMessageForShadeSensor(link.LinkInfo.LinkType, enclosureDevice);
                    }
                }
                // Assign Multiple Devices to link at power supply output
                else if (command is AssignAndReArrangeDevicesOnPowerSupplyOutput)
                {
                    var cmd = (AssignAndReArrangeDevicesOnPowerSupplyOutput)command;
                    var powerSupplyOutput = (PowerSupplyOutput)target;


                    // The parent is read as a DomainDeviceBase and is dereferenced on the next
                    // check.
                    DomainDeviceBase powerSupplyParent = powerSupplyOutput.BelridorParent as DomainDeviceBase;

                    //Dragging devices under a communications enclosure or
                    //Dragging devices under a UD with no communications link used for power supply outputs will require validation for shade group            
                    Link powerDrawnDeviceLink = cmd.DeviceToMove.LinkToCommunicationsMasterDevice;
                    // Checked only when the power supply's parent has no communications link of
                    // its own and the device being moved does. Then every enclosure device drawing
                    // power from any output of that parent must be assignable to the moved
                    // device's link.
                    if (powerSupplyParent.LinkToCommunicationsMasterDevice == null && powerDrawnDeviceLink != null)
                    {
                        isRuleValid = powerSupplyParent.ObservablePowerSupplyOutputs
                                                       .SelectMany(pso => pso.ObservableAssignedPowerDrawnDevices)
                                                       .OfType<EnclosureDevice>()
                                                       .All(ed => powerDrawnDeviceLink.CanAssignDevice(ed));
                    }
                }
                else if (command is AddNewShadeGroupSensorAssociationCommand && target is ShadeGroup)
                {
                    // Finds the controller of each shade switch leg in the group's zones and casts
                    // the controller's parent to EnclosureDevice. A controller driving several
                    // legs appears once per leg.
                    IEnumerable<EnclosureDevice> shadeControllers = ((ShadeGroup)target)
                                                                    .ObservableAssignedZones
                                                                    .SelectMany(zone => zone.GetAssignedShadeSwitchLegs())
                                                                    .Where(switchLeg => switchLeg.ZonableControllerAssignedTo != null)
                                                                    .Select(switchLeg => (EnclosureDevice)(switchLeg.ZonableControllerAssignedTo.BelridorParent));
                    // Standalone QS and MyRoom link types count as incompatible for a shade sensor
                    // association.
                    Func<LinkType, Boolean> isIncompatibleLink = (linkType => (LinkType.StandAloneQS == linkType) || (linkType.IsMyRoomLink()));

                    // Get Shade Controller connected to Shade Sensor which is connected to Myroom or QS link.
                    EnclosureDevice shadeControllerConnectedToIncompatibleLink = shadeControllers
                                                                                 .FirstOrDefault(drive => drive.ModelInfo.LinkNodeInfoList.SelectMany(list => list.LinkInfoList.Select(linkInfo => linkInfo.LinkType))
                                                                                                                                          .All(linkType => isIncompatibleLink(linkType)));

                    if (shadeControllerConnectedToIncompatibleLink != null)
                    {
                        isRuleValid = false;
                        // Picks the first incompatible link type from that model so the message
                        // can name it.
                        LinkType linkType = shadeControllerConnectedToIncompatibleLink.ModelInfo.LinkNodeInfoList
                                                                   .SelectMany(list => list.LinkInfoList.Select(linkInfo => linkInfo.LinkType))
                                                                   .First(lType => isIncompatibleLink(lType));
                        throw new PreValidationException((I18NStringKey)shadowSensorErrorStringId, this.businessRulesErrorCodeEnum, BelridorEnum.GetValueString(linkType));
                    }

                    // Actual-assignment check: uses the links the controllers are currently on,
                    // and OfType drops controllers with no communications link.
                    IEnumerable<Link> driveLinks = shadeControllers.Select(drive => drive.LinkToCommunicationsMasterDevice)
                                                                   .OfType<Link>();

                    isRuleValid = !driveLinks.Select(l => l.LinkInfo.LinkType)
                                             .Any(linkType => isIncompatibleLink(linkType));

                    if (!isRuleValid)
                    {
                        LinkType incompatibleLinkType = driveLinks.Select(l => l.LinkInfo.LinkType)
                                                                  .First(lType => isIncompatibleLink(lType));
                        throw new PreValidationException((I18NStringKey)shadowSensorErrorStringId, this.businessRulesErrorCodeEnum, BelridorEnum.GetValueString(incompatibleLinkType));
                    }
                }
                else if (command is AssignItemCommand && target is PowerSupplyOutput)
                {
                    // An assigned child that is not an EnclosureDevice, or whose power supply
                    // parent is not one, passes.
                    EnclosureDevice shadeEnclosure = ((AssignItemCommand)command).Child as EnclosureDevice;
                    if (shadeEnclosure != null)
                    {
                        EnclosureDevice powerSupplyParent = ((PowerSupplyOutput)target).BelridorParent as EnclosureDevice;
                        if (powerSupplyParent != null)
                        {
                            if (powerSupplyParent.LinkToCommunicationsMasterDevice != null)
                            {
                                // When the parent has a communications link, the child must accept
                                // that link's type as a shade enclosure.
                                isRuleValid = shadeEnclosure.CanAssignShadeEnclosureToLink(powerSupplyParent.LinkToCommunicationsMasterDevice.LinkInfo.LinkType);

                                // Whether a failure throws the sensor message or returns plain
                                // false depends on IsLinkSupportedByShadeAssociatedSensor for that
                                // same link type.
                                if (!isRuleValid && !shadeEnclosure.IsLinkSupportedByShadeAssociatedSensor(powerSupplyParent.LinkToCommunicationsMasterDevice.LinkInfo.LinkType))
                                {
                                    LinkType linkType = powerSupplyParent.LinkToCommunicationsMasterDevice.LinkInfo.LinkType;
                                    throw new PreValidationException((I18NStringKey)shadowSensorErrorStringId, this.businessRulesErrorCodeEnum, BelridorEnum.GetValueString(linkType));
                                }
                            }
                            else
                            {
                                // With no communications link, the parent's power-supply link
                                // associations decide. No associations means valid; otherwise
                                // every associated link type must accept the child.
                                isRuleValid = powerSupplyParent.ObservablePowerSupplyLinkAssociations.Count == 0 ||
                                             !powerSupplyParent.ObservablePowerSupplyLinkAssociations.Any((powerLinkAssociation => !shadeEnclosure.CanAssignShadeEnclosureToLink(powerLinkAssociation.LinkAssignedTo.LinkInfo.LinkType)));

                                if (!isRuleValid)
                                {
                                    // Takes the first association whose link the child's sensor
                                    // does not support and throws a message naming that link. If
                                    // there is none, plain false is returned.
                                    PowerSupplyLinkAssociation newAsset = powerSupplyParent.ObservablePowerSupplyLinkAssociations.FirstOrDefault((powerLinkAssociation => !shadeEnclosure.IsLinkSupportedByShadeAssociatedSensor(powerLinkAssociation.LinkAssignedTo.LinkInfo.LinkType)));
                                    if (newAsset != null)
                                    {
                                        LinkType linkType = newAsset.LinkAssignedTo.LinkInfo.LinkType;
                                        throw new PreValidationException((I18NStringKey)shadowSensorErrorStringId, this.businessRulesErrorCodeEnum, BelridorEnum.GetValueString(linkType));
                                    }
                                }
                            }

                        }
                    }
                }
                else if (command is AssignPowerSupplyDeviceAndReArrange && target is EnclosureDevice)
                {
                    // Index 2 holds the link for the power supply. A null or non-Link value makes
                    // the rule pass.
                    Link link = ((Object[])command.CommandParameters)[2] as Link;
                    if (link != null)
                    {

                        LinkType linkType = link.LinkInfo.LinkType;
                        EnclosureDevice assignTo = target as EnclosureDevice;

                        // The target enclosure must be allowed as a power supply on this link
                        // type.
                        isRuleValid = assignTo.CanAssignPowerSupplyToLink(linkType);

                        if (!isRuleValid)
                        {
                            // The sensor message is thrown only if some device powered by the
                            // target has a sensor that does not support the link. Otherwise false
                            // is returned.
                            if (assignTo.ObservablePowerSupplyOutputs
                                        .SelectMany(powerSupply => powerSupply.ObservableAssignedPowerDrawnDevices)
                                        .OfType<EnclosureDevice>()
                                        .Any(ed => !ed.IsLinkSupportedByShadeAssociatedSensor(linkType)))
                            {
                                throw new PreValidationException((I18NStringKey)shadowSensorErrorStringId, this.businessRulesErrorCodeEnum, BelridorEnum.GetValueString(linkType));
                            }
                        }
                    }


                }
                // MoveAssignmentsOnLinkCommand
                else if (((command is MoveAssignmentsOnLinkCommand)
                      || (command is MergeLinksCommand)
                      || (command is MergeLinkAsTTapCommand))
                      && (Boolean)((Object[])command.CommandParameters)[2])
                {
                    Link link = ((Object[])command.CommandParameters)[0] as Link;
                    foreach (var child in (((Object[])command.CommandParameters)[1] as Link).ObservableAssignedLinkNodes.Select(linkNode => linkNode.BelridorParent).OfType<EnclosureDevice>())
                    {
                        // Stops at the first device the destination link rejects. The helper may
                        // throw; otherwise false is returned.
                        if (!link.CanAssignDevice(child))
                        {
                            isRuleValid = false;
                            UpdateErrorMessageForShadeSensor(link.LinkInfo.LinkType, child);
                            break;
                        }
                    }
                }
                else if (command is AddNewStandaloneQSLinkAndAssignDevicesCommand)
                {
                    // The target is used as an IRootAreaParent to reach its root area.
                    IRootAreaParent rootAreaParent = target as IRootAreaParent;
                    LinkInfo standaloneQSLinkInfo = InfoObjects.ModelInfo.ModelInfoController.GetController().GetLinkInfo(LinkType.StandAloneQS);

                    IEnumerable<DomainDeviceBase> devicesToAssignOnLink = ((AddNewStandaloneQSLinkAndAssignDevicesCommand)command).DevicesToAssignOnLink;
                    // When the command names no devices, every enclosure device in the root area
                    // that is not on any link becomes a candidate for the new standalone QS link.
                    if (devicesToAssignOnLink == null || devicesToAssignOnLink.Count() == 0)
                    {
                        devicesToAssignOnLink = rootAreaParent.RootArea.GetAllEnclosureDevices()
                                                              .Where(d => d.GetLinksAssignedTo().Count() == 0);
                    }

                        // A device fails if it cannot go on a standalone QS link either as a shade
                        // enclosure or as a power supply.
                        EnclosureDevice enclosureDevice = devicesToAssignOnLink
                                                          .OfType<EnclosureDevice>()
                                                          .FirstOrDefault(ed => !ed.CanAssignShadeEnclosureToLink(standaloneQSLinkInfo.LinkType) || !ed.CanAssignPowerSupplyToLink(standaloneQSLinkInfo.LinkType));

                    if (enclosureDevice != null)
                    {
                        UpdateErrorMessageForShadeSensor(standaloneQSLinkInfo.LinkType, enclosureDevice);
                        // Returns false directly, bypassing isRuleValid, after the helper has had
                        // its chance to throw.
                        return false;
                    }
                }

                else if (command is SplitLinksCommand)
                {
                    SplitLinksCommand splitLinksCommand = (SplitLinksCommand)command;
                    // Fails without a sensor message if the source link type does not support
                    // splitting, or if any enclosure device leaving the source cannot go on the
                    // target link type as a shade enclosure or as a power supply.
                    if (!(splitLinksCommand.SourceLink.LinkInfo.LinkType.IsLinkSplittingSupported()) ||

                        splitLinksCommand.DevicesToUnassignFromSourceLink.OfType<EnclosureDevice>()
                                                                         .Any(ed => !ed.CanAssignShadeEnclosureToLink(splitLinksCommand.TargetLinkInfo.LinkType) || !ed.CanAssignPowerSupplyToLink(splitLinksCommand.TargetLinkInfo.LinkType)))
                    {
                        return false;
                    }
                }
            }
            return isRuleValid;
        }

        /// <summary>
        /// Overriden ValidateRule to set property
        /// </summary>
        /// <param name="target">Domain Object whose property value has to be validated</param>
        /// <param name="propertyValue">Property Value</param>
        /// <returns>A value telling whether the rule is valid or not</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Only a change of the "ShadeType" property is checked, and propertyValue is the
            // proposed new shade type.
            bool isRuleValid = true;
            if (GulliverConfiguration.Instance.ProductType == ProductType.QSE_CV)
            {
                if (base.PropertyName == "ShadeType")
                {
                    ShadeType shadeType = (ShadeType)propertyValue;
                    if (target is ShadeFixture)
                    {
                        // A fixture is valid only if every associated switch leg stays compatible.
                        // A group is checked through the associated leg of each assigned zone.
                        isRuleValid = ((ShadeFixture)target).GetAssociatedShadeSwitchlegs()
                                                            .All(swlg => IsShadeCompatible(swlg, (ShadeType)propertyValue));
                    }
                    else if (target is ShadeGroup)
                    {
                        isRuleValid = ((ShadeGroup)target).GetAssignedZones()
                                                          .All(shadeZone => IsShadeCompatible(shadeZone.AssociatedShadeSwitchLeg, (ShadeType)propertyValue));
                    }
                }
            }
            return isRuleValid;
        }

        /// <summary>
        /// Decides whether one switch leg can take the new shade type given its controller's links.
        /// A leg with no assigned controller always passes.
        /// </summary>
        private Boolean IsShadeCompatible(ShadeSwitchLeg shade, ShadeType shadeType)
        {
            Boolean isRuleValid = true;

            if (shade.ZonableControllerAssignedTo != null)
            {
                // Keeps the leg's current communication type if the new shade type supports it,
                // otherwise falls back to the first listed type. Example: the leg uses type A and
                // the new shade lists B and C, so B is used for the model lookup.
                var shadeTypeInfo = InfoObjects.ModelInfo.ShadeTypeInfo.Fetch((UInt32)shadeType);
                var shadeCommType = shadeTypeInfo.ShadeCommunicationTypes.Contains(shade.ShadeCommunicationType)
                                    ? shade.ShadeCommunicationType
                                    : shadeTypeInfo.ShadeCommunicationTypes[0];

                var shadeModel = InfoObjects.ModelInfo.ModelInfoController.GetController().GetShadeModelInfo(shadeType, shadeCommType);
                // The link types the shade model for that type pair can use.
                var compatibleLinkTypes = shadeModel.LinkNodeInfoList.SelectMany(lNodeInfo => lNodeInfo.LinkInfoList.Select(lInfo => lInfo.LinkType));

                // An empty list of compatible link types, or a controller whose parent is not an
                // EnclosureDevice, lets the leg pass.
                if (compatibleLinkTypes.Any() && shade.ZonableControllerAssignedTo.BelridorParent is EnclosureDevice enclosureDevice)
                {
                    // Message to user if sensor does not support to selected shade.
                    if (compatibleLinkTypes.All(lType => !enclosureDevice.IsLinkSupportedByShadeAssociatedSensor(lType)))
                    {
                        // Thrown when the sensor supports none of the compatible link types. The
                        // message names the first compatible type.
                        throw new PreValidationException((I18NStringKey)shadowSensorErrorStringId, this.businessRulesErrorCodeEnum, BelridorEnum.GetValueString(compatibleLinkTypes.First()));
                    }

                    // Without throwing, the leg fails if the enclosure is already on any link
                    // whose type is not among the compatible ones.
                    if (enclosureDevice.GetLinksAssignedTo().Any(link => !compatibleLinkTypes.Contains(link.LinkInfo.LinkType)))
                    {
                        isRuleValid = false;
                    }
                }
            }
            return isRuleValid;
        }
        /// <summary>
        /// Throws the sensor message when the device's own sensor rejects the link, or when any
        /// enclosure device it powers has a sensor that does. For a null device, or when no sensor
        /// is the cause, it returns quietly, so the caller's false leads to the rule's standard
        /// error message.
        /// </summary>
        private void UpdateErrorMessageForShadeSensor(LinkType linkType, EnclosureDevice enclosureDevice)
        {
            if (enclosureDevice != null)
            {
                // If shade sensor does not support the link then disallow to drag and drop device to link.
                if (!enclosureDevice.IsLinkSupportedByShadeAssociatedSensor(linkType) || enclosureDevice.ObservablePowerSupplyOutputs
                                                                                                                 .SelectMany(powerSupply => powerSupply.ObservableAssignedPowerDrawnDevices)
                                                                                                                 .OfType<EnclosureDevice>()
                                                                                                                 .Any(powerDrawnDevices => !powerDrawnDevices.IsLinkSupportedByShadeAssociatedSensor(linkType)))
                {
                    throw new PreValidationException((I18NStringKey)shadowSensorErrorStringId, this.businessRulesErrorCodeEnum, BelridorEnum.GetValueString(linkType));
                }
            }
        }
    }
}
