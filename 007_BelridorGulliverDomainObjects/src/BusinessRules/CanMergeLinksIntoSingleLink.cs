/*
 * Decides whether two communication links may be joined end to end, either as a plain merge or as
 * a T-tap merge. For each command it requires distinct links and a source link without an owner.
 * It then lists each link's devices in link order and checks that the device named for that side
 * sits at an end of the list. GetAllAssignedDevicesInOrder builds the list, going through the
 * T-link when the link needs one. IsDeviceFirstOrLastInLink applies the end test, with special
 * cases for control stations and QS DIN rail enclosures.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Business rule to check if the two links can be merged into one single CL.
    /// </summary>
    class CanMergeLinksIntoSingleLink : PreValidationBusinessRuleBase
    {
        #region Constructor

        /// <summary>
        /// Create an instance and set error message.
        /// Constructor is private. Use "Create" static method to get an instance.
        /// </summary>
        /// <param name="commandType">Command to which this rule belongs.</param>
        /// <param name="domainObjectType">Type of object for which to to validate</param>
        /// <param name="errorMessageStringKey"> Error message string key.</param>
        private CanMergeLinksIntoSingleLink(
            Type commandType,
            Type domainObjectType,
            I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Failures report the BackboneMergingNotSupported error code.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.BackboneMergingNotSupported;
        }

        #endregion

        #region Create Method

        /// <summary>
        /// Create an instance and set error message.
        /// </summary>
        /// <param name="commandType">Command to which this rule belongs.</param>
        /// <param name="domainObjectType">Type of object for which to to validate</param>
        /// <param name="errorMessageStringKey"> Error message string key.</param>
        /// <returns>An instance of CanMergeLinksIntoSingleLink business rule.</returns>
        public static CanMergeLinksIntoSingleLink Create(
            Type commandType,
            Type domainObjectType,
            I18NStringKey errorMessageStringKey)
        {
            return new CanMergeLinksIntoSingleLink(commandType, domainObjectType, errorMessageStringKey);
        }
        #endregion create method

        #region Validation Methods
        /// <summary>
        /// True if two links can be merged into one single CL.
        /// </summary>
        /// <param name="command">Command under validation (MergeLinksCommand).</param>
        /// <param name="target">Object under validation.</param>
        /// <returns>True if two links can be merged into one.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool result = true;
            if (command is MergeLinksCommand)
            {
                MergeLinksCommand mergeLinksCommand = (MergeLinksCommand)command;
                // Each step runs only if the previous one passed, so the first failing condition
                // decides. Merging a link into itself fails at once.
                result = (mergeLinksCommand.SourceLink != mergeLinksCommand.DestinationLink);
                if (result)
                {
                    // A source link whose LinkInfo says it has an owner cannot be merged.
                    result = !mergeLinksCommand.SourceLink.LinkInfo.LinkHasOwner;
                    if (result)
                    {
                        var sourceAssignedDevicesInOrder = GetAllAssignedDevicesInOrder(mergeLinksCommand.SourceLink);
                        // Both ends count. For example, source devices [A, B, C] accept A or C but
                        // not B.
                        result = IsDeviceFirstOrLastInLink(mergeLinksCommand.DeviceOfSourceLink, sourceAssignedDevicesInOrder);
                        if (result)
                        {
                            var destinationAssignedDevicesInOrder = GetAllAssignedDevicesInOrder(mergeLinksCommand.DestinationLink);
                            result = IsDeviceFirstOrLastInLink(mergeLinksCommand.DeviceOfDestinationLink, destinationAssignedDevicesInOrder);
                        }
                    }
                }
            }
            else if (command is MergeLinkAsTTapCommand)
            {
                MergeLinkAsTTapCommand mergeLinksAsTTapCommand = (MergeLinkAsTTapCommand)command;
                result = (mergeLinksAsTTapCommand.SourceLink != mergeLinksAsTTapCommand.DestinationLink);
                if (result)
                {
                    // In the T-tap form, a null source link skips the owner test.
                    result = (mergeLinksAsTTapCommand.SourceLink == null || !mergeLinksAsTTapCommand.SourceLink.LinkInfo.LinkHasOwner);
                    if (result)
                    {
                        var sourceAssignedDevicesInOrder = GetAllAssignedDevicesInOrder(mergeLinksAsTTapCommand.SourceLink);
                        result = IsDeviceFirstOrLastInLink(mergeLinksAsTTapCommand.DeviceOfSourceLink, sourceAssignedDevicesInOrder);
 
                        // The destination end is tested only when the command names both a
                        // destination T-link and a device. Then only the last position counts,
                        // since skipFirstDeviceCheck is true.
                        if (result && mergeLinksAsTTapCommand.DestinationTLink != null && mergeLinksAsTTapCommand.DeviceOfDestinationLink != null)
                        {
                            var destinationAssignedDevicesInOrder = GetAllAssignedDevicesOnTLinkInOrder(mergeLinksAsTTapCommand.DestinationTLink);
                            result = IsDeviceFirstOrLastInLink(mergeLinksAsTTapCommand.DeviceOfDestinationLink, destinationAssignedDevicesInOrder, true);
                        }
                    }
                }
            }

            return result;
        }

        #endregion Validation Methods

        #region private methods
        /// <summary>
        /// Returns all assigned device in order on given link.
        /// </summary>
        /// <param name="link">An instance of Link</param>
        /// <returns>All assigned device in order on given Link.</returns>
        private IEnumerable<ILinkAssignable> GetAllAssignedDevicesInOrder(Link link)
        {
            // Copies the devices into a list, so the repeated Count, Contains, First and Last
            // calls do not re-run the ordering query.
            List<ILinkAssignable> assignedDeviceList = new List<ILinkAssignable>();
            // Links that need a T-tap take their order from the T-link's nodes. Other links sort
            // DevicesOnLink by OrderOnCommunicationLink, lowest first.
            if (link.RequiresTTapLink)
            {
                assignedDeviceList.AddRange(GetAllAssignedDevicesOnTLinkInOrder(link.TLink));
            }
            else
            {
                assignedDeviceList.AddRange(
                    link.DevicesOnLink.OrderBy(device => device.OrderOnCommunicationLink));
            }

            return assignedDeviceList;
        }

        /// <summary>
        /// Returns all assigned device in order on given TLink.
        /// </summary>
        /// <param name="tLink">An instance of TLink.</param>
        /// <returns>All assigned device in order on given TLink.</returns>
        private IEnumerable<DomainDeviceBase> GetAllAssignedDevicesOnTLinkInOrder(TLink tLink)
        {
            // Order follows ChildTLinkNodesWithoutShades, and nodes with no associated device are
            // dropped.
            return tLink.ChildTLinkNodesWithoutShades.Where(node => node.GetAssociatedDevice() != null).Select(node => node.GetAssociatedDevice());
        }

        /// <summary>
        /// True if given device on a link is last device on a link or if there is no any assigned device available on given link.
        /// </summary>
        /// <param name="connectionDevice">An instance of domain device.</param>
        /// <param name="listOfAssignedDevices">List of all assigned devices on a link.</param>
        /// <param name="skipFirstDeviceCheck">If TRUE first device check will not perform.</param>
        /// <returns>True if given device on a link is last device or if there is no any assigned device available on given link.</returns>
        private bool IsDeviceFirstOrLastInLink(
            DomainDeviceBase connectionDevice,
            IEnumerable<ILinkAssignable> listOfAssignedDevices,
            bool skipFirstDeviceCheck = false)
        {
            bool result = false;
            // A device in a control station with more than one device passes if any device of that
            // station is at an end. For example, station devices X and Y with link [P, X, Q, Y]
            // pass because Y is last.
            if (connectionDevice.BelridorParent is ControlStation controlStation && controlStation.ObservableControlStationDevices.Count > 1)
            {
                foreach (var device in controlStation.ObservableControlStationDevices)
                {
                    // Contains is checked first, so First and Last run only on a non-empty list.
                    if (listOfAssignedDevices.Contains(device))
                    {
                        if ((!skipFirstDeviceCheck && listOfAssignedDevices.First().Equals(device)) || listOfAssignedDevices.Last().Equals(device))
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                // An empty link passes. Otherwise the device must be first (unless that check is
                // skipped) or last. An enclosure device in a QS DIN rail panel also passes when
                // the last listed device shares its enclosure. The Count check comes first, so
                // Last is never called on an empty list.
                result = ((listOfAssignedDevices.Count() == 0) ||
                    (listOfAssignedDevices.Contains(connectionDevice) && ((!skipFirstDeviceCheck && listOfAssignedDevices.First().Equals(connectionDevice)) || ((listOfAssignedDevices.Last()).Equals(connectionDevice)))) ||
                    ((connectionDevice is EnclosureDevice) && ((Enclosure)connectionDevice.BelridorParent).IsQSDinRailPanel && connectionDevice.BelridorParent.Equals(listOfAssignedDevices.Last().BelridorParent)));
            }

            return result;
        }
        #endregion
    }
}
