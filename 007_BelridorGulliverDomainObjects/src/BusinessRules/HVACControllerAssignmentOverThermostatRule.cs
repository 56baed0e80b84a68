/*
 * Rejects thermostat assignments that would put one HVAC zone and one third-party HVAC device in
 * conflict, checking from either side of the link. For an AssignItemCommand that puts a
 * zone-control UI of a thermostat onto an HVACZone, it finds the device already linked to that
 * thermostat (per cool or heat side on a split-zone thermostat) and rejects the assignment if that
 * device already drives a different zone. For AssignToLinkCommand or
 * AssignAndReArrangeDevicesOnLink on an HVAC link owned by a thermostat, it checks the reverse
 * case: the device being linked against the zones already sitting on the thermostat's zone-control
 * UIs. Every rejection is thrown as a PreValidationException carrying a message key and tokens,
 * and the check runs only when the configured product type passes IsQuantumResiOrRadioRa3.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// HVACControllerAssignmentOverThermostatRule prevents assigning third party devices to zone control UIs of thermostat, when already one HVAC Controller assigned.
    /// </summary>
    internal class HVACControllerAssignmentOverThermostatRule : PreValidationBusinessRuleBase
    {
        #region Constructors

        private HVACControllerAssignmentOverThermostatRule( Type commandType,
                                            Type domainObjectType,
                                            I18NStringKey errorMessageStringKey )
            : base( commandType, domainObjectType, errorMessageStringKey ) 
        {
        }

        #endregion

        #region Public

        /// <summary>
        /// Creates the business rule instance.
        /// </summary>
        /// <param name="commandType">Command which needs to be validated.</param>
        /// <param name="domainObjectType">DomainObjectType of command.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        /// <returns>HVACControllerAssignmentOverThermostatRule.</returns>
        public static HVACControllerAssignmentOverThermostatRule Create( Type commandType,
                                                                         Type domainObjectType,
                                                                         I18NStringKey errorMessageStringKey )
        {
            // The constructor is private, so rule instances are only obtained through this
            // factory.
            return new HVACControllerAssignmentOverThermostatRule( commandType, domainObjectType, errorMessageStringKey );
        }
        #endregion

        #region Protected

        /// <summary>
        /// Validates the HVAC controller assignment over thermostat rule.
        /// </summary>
        /// <param name="command">The ICommand.</param>
        /// <param name="target">The IDomainObject.</param>
        /// <returns><c>true</c> if validation passes; <c>false</c> otherwise.</returns>
        protected override bool ValidateRule( ICommand command, IDomainObject target )
        {
            // Nothing in this method sets this to false, so a failed check is reported only by the
            // thrown PreValidationException and the method otherwise returns true.
            bool validationResult = true;

            //Skip validations when not Quantum 2 or RA3
            if ( !GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() )
            {
                return validationResult;
            }

            // First case: a child is being assigned onto an HVACZone. The as casts below give null
            // when the child is not a HeatingVentilationAirConditioningZoneControlUI, and the
            // check that follows then skips all validation.
            if ( target is HVACZone && command is AssignItemCommand )
            {
                AssignItemCommand assignItemCommand = command as AssignItemCommand;

                HeatingVentilationAirConditioningZoneControlUI zoneControlUI = assignItemCommand.Child as HeatingVentilationAirConditioningZoneControlUI;
                
                HVACZone currentHVACZone = target as HVACZone;

                if ( zoneControlUI != null
                     && zoneControlUI.ParentControlStationDevice != null
                     && zoneControlUI.ParentControlStationDevice.IsThermostat )
                {
                    ThirdPartyDevice assignedHVACControllerOnThermostat = null;
                    // This is the default message key. It is replaced further down only when a
                    // split-zone thermostat has a ModbusLinkNode.
                    I18NStringKey reassignInSameLink = EngravingStringKeys.ASSIGN_HVAC_ZONE_WITH_THERMOSTAT_CONTROLLER;

                    // On a split-zone thermostat each zone-control UI serves one side: the cool
                    // side when IsConfiguredOnlyForCoolZone is true, otherwise the heat side.
                    if ( zoneControlUI.ParentControlStationDevice.IsConfiguredForSplitZone )
                    {
                        // Picks the first UI already holding this zone whose parent device
                        // satisfies IsHWQSPalladiomThermostat. It is used only to name that other
                        // thermostat's parent in the messages below.
                        ZoneControlUI otherZoneControlUI = currentHVACZone.ObservableAssignedZoneControlUIs.FirstOrDefault( ui => ui.ParentControlStationDevice != null && ui.ParentControlStationDevice.IsHWQSPalladiomThermostat );

                        // A dual-set-point zone is rejected on any split-zone UI, before the
                        // operating-mode and controller checks run.
                        if ( currentHVACZone.IsDualSetPointZone )
                        {
                            throw new PreValidationException( EngravingStringKeys.ASSIGN_SPLIT_SETPOINT_HVACZONE_OVERLAP_TO_OTHER_ZONECONTROLUI, new object[] { zoneControlUI.ParentControlStationDevice.BelridorParent.Name } );
                        }
                        else if ( otherZoneControlUI != null )
                        {
                            // Example: a cool-side UI is being assigned, the zone is already on
                            // another such thermostat, and the zone's ValidHVACOperatingModes has
                            // no cool mode; the assignment is rejected, naming that other
                            // thermostat's parent.
                            if ( zoneControlUI.IsConfiguredOnlyForCoolZone )
                            {
                                if ( !currentHVACZone.ValidHVACOperatingModes.ContainsCoolOperatingMode() )
                                {
                                    throw new PreValidationException( EngravingStringKeys.ASSIGN_CUSTOM_SPLIT_COOL_DUALSP_ZONECONTROLUI_ON_HVACZONE, new object[] { otherZoneControlUI.ParentControlStationDevice.BelridorParent.Name } );
                                }
                            }
                            else
                            {
                                if ( !currentHVACZone.ValidHVACOperatingModes.ContainsHeatOperatingMode() )
                                {
                                    throw new PreValidationException( EngravingStringKeys.ASSIGN_CUSTOM_SPLIT_HEAT_DUALSP_ZONECONTROLUI_ON_HVACZONE, new object[] { otherZoneControlUI.ParentControlStationDevice.BelridorParent.Name } );
                                }
                            }
                        }

                        // On a split-zone thermostat the controller is looked up through the
                        // thermostat's ModbusLinkNode. Without a link node,
                        // assignedHVACControllerOnThermostat stays null and the conflict check
                        // below never fires.
                        LinkNode palladiomLinkNode = zoneControlUI.ParentControlStationDevice.ModbusLinkNode;
                        if ( palladiomLinkNode != null )
                        {
                            reassignInSameLink = EngravingStringKeys.ASSIGN_HVAC_ZONE_SAME_SPLIT_THERMOSTAT;

                            // Takes the first native ThirdPartyDevice directly assigned to the
                            // link whose ZoneConfigurationType matches this UI's side: Cool for a
                            // cool-only UI, Heat otherwise.
                            assignedHVACControllerOnThermostat = palladiomLinkNode.LinkAssignedTo.GetDirectAssignedDevices( true ).OfType<ThirdPartyDevice>().FirstOrDefault( device => ( zoneControlUI.IsConfiguredOnlyForCoolZone
                                                                                                                    ? device.ThirdPartyHVACProperties.ZoneConfigurationType == ZoneConfigurationTypes.OnlyCool
                                                                                                                    : device.ThirdPartyHVACProperties.ZoneConfigurationType == ZoneConfigurationTypes.OnlyHeat ) );

                        }
                    }
                    else
                    {
                        // A thermostat that is not split-zone has a single assigned third-party
                        // device, which is read directly.
                        assignedHVACControllerOnThermostat = zoneControlUI.ParentControlStationDevice.GetAssignedThirdPartyDevice();
                    }
                    
                    // A conflict needs three things: a device on the thermostat, a switch leg on
                    // that device's first child switch-leg controller (so the device already
                    // drives a zone), and that device not being this zone's own controller.
                    // Re-assigning a zone to the thermostat of its own controller therefore
                    // passes. The code requires the device to have at least one child switch-leg
                    // controller.
                    if ( assignedHVACControllerOnThermostat != null
                        && assignedHVACControllerOnThermostat.ChildSwitchLegControllers[0].AssignedSwitchLeg != null
                        && assignedHVACControllerOnThermostat != currentHVACZone.AssignedController )
                    {
                        // The first token is the device's ZoneConfigurationType text for
                        // split-zone thermostats and the device parent's name otherwise. The
                        // second token is the zone that the device already controls.
                        throw new PreValidationException( reassignInSameLink,
                                new object[] { zoneControlUI.ParentControlStationDevice.IsConfiguredForSplitZone
                                    ? BelridorEnum.GetValueString(assignedHVACControllerOnThermostat.ThirdPartyHVACProperties.ZoneConfigurationType, null)
                                    : assignedHVACControllerOnThermostat.BelridorParent.Name,
                                 assignedHVACControllerOnThermostat.ChildSwitchLegControllers[0].AssignedSwitchLeg.AssociatedZone.Name} );
                    }
                }
            }

            //Validate command - Hvac zone obj being assigned to HVAC controller under thermostat link node
            else if(command is AssignToLinkCommand || command is AssignAndReArrangeDevicesOnLink)
            {
                // Second case: a link command. CommandParameters is an object array whose element
                // at index 1 is the target Link. Only HVAC links whose target is a LinkNode owned
                // by a ThirdPartyDevice are checked.
                if ( (((object[])command.CommandParameters)[1] as Link).LinkInfo.LinkType == LinkType.HVAC 
                    && target is LinkNode && ((LinkNode)target).BelridorParent is ThirdPartyDevice )
                {
                    var newLink = ((object[])command.CommandParameters)[1] as Link;
                    // The owner of the link's owner node decides the check, and only a thermostat
                    // owner is validated further.
                    var assignedToNode = newLink.GetOwnerLinkNode().BelridorParent;
                    var belridorParent = (assignedToNode as ControlStationDevice);
                    if (belridorParent != null && belridorParent.IsThermostat)
                    {
                        var linkTargetThirdParty = ((LinkNode) target).BelridorParent as ThirdPartyDevice;

                        ZoneControlUI assignedFirstChildZoneControlUI = null;
                        HVACZone assignedSecondChildZone = null;
                        I18NStringKey errorMessageStringKey = EngravingStringKeys.ASSIGN_HVAC_ZONE_WITH_THERMOSTAT_LINK;

                        if ( belridorParent.IsConfiguredForSplitZone )
                        {
                            // On a split-zone thermostat an FCU or HVAC controller is rejected in
                            // three cases: it is Cool and no cool-side UI is still free
                            // (AssignedZone null), it is Heat and no heat-side UI is free, or it
                            // is CoolHeatSplit.
                            if (linkTargetThirdParty.ModelInfo.IsFCUOrHVACController())
                            {
                                if (((linkTargetThirdParty.ThirdPartyHVACProperties.ZoneConfigurationType == ZoneConfigurationTypes.OnlyCool &&
                                    !belridorParent.ChildZoneControlUIs.Any( zcui => zcui.IsConfiguredOnlyForCoolZone && zcui.AssignedZone == null )) 
                                    || (linkTargetThirdParty.ThirdPartyHVACProperties.ZoneConfigurationType == ZoneConfigurationTypes.OnlyHeat &&
                                    !belridorParent.ChildZoneControlUIs.Any( zcui => !zcui.IsConfiguredOnlyForCoolZone && zcui.AssignedZone == null ))
                                    || linkTargetThirdParty.ThirdPartyHVACProperties.ZoneConfigurationType == ZoneConfigurationTypes.CoolHeatSplit)
                                    )
                                {
                                    throw new Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException(EngravingStringKeys.ASSIGN_HVAC_ZONE_WITH_THERMOSTAT, BusinessRulesErrorCodeEnum.LINK_NODE_ASSIGNED);
                                }
                            }

                            // Next the UI on the device's side and its zone are picked for the
                            // controller-conflict check. Devices of any other configuration type
                            // leave both null, so the check below does not fire.
                            errorMessageStringKey = EngravingStringKeys.ASSIGN_HVAC_ZONE_OVER_SPLIT_THERMOSTAT;

                            if (linkTargetThirdParty.ThirdPartyHVACProperties.ZoneConfigurationType == ZoneConfigurationTypes.OnlyCool)
                            {
                                assignedFirstChildZoneControlUI = belridorParent.ChildZoneControlUIs.FirstOrDefault( zcui => zcui.IsConfiguredOnlyForCoolZone );
                                assignedSecondChildZone = assignedFirstChildZoneControlUI.AssignedZone as HVACZone;
                            }
                            else if (linkTargetThirdParty.ThirdPartyHVACProperties.ZoneConfigurationType == ZoneConfigurationTypes.OnlyHeat)
                            {
                                assignedFirstChildZoneControlUI = belridorParent.ChildZoneControlUIs.FirstOrDefault( zcui => !zcui.IsConfiguredOnlyForCoolZone );
                                assignedSecondChildZone = assignedFirstChildZoneControlUI.AssignedZone as HVACZone;
                            }

                        }
                        else
                        {
                            // A thermostat that is not split-zone rejects FCU or HVAC controllers
                            // configured as Cool or Heat outright.
                            if (linkTargetThirdParty.ModelInfo.IsFCUOrHVACController())
                            {
                                if(linkTargetThirdParty.ThirdPartyHVACProperties.ZoneConfigurationType == ZoneConfigurationTypes.OnlyCool
                                     || linkTargetThirdParty.ThirdPartyHVACProperties.ZoneConfigurationType == ZoneConfigurationTypes.OnlyHeat)
                                {
                                    throw new Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException(EngravingStringKeys.ASSIGN_HVAC_ZONE_WITH_THERMOSTAT, BusinessRulesErrorCodeEnum.LINK_NODE_ASSIGNED);
                                }
                            }

                            // A thermostat that is not split-zone is checked only through its
                            // first zone-control UI, so at least one child UI is required.
                            assignedFirstChildZoneControlUI = belridorParent.ChildZoneControlUIs[ 0 ];
                            assignedSecondChildZone = assignedFirstChildZoneControlUI.AssignedZone as HVACZone;
                        }

                        // Rejects when the zone on the chosen UI is already driven by a controller
                        // other than the device being linked. The first token is the configuration
                        // type text on split-zone thermostats and the zone name otherwise; the
                        // second token is the current controller's parent name.
                        if ( assignedSecondChildZone != null 
                            && assignedSecondChildZone.AssignedController != null
                            && assignedSecondChildZone.AssignedController != linkTargetThirdParty)
                        {
                            throw new Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException(errorMessageStringKey, BusinessRulesErrorCodeEnum.LINK_NODE_ASSIGNED,
                                new object[]{belridorParent.IsConfiguredForSplitZone
                                    ? BelridorEnum.GetValueString(linkTargetThirdParty.ThirdPartyHVACProperties.ZoneConfigurationType, null)
                                    : assignedSecondChildZone.Name,
                                    assignedSecondChildZone.AssignedController.BelridorParent.Name} );
                        }
                    }


                }
            }
            return validationResult;
        }

        #endregion
    }//class
}//namespace
