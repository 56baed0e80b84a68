/*
 * Builds, for one device inside an enclosure, the list of input/output accessors that decide which
 * option tabs (outputs, relay and CCO outputs, loops, wired and wireless sensors, functions, HVAC
 * zones) that device offers. ProvideAccessors first checks that the device's parent is a
 * non-container enclosure. It then runs three independent selections that all append to the same
 * list: one keyed on the enclosure device type, one keyed on the device class, and one for link
 * adapters keyed on the device's position. Product-type checks read the shared
 * GulliverConfiguration singleton, so the same device can yield different accessors depending on
 * the configured product line. Two private helpers hold the loop-plus-input patterns shared by
 * several device classes.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using ModelInfoObjectBase = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfoObjectBase;
using EnclosureType = Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureType;
using EnclosureDeviceType = Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType;
using SystemTypes = Belridor.Gulliver.InfoObjects.ModelInfo.SystemTypes;
using ProductType = Belridor.Gulliver.Infrastructure.Configuration.ProductType;
using ModelAppearanceType = Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;
using DomainObjectFramework = Belridor.Gulliver.Infrastructure.DomainObjectFramework;
namespace Belridor.Gulliver.ModelViews.Utilities
{
    /// <summary>
    /// Provides accessors for device
    /// </summary>
    public class AccessorsProvider : Singleton<AccessorsProvider>
    {
        //Added for Standalone product since server does not provide model info
        private const uint LQSE0To10VModelInfoID = 2473;
        #region Constructor
        /// <summary>
        /// The constructor is private, so no other code can create an instance with new, and all
        /// callers share one stateless provider.
        /// </summary>
        private AccessorsProvider()
        {
        }
        #endregion

        /// <summary>
        /// Providing list of accessors based on deviceModelView
        /// </summary>
        /// <param name="deviceModelView">DeviceModelViewBase</param>
        /// <returns>IList<InputOutputAccessor></returns>
        public IList<InputOutputAccessor> ProvideAccessors(DeviceModelViewBase deviceModelView)
        {
            // Every call builds a fresh list that the caller owns, so callers never share accessor
            // instances. A device whose parent is not an enclosure gets this list back empty.
            IList<InputOutputAccessor> accessors = new List<InputOutputAccessor>();

            // A null parent, or a parent that is not an EnclosureModelView, fails this pattern
            // match and skips all selection logic.
            if (deviceModelView.ParentModelView is EnclosureModelView enclosureModelView)
            {
                //If Enclosure is DIN Model View then no need to add any accessor since passed on device model view is corresponded with enclosure model view in DIN Model
                if (enclosureModelView.ModelInfo.EnclosureInfo.EnclosureType.IsDeviceContainer()) return accessors;
                // First selection, keyed on EnclosureDeviceType. Enclosure device types not listed
                // here add nothing at this stage but can still pick up accessors from the
                // DeviceClassType switch below, because both switches always run.
                switch (deviceModelView.EnclosureDeviceInfo.EnclosureDeviceType)
                {
                    case EnclosureDeviceType.EthernetPowPakRelayController: //FALLTHROUGH
                    case EnclosureDeviceType.PowPakOutput: //FALLTHROUGH
                    case EnclosureDeviceType.DaliPowPakController:
                        // The Relay accessor is always added for these three types. The CCO
                        // accessor is added only when the device has more than one switch-leg
                        // controller. With 2 controllers the list becomes Relay, CCO,
                        // WirelessSensors; with 1 it becomes Relay, WirelessSensors.
                        accessors.Add(new EnclosureSwitchLegControllerAccessor(enclosureModelView, InputOutputOptionType.Relay, deviceModelView));
                        if (deviceModelView.SwitchLegControllerModelViewCollection.Count > 1)
                        {
                            // CCO is gated on the controller count being greater than 1, so a
                            // device with zero or one controller never offers a CCO tab.
                            accessors.Add(new EnclosureSwitchLegControllerAccessor(enclosureModelView, InputOutputOptionType.CCO, deviceModelView));
                        }
                        //Sensor
                        accessors.Add(new SensorAccessorForDeviceSensorAssociation(enclosureModelView, InputOutputOptionType.WirelessSensors));
                        // The order within this case is Relay, optional CCO, then WirelessSensors,
                        // and every later accessor is appended after these.
                        break;
                    case EnclosureDeviceType.EthernetPowPakV2ControllerOutput:
                        // Unlike the relay controllers above, the V2 controller output offers a
                        // single generic Output accessor with no Relay/CCO split.
                        accessors.Add(new EnclosureSwitchLegControllerAccessor(enclosureModelView, InputOutputOptionType.Output, deviceModelView));
                        accessors.Add(new SensorAccessorForDeviceSensorAssociation(enclosureModelView, InputOutputOptionType.WirelessSensors));
                        // This case ends with an Output accessor and a WirelessSensors accessor,
                        // the same pair that the HWgatewayController group further down produces.
                        break;
                    // No power PAK relay
                    case EnclosureDeviceType.PowPakRelayControllerDimmingSystem:
                        // This dimming-system relay controller gets only the CCO accessor, with no
                        // Relay accessor and no count check.
                        accessors.Add(new EnclosureSwitchLegControllerAccessor(enclosureModelView, InputOutputOptionType.CCO, deviceModelView));
                        accessors.Add(new SensorAccessorForDeviceSensorAssociation(enclosureModelView, InputOutputOptionType.WirelessSensors));
                        break;
                    // No power PAK relay but with DS
                    case EnclosureDeviceType.EthernetPowPakRelayControllerForQSW: //FALLTHROUGH
                    case EnclosureDeviceType.OpenLoopPowPakRelayWithDaliController: //FALLTHROUGH
                    // These five types share one PowPak switch-leg accessor fixed to Loop1 with
                    // loop number 1, which reuses the Output option's name as its label. A
                    // wireless-sensor accessor follows it.
                    case EnclosureDeviceType.DaliPowPakControllerDimmingSystem: //FALLTHROUGH
                    case EnclosureDeviceType.ADDL8DTPowPakController: //FALLTHROUGH
                    case EnclosureDeviceType.DTPowPakController:
                        // The trailing array { 1 } is passed the same way the loop accessors below
                        // pass { 1, 2 }. Here it limits this PowPak accessor to a single entry.
                        accessors.Add(new SwitchLegAccessorForPowPak(enclosureModelView, InputOutputOptionType.Loop1, 1, InputOutputOptionType.Output.Name, new int[] { 1 }));
                        accessors.Add(new SensorAccessorForDeviceSensorAssociation(enclosureModelView, InputOutputOptionType.WirelessSensors));
                        break;
                    //No power PAK relay but with DS, zone model
                    case EnclosureDeviceType.ZoneAnalyzer:
                        // The zone analyzer exposes an EnclosureZonesAccessor under the Link
                        // option, fixed to number 1 with { 1 }. It is followed by the usual
                        // wireless-sensor accessor.
                        accessors.Add(new EnclosureZonesAccessor(enclosureModelView, InputOutputOptionType.Link, 1, new int[] { 1 }));
                        accessors.Add(new SensorAccessorForDeviceSensorAssociation(enclosureModelView, InputOutputOptionType.WirelessSensors));
                        break;
                    case EnclosureDeviceType.CMODControllerLEDModule:
                    case EnclosureDeviceType.CMODControllerLEDModuleDD:
                        // Both CMOD LED module types share this branch. A modular panel is handled
                        // at panel level, and a non-modular enclosure is handled per device.
                        if (enclosureModelView.IsModularPanel) //From panel level only 1st CMOD LED module accessor was getting from device model view due to model appearance
                        {
                            // In a modular panel only the first device whose type is either
                            // CMOD LED module type receives the composite DMX accessor. For
                            // example, with three such modules, the first yields one composite
                            // accessor and the other two add nothing here.
                            if (enclosureModelView.DeviceModelViewCollection.Where(device => device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.CMODControllerLEDModule || device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.CMODControllerLEDModuleDD).First() == deviceModelView)
                                accessors.Add(new DMXCompositeChannelSwitchLegAccessor(enclosureModelView, InputOutputOptionType.CompositeDMXSwitchLegOutput));
                        }
                        else
                            accessors.Add(new DMXChannelSwitchLegAccessor(enclosureModelView, deviceModelView, InputOutputOptionType.DMXSwitchLegOutput));
                        // In a non-modular enclosure each CMOD device gets its own
                        // DMXChannelSwitchLegAccessor, built with the device itself so that
                        // channels stay per device.
                        break;
                    //Belridor,  No power PAK relay but with DS
                    case EnclosureDeviceType.BelridorLEDController:
                        // The LED controller gets a single Output switch-leg accessor with number
                        // 1 and an empty int array, unlike the { 1 } or { 1, 2 } arrays used by
                        // loop accessors elsewhere.
                        accessors.Add(new SwitchLegAccessor(enclosureModelView, InputOutputOptionType.Output, 1, new int[] { }));
                        break;
                    //Special case: Eclipse panel model need to get SW Leg Controller by device models instead of switch leg controller
                    case EnclosureDeviceType.EthernetSPEclipseController:
                        //in case of various project type(Belridor RF Plus/Button Engine) there can be 2 accessor to get it , don't add wer we have a Host device
                        if (!deviceModelView.IsDeviceAssignedOnStandaloneLink || !((deviceModelView.IsPartitionSensorAssigned) || deviceModelView.ChildButtonGroupModelViewCollection.First().StandAloneQSTemplateButtonGroupInfo.IsPartitioningFunction()))
                        {
                            // Even when the partition test passes, the SwitchLegOutput accessor is
                            // added only for QS DIN-rail panels, so this controller in any other
                            // enclosure gets no output tab from this case.
                            if (enclosureModelView.IsQSDinRailPanel)
                                accessors.Add(new EnclosureSwitchLegControllerAccessor(enclosureModelView, InputOutputOptionType.SwitchLegOutput, deviceModelView));
                        }
                        // The Input accessor is always added for this controller. In a QS DIN-rail
                        // panel it is bound to the specific device, and in other enclosures it is
                        // built from the enclosure alone.
                        if (enclosureModelView.IsQSDinRailPanel)
                            accessors.Add(new WiredInputSensorAccessor(enclosureModelView, deviceModelView, InputOutputOptionType.Input));
                        else
                            accessors.Add(new WiredInputSensorAccessor(enclosureModelView, InputOutputOptionType.Input));

                        // A Function accessor needs both the configured product type to support
                        // the functions tab and the device to support function templates. If
                        // either is false, no Function option appears.
                        if (GulliverConfiguration.Instance.ProductType.IsFunctionsTabSupported() && deviceModelView.IsFunctionTemplateSupported)
                        {
                            accessors.Add(new DeviceGroupFunctionAccessor(enclosureModelView, deviceModelView, InputOutputOptionType.Function));
                        }
                        // This case adds up to three accessors in a fixed order: the optional
                        // SwitchLegOutput, then Input, then the optional Function.
                        break;
                    //Belridor,  No power PAK relay but with DS
                    case EnclosureDeviceType.BelridorMotorController:
                        // The motor controller always offers SwitchLegOutput. Its Input and
                        // Function accessors each depend on separate product-type capability
                        // checks.
                        accessors.Add(new EnclosureSwitchLegControllerAccessor(enclosureModelView, InputOutputOptionType.SwitchLegOutput, deviceModelView));
                        if (GulliverConfiguration.Instance.ProductType.IsWiredInputSensorSupported())
                        {
                            // Unlike the zoning/input case below, this Input accessor is built
                            // from the enclosure only and is not bound to the device.
                            accessors.Add(new WiredInputSensorAccessor(enclosureModelView, InputOutputOptionType.Input));
                        }

                        // This uses the same two-part function gate as the controller case above:
                        // product support and device template support must both hold.
                        if (GulliverConfiguration.Instance.ProductType.IsFunctionsTabSupported() && deviceModelView.IsFunctionTemplateSupported)
                        {
                            accessors.Add(new DeviceGroupFunctionAccessor(enclosureModelView, deviceModelView, InputOutputOptionType.Function));
                        }
                        // This case adds the SwitchLegOutput accessor, then Input and Function,
                        // each only when its check passes.
                        break;                       
                    // Belridor, No power PAK relay but with DS                           
                    case EnclosureDeviceType.BelridorZoningSystem: //Fallthrough
                    case EnclosureDeviceType.BelridorInput:
                        // Zoning-system and input devices offer no output accessor here; they can
                        // get only Input and Function, each behind its own check.
                        if (GulliverConfiguration.Instance.ProductType.IsWiredInputSensorSupported())
                        {
                            // This Input accessor receives the device model view, so inputs are
                            // scoped to this device rather than to the whole enclosure.
                            accessors.Add(new WiredInputSensorAccessor(enclosureModelView, deviceModelView, InputOutputOptionType.Input));
                        }

                        // The Function accessor again requires both product-type support and
                        // device template support.
                        if (GulliverConfiguration.Instance.ProductType.IsFunctionsTabSupported() && deviceModelView.IsFunctionTemplateSupported)
                        {
                            accessors.Add(new DeviceGroupFunctionAccessor(enclosureModelView, deviceModelView, InputOutputOptionType.Function));
                        }
                        // Either case can end with an empty contribution when the configured
                        // product type supports neither wired input nor the functions tab.
                        break;
                    case EnclosureDeviceType.MaestroOutput:
                        // The wired dimmer output maps to exactly one WiredDimmerAccessor under
                        // the Maestro option and nothing else from this switch.
                        accessors.Add(new WiredDimmerAccessor(enclosureModelView, InputOutputOptionType.Maestro));
                        break;
                    case EnclosureDeviceType.QEDShadeOutput:
                        // The shade output similarly maps to exactly one QedShadeAccessor, with no
                        // sensor or input accessor from this switch.
                        accessors.Add(new QedShadeAccessor(enclosureModelView, InputOutputOptionType.QedShade));
                        break;
                    case EnclosureDeviceType.HWgatewayController:
                    case EnclosureDeviceType.EthernetPowPakV2Wat126Controller: // FALLTHROUGH
                    case EnclosureDeviceType.ESNECOControllerOutput: // FALLTHROUGH
                    case EnclosureDeviceType.WirelessBasedPathwayPower: // FALLTHROUGH
                    case EnclosureDeviceType.OpenLoopPowPakRelayWithDaliControllerRA3:
                    case EnclosureDeviceType.DaliPowPakControllerOutput:
                        // All six types in this group produce the same pair: an Output switch-leg
                        // controller accessor bound to the device, then a wireless-sensor
                        // association accessor.
                        accessors.Add(new EnclosureSwitchLegControllerAccessor(enclosureModelView, InputOutputOptionType.Output, deviceModelView));
                        accessors.Add(new SensorAccessorForDeviceSensorAssociation(enclosureModelView, InputOutputOptionType.WirelessSensors));
                        // The two accessors are added in the order Output, then WirelessSensors.
                        break;
                    // No power PAK relay
                    case EnclosureDeviceType.EQGRXControllerOutput: // FALLTHROUGH
                    case EnclosureDeviceType.DRSystemOutput: // FALLTHROUGH
                    case EnclosureDeviceType.DRSystemDistributionPanelControllerOutput:
                    case EnclosureDeviceType.PRGRX3AWatController:
                        // This group differs from the previous one only in omitting the
                        // wireless-sensor accessor, so these devices offer just the Output tab.
                        accessors.Add(new EnclosureSwitchLegControllerAccessor(enclosureModelView, InputOutputOptionType.Output, deviceModelView));
                        // Only the single Output accessor is added for these four types.
                        break;
                    case EnclosureDeviceType.HVACThermostatAdapter:
                        // Only residential HVAC adapters get accessors. Such a device then gets
                        // three HVACTempSensorAccessor instances, one for each listed option, and
                        // a non-residential adapter adds nothing from this case.
                        if ((deviceModelView as ThirdPartyDeviceModelView).IsResidentialHVAC)
                        {
                            accessors.Add(new HVACTempSensorAccessor(enclosureModelView, InputOutputOptionType.PhantomHVACZoneOutput));
                            accessors.Add(new HVACTempSensorAccessor(enclosureModelView, InputOutputOptionType.PalladiomHVACControllerInput));
                            accessors.Add(new HVACTempSensorAccessor(enclosureModelView, InputOutputOptionType.HVACControllerTempSensors));
                        }
                        // The three accessors are added in the order of the zone output, then the
                        // controller input, then the controller temperature sensors.
                        break;
                    case EnclosureDeviceType.ResetCCOControllerBlink: //Fallthrough
                    case EnclosureDeviceType.ResetCCOControllerReset:
                        // Both reset CCO device types get an Input accessor only inside the
                        // CCORetrofitModuleforQSR enclosure type. In any other enclosure they add
                        // nothing here.
                        if (enclosureModelView.EnclosureType == EnclosureType.CCORetrofitModuleforQSR)
                        {
                            accessors.Add(new WiredInputSensorAccessor(enclosureModelView, InputOutputOptionType.Input));
                        }
                        // Outside that retrofit module enclosure these two types add nothing from
                        // this switch.
                        break;
                    case EnclosureDeviceType.MomentaryReset:
                        // A momentary reset always offers Input, whatever the enclosure type.
                        accessors.Add(new WiredInputSensorAccessor(enclosureModelView, InputOutputOptionType.Input));
                        break;
                }

                // Second selection, keyed on DeviceClassType. It runs after the first switch no
                // matter which case matched, so a device can collect accessors from both switches
                // in one list.
                switch (deviceModelView.DeviceClassType)
                {
                    case DomainObjectFramework.DeviceClass.Keypad: //Fallthrough
                    case DomainObjectFramework.DeviceClass.Keyboard: //Fallthrough
                    case DomainObjectFramework.DeviceClass.Countertop: //Fallthrough
                    case DomainObjectFramework.DeviceClass.MPSWStandard: //Fallthrough
                    case DomainObjectFramework.DeviceClass.MPSWDuplex:
                        // A wired system gets only wired sensors, and a wireless QSM system gets
                        // only wireless QSM sensors. Any other SystemTypes value falls to the
                        // final branch and gets both, wired first.
                        if (deviceModelView.ModelInfo.SystemTypes == SystemTypes.WiredSystem)
                        {
                            //wired sensor
                            accessors.Add(new WiredInputSensorAccessor(enclosureModelView, InputOutputOptionType.WiredSensors));
                        }
                        else if (deviceModelView.ModelInfo.SystemTypes == SystemTypes.WirelessQSMSystem)
                        {
                            //wireless sensor
                            accessors.Add(new SensorAccessorForSensorConnection(enclosureModelView, InputOutputOptionType.WirelessQSMSensors));
                        }
                        else
                        {
                            //wired sensor
                            accessors.Add(new WiredInputSensorAccessor(enclosureModelView, InputOutputOptionType.WiredSensors));
                            //wireless sensor
                            accessors.Add(new SensorAccessorForSensorConnection(enclosureModelView, InputOutputOptionType.WirelessQSMSensors));
                        }
                        // The keypad-like classes add at most two sensor accessors here.
                        break;
                    case DomainObjectFramework.DeviceClass.DistributionPanel: //Fallthrough
                    case DomainObjectFramework.DeviceClass.ShuntGroupDistributionPanel: //Fallthrough
                    case DomainObjectFramework.DeviceClass.LinkPowerDistributionPanel:
                        // Outside a QS DIN-rail panel a distribution panel gets two plain loop
                        // accessors (Loop1 and Loop2, each with { 1, 2 }) plus an enclosure-level
                        // Input. Inside a DIN-rail panel it gets DRPM-specific loop accessors and
                        // no Input.
                        if (!enclosureModelView.EnclosureType.IsQSDinRailPanel())
                        {
                            accessors.Add(new SwitchLegAccessor(enclosureModelView, InputOutputOptionType.Loop1, 1, new int[] { 1, 2 }));
                            accessors.Add(new SwitchLegAccessor(enclosureModelView, InputOutputOptionType.Loop2, 2, new int[] { 1, 2 }));
                            accessors.Add(new WiredInputSensorAccessor(enclosureModelView, InputOutputOptionType.Input));
                        }
                        else
                        {
                            // The DRPM accessors take the device as an EnclosureDeviceModelView,
                            // so this branch relies on distribution-panel devices in a DIN-rail
                            // panel being of that type.
                            EnclosureDeviceModelView dRPM = (EnclosureDeviceModelView)deviceModelView;
                            accessors.Add(new SwitchLegAccessorForDRPM(dRPM, enclosureModelView, InputOutputOptionType.Loop1, 1, new int[] { 1, 2 }));
                            accessors.Add(new SwitchLegAccessorForDRPM(dRPM, enclosureModelView, InputOutputOptionType.Loop2, 2, new int[] { 1, 2 }));
                        }
                        // Distribution panels contribute either three accessors (two loops and
                        // Input) or two DRPM loop accessors, depending on the enclosure.
                        break;
                    case DomainObjectFramework.DeviceClass.LegacyLoadAdapter: //Fallthrough
                    case DomainObjectFramework.DeviceClass.ArchitecturalLoadAdapter: //Fallthrough
                    case DomainObjectFramework.DeviceClass.HybridLoadAdapter:
                        // Load adapters in a QuantumSwitchBackbox get nothing from this case.
                        // Otherwise each link node whose link type counts as ballast contributes
                        // one BallastLinkAccessor for the link it is assigned to.
                        if (enclosureModelView.EnclosureType != EnclosureType.QuantumSwitchBackbox)
                        {
                            //Added for carpet load model
                            deviceModelView.LinkNodeModelViewCollection
                                .Where(ln => ln.LinkType.IsLinkTypeBallast())
                                .Select(ln => ln.LinkAssignedTo)
                                .ToList().ForEach(link=> {
                                    // One accessor is created per matching link node in collection
                                    // order. For example, two ballast link nodes give two
                                    // LoadLinkOutput accessors, one per assigned link.
                                    accessors.Add(new BallastLinkAccessor(deviceModelView, InputOutputOptionType.LoadLinkOutput, link));
                                });
                            // Input is added only when the product is not StandAlone and the
                            // device already has at least one sensor association. A device with
                            // none offers no Input tab even when the other conditions hold.
                            if (GulliverConfiguration.Instance.ProductType != ProductType.StandaloneQS && deviceModelView.DeviceSensorAssociationModelViewCollection.Any())
                            {
                                accessors.Add(new WiredInputSensorAccessor(enclosureModelView, InputOutputOptionType.Input));
                            }
                        }
                        // The accessors are added in the order of the ballast link outputs first,
                        // then the optional Input.
                        break;
                    case DomainObjectFramework.DeviceClass.EZLoadAdapter: //Fallthrough
                    case DomainObjectFramework.DeviceClass.EflLoadAdapter:
                        // This mirrors the load-adapter case above, including the backbox
                        // exclusion and the per-ballast-link accessors.
                        if (enclosureModelView.EnclosureType != EnclosureType.QuantumSwitchBackbox)
                        {
                            deviceModelView.LinkNodeModelViewCollection
                                .Where(ln => ln.LinkType.IsLinkTypeBallast())
                                .Select(ln => ln.LinkAssignedTo)
                                .ToList().ForEach(link => {
                                    // Each ballast link node again yields its own LoadLinkOutput
                                    // accessor bound to its assigned link.
                                    accessors.Add(new BallastLinkAccessor(deviceModelView, InputOutputOptionType.LoadLinkOutput, link));
                                });
                            // Here the Input gate is the enclosure not being a QS DIN-rail panel,
                            // combined with existing sensor associations, instead of the
                            // StandAlone product check used for the other load adapters.
                            if (!enclosureModelView.EnclosureType.IsQSDinRailPanel() && deviceModelView.DeviceSensorAssociationModelViewCollection.Any())
                            {
                                accessors.Add(new WiredInputSensorAccessor(enclosureModelView, InputOutputOptionType.Input));
                            }
                        }
                        // The accessors are added as ballast link outputs first, then the optional
                        // Input.
                        break;
                    case DomainObjectFramework.DeviceClass.V01101Adapter: //Fallthrough
                    case DomainObjectFramework.DeviceClass.PowerPackLoadAdcapter:
                        // Outside a QuantumSwitchBackbox, these adapter classes collect their
                        // ballast links and hand them to AddEsnEcoAccessor. Inside a backbox they
                        // add nothing.
                        if (enclosureModelView.EnclosureType != EnclosureType.QuantumSwitchBackbox)
                        {
                            // This filter selects link nodes by exact equality with
                            // LinkType.Ballast, rather than by the IsLinkTypeBallast check used in
                            // the cases above.
                            List<LinkModelView> links = deviceModelView.LinkNodeModelViewCollection
                                                        .Where(linkNode => linkNode.LinkType == InfoObjects.ModelInfo.LinkType.Ballast)
                                                        .Select(linkNode => linkNode.LinkAssignedTo).ToList();
                            // The collected links decide the layout: exactly two links give two
                            // loop accessors, each bound to one link, and any other count takes
                            // the single-loop path.
                            AddEsnEcoAccessor(deviceModelView, links, accessors);
                            break;
                        }
                        // Both exits from this case leave the switch with whatever
                        // AddEsnEcoAccessor appended.
                        break;
                    case DomainObjectFramework.DeviceClass.LegacyWiredDimmer: //Fallthrough
                    case DomainObjectFramework.DeviceClass.SCBMA_TOB: //Fallthrough
                    case DomainObjectFramework.DeviceClass.A0V0To10VDimmer:
                        // These dimmer classes get the shared Loop1/Loop2 pattern from
                        // AddEsnEcoAccessorForQuantumResi unless the enclosure is a
                        // QuantumSwitchBackbox.
                        if (enclosureModelView.EnclosureType != EnclosureType.QuantumSwitchBackbox)
                        {
                            // The helper always adds the two loop accessors. Its Input accessor
                            // depends on the product type and on the device class passed through
                            // here.
                            AddEsnEcoAccessorForQuantumResi(enclosureModelView, deviceModelView, accessors);
                        }
                        break;
                    case DomainObjectFramework.DeviceClass.RelayPackOutput:
                        // A relay pack in an RPM enclosure gets DRPM loop accessors for Loop1 and
                        // Loop2. In any other non-backbox enclosure it gets the shared loop
                        // pattern, and in a backbox it gets nothing.
                        if (enclosureModelView.EnclosureType == EnclosureType.RPM)
                        {
                            // The RPM branch casts the device to EnclosureDeviceModelView because
                            // the DRPM accessor constructor takes that type.
                            EnclosureDeviceModelView rpmChildDeviceModelView = (EnclosureDeviceModelView)deviceModelView;
                            accessors.Add(new SwitchLegAccessorForDRPM(rpmChildDeviceModelView, enclosureModelView, InputOutputOptionType.Loop1, 1, new int[] { 1, 2 }));
                            accessors.Add(new SwitchLegAccessorForDRPM(rpmChildDeviceModelView, enclosureModelView, InputOutputOptionType.Loop2, 2, new int[] { 1, 2 }));
                        }
                        else if (enclosureModelView.EnclosureType != EnclosureType.QuantumSwitchBackbox)
                        {
                            // Only non-RPM, non-backbox enclosures reach this call, since the RPM
                            // branch above is tested first.
                            AddEsnEcoAccessorForQuantumResi(enclosureModelView, deviceModelView, accessors);
                            break;
                        }
                        // The outcome depends only on the enclosure type: RPM, backbox, or any
                        // other type.
                        break;
                    case DomainObjectFramework.DeviceClass.QuantumOutput:
                        // A backbox gives QuantumOutput a lone SwitchLegOutput accessor. Since an
                        // enclosure has one type, at most one of the two following ifs can add
                        // anything.
                        if (enclosureModelView.EnclosureType == EnclosureType.QuantumSwitchBackbox)
                        {
                            accessors.Add(new EnclosureSwitchLegControllerAccessor(enclosureModelView, InputOutputOptionType.SwitchLegOutput, deviceModelView));
                        }

                        // A DIN-rail panel or RPM gives QuantumOutput a SwitchLegOutput accessor
                        // plus an enclosure-level Input. Any other enclosure type adds nothing for
                        // this class.
                        if (enclosureModelView.EnclosureType == EnclosureType.DinRailPanel || enclosureModelView.EnclosureType == EnclosureType.RPM)
                        {
                            accessors.Add(new EnclosureSwitchLegControllerAccessor(enclosureModelView, InputOutputOptionType.SwitchLegOutput, deviceModelView));
                            accessors.Add(new WiredInputSensorAccessor(enclosureModelView, InputOutputOptionType.Input));
                        }
                        // QuantumOutput contributes zero, one or two accessors depending on which
                        // of the two enclosure checks matches.
                        break;
                    case DomainObjectFramework.DeviceClass.ESNPanelOutput:
                    case DomainObjectFramework.DeviceClass.SurfaceMountPanelOutput:
                    case DomainObjectFramework.DeviceClass.ESNDinRailPanelOutput:
                    case DomainObjectFramework.DeviceClass.ESNQSWAccessoryPanelOutput:
                    case DomainObjectFramework.DeviceClass.ESNProjectModePanelOutput:
                        // The ESN panel output classes only get accessors when the configured
                        // product is one of the three product lines tested here. Otherwise they
                        // contribute nothing.
                        if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                        {
                            // When the product check passes, the Output accessor is always added
                            // for these classes, before any Input decision.
                            accessors.Add(new EnclosureSwitchLegControllerAccessor(enclosureModelView, InputOutputOptionType.Output, deviceModelView));

                            // Input is never offered for the single model whose Id equals
                            // LQSE0To10VModelInfoID. Every other model continues to the appearance
                            // and DIN-rail checks.
                            if (deviceModelView.ModelInfo.Id != LQSE0To10VModelInfoID)
                            {
                                // Input is added only when the enclosure's appearance is not the
                                // MERPs panel appearance and the enclosure is not a QS DIN-rail
                                // panel. Both must hold.
                                if (!ModelAppearanceType.ESNPanels.MERPs.Equals(enclosureModelView.ModelAppearance) && !enclosureModelView.EnclosureType.IsQSDinRailPanel())
                                {
                                    accessors.Add(new WiredInputSensorAccessor(enclosureModelView, InputOutputOptionType.Input));
                                }
                            }
                        }
                        // These five panel-output classes can therefore yield Output alone, Output
                        // plus Input, or nothing.
                        break;
                    case DomainObjectFramework.DeviceClass.ESNECOPanelOutput:
                        // ESNECO panel outputs are excluded entirely for the product types tested
                        // by IsQuantumResiOrRadioRa3. All other product types get the Output
                        // accessor.
                        if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                        {
                            accessors.Add(new EnclosureSwitchLegControllerAccessor(enclosureModelView, InputOutputOptionType.Output, deviceModelView));
                            // Wired sensors are offered only outside QS DIN-rail panels and only
                            // when the device already has at least one sensor connection.
                            if (!enclosureModelView.EnclosureType.IsQSDinRailPanel() && deviceModelView.SensorConnectionModelViewCollection.Any())
                            {
                                accessors.Add(new WiredInputSensorAccessor(enclosureModelView, InputOutputOptionType.WiredSensors));
                            }
                        }
                        // This case adds Output and, when its checks pass, WiredSensors.
                        break;
                    case DomainObjectFramework.DeviceClass.PanelPowerAndHWgateway:
                        // StandAlone products get a generic Output. Quantum products get
                        // SwitchLegOutput only inside a QS DIN-rail panel. Every other
                        // product/enclosure combination adds nothing.
                        if (GulliverConfiguration.Instance.ProductType.IsStandAloneProduct())
                        {
                            accessors.Add(new EnclosureSwitchLegControllerAccessor(enclosureModelView, InputOutputOptionType.Output, deviceModelView));
                        }
                        else if (GulliverConfiguration.Instance.ProductType.IsQuantumProduct() && enclosureModelView.EnclosureType.IsQSDinRailPanel())
                        {
                            // The Quantum DIN-rail branch uses the SwitchLegOutput option instead
                            // of Output, matching the other DIN-rail controller cases in this
                            // method.
                            accessors.Add(new EnclosureSwitchLegControllerAccessor(enclosureModelView, InputOutputOptionType.SwitchLegOutput, deviceModelView));
                        }
                        // At most one of the two branches can apply, so this case adds zero or one
                        // accessor.
                        break;
                    case DomainObjectFramework.DeviceClass.ESNSWCabinetPanelOutput: //Fallthrough
                    case DomainObjectFramework.DeviceClass.CabinetPanelOutput: //Fallthrough
                    case DomainObjectFramework.DeviceClass.ESNMyRoomPanelOutput: //Fallthrough
                    case DomainObjectFramework.DeviceClass.MyRoomPanelOutput: //Fallthrough
                    case DomainObjectFramework.DeviceClass.LivingDesighnPanelOutput: //Fallthrough
                    case DomainObjectFramework.DeviceClass.DINRailPanelRelayOutput: //Fallthrough
                    case DomainObjectFramework.DeviceClass.ESNCabinetPanelOutput: //Fallthrough
                    case DomainObjectFramework.DeviceClass.ESNLivingDesignPanelOutput: //Fallthrough
                    case DomainObjectFramework.DeviceClass.ESNDINRailPanelRelayOutput:
                        // These cabinet, room and DIN-rail relay panel outputs get nothing under
                        // the StandAlone product type. For all other products they always get
                        // Output.
                        if (GulliverConfiguration.Instance.ProductType != ProductType.StandaloneQS)
                        {
                            accessors.Add(new EnclosureSwitchLegControllerAccessor(enclosureModelView, InputOutputOptionType.Output, deviceModelView));

                            // Input is then added for every enclosure except a
                            // QuantumSwitchBackbox.
                            if (enclosureModelView.EnclosureType != EnclosureType.QuantumSwitchBackbox)
                            {
                                accessors.Add(new WiredInputSensorAccessor(enclosureModelView, InputOutputOptionType.Input));
                            }
                        }
                        // The result for these classes is nothing, Output alone, or Output
                        // followed by Input.
                        break;
                    case DomainObjectFramework.DeviceClass.ESNBallastDecoderDimmerOutput:
                        // Ballast decoder dimmer outputs are unconditional: they always get Output
                        // and Input, whatever the product type or enclosure.
                        accessors.Add(new EnclosureSwitchLegControllerAccessor(enclosureModelView, InputOutputOptionType.Output, deviceModelView));
                        accessors.Add(new WiredInputSensorAccessor(enclosureModelView, InputOutputOptionType.Input));
                        break;
                    case DomainObjectFramework.DeviceClass.DINRailPanelDimmingOutput: //Fallthrough
                    case DomainObjectFramework.DeviceClass.QuantumPanelOutput: //Fallthrough
                    case DomainObjectFramework.DeviceClass.ESNQuantumPanelOutput: //Fallthrough
                    case DomainObjectFramework.DeviceClass.QuantumDINRailPanelOutput: //Fallthrough
                    case DomainObjectFramework.DeviceClass.QuantumCabinetPanelOutput:
                        // These dimming panel outputs require the product type to be exactly
                        // ProductType.Quantum. Other Quantum-family checks used elsewhere do not
                        // apply here.
                        if (GulliverConfiguration.Instance.ProductType == ProductType.Quantum)
                        {
                            accessors.Add(new EnclosureSwitchLegControllerAccessor(enclosureModelView, InputOutputOptionType.Output, deviceModelView));
                        }
                        // Under any other product type these five classes add nothing.
                        break;
                    case DomainObjectFramework.DeviceClass.ESNDaliDecoderOutput:
                        // The DALI decoder output offers SwitchLegOutput only in the
                        // BallastDecoderDimmerFlexPwrEN enclosure type.
                        if (enclosureModelView.EnclosureType == EnclosureType.BallastDecoderDimmerFlexPwrEN)
                        {
                            accessors.Add(new EnclosureSwitchLegControllerAccessor(enclosureModelView, InputOutputOptionType.SwitchLegOutput, deviceModelView));
                        }
                        break;
                    case DomainObjectFramework.DeviceClass.ESNGateway:
                        // The gateway's monitored-areas accessor uses the same three-product-line
                        // gate as the ESN panel outputs. It is bound to the gateway device itself.
                        if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                        {
                            accessors.Add(new NetworkInterfaceAccessor(enclosureModelView, InputOutputOptionType.MonitoredAreasOutput, deviceModelView));
                        }
                        break;
                    case DomainObjectFramework.DeviceClass.PanelInput:
                        // A panel input always offers one enclosure-level Input accessor.
                        accessors.Add(new WiredInputSensorAccessor(enclosureModelView, InputOutputOptionType.Input));
                        break;
                    case DomainObjectFramework.DeviceClass.HVACOutput:
                        // HVAC outputs always get the zone-output accessor, followed by a
                        // temperature-sensor accessor for the see-temp-sensors input option.
                        accessors.Add(new HVACOutputZoneAccessor(enclosureModelView, InputOutputOptionType.HVACZoneOutput));
                        accessors.Add(new HVACTempSensorAccessor(enclosureModelView, InputOutputOptionType.HVACSeeTempSensorsInput));
                        break;
                }

                // Link Adapters
                if (enclosureModelView.EnclosureType == EnclosureType.LinkAdapters && deviceModelView.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.LinkAdapter)
                {
                    // The list keeps the enclosure collection's order, filtered to LinkAdapter
                    // devices, so a device's loop number depends on that ordering.
                    List<DeviceModelViewBase> linkAdapters = new List<DeviceModelViewBase>(enclosureModelView.DeviceModelViewCollection.Where(device => device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.LinkAdapter));
                    // A zero-based index maps to loops 1 to 8. For example, the third link adapter
                    // has index 2 and gets Loop3 with number 3. An index of 8 or more, or -1 if
                    // the device is not found, adds no loop.
                    switch (linkAdapters.IndexOf(deviceModelView))
                    {
                        case 0: accessors.Add(new SwitchLegAccessor(enclosureModelView, InputOutputOptionType.Loop1, 1, new int[] { })); break;
                        case 1: accessors.Add(new SwitchLegAccessor(enclosureModelView, InputOutputOptionType.Loop2, 2, new int[] { })); break;
                        case 2: accessors.Add(new SwitchLegAccessor(enclosureModelView, InputOutputOptionType.Loop3, 3, new int[] { })); break;
                        case 3: accessors.Add(new SwitchLegAccessor(enclosureModelView, InputOutputOptionType.Loop4, 4, new int[] { })); break;
                        case 4: accessors.Add(new SwitchLegAccessor(enclosureModelView, InputOutputOptionType.Loop5, 5, new int[] { })); break;
                        case 5: accessors.Add(new SwitchLegAccessor(enclosureModelView, InputOutputOptionType.Loop6, 6, new int[] { })); break;
                        case 6: accessors.Add(new SwitchLegAccessor(enclosureModelView, InputOutputOptionType.Loop7, 7, new int[] { })); break;
                        // Index 7 is the highest mapped position. Any later adapter in the same
                        // enclosure gets no loop accessor from this switch.
                        case 7: accessors.Add(new SwitchLegAccessor(enclosureModelView, InputOutputOptionType.Loop8, 8, new int[] { })); break;
                    }
                    //Wired Input for last device in inlegrated QLAA Enclosure model.Last device only since we need 8 loads QL, and also need model (wall station/remoter)
                    if (linkAdapters.Any() && linkAdapters.Last().Id == deviceModelView.Id && GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                    {
                        // Because of the last-device test, an enclosure with several link adapters
                        // has at most one Input tab from this block.
                        accessors.Add(new WiredInputSensorAccessor(enclosureModelView, InputOutputOptionType.Input));
                    }
                }
            }
            // The list may be empty when nothing matched. It holds accessors in the order they
            // were added: enclosure-device-type results first, then device-class results, then
            // link-adapter results.
            return accessors;
        }

        /// <summary>
        /// Adds two loop accessors (Loop1 and Loop2, numbers 1 and 2, each with { 1, 2 }) and then,
        /// if the product and device-class conditions allow, an enclosure-level Input accessor.
        /// </summary>
        private static void AddEsnEcoAccessorForQuantumResi(EnclosureModelView enclosureModelView, DeviceModelViewBase deviceModelView, IList<InputOutputAccessor> accessors)
        {
            // Both loop accessors are added unconditionally and before the Input check, so every
            // caller gets at least these two.
            accessors.Add(new SwitchLegAccessor(enclosureModelView, InputOutputOptionType.Loop1, 1, new int[] { 1, 2 }));
            accessors.Add(new SwitchLegAccessor(enclosureModelView, InputOutputOptionType.Loop2, 2, new int[] { 1, 2 }));
            // Input requires all of these to hold: the product type is none of StandAlone, MyRoom
            // or QED2, and the device class is none of the five listed.
            if (GulliverConfiguration.Instance.ProductType != ProductType.StandaloneQS && GulliverConfiguration.Instance.ProductType != ProductType.MyRoom && GulliverConfiguration.Instance.ProductType != ProductType.QED2 && deviceModelView.DeviceClassType != DomainObjectFramework.DeviceClass.PowerPackLoadAdcapter
                && deviceModelView.DeviceClassType != DomainObjectFramework.DeviceClass.RelayPackOutput
                && deviceModelView.DeviceClassType != DomainObjectFramework.DeviceClass.SCBMA_TOB
                && deviceModelView.DeviceClassType != DomainObjectFramework.DeviceClass.A0V0To10VDimmer
                && deviceModelView.DeviceClassType != DomainObjectFramework.DeviceClass.LegacyWiredDimmer)
            {
                accessors.Add(new WiredInputSensorAccessor(enclosureModelView, InputOutputOptionType.Input));
            }
        }

        /// <summary>
        /// Builds loop accessors bound to specific ballast links. Exactly two links give two loops,
        /// each tied to its own link. Any other count gives a single Loop1 tied to the first link.
        /// </summary>
        private static void AddEsnEcoAccessor(DeviceModelViewBase deviceModelView, List<LinkModelView> links, IList<InputOutputAccessor> accessors)
        {
            // The enclosure is re-read from the device's parent. The only caller shown runs inside
            // the EnclosureModelView branch of ProvideAccessors, so this cast yields that same
            // enclosure.
            EnclosureModelView enclosureModelView = deviceModelView.ParentModelView as EnclosureModelView;

            // The two-link branch depends on the caller's link order: links[0] becomes Loop1 and
            // links[1] becomes Loop2.
            if (links.Count == 2)
            {
                // Outside a QS DIN-rail panel, the two linked loops are followed by an
                // enclosure-level Input accessor.
                if (!enclosureModelView.EnclosureType.IsQSDinRailPanel())
                {
                    accessors.Add(new SwitchLegAccessor(enclosureModelView, InputOutputOptionType.Loop1, links[0], 1, new int[] { 1, 2 }));
                    accessors.Add(new SwitchLegAccessor(enclosureModelView, InputOutputOptionType.Loop2, links[1], 2, new int[] { 1, 2 }));
                    accessors.Add(new WiredInputSensorAccessor(enclosureModelView, InputOutputOptionType.Input));
                }
                else
                {
                    // Inside a QS DIN-rail panel the device is cast to EnclosureDeviceModelView
                    // for the DRPM accessors, and no Input accessor is added.
                    EnclosureDeviceModelView ederView = (EnclosureDeviceModelView)deviceModelView;
                    accessors.Add(new SwitchLegAccessorForDRPM(ederView, enclosureModelView, InputOutputOptionType.Loop1, links[0], 1, new int[] { 1, 2 }));
                    accessors.Add(new SwitchLegAccessorForDRPM(ederView, enclosureModelView, InputOutputOptionType.Loop2, links[1], 2, new int[] { 1, 2 }));
                }
            }
            else
            {
                // The single-loop path uses loop number 1 with { 1 }, bound to links[0] when a link exists. It is
                // always followed by Input, with no DIN-rail check. For example, one ballast link
                // yields Loop1 and then Input.
                if (links.Count > 0)
                    accessors.Add(new SwitchLegAccessor(enclosureModelView, InputOutputOptionType.Loop1, links[0], 1, new int[] { 1 }));
                accessors.Add(new WiredInputSensorAccessor(enclosureModelView, InputOutputOptionType.Input));
            }
        }
    }
}
