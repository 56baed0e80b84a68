/*
 * Connects devices and smart lamps to links owned by one processor, and checks beforehand whether
 * they will fit. GetCompatibleLinks is the core: it keeps the processor's owner links whose type
 * the device's non-owner link nodes accept and that still have a free address for the device's
 * family and product. It may throw a PreValidationException when a project-wide device limit is
 * exceeded. CanConnectOnLinkAsGroup instead keeps a running free-address tally per link, family
 * and product, so several devices of one control station are counted against the same addresses.
 * ConnectOnLink moves a device or lamp off its current link onto the first compatible one.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using DeviceProduct = Belridor.Gulliver.Infrastructure.DomainObjectFramework.DeviceProduct;
using DeviceFamily = Belridor.Gulliver.Infrastructure.DomainObjectFramework.DeviceFamily;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Class handles Auto Link Assignment for Devices
    /// </summary>
    public class DeviceAutoLinkConnectionHandler : IDeviceAutoLinkConnectionHandler
    {
        #region Constants

        /// <summary>
        /// maximum number of auxiliary repeater allowed
        /// </summary>
        public const int maxAuxillaryRepeaterAllowed = 4;

        /// <summary>
        /// Auxiliary Repeater count with processor on the link
        /// </summary>
        /// <remarks>
        /// default count without processor is 4 (MaximumAuxRepeaterAllowed).
        /// </remarks>
        private const int auxRepeaterCountWithProc = 5; 

        #endregion

        #region Fields

        /// <summary>
        /// Processor whose owner links are searched. It may be null when the provider fell back to
        /// an unset last used processor.
        /// </summary>
        private readonly Processor processor;
        /// <summary>
        /// When true, GetCompatibleLinks skips the project-wide device limit check, so moving an
        /// existing device is not blocked by that limit.
        /// </summary>
        private readonly bool isDeviceMoved;

        #endregion

        /// <summary>
        /// Mutable running count of free addresses for one device family and product on one link,
        /// decremented as group members are counted.
        /// </summary>
        class LinkDetails
        {
            internal DeviceFamily DeviceFamily;
            internal DeviceProduct DeviceProduct;
            internal uint FreeAddress;
        }

        #region Constructor

        internal DeviceAutoLinkConnectionHandler(Processor processor) : this(processor, false)
        {
        }

        internal DeviceAutoLinkConnectionHandler(Processor processor, bool isDeviceMoved)
        {
            this.processor = processor;
            this.isDeviceMoved = isDeviceMoved;
        }


        #endregion

        #region Public Implementation

        /// <inheritdoc />
        public bool CanConnectOnLink(ModelInfo deviceModel)
        {
            //check if devive model info is present or not
            return deviceModel == null
                   || !deviceModel.LinkNodeInfoList.Any()
                   || GetCompatibleLinks(deviceModel).Any();
        }

        /// <inheritdoc />
        public bool CanConnectOnLinkAsGroup(ProjectDomainObjectBase groupDevice)
        {
            // Stays false for an empty control station or for a group that is neither a control
            // station nor an enclosure.
            var canConnectOnLink = false;

            // One tally is shared by all station devices, so each device uses up an address the
            // next one cannot take.
            var processorLinkDetails = GetProcessorLinkDetails();

            var controlstationDevice = groupDevice as ControlStation;

            if (controlstationDevice != null)
            {
                foreach (var csd in controlstationDevice.GetControlStationDevices())
                {
                    // Stops at the first device that does not fit. For example, a link with 2 free
                    // keypad addresses accepts two keypads and rejects a third.
                    canConnectOnLink = CanConnectDevice(processorLinkDetails, csd);
                    if (canConnectOnLink is false)
                    {
                        break;
                    }
                }
            }
            else
            {
                var enclosure = groupDevice as Enclosure;
                if (enclosure != null)
                {
                    // An enclosure is checked as a single model through CanConnectOnLink, without
                    // the tally.
                    canConnectOnLink = CanConnectOnLink(enclosure.ModelInfo);
                }
            }

            return canConnectOnLink;
        }

        /// <inheritdoc />
        public void ConnectOnLink(ProjectDomainObjectBase device)
        {
            // Domain devices take the link-node path and smart lamps the lamp path; any other
            // object is left untouched.
            var domainDevice = device as DomainDeviceBase;
            if (domainDevice != null)
            {
                AssignOnDeviceLink(domainDevice);
            }
            else if (device is SmartLamp smartLamp)
            {
                AssignOnSmartLampLink(smartLamp);
            }
        }

        /// <summary>
        /// When isCSDMoved is true, only ganged control station devices are reassigned. Any other
        /// moved domain device keeps its current link unless it is a SmartLamp.
        /// </summary>
        public void ConnectOnLink(ProjectDomainObjectBase device, bool isCSDMoved)
        {
            var domainDevice = device as DomainDeviceBase;
            if (domainDevice != null && (!isCSDMoved || (domainDevice is ControlStationDevice cSD && cSD.IsGanged)))
            {
                AssignOnDeviceLink(domainDevice);
            }
            else if (device is SmartLamp smartLamp)
            {
                AssignOnSmartLampLink(smartLamp);
            }
        }

        /// <inheritdoc />
        public IEnumerable<Link> GetCompatibleLinksForSmartLamp()
        {
            // Smart lamps only ever use I_Link_Plus owner links, and free addresses are not
            // checked here.
            return (processor?.GetOwnerLinks() ?? Enumerable.Empty<Link>()).Where(link => LinkType.I_Link_Plus == link.LinkInfo.LinkType).ToList();
        }

        /// <inheritdoc />
        public IEnumerable<Link> GetCompatibleLinks(ModelInfo deviceModel)
        {
            // A null model yields an empty list.
            IEnumerable<Link> linksToReturn = new List<Link>();
            if (deviceModel != null)
            {
                var noOfNodesToConnect = 1;
                // Deferred query giving, once each, the link types the model's non-owner link
                // nodes accept.
                var compatibleLinkTypes = deviceModel.LinkNodeInfoList
                    .Where(ln => !ln.IsLinkOwner)
                    .SelectMany(ln => ln.LinkInfoList)
                    .Select(lni => lni.LinkType)
                    .Distinct();

                // Family and product come from ControlStationDeviceInfo when present, otherwise
                // from EnclosureDeviceInfo. They decide how free addresses are counted on each
                // link.
                var deviceFamily = deviceModel.ControlStationDeviceInfo != null
                    ? deviceModel.ControlStationDeviceInfo.DeviceFamilyType
                    : deviceModel.EnclosureDeviceInfo.DeviceFamilyType;

                var deviceProductType = deviceModel.ControlStationDeviceInfo != null
                    ? deviceModel.ControlStationDeviceInfo.DeviceProductType
                    : deviceModel.EnclosureDeviceInfo.DeviceProductType;

                linksToReturn = (processor?.GetOwnerLinks() ?? Enumerable.Empty<Link>()).Where(link => compatibleLinkTypes.Contains(link.LinkInfo.LinkType)).ToList();

                // This filter is lazy, so free addresses are recounted whenever the result is
                // enumerated, callers included. A link that has filled up drops out on the next
                // enumeration.
                linksToReturn = linksToReturn.Where(link => (link.GetNumberOfFreeAddressesOnLink(deviceFamily, deviceProductType)) >= noOfNodesToConnect);

                if (linksToReturn.Any())
                {
                    if (linksToReturn.First().GetNumberOfFreeAddressesOnLink(deviceFamily, deviceProductType) < noOfNodesToConnect)
                    {
                        var maxNumberOfAllowedDevices = 0u;
                        I18NStringKey errorStringKey = GetErrorStringKey(deviceFamily, deviceProductType,
                            linksToReturn.FirstOrDefault(), out maxNumberOfAllowedDevices);

                        throw new PreValidationException(errorStringKey,
                        BusinessRulesErrorCodeEnum.LinkMoveNotSuccessful, maxNumberOfAllowedDevices,
                        processor.DisplayName);
                    }

                    // The project-wide limit is checked for the link types found, but only for
                    // newly added devices. It can throw, and CanConnectOnLink and ConnectOnLink
                    // let the exception pass to their callers.
                    if (!isDeviceMoved)
                    {
                        var validator = new MaxDeviceSupportedInProjectValidator();
                        validator.ValidateSystemLevelDeviceLimit(linksToReturn.Select(link => link.LinkInfo.LinkType), noOfNodesToConnect);
                    }
                }
            }

            return linksToReturn;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Return error strings on the basis of link type and count.
        /// Overrides maxDevicesAllowed, if the link is repeater link.
        /// Autolink is not created in cases other than Repeater link.
        /// </summary>
        /// <param name="deviceFamily">device family</param>
        /// <param name="deviceProduct">device product</param>
        /// <param name="link">repeater link</param>
        /// <param name="maxDeviceCount"></param>
        /// <returns></returns>
        private I18NStringKey GetErrorStringKey(DeviceFamily deviceFamily, DeviceProduct deviceProduct, Link link, out uint maxDeviceCount)
        {
            // Non-RF links keep the generic key, with the link's node maximum as the count. On RF
            // links, Kiva and FlyLight lighting products always throw with the repeater limit of
            // 4. Other RF devices have 5 taken off the maximum, so 100 becomes 95. They return the
            // Charm key on CLIPSAL_RF_Link and throw MaximumLinkSupportValidation on any other RF
            // link.
            I18NStringKey returnMessageType = I18NStringKey.MaximumDeviceCountErrorMessage;
            var linkType = link.LinkInfo.LinkType;

            maxDeviceCount = link.GetMaximumNumberOfLinkNodes();


            if (linkType.IsRFLink())
            {

                if (deviceFamily == DeviceFamily.Lighting)
                {
                    if (deviceProduct == DeviceProduct.Kiva
                    ||
                    deviceProduct == DeviceProduct.FlyLight)
                    {
                        returnMessageType = I18NStringKey.RFDeviceExceededWithRepeaterLimit;
                        maxDeviceCount = maxAuxillaryRepeaterAllowed; 

                        throw new PreValidationException(returnMessageType,
                            BusinessRulesErrorCodeEnum.LinkMoveNotSuccessful, maxDeviceCount);
                    }
                    else
                    {
                        maxDeviceCount -= auxRepeaterCountWithProc;

                        if (linkType == LinkType.CLIPSAL_RF_Link)
                        {
                            returnMessageType = I18NStringKey.CharmMaximumDeviceCountErrorMessage;
                        }
                        else
                        {
                            returnMessageType = I18NStringKey.MaximumLinkSupportValidation;
                            throw new PreValidationException(returnMessageType,
                            BusinessRulesErrorCodeEnum.LinkMoveNotSuccessful);
                        }
                    }
                }
                else
                {
                    maxDeviceCount -= auxRepeaterCountWithProc;

                    if (linkType == LinkType.CLIPSAL_RF_Link)
                    {
                        returnMessageType = I18NStringKey.CharmMaximumDeviceCountErrorMessage;
                    }
                    else
                    {
                        returnMessageType = I18NStringKey.MaximumLinkSupportValidation;
                        throw new PreValidationException(returnMessageType,
                        BusinessRulesErrorCodeEnum.LinkMoveNotSuccessful);
                    }
                }

            }

            return returnMessageType;
        }

        /// <summary>
        /// Is contributing device can connect on the link.
        /// </summary>
        /// <param name="processorLinkDetails">Link details.</param>
        /// <param name="device">contributing device.</param>
        /// <returns></returns>
        private bool CanConnectDevice(IDictionary<Link, List<LinkDetails>> processorLinkDetails, ControlStationDevice device)
        {
            // Only the first tallied link of a compatible type is tried, even if a later
            // compatible link has room. A device with link nodes but no compatible link fails, and
            // a device with no link nodes always passes.
            var canConnectOnLink = false;

            var compatibleLinkTypes = device.ModelInfo.LinkNodeInfoList
                          .Where(ln => !ln.IsLinkOwner)
                          .SelectMany(ln => ln.LinkInfoList)
                          .Select(lni => lni.LinkType)
                          .Distinct();


            var link = processorLinkDetails.Keys.FirstOrDefault(link => compatibleLinkTypes.Contains(link.LinkInfo.LinkType));

            if (link != null)
            {
                var deviceFamily = device.ModelInfo.ControlStationDeviceInfo.DeviceFamilyType;
                var deviceProduct = device.ModelInfo.ControlStationDeviceInfo.DeviceProductType;

                // Tally entries are created on first use, seeded with the link's current free
                // count for this family and product. Later devices of the same kind then share
                // them.
                var linkDetail = processorLinkDetails[link].FirstOrDefault(detail => detail.DeviceFamily == deviceFamily && detail.DeviceProduct == deviceProduct);
                if (linkDetail == null)
                {
                    linkDetail = new LinkDetails { DeviceFamily = deviceFamily, DeviceProduct = deviceProduct, FreeAddress = link.GetNumberOfFreeAddressesOnLink(deviceFamily, deviceProduct) };
                    processorLinkDetails[link].Add(linkDetail);
                }
                // Each accepted device uses one address. At zero the device is rejected and the
                // tally is left unchanged.
                if (linkDetail.FreeAddress > 0)
                {
                    linkDetail.FreeAddress--;
                    canConnectOnLink = true;
                }
            }
            //If Device does not have link node then return true
            else if (!device.ModelInfo.LinkNodeInfoList.Any())
            {
                canConnectOnLink = true;
            }

            return canConnectOnLink;
        }

        private IDictionary<Link, List<LinkDetails>> GetProcessorLinkDetails()
        {
            IDictionary<Link, List<LinkDetails>> processorLinkDetails = new Dictionary<Link, List<LinkDetails>>();
            if (processor != null)
            {
                // One empty tally list per owner link. With a null processor the map is empty, so
                // every station device with link nodes fails the group check.
                processor.GetOwnerLinks().ForEach((link) => { processorLinkDetails.Add(link, new List<LinkDetails>()); });
            }
            
            return processorLinkDetails;
        }

        private void AssignOnDeviceLink(DomainDeviceBase deviceBase)
        {
            // Only the first compatible link is used, and exceptions from GetCompatibleLinks reach
            // the caller. Nothing happens when no link has room.
            var linkToAssign = GetCompatibleLinks(deviceBase.ModelInfo).FirstOrDefault();
            if (linkToAssign != null)
            {
                // The first non-owner link node that accepts the chosen link type is the one
                // moved. If there is none, the device is not assigned.
                var linkNode = deviceBase.ChildLinkNodes.FirstOrDefault(ln => !ln.LinkNodeInfo.IsLinkOwner
                                                                              && ln.IsCompatibleWithLinkType(linkToAssign.LinkInfo.LinkType));
                // A node already on the target link is left alone. Otherwise the node is detached
                // from its old link before being attached to the new one.
                if (linkNode != null && linkNode.LinkAssignedTo != linkToAssign)
                {
                    if (linkNode.LinkAssignedTo != null)
                    {
                        linkNode.LinkAssignedTo.UnassignFromLink(deviceBase);
                    }

                    linkToAssign.AssignDeviceInternal(deviceBase);
                }
            }
        }

        private void AssignOnSmartLampLink(SmartLamp smartLamp)
        {
            // The lamp goes to the first I_Link_Plus owner link. A lamp without a link node, or
            // already on that link, is left as it is.
            var linkToAssign = GetCompatibleLinksForSmartLamp().FirstOrDefault();
            if (linkToAssign != null)
            {
                var link = smartLamp.LinkNode;
                if (link != null && link.LinkAssignedTo != linkToAssign)
                {
                    if (link.LinkAssignedTo != null)
                    {
                        link.LinkAssignedTo.UnassignLinkNode(link);
                    }

                    linkToAssign.AssignLinkNode(link);
                }
            }
        }

        #endregion
    }
}
