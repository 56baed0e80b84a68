/*
 * Answers questions about a panel enclosure using its model info and its child collections, which
 * are loaded lazily. The enclosure-device, PoE-switch and available-option lists are each created
 * and fetched once, on first access, then kept in fields, so every property that reads them shares
 * the same list. Processors are filtered again from the device list on every read. Type checks
 * mostly compare ModelInfo.EnclosureInfo.EnclosureType, while the network, power and emergency
 * answers walk processors, switches and their PoE ports. TVM and interface figures add up
 * per-device counts over the devices, sorted by Position.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using InterProcessCommunicationClient;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Enclosure
    {
        #region Properties

        /// <summary>
        /// Picks where the description comes from by enclosure type, tested in this order: QS DIN
        /// rail panels build it from this enclosure, third-party panels from the associated
        /// template, network power panels from a lookup in the current UI culture, and every other
        /// type uses the model's own description.
        /// </summary>
        public String Description
        {
            get
            {
                if (ModelInfo.EnclosureInfo.EnclosureType.IsQSDinRailPanel())
                {
                    return FullBelridorModelNumber.GetFullBelridorDescription(this);
                }

                else if (ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.BelridorThirdPartyPanel)
                {
                    // Uses the associated template instead of this enclosure, so the text follows
                    // whichever template is assigned.
                    return FullBelridorModelNumber.GetFullBelridorDescription(AssociatedTemplate);
                }
                else if (ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.PeripheryNetworkPowerPanel)
                {
                    return GetPowerPanelDescription(ModelInfo.EnclosureInfo.EnclosureType, I18NManager.CurrentUICulture);
                }
                return ModelInfo.Description;
            }
        }

        /// <summary>
        /// Created and fetched on the first read, then kept in the field. The getter never returns
        /// null, and later reads reuse the same list without fetching again.
        /// </summary>
        private EnclosureDeviceList ChildEnclosureDevices
        {
            get
            {
                if (childEnclosureDevices == null)
                {
                    childEnclosureDevices = new EnclosureDeviceList(this, "ChildEnclosureDevices");
                    // Fetch first so caller doesn't need to check contents==null to know if 
                    // to call fetch or not
                    childEnclosureDevices.Fetch();
                }
                return childEnclosureDevices;
            }
        }

        private ReadOnlyCollection<Processor> ChildProcessors
        {
            get
            {
                // Built fresh on every read, so changes to the device list show up at once. The
                // cast assumes that any device whose model carries ProcessorInfo is a Processor
                // instance; any other device would make the cast throw an InvalidCastException.
                var childProcessors = new List<Processor>();
                foreach (EnclosureDevice childEnclosureDevice in ChildEnclosureDevices)
                {
                    if (childEnclosureDevice.ModelInfo.ProcessorInfo != null)
                    {
                        childProcessors.Add((Processor)childEnclosureDevice);
                    }
                }
                return childProcessors.AsReadOnly();
            }
        }

        public BelridorObservableReadOnlyCollection<PoESwitch> ObservablePoESwitches
        {
            get
            {
                // Reading this goes through ChildPoESwitches, so the first access also creates and
                // fetches the switch list.
                return ChildPoESwitches.GetObservableContents();
            }
        }

        private PoESwitchList ChildPoESwitches
        {
            get
            {
                if (childPoESwitches == null)
                {
                    childPoESwitches = new PoESwitchList(this, "PoESwitchList");
                    // Fetch first so caller doesn't need to check contents==null to know if 
                    // to call fetch or not
                    childPoESwitches.Fetch();
                }
                return childPoESwitches;
            }
        }

        /// <summary>
        /// Derived types can override this. The base version uses the same create-then-fetch-once
        /// caching as the other child lists.
        /// </summary>
        private protected virtual AvailableOptionList ChildAvailableOptions
        {
            get
            {
                //This is a list of OptionalModelInfo objects. Similar to lists of sensors,
                //shade power etc assigned to the enclosure.
                if (childAvailableOptions == null)
                {
                    childAvailableOptions = new AvailableOptionList(this, "ChildAvailableOption");
                    // Fetch first so caller doesn't need to check contents==null to know if
                    // to call fetch or not
                    childAvailableOptions.Fetch();
                }

                return childAvailableOptions;
            }
        }

        public bool IsEcoSystem
        {
            get { return HasOnlyOneChildEnclosureDevice(EnclosureDeviceType.QuantumEcoSystem); }
        }

        public bool IsDaliBallast
        {
            get { return HasOnlyOneChildEnclosureDevice(EnclosureDeviceType.DaliBallast); }
        }

        public bool IsAutoGeneratedBallast
        {
            get
            {
                if (ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.LPDimming8PoleRackMount)
                {
                    return this.ChildEnclosureDevices.All(device => device.IsAutoGeneratedBallast);
                }
                return false;
            }
        }

        public bool IsQsShade
        {
            // True when the only child device is either a QS shade or a QS shade power
            // supply. A QS shade next to any second device gives false.
            get { return HasOnlyOneChildEnclosureDevice(EnclosureDeviceType.QSShade) || HasOnlyOneChildEnclosureDevice(EnclosureDeviceType.QSShadePowerSupply); }
        }

        public bool IsQsDfc
        {
            get
            {
                return HasOnlyOneChildEnclosureDevice(EnclosureDeviceType.QSDfc);
            }
        }

        public bool HasIncomingEthernetConnection
        {
            get
            {
                // A processor counts only when its own port is assigned to a port that is not
                // reserved. Otherwise the answer comes from each switch's HasIncomingConnection.
                if (ObservableProcessors.Any(proc => proc.PoEPortAssignedTo != null && !proc.PoEPortAssignedTo.IsReserved))
                {
                    return true;
                }
                if (ObservablePoESwitches.Any(poeSwitch => poeSwitch.HasIncomingConnection))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Identify if the processor is connected over the ethernet port or other devices like switch.
        /// </summary>
        public override Boolean IsConnectedOnEthernetConnection
        {
            get
            {
                if (ObservableProcessors.Any(proc => proc.PoEPortAssignedTo != null && !proc.PoEPortAssignedTo.IsReserved))
                {
                    return true;
                }
                // Unlike HasIncomingEthernetConnection, any switch port that is not reserved
                // counts if it has a connection in either direction, outgoing as well as incoming.
                if (ObservablePoESwitches.Any(poeSwitch => poeSwitch.GetPoEPorts().Any(port => !port.IsReserved && (port.AssignedPoEPortConnectable != null || port.PoEPortAssignedTo != null))))
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsPowerRequired
        {
            get
            {
                bool isPowerRequired = false;
                // The branches are tried in order and the first match sets true. Every later test
                // runs only when the ones before it have failed.
                if (this.IsMyRoomXCCCXProc)
                {
                    isPowerRequired = true;
                } //This is the lrp241
                else if (ObservablePoESwitches.Any(poeSwitch => poeSwitch.GetPoEPorts().All(port =>
                                port.PoEPortAssignedTo == null && port.AssignedPoEPortConnectable == null)))
                {
                    // Reached when some switch has no port assigned in either direction. A switch
                    // with no ports at all also passes, because All is true on an empty set.
                    isPowerRequired = true;
                }
                //This is the lrp211
                else if (ObservablePoESwitches.Any(poeSwitch => poeSwitch.GetPoEPorts().All(port =>
             port.PoEPortAssignedTo != null && (port.PoEPortAssignedTo.BelridorParent as PoESwitch)?.SwitchType == SwitchType.EthernetSwitch320)))
                {
                    // Every port of some switch must be fed from a port whose parent switch is an
                    // EthernetSwitch320. One unassigned port makes All false for that switch.
                    isPowerRequired = true;
                }
                //This is the lrp211it
                else if (ObservablePoESwitches.Any(poeSwitch => poeSwitch.GetPoEPorts().All(port =>
              (port.AssignedPoEPortConnectable as PoEPort)?.BelridorParent is PoESwitch poe && poe.SwitchType == SwitchType.EthernetSwitch320)))
                {
                    // The same test seen from the other side: each port's outgoing connectable
                    // must be a PoEPort that belongs to an EthernetSwitch320 switch. A null
                    // connectable fails the pattern match.
                    isPowerRequired = true;
                }
                return isPowerRequired;
            }

        }

        public bool IsRefereneceTextRequired
        {
            get
            {
                bool isReferenceTextRequired = false;

                // True when some switch has every port in use: fed, feeding another port, or
                // linked to the building network. A switch with no ports also satisfies All.
                if (ObservablePoESwitches.Any(poeSwitch => poeSwitch.GetPoEPorts().All(port =>
                port.PoEPortAssignedTo != null || port.AssignedPoEPortConnectable != null || port.IsConnectedToBuildingNetwork)))
                {
                    isReferenceTextRequired = true;
                }
                return isReferenceTextRequired;
            }
        }

        public bool IsConnectedToBuildingNetwork

        {
            get
            {
                // One building-network port on any switch is enough. This differs from
                // IsRefereneceTextRequired, which needs every port of a switch to be in use.
                return this.ObservablePoESwitches.Any(poESwitch => poESwitch.ObservablePoEPorts.Any(poEPort => poEPort.IsConnectedToBuildingNetwork));
            }
        }

        /// <summary>
        /// gets if the Enclosure supports Power Over Ethernet or not
        /// </summary>
        public override bool IsPowerOverEthernetSupported
        {
            get
            {
                bool isPoESupported = false;
                // Athena DIN rail panels decide this from the components fitted to them, so adding
                // or removing a processor or PoE switch component changes the answer. Other panels
                // take the value from their model info.
                if (ModelInfo.IsAthenaDinRailPanel())
                {
                    isPoESupported = ObservablePanelComponents.Any(component => component.ComponentModelInfo.IsProcessorOrPoESwitch());
                }
                else
                {
                    isPoESupported = ModelInfo.IsPowerOverEthernetSupported();
                }
                return isPoESupported;
            }
        }

        public override bool HasPoESwitch
        {
            get
            {
                // Reading this triggers the one-time fetch of the switch list.
                return ObservablePoESwitches.Any();
            }
        }


        #endregion Properties

        public DeviceTemplateReadOnly AssociatedTemplate
        {
            get
            {
                // With no template reference set yet, this returns null and does not create a
                // loader.
                if (lazyLoadedAssociatedDeviceTemplate == null)
                    return null;

                return lazyLoadedAssociatedDeviceTemplate.Value;
            }
            private set
            {
                // Later sets reuse the existing lazy reference; a new one is created only on the
                // first set.
                if(lazyLoadedAssociatedDeviceTemplate != null)
                    lazyLoadedAssociatedDeviceTemplate.Value = value;
                else
                {
                    lazyLoadedAssociatedDeviceTemplate = new ReferenceLazyLoad<uint, ObjectType, DeviceTemplateReadOnly>(value);
                }

            }
        }

        #region HELPERS

        public bool HasOnlyOneChildEnclosureDevice(EnclosureDeviceType encDeviceType)
        {
            // Needs exactly one child device, and it must be of the given type. For example, a
            // single emergency override controller makes IsQed true, but the same controller plus
            // any second device makes it false.
            return (ChildEnclosureDevices != null && ChildEnclosureDevices.Count == 1 && HasChildEnclosureDevice(encDeviceType));
        }

        public bool HasChildEnclosureDevice(EnclosureDeviceType encDeviceType)
        {
            if (ChildEnclosureDevices != null)
            {
                // A linear scan that stops at the first match. An empty device list returns false.
                for (Int32 deviceCount = 0; deviceCount < ChildEnclosureDevices.Count; deviceCount++)
                {
                    if (ChildEnclosureDevices[deviceCount].ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == encDeviceType)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        internal int? GetVoltageForProcessor()
        {
            int? voltage = null;
            // Only power panels produce a voltage; every other enclosure type returns null.
            // Generic power panels that have a model solution use the generic panel voltage
            // constant, cast to int; other power panels use the solution's SupportedVoltage.
            if (ModelInfo.EnclosureInfo.EnclosureType.IsAPowerPanel())
            {
                voltage = IsGenericPowerPanel ? (int)PowerPanelModelSolution.GenericPanelVoltage : PowerPanelModelSolution?.SupportedVoltage;
            }
            return voltage;
        }

        internal bool IsGenericPowerPanel
        {
            get
            {
                // This also requires a model solution. A panel of the generic type that has no
                // solution is therefore false here, while IsGenericPanel still reports true for
                // it.
                return ModelInfo != null && ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.GenericPowerPanel && PowerPanelModelSolution != null;
            }
        }

        public bool IsQed
        {
            get
            {
                return HasOnlyOneChildEnclosureDevice(EnclosureDeviceType.Qed);
            }
        }

        public bool IsModularPanel
        {
            // Modular means the model defines at least one device position. A model with an empty
            // position list is not modular.
            get { return ModelInfo.EnclosureInfo.EnclosureDevicePositionInfos.Count > 0; }
        }

        public bool IsLPDimmingPanel
        {
            get { return ModelInfo.EnclosureInfo != null && ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.LPDimmingPanel; }
        }

        public bool IsSpecGradePanel
        {
            get { return ModelInfo.EnclosureInfo != null && ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.SpecGradeModularControlPanel; }
        }

        public bool IsXPPanel
        {
            get { return ModelInfo.EnclosureInfo != null && ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.XP; }
        }

        public bool IsGPPanel
        {
            get { return ModelInfo.EnclosureInfo != null && ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.GlobalProcessor; }
        }

        /// <summary>
        /// This property signifies if the current panel is QS Din Rail Panel or not
        /// </summary>
        public bool IsQSDinRailPanel
        {
            get { return ModelInfo.EnclosureInfo != null && ModelInfo.EnclosureInfo.EnclosureType.IsQSDinRailPanel(); }
        }

        /// <summary>
        /// This property signifies if the current panel is Resi Din Rail Panel or not
        /// </summary>
        public bool IsResiDinRailPanel
        {
            get { return ModelInfo.EnclosureInfo != null && ModelInfo.EnclosureInfo.EnclosureType.IsResiDinRailPanel(); }
        }

        public bool IsDinRailPanel
        {
            get { return ModelInfo.EnclosureInfo != null && ModelInfo.EnclosureInfo.EnclosureType.IsDinRailPanel(); }
        }

        /// <summary>
        /// This property signifies if the current panel is LV Resi Din Rail Panel or not
        /// </summary>
        public bool IsLVDinRailPanel
        {
            get { return ModelInfo.EnclosureInfo !=null && this.ModelInfo.IsLVResiDinPanel(); }
        }

        public bool Is120VQSDinRailPanel
        {
            get { return ModelInfo.EnclosureInfo != null && ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.QS120DinRailCabinet; }
        }

        /// <summary>
        /// This signifies if the current enclosure type is a type of a 
        /// container or not
        /// </summary>
        public bool IsContainerPanel
        {
            get
            {
                // QS DIN rail panels count as containers even when their type is not marked as a
                // device container.
                return IsQSDinRailPanel || (ModelInfo.EnclosureInfo != null && ModelInfo.EnclosureInfo.EnclosureType.IsDeviceContainer());
            }
        }

        /// <summary>
        /// Check if the current panel is BELRIDOR_THIRDPARTY_PANEL or not
        /// </summary>
        public bool IsThirdPartyPanel
        {
            get
            {
                return (ModelInfo.EnclosureInfo != null && ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.BelridorThirdPartyPanel);
            }
        }

        /// <summary>
        /// This property signifies if the current enclosure is Power Over Ethernet only.
        /// </summary>
        public bool IsPowerOverEthernetOnlyPanel
        {
            get
            {
                // Both the PoE-only panel type and the ATHENA6 panel type count. Any other type,
                // or missing enclosure info, gives false.
                return ModelInfo.EnclosureInfo != null && 
                    (ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.PowerOverEthernetPanel ||
                    ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.ATHENA6PanelPanel);
            }
        }

        public bool IsLegacyGPPanel
        {
            get
            {
                // All three legacy RadioRA2 checks first need the main-repeater enclosure type;
                // then they tell the variants apart by family category. Unlike the GP check, the
                // LP and XP checks also need a matching child device.
                if (this.modelInfo.EnclosureInfo != null && this.modelInfo.EnclosureInfo.EnclosureType == EnclosureType.RadioRA2MainRepeater)
                {
                    return this.modelInfo.FamilyCategoryInfoList.Any(family => family.FamilyGroupType == FamilyGroupType.RadioRA2ProcField);
                }
                return false;
            }
        }
      
        public bool IsLegacyLPPanel
        {
            get
            {
                if (this.modelInfo.EnclosureInfo != null && this.modelInfo.EnclosureInfo.EnclosureType == EnclosureType.RadioRA2MainRepeater)
                {
                    if (this.modelInfo.FamilyCategoryInfoList.Any(family => family.FamilyGroupType == FamilyGroupType.RadioRA2Lumarea))
                    {
                        // The first read of the child devices here can trigger the one-time fetch.
                        return this.ChildEnclosureDevices.Any(device => device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceSecondaryType == EnclosureDeviceSecondaryType.ShadePowerSupply);
                    }
                }
                return false;
            }
        }

        public bool IsLegacyXPPanel
        {
            get
            {
                if (this.modelInfo.EnclosureInfo != null && this.modelInfo.EnclosureInfo.EnclosureType == EnclosureType.RadioRA2MainRepeater)
                {
                    if (this.modelInfo.FamilyCategoryInfoList.Any(family => family.FamilyGroupType == FamilyGroupType.RadioRA2Centraleclips))
                    {
                        return this.ChildEnclosureDevices.Any(device => device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceSecondaryType == EnclosureDeviceSecondaryType.ARDIP);
                    }
                }
                return false;
            }

        }

        public bool IsGenericPanel
        {
            get
            {
                return ModelInfo.EnclosureInfo != null && ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.GenericPowerPanel;
            }
        }

        public bool IsHighVoltageLegacyPanel
        {
            get
            {
                if (this.modelInfo.EnclosureInfo != null && this.modelInfo.EnclosureInfo.EnclosureType == EnclosureType.RadioRA2MainRepeater)
                {
                    // Any modular-interface device, including the sensor-input variant, marks a
                    // main repeater as high-voltage legacy. No family category check is made.
                    return this.ChildEnclosureDevices.Any(device => device.EnclosureDeviceType.IsModularInterface() || device.EnclosureDeviceType == EnclosureDeviceType.ModularInterfaceSensorInput);
                }
                return false;
            }

        }

        public bool IsShadePowerSupply
        {
            get
            {
                return ObservableEnclosureDevices.Any(device => device.IsShadePowerSupply);
            }
        }

        public bool IsProcessor
        {
            get
            {
                // Unlike IsProcessorConnectedToEmergencyPort, this only asks whether any processor
                // exists, not whether it is wired.
                return ModelInfo.EnclosureInfo != null && ObservableProcessors.Any();
            }
        }

        public bool IsServerOrPC
        {
            get
            {
                return ModelInfo.EnclosureInfo != null && (ModelInfo.EnclosureInfo.EnclosureType.IsServer() ||
                ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.PC);
            }
        }

        public bool IsLegacyPanel
        {
            get
            {
                // Evaluated left to right and stops at the first true, so the legacy checks that
                // read child devices run only when the plain type checks fail.
                return IsXPPanel || IsGPPanel || IsLPDimmingPanel || IsSpecGradePanel || IsHighVoltageLegacyPanel || IsGenericPanel || IsLegacyGPPanel || IsLegacyLPPanel || IsLegacyXPPanel;
            }
        }

        public bool IsMyRoomXCCCXProc => ObservableEnclosureDevices.Any(d => d.DeviceClassType.IsJanusProcessorMyRoomXC());

        /// <summary>
        /// Gets the maximum TVM count possible for this Panel
        /// </summary>
        public uint MaximumTVMCount
        {
            get
            {
                uint maxTVMCount = 0;
                // Unsupported panels always report 0. Otherwise generic panels, then panels with a
                // model solution, then TVM kits are tried in that order, and a supported panel
                // that matches none of them also gives 0.
                if (IsTVMSupported)
                {
                    if (IsGenericPanel)
                    {
                        // Counts switch-leg controllers across all devices. For example, two
                        // devices with 3 and 4 controllers give a maximum of 7.
                        maxTVMCount = (uint)ObservableEnclosureDevices.SelectMany(ed => ed.ObservableSwitchLegControllers).Count();
                    }
                    else if (PowerPanelModelSolution != null)
                    {
                        maxTVMCount = PowerPanelModelSolution.MaximumTVMCountForPanel;
                    }
                    else if (ChildEnclosureDevices.Any(device => device.IsTVMKit))
                    {
                        //Max of 12 TVM interfaces are allowed in TVM Kit
                        maxTVMCount = MaxNumberOfTVMInterfacesInTVMKit;
                    }
                }
                return maxTVMCount;
            }
        }

        /// <summary>
        /// Gets the Total number of available TVM count on this Panel
        /// This is computed based on the product type.
        /// If the Product type is Resi Quantum/Radio RA3, TVM are computed on Per Device basis else the entire Panel
        /// </summary>
        public uint TotalTVMOnPanel
        {
            get
            {
                uint totalTvmCountOnPanel = 0;
                if (IsTVMSupported)
                {
                    //Consolidating the computation of TVM on Panel level for Resi Quantum / Radio RA3 .i.e. common logic for all Panel types
                    //because TVM can be added from anywhere on Panel in Resi Quantum / Radio RA3
                    //whereas in other products TVM can be added on one Device & used for another Device.
                    if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                    {
                        // Devices are sorted by Position before counting, so GetTVMCountForDevices
                        // sees them in physical order.
                        List<EnclosureDevice> devices = GetEnclosureDevices().OrderBy(device => device.Position).ToList();
                        totalTvmCountOnPanel = GetTVMCountForDevices((devices));
                    }
                    //Critical bug fix - For Resi Quantum/Radio RA3 design, TVM Lock downwards itself
                    //because Device ordering changes during TVM propogation.i.e. GPs are placed after TVM generating devices.
                    else
                    {
                        // For these product types the total is the used count, which does not
                        // depend on device order.
                        totalTvmCountOnPanel = UsedTVMOnPanel;
                    }
                }
                return totalTvmCountOnPanel;
            }
        }

        /// <summary>
        /// Gets the Used TVM count on this Panel entire Panel
        /// </summary>
        public uint UsedTVMOnPanel
        {
            get
            {
                uint usedTVMOnPanel = 0;
                if (IsTVMSupported)
                {
                    // Sorting does not change the sum. It only keeps the walk in the same order as
                    // the total computed above.
                    List<EnclosureDevice> devices = GetEnclosureDevices().OrderBy(device => device.Position).ToList();
                    for (int i = 0; i < devices.Count; i++)
                    {
                        usedTVMOnPanel += devices[i].UsedTVMCount;
                    }
                }
                return usedTVMOnPanel;
            }
        }

        /// <summary>
        /// Gets the used interfaces count on Panel
        /// </summary>
        public uint UsedInterfacesOnPanel
        {
            get
            {
                uint usedInterfacesOnPanel = 0;
                // Unlike UsedTVMOnPanel, this is not gated by IsTVMSupported, so it adds up
                // UsedInterface on every panel type. With no devices it gives 0.
                List<EnclosureDevice> devices = GetEnclosureDevices().OrderBy(device => device.Position).ToList();
                for (int i = 0; i < devices.Count; i++)
                {
                    usedInterfacesOnPanel += devices[i].UsedInterface;
                }
                return usedInterfacesOnPanel;
            }
        }

        /// <summary>
        /// Gets if TVM is supported on this Panel or not
        /// TVM/Microjunction/Assessory is not supported on Generation Panels and Ax V2.
        /// </summary>
        public bool IsTVMSupported
        {
            // Both the model flag and the panel type must allow TVM. A missing model solution does
            // not block support; only an AxV2 solution does.
            get { return ModelInfo.EnclosureInfo.IsTVMSupported && (PowerPanelModelSolution == null || PowerPanelModelSolution.PanelType != PanelType.AxV2); }
        }

        /// <summary>
        /// Checks whether the given Panel is Belridor Eliminator Panel or not
        /// </summary>
        public bool IsTelneriaEliAssigned
        {
            get
            {
                bool isTelneriaEliAssigned = false;
                // Collects sensors matching IsBelridorEliminator from the two indexing controller
                // types. One non-null result is enough for true.
                if (GetEnclosureDevices().Where(device => device.EnclosureDeviceType == EnclosureDeviceType.IndexingSharpStarController ||
                                                          device.EnclosureDeviceType == EnclosureDeviceType.IndexingRandomStarController)
                                                          .SelectMany(device => device.GetAssignedSensors(SensorTypes.IsBelridorEliminator)).FirstOrDefault() != null)
                {
                    isTelneriaEliAssigned = true;
                }
                return isTelneriaEliAssigned;
            }
        }

        public bool HasAWNEmergencyFixture
        {
            get
            {
                PegasusLink link = this.PegasusLink;
                // With no link, the null-conditional chain gives null and ?? turns it into false.
                // The cast in SelectMany matches the type test made in Where just before it.
                return link?.DevicesOnLink
                    .Where(device => device is EnclosureDevice ed && ed.EnclosureDeviceType == EnclosureDeviceType.EmergencyInterfaceController)
                    .SelectMany(ln => ((EnclosureDevice)ln).ObservableEmitterControllers)
                    .Any(emController => emController.AssignedZonable != null
                        && emController.AssignedZonable.EmergencyModeType.IsEmergencyModeType()) ?? false;
            }
        }

        public bool IsProcessorConnectedToEmergencyPort
        {
            get
            {
                // Switch ports are checked first; if any switch port is fed from an emergency
                // port, the processors are never looked at. Unassigned ports count as
                // non-emergency through ?? false.
                if (!this.ObservablePoESwitches.SelectMany(poESwitch => poESwitch.GetPoEPorts()).Any(p => p.PoEPortAssignedTo?.IsEmergency ?? false))
                {
                    return this.ObservableProcessors.Any(p => p.PoEPortAssignedTo?.IsEmergency ?? false);
                }

                return true;
            }
        }

        public bool HasModuleWireHarness
        {
            get
            {
               
                    // The first read works out the value from the available options and stores it
                    // in the nullable field. Later reads return the stored value without checking
                    // the options again.
                    if (hasModuleWireHarness == null)
                        hasModuleWireHarness = HasWireHarness(AvailableOptionalModelType.ModuleWireHarness);
                    return hasModuleWireHarness.Value;      //If Panelconfiguration depends on whether panels has wire haress or not

            }
            set
            {
                SetProperty("HasModuleWireHarness", value);
            }
        }

        public bool IsDPMWireHarnessSupported
        {
            get
            {
                // Support depends only on the model, not on the options actually fitted to this
                // enclosure.
                return ModelInfo.IsDRPResi() || ModelInfo.IsAFCIDinRailPanel();
            }
        }
        #endregion HELPERS
    }
}
