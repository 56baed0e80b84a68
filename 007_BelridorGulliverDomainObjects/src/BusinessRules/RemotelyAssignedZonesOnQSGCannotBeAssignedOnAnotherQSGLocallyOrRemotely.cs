/*
 * Keeps a zone from being assigned to two control stations of the checked QSG device type in the
 * same role, local or remote. ValidateRule never returns false: it either returns true or throws a
 * PreValidationException. The exception carries the zone name, both device paths and a localized
 * label for the assignment kind. Two commands on a zone target are checked. Assigning a zone
 * control UI scans the zone's existing UIs for one with the same remote flag. Assigning to a link
 * treats any remotely assigned UI on a device of that type as a conflict.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;

    using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.InfoObjects.ModelInfo;

    /// <summary>
    /// RemotelyAssignedZonesOnQSGCannotBeAssignedOnAnotherQSGLocallyOrRemotely class
    /// </summary>
    internal class RemotelyAssignedZonesOnQSGCannotBeAssignedOnAnotherQSGLocallyOrRemotely : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// RemotelyAssignedZonesOnQSGCannotBeAssignedOnAnotherQSGLocallyOrRemotely
        /// </summary>
        /// <param name="domainObjectType">domainObjectType</param>
        /// <param name="commandType">commandType</param>
        /// <param name="errorMessageStringKey">errorMessageStringKey</param>
        private RemotelyAssignedZonesOnQSGCannotBeAssignedOnAnotherQSGLocallyOrRemotely(Type domainObjectType,
           Type commandType,
           I18NStringKey errorMessageStringKey)
           : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // The error code is fixed in the constructor and is passed into every exception this
            // rule throws.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.RemotelyAssignedZoneCannotBeAssignedOnAnotherQSGLocallyOrRemotely;
        }

        /// <summary>
        /// Create
        /// </summary>
        /// <param name="domainObjectType">domainObjectType</param>
        /// <param name="commandType">commandType</param>
        /// <param name="errorMessageStringKey">errorMessageStringKey</param>
        /// <returns>RemotelyAssignedZonesOnQSGCannotBeAssignedOnAnotherQSGLocallyOrRemotely</returns>
        public static RemotelyAssignedZonesOnQSGCannotBeAssignedOnAnotherQSGLocallyOrRemotely Create(Type domainObjectType,
           Type commandType,
           I18NStringKey errorMessageStringKey)
        {
            return new RemotelyAssignedZonesOnQSGCannotBeAssignedOnAnotherQSGLocallyOrRemotely(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// ValidateRule
        /// </summary>
        /// <param name="command">command</param>
        /// <param name="target">target</param>
        /// <returns></returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            if (target is Zone)
            {
                Zone zone = (Zone)target;

                if (command is AssignItemCommand)
                {
                    AssignItemCommand assignItemToParentCommand = (AssignItemCommand)command;

                    // The check runs only when the command asks for all rules to be pre-validated;
                    // otherwise the assignment passes here.
                    if (assignItemToParentCommand.Child is ZoneControlUI && assignItemToParentCommand.PreValidateAllRules)
                    {
                        ZoneControlUI zoneControlUI = (ZoneControlUI)assignItemToParentCommand.Child;
                        ControlStationDevice qsgDevice = zoneControlUI.BelridorParent as ControlStationDevice;
                        // Only a UI whose parent is a control station of the checked device type
                        // is considered. A UI with a parent of another kind gives null and passes.
                        if (qsgDevice != null && qsgDevice.ModelInfo.ControlStationDeviceInfo.DeviceType == DeviceType.QuantumLCPControlStationType)
                        {
                            var zoneControlUIs = zone.GetAllAssignedZoneControlUIs();
                            // A zone with no assigned UIs cannot conflict with anything.
                            if (zoneControlUIs.Count > 0)
                            {
                                foreach (var zoneControlUIToCheckConflict in zone.GetAllAssignedZoneControlUIs())
                                {
                                    // Skip this check if user is assigning already assigned UI. In that case above condition will be true.
                                    if (zoneControlUIToCheckConflict == zoneControlUI
                                        || ((zoneControlUIToCheckConflict.IsRemoteZone != zoneControlUI.IsRemoteZone)))
                                    {
                                        // The UI being assigned is skipped, so assigning an
                                        // already assigned UI again passes. UIs with the other
                                        // remote flag are also skipped. A zone may therefore be
                                        // local on one device and remote on another, and only two
                                        // local or two remote assignments conflict.
                                        continue;
                                    }

                                    ControlStationDevice assignedQSGDevice = zoneControlUIToCheckConflict.BelridorParent as ControlStationDevice;
                                    // A matching UI conflicts only when its own parent is also of
                                    // the checked device type.
                                    if (assignedQSGDevice != null && assignedQSGDevice.ModelInfo.ControlStationDeviceInfo.DeviceType == DeviceType.QuantumLCPControlStationType)
                                    {
                                        // The label comes from the remote flag of the conflicting
                                        // UI, with one localized string for each flag
                                        // value.
                                        string assignedZoneType = zoneControlUIToCheckConflict.IsRemoteZone ? BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)22084) : BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)22085);
                                        // The rule throws rather than returning false so that the
                                        // message can include the zone name and both device paths.
                                        throw new PreValidationException((I18NStringKey)22083, this.businessRulesErrorCodeEnum,
                                            new object[] { zone.Name, qsgDevice.Path.UserUnderstandablePath, assignedZoneType, assignedQSGDevice.Path.UserUnderstandablePath });
                                    }
                                }
                            }
                        }
                    }
                }
                else if (command is AssignToLinkCommand)
                {
                    // The device checked is the parent of the link's owner node. When that parent
                    // is not a control station, the value is null and the check is skipped.
                    ControlStationDevice linkOwnerDevice = ((AssignToLinkCommand)command).Link.GetOwnerLinkNode().BelridorParent as ControlStationDevice;

                    if (linkOwnerDevice != null && linkOwnerDevice.ModelInfo.ControlStationDeviceInfo.DeviceType == DeviceType.QuantumLCPControlStationType)
                    {
                        // Every remote assignment of the zone to a device of the checked type
                        // conflicts here; local assignments are not examined in this branch.
                        foreach (var assignedZoneControlUI in zone.GetRemotelyAssignedZoneControlUIs())
                        {
                            ControlStationDevice assignedZoneQSGDevice = assignedZoneControlUI.BelridorParent as ControlStationDevice;
                            if (assignedZoneQSGDevice != null && assignedZoneQSGDevice.ModelInfo.ControlStationDeviceInfo.DeviceType == DeviceType.QuantumLCPControlStationType)
                            {
                                // In this branch the assignment-kind label is always the remote
                                // one.
                                throw new PreValidationException((I18NStringKey)22083, this.businessRulesErrorCodeEnum,
                                    new object[]
                                    {
                                        zone.Name,
                                        linkOwnerDevice.Path.UserUnderstandablePath,
                                        BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)22084),
                                        assignedZoneQSGDevice.Path.UserUnderstandablePath
                                    });
                            }
                        }
                    }

                }

            }

            // Reached for targets that are not zones, for other commands, and whenever no conflict
            // was found.
            return true;
        }
    }
}
