/*
 * Pre-validates commands that put DMX interfaces onto QS or MyRoom Prime links, so that a link
 * never holds more DMX interfaces than its maximum. ValidateRule picks a branch by command type,
 * works out the destination link and the DMX interfaces arriving on it, and compares the total
 * with the link's limit, mostly through ValidateMaxLimitForDMXOnLink. The whole check is skipped
 * unless the configured product type applies QS link rules. A failure throws a
 * PreValidationException carrying the link's maximum when a Link object was resolved; otherwise it
 * is returned as false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class MaxDMXOnStandAloneQSLink : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Create and this constructor take the domain object type before the command type, while
        /// the base constructor receives the command type first.
        /// </summary>
        private MaxDMXOnStandAloneQSLink(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MaxDMXOnStandAloneQSLink;
        }

        internal static MaxDMXOnStandAloneQSLink Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new MaxDMXOnStandAloneQSLink(domainObjectType, commandType, errorMessageStringKey);
        }


        /// <summary>
        /// Validate whether mxInterface exceeds maximum allowed on some specific type of links or not 
        /// </summary>
        /// <param name="command"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool canProceed = true;
            if (TorlanorConfiguration.Instance.ProductType.ApplyQSLinkRules())
            {
                Link link = null;
                // A new link has no Link object yet, so its limit comes from the link type's model
                // info. Because link stays null, a failure in this branch is returned rather than
                // thrown.
                if (command is AddNewStandaloneQSLinkAndAssignDevicesCommand || command is AddNewMyRoomPrimeLinkAndAssignDevicesCommand)
                {
                    IRootAreaParent parent = target as IRootAreaParent;
                    LinkInfo linkInfo = null;
                    IEnumerable<DomainDeviceBase> devices = null;
                    if (command is AddNewStandaloneQSLinkAndAssignDevicesCommand)
                    {
                        linkInfo = ModelInfoController.GetController().GetLinkInfo(LinkType.QSLink);
                        devices = (command as AddNewStandaloneQSLinkAndAssignDevicesCommand).DevicesToAssignOnLink;
                    }
                    else
                    {
                        linkInfo = ModelInfoController.GetController().GetLinkInfo(LinkType.MyRoomPrimeLink);
                        devices = (command as AddNewMyRoomPrimeLinkAndAssignDevicesCommand).DevicesToAssignOnLink;
                    }
                    // When the command names no devices, every device under the target's root area
                    // is counted instead, so the target must then be an IRootAreaParent.
                    if (devices == null || devices.Count() == 0)
                    {
                        devices = parent.RootArea.GetAllDevices();
                    }

                    // Only devices whose model has enclosure-device info of type DMXInterface are
                    // counted. For example, with a limit of 2, three such devices fail.
                    canProceed = devices.Count(device => (device.ModelInfo.EnclosureDeviceInfo != null && device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.DMXInterface)) <= linkInfo.MaximumNumberOfDMXInterface;
                }

                else if (command is AssignToLinkCommand
                    || command is AssignAndReArrangeDevicesOnLink)
                {
                    link = (command.CommandParameters[1]) as Link;
                    if (target is LinkNode)
                    {
                        // A link node stands for one enclosure device, its parent, so one incoming
                        // device is counted.
                        canProceed = ValidateMaxLimitForDMXOnLink(link, ((LinkNode)target).BelridorParent as EnclosureDevice, 1);

                    }
                    else if (target is Enclosure)
                    {
                        // An enclosure brings all its DMX interfaces at once. The first one only
                        // serves to pass the helper's type checks, and the count is the number
                        // arriving.
                        IEnumerable<EnclosureDevice> dmxEds = (target as Enclosure).GetEnclosureDevices().Where(
                            (ed) => ed.EnclosureDeviceType == EnclosureDeviceType.DMXInterface);
                        if (dmxEds.Count() > 0)
                        {
                            canProceed = ValidateMaxLimitForDMXOnLink(link, dmxEds.First(), dmxEds.Count());
                        }
                    }
                }
                else if (command is AssignAndReArrangeDevicesOnPowerSupplyOutput)
                {
                    AssignAndReArrangeDevicesOnPowerSupplyOutput assignAndReArrangeDevicesOnPowerSupplyOutput = command as AssignAndReArrangeDevicesOnPowerSupplyOutput;
                    // The destination is the link that the power supply output's parent device
                    // uses to reach its communications master.
                    link = ((target as PowerSupplyOutput).BelridorParent as DomainDeviceBase).LinkToCommunicationsMasterDevice;
                    canProceed = ValidateMaxLimitForDMXOnLink(link, assignAndReArrangeDevicesOnPowerSupplyOutput.DeviceToMove as EnclosureDevice, 1);
                }
                else if (command is MoveAssignmentsOnLinkCommand || command is MergeLinksCommand || command is MergeLinkAsTTapCommand)
                {
                    // Parameter 0 is the link that stays and parameter 1 the link whose devices
                    // move onto it. The combined DMX count must fit the staying link's maximum, so
                    // 1 plus 2 against a maximum of 2 fails.
                    Link sourceLink = (command.CommandParameters[1]) as Link;
                    link = (command.CommandParameters[0]) as Link;
                    if (link.LinkInfo.LinkType.IsMyRoomOrQSLink())
                    {
                        int unAssignEDsCount = sourceLink.GetAssignedEnclosureDeviceCount(EnclosureDeviceType.DMXInterface);
                        canProceed = link.GetAssignedEnclosureDeviceCount(EnclosureDeviceType.DMXInterface) + unAssignEDsCount <= link.MaximumNumberOfDMXInterface;
                    }
                }
                else if (command is SplitLinksCommand)
                {
                    SplitLinksCommand splitCommand = command as SplitLinksCommand;
                    // Splitting an unsupported link type is refused outright. Otherwise only the
                    // DMX interfaces leaving the source link are compared with the new link's
                    // limit.
                    if (!splitCommand.SourceLink.LinkInfo.LinkType.IsLinkSplittingSupported())
                        canProceed = false;
                    else
                        canProceed = splitCommand.DevicesToUnassignFromSourceLink.Where(
                            (d) => (d.ModelInfo.EnclosureDeviceInfo != null && d.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.DMXInterface)).Count() <=
                                      splitCommand.TargetLinkInfo.MaximumNumberOfDMXInterface;
                }
                else if (command is AddNewComponentCommand)
                {
                    AddNewComponentCommand newCommand = command as AddNewComponentCommand;
                    // This check runs only when the command asks for all rules to be
                    // pre-validated, and it looks only at the first link the enclosure is assigned
                    // to.
                    if (newCommand.PreValidateAllRules)
                    {
                        link = (target as Enclosure).GetLinksAssignedTo().FirstOrDefault();
                        if (link != null)
                        {
                            // The test uses >= because the new component adds one more, so a link
                            // already at its maximum rejects another DMX interface. Models without
                            // enclosure-device info yield null and pass.
                            if (newCommand.ModelInfo.EnclosureDeviceInfo?.EnclosureDeviceType == EnclosureDeviceType.DMXInterface
                            && link.GetAssignedEnclosureDeviceCount(EnclosureDeviceType.DMXInterface) >= link.MaximumNumberOfDMXInterface)
                                canProceed = false;
                        }
                    }
                }

                if (!canProceed)
                {
                    // With no resolved link there is no maximum to report, so the false result is
                    // returned instead of thrown.
                    if (link != null)
                        throw new PreValidationException(I18NStringKey.AddDMXOnStandAloneQSRestrictionRuleFailed, businessRulesErrorCodeEnum, link.MaximumNumberOfDMXInterface);
                }
            }
            return canProceed;
        }

        /// <summary>
        /// The check passes whenever it does not apply: no link, a link that is neither MyRoom nor
        /// QS, no device, or a device that is not a DMX interface. Otherwise existing plus incoming
        /// must not exceed the maximum. With a maximum of 4 and 3 assigned, adding 1 passes and
        /// adding 2 fails.
        /// </summary>
        private bool ValidateMaxLimitForDMXOnLink(Link link, EnclosureDevice enclosureDevice, int devicesToBeAssignedCount)
        {
            return (link == null ||
                    !link.LinkInfo.LinkType.IsMyRoomOrQSLink() ||
                    enclosureDevice == null ||
                    enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType != EnclosureDeviceType.DMXInterface ||
                     !(link.GetAssignedEnclosureDeviceCount(EnclosureDeviceType.DMXInterface) + devicesToBeAssignedCount > link.MaximumNumberOfDMXInterface));
        }

        private bool CanAddDMXOnStandAloneQSLink(int totalCountOfDMX, uint maximumNumberOfDMXInterface)
        {
            return totalCountOfDMX < maximumNumberOfDMXInterface;
        }
    }
}
