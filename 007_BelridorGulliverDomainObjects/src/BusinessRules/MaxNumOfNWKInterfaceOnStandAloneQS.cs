/*
 * Caps the number of network-interface enclosure devices per link whenever links are created,
 * split, merged or re-assigned, or when devices are added or moved. The rule does anything only
 * when the product type applies QS link rules. Each command type gets its own branch, which finds
 * the affected link or link type and the devices being added. It then compares the
 * network-interface count against MaximumNumberOfNWKInterface from the LinkInfo, where reaching
 * the maximum exactly passes. Single-device and enclosure assignments, and moves off a power
 * supply output, share ValidateMaxLimitForNWKOnLink. That method limits only Quantum and
 * MyRoomPlus links.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Commands;

    using Infrastructure.Configuration;

    using Interfaces;

    using InfoObjects.ModelInfo;

    using Infrastructure.BusinessRuleFramework;
    using Infrastructure.CommandFramework;
    using Infrastructure.DomainObjectFramework;

    using Infrastructure.I18N;

    /// <summary>
    /// Rule to limit the Maximum number KRX_BB and HWQS-NS-NWKI interface on a QS link
    /// </summary>
    /// <remarks>
    /// See Specification: Comp_143_Bus_Rules_Specification_V1.599.3.docx
    /// 
    /// qs-8 :UserRequirementsHandFXFCHWQSSwitchWallboxExpansionBoxesHWQSWallBoxControllersAndProgrammingBox
    /// </remarks>
    internal class MaxNumOfNWKInterfaceOnStandAloneQS : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Create and this constructor take the target type first and the command type second; they
        /// hand them to the base in the opposite order. Callers must follow this order, not the one
        /// used by the sibling rules.
        /// </summary>
        private MaxNumOfNWKInterfaceOnStandAloneQS(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MaxNumberOfNwkInterfaceExceeded;
        }

        /// <summary>
        /// Create a new instance of the <see cref="MaxNumOfNWKInterfaceOnStandAloneQS"/> business rule.
        /// </summary>
        /// <param name="domainObjectType">The type of target of the command.</param>
        /// <param name="commandType">The type(s) of command.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        /// <returns>The instance of created business rule</returns>
        public static MaxNumOfNWKInterfaceOnStandAloneQS Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new MaxNumOfNWKInterfaceOnStandAloneQS(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Validate rule. Rule will prevent assignment of node to link if maximum number NWKIs link will exceeds it's allowable maximum.
        /// </summary>
        /// <param name="command">The command that triggered this rule, can be used to examine what action is being/was taken.</param>
        /// <param name="target">The domain object that triggered this rule, can be used to examine what action is being/was taken.</param>
        /// <returns>Validation of rule.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Assume we're going to validate
            bool shouldValidate = true;
            // Every branch below sits inside this product-type gate; without it, the rule always
            // returns true.
            if (GulliverConfiguration.Instance.ProductType.ApplyQSLinkRules())
            {
                // Commands On target: AddNewStandaloneQSLinkAndAssignDevicesCommand
                if ((command is AddNewStandaloneQSLinkAndAssignDevicesCommand) ||
                    (command is AddNewMyRoomPrimeLinkAndAssignDevicesCommand))
                {
                    // check the count of NWK Device in the links.
                    IRootAreaParent rootAreaParent = target as IRootAreaParent;
                    // The new link does not exist yet, so its limits come from the LinkInfo for
                    // the link type the command creates: Quantum for a standalone QS link,
                    // MyRoomPrimeLink otherwise.
                    LinkInfo linkInfo = null;
                    IEnumerable<DomainDeviceBase> domainDeviceList = null;
                    if (command is AddNewStandaloneQSLinkAndAssignDevicesCommand)
                    {
                        linkInfo = ModelInfoController.GetController().GetLinkInfo(LinkType.Quantum);
                        domainDeviceList = (command as AddNewStandaloneQSLinkAndAssignDevicesCommand).DevicesToAssignOnLink;
                    }
                    else
                    {
                        linkInfo = ModelInfoController.GetController().GetLinkInfo(LinkType.MyRoomPrimeLink);
                        domainDeviceList = (command as AddNewMyRoomPrimeLinkAndAssignDevicesCommand).DevicesToAssignOnLink;
                    }
                    uint maximumNumberOfNWKInterface = linkInfo.MaximumNumberOfNWKInterface;
                    // An empty or null device list means the command assigns no explicit devices.
                    // The check then counts every enclosure device under the target's root area,
                    // so the target must implement IRootAreaParent.
                    if (domainDeviceList == null || domainDeviceList.Count() == 0)
                    {
                        domainDeviceList = rootAreaParent.RootArea.GetAllEnclosureDevices();
                    }
                    // Devices without EnclosureDeviceInfo are skipped. For example, with a maximum
                    // of 2, a list holding 2 network interfaces passes and one holding 3 fails.
                    shouldValidate = domainDeviceList.Count(device => (device.ModelInfo.EnclosureDeviceInfo != null 
                                                                       && device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.NetworkInterface)) <= maximumNumberOfNWKInterface;
                }
                else if (command is SplitLinksCommand)
                {
                    SplitLinksCommand splitLinksCommand = (SplitLinksCommand)command;
                    // A source link whose type does not support splitting fails the rule outright.
                    // Otherwise, only the devices leaving the source link are counted, against the
                    // limit of the new link's type.
                    if (!splitLinksCommand.SourceLink.LinkInfo.LinkType.IsLinkSplittingSupported())
                    {
                        shouldValidate = false;
                    }
                    else
                    {
                        uint maximumNumberOfNWKInterface = splitLinksCommand.TargetLinkInfo.MaximumNumberOfNWKInterface;
                        shouldValidate = (splitLinksCommand.DevicesToUnassignFromSourceLink.Count(device => (device.ModelInfo.EnclosureDeviceInfo != null && device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.NetworkInterface))) <= maximumNumberOfNWKInterface;
                    }
                }
                else if (command is AssignToLinkCommand || command is AssignAndReArrangeDevicesOnLink)
                {
                    Link link = command.CommandParameters[1] as Link;

                    if (target is LinkNode)
                    {
                        // A LinkNode target counts as one device. The helper limits it only when
                        // its parent is a network-interface enclosure device and the link is
                        // Quantum or MyRoomPlus.
                        return ValidateMaxLimitForNWKOnLink(link, (target as LinkNode).BelridorParent as EnclosureDevice, 1);
                    }

                    if (target is Enclosure) //AssignToLinkCommand is from ET
                    {
                        // For an Enclosure target, all of its network interfaces join the link at
                        // once. The first one is passed only so the helper can check the device
                        // type, and the full count is passed as the number added. For example,
                        // with a maximum of 2, a link holding 1, and an enclosure with 2
                        // interfaces, 1 + 2 = 3 fails.
                        IEnumerable<EnclosureDevice> nwks = (target as Enclosure).GetEnclosureDevices().Where(ed => ed.EnclosureDeviceType == EnclosureDeviceType.NetworkInterface);
                        if (nwks.Count() > 0)
                        {
                            shouldValidate = ValidateMaxLimitForNWKOnLink(link, nwks.First(), nwks.Count());
                        }
                    }
                }
                else if (command is AssignAndReArrangeDevicesOnPowerSupplyOutput)
                {
                    AssignAndReArrangeDevicesOnPowerSupplyOutput assignDevicesCommand = (AssignAndReArrangeDevicesOnPowerSupplyOutput)command;
                    //Get the link to which power supply is currently assigned to.
                    Link link = ((target as PowerSupplyOutput).BelridorParent as DomainDeviceBase).LinkToCommunicationsMasterDevice;
                    return ValidateMaxLimitForNWKOnLink(link, assignDevicesCommand.DeviceToMove as EnclosureDevice, 1);
                }
                else if (command is MoveAssignmentsOnLinkCommand ||
                    command is MergeLinksCommand ||
                    command is MergeLinkAsTTapCommand)
                {
                    // command parameter[1] is the source link from which assignments will be moved.
                    Link sourceLink = command.CommandParameters[1] as Link;
                    // command parameter[0] is the target link to which assignments will be moved.
                    Link targetLink = command.CommandParameters[0] as Link;
                    // Only Quantum and MyRoomPlus target links are limited. The whole
                    // network-interface count of the source link is added to the target's count,
                    // so a merge or move that leaves the total at the maximum passes.
                    if(targetLink.LinkInfo.LinkType == LinkType.Quantum || targetLink.LinkInfo.LinkType == LinkType.MyRoomPlus)
                    {
                        int sourceNwkiCount = sourceLink.GetAssignedEnclosureDeviceCount(EnclosureDeviceType.NetworkInterface);
                        if(targetLink.GetAssignedEnclosureDeviceCount(EnclosureDeviceType.NetworkInterface) + sourceNwkiCount > targetLink.LinkInfo.MaximumNumberOfNWKInterface)
                        {
                            shouldValidate = false;
                        }
                    }
                }
                else if (command is AddNewComponentCommand)
                {
                    AddNewComponentCommand addCommand = (AddNewComponentCommand)command;
                    // Existing components are checked only when the command asks for every rule to
                    // be pre-validated; otherwise this branch leaves the result true.
                    if (addCommand.PreValidateAllRules)
                    {
                        Enclosure enclosureTarget = target as Enclosure;

                        // Only the first link the enclosure is assigned to is checked; an
                        // unassigned enclosure passes.
                        Link link = enclosureTarget.GetLinksAssignedTo().FirstOrDefault();
                        if (link != null)
                        {
                            // Uses greater-or-equal because the new component adds one. A link
                            // already at its maximum rejects another network interface, while
                            // other model types pass.
                            if (addCommand.ModelInfo.EnclosureDeviceInfo?.EnclosureDeviceType == EnclosureDeviceType.NetworkInterface &&
                                link.GetAssignedEnclosureDeviceCount(EnclosureDeviceType.NetworkInterface) >= link.LinkInfo.MaximumNumberOfNWKInterface)
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return shouldValidate;
        }

        /// <summary>
        /// Returns true for a null link or device, for link types other than Quantum and
        /// MyRoomPlus, and for devices that are not network interfaces. Otherwise it passes while
        /// the current count plus devicesToBeAssignedCount stays at or below the maximum. For
        /// example, with current 3, adding 1, and a maximum of 4, the result is true.
        /// </summary>
        private bool ValidateMaxLimitForNWKOnLink(Link link, EnclosureDevice enclosureDevice, int devicesToBeAssignedCount)
        {
            if (link != null && enclosureDevice != null)
            {
                if (link.LinkInfo.LinkType == LinkType.Quantum || link.LinkInfo.LinkType == LinkType.MyRoomPlus)
                {
                    if (enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.NetworkInterface)
                    {
                        return link.GetAssignedEnclosureDeviceCount(EnclosureDeviceType.NetworkInterface) + devicesToBeAssignedCount <= link.LinkInfo.MaximumNumberOfNWKInterface;
                    }
                }
            }
            return true;
        }
    }
}
