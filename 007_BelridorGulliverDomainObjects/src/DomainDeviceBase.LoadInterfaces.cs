/*
 * Chooses load-interface solutions for a device's switch-leg controllers, assigns and removes
 * plug-in power supplies, and sets emergency modes on zones by building command objects and
 * calling Execute on them. It also works out where the device sits on its communication link and
 * revalidates the areas the device controls when button groups change. Devices with one switch-leg
 * controller read the flat SingleSWLCLoadInterfaceResults list. Devices with several read
 * MultiSWLCLoadInterfaceResult, keyed by output number. Link order comes from the direct link
 * order number or from walking the TLink/TLinkNode tree up and down.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Serialization;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.Utilities;
    using Belridor.Gulliver.InfoObjects.ModelInfo;

    /// <summary>
    /// DomainDeviceBase class.
    /// </summary>
    public abstract partial class DomainDeviceBase : AssignableObjectBase, IAssociationObject<DomainDeviceBase, PowerSupplyOutput>
    {
        #region ActiveModelInfo

        #region LoadInterfaceCalculationResults

        /// <summary>
        /// Select the appropriate AutoModelInfo based on
        /// the following order
        /// 1) Device + Required LI solution (LI list does not change when LI is assigned)
        /// 2) Device + None LI solution
        /// 3) Device + Required LI solution
        /// </summary>
        /// <remarks> This method should be called AFTER setting the AutoMode to true</remarks>
        protected void SelectTheAppropriateAutoModel()
        {
            // Always indexes the first controller, so the device needs at least one; the flag is
            // cleared first so a stale invalid mark never survives reselection.
            this.ChildSwitchLegControllers[0].IsInvalidLoadInterfaceSolution = false;
            if (this.SingleSWLCLoadInterfaceResults.Count > 0)
            {
                // Only results whose device model is in CompatibleModelInfos are ranked in both
                // passes below.
                var lstSWLCResultsCompatibleWithSelectedModel = this.SingleSWLCLoadInterfaceResults.Where(x => this.CompatibleModelInfos.Contains(x.DeviceModelInfo)).ToList();
                // First pass: take the solutions with no load interface and a positive controlling
                // power, and pick the lowest power. Ties go to the current model, then to the
                // lowest model number base. For example, entries with 600 and 1000 give 600.
                var result = lstSWLCResultsCompatibleWithSelectedModel
                    .Where(a => a.LoadInterfaceModelInfo == null && a.MaxControllingPower > 0)
                    .OrderBy(a => a.MaxControllingPower)
                    .ThenByDescending(b => b.DeviceModelInfo == this.ModelInfo)
                    .ThenBy(c => c.DeviceModelInfo.BelridorModelNumberBase).FirstOrDefault();
                // Second pass, used only when no interface-free solution qualifies: pick the
                // lowest positive MaxInterfacePower. Ties prefer the current model paired with the
                // controller's current power booster.
                if (result == null)
                {                    
                    result = lstSWLCResultsCompatibleWithSelectedModel
                    .Where(z => z.MaxInterfacePower > 0)
                    .OrderBy(a => a.MaxInterfacePower)
                    .ThenByDescending(b => b.DeviceModelInfo == this.ModelInfo && b.LoadInterfaceModelInfo == this.ChildSwitchLegControllers[0].PowerBoosterModelInfo)
                    .ThenBy(c => c.DeviceModelInfo.BelridorModelNumberBase).FirstOrDefault();
                }
                // Falls back to the first raw result, which may not be in the compatible set, when
                // neither pass finds anything; the list is non-empty here because of the count
                // check above.
                if (result != null)
                {
                    this.UpdateLoadInterfaceForDevice(
                        this.ChildSwitchLegControllers[0].OutputNumber, result.DeviceModelInfo, result.LoadInterfaceModelInfo, result.LoadInterfaceQuantity);
                }
                else
                {
                    this.UpdateLoadInterfaceForDevice(
                      this.ChildSwitchLegControllers[0].OutputNumber, this.SingleSWLCLoadInterfaceResults[0].DeviceModelInfo, this.SingleSWLCLoadInterfaceResults[0].LoadInterfaceModelInfo, this.SingleSWLCLoadInterfaceResults[0].LoadInterfaceQuantity);
                }                
            }
        }

        /// <summary>
        /// Update Load Interface for Device with the Specified Model
        /// </summary>
        /// <param name="loadInterfaceResult">The Load interface result.</param>
        /// <param name="modelInfo">The model information.</param>
        private void UpdateLoadInterfaceOfDeviceWithModelInfo(LoadInterfaceCalculationResult loadInterfaceResult, ModelInfo modelInfo)
        {
            // A null result assigns the model with no load interface and a quantity of 0.
            if (loadInterfaceResult != null)
            {
                this.UpdateLoadInterfaceForDevice(
                    this.ChildSwitchLegControllers[0].OutputNumber, modelInfo, loadInterfaceResult.LoadInterfaceModelInfo, loadInterfaceResult.LoadInterfaceQuantity);
            }
            else 
            {
                this.UpdateLoadInterfaceForDevice(this.ChildSwitchLegControllers[0].OutputNumber, modelInfo, null, 0);
            }
        }

        /// <summary>
        /// Gets the compatible load interface list for single switch leg controller devices
        /// </summary>
        /// <returns>The list of compatible load interfaces</returns>
        private System.Collections.ObjectModel.ReadOnlyCollection<ModelInfo> GetCompatibleLoadInterfaceListForDevice()
        {
            // Only results for the device's current ModelInfo count. A null load interface (no
            // interface needed) is allowed and, like every entry, is added at most once.
            List<ModelInfo> lstCompatibleLoadInterfaces = new List<ModelInfo>();
            foreach (SingleSwitchlegLoadInterfaceCalculationResult calcRes in this.SingleSWLCLoadInterfaceResults)
            {
                if(calcRes.DeviceModelInfo == this.ModelInfo &&
                    !lstCompatibleLoadInterfaces.Contains(calcRes.LoadInterfaceModelInfo))
                {
                    if (calcRes.LoadInterfaceModelInfo == null ||
                        DomainObjectUtilities.IsInterfaceAllowed(calcRes.LoadInterfaceModelInfo))
                    {
                        lstCompatibleLoadInterfaces.Add(calcRes.LoadInterfaceModelInfo);
                    }
                }
            }
            return lstCompatibleLoadInterfaces.AsReadOnly();
        }        

        /// <summary>
        /// Gets the compatible load interface list for the specified switch leg controller
        /// </summary>        
        /// <param name="outputNumber">The output number</param>        
        /// <returns>The list of compatible load interfaces</returns>
        internal System.Collections.ObjectModel.ReadOnlyCollection<ModelInfo> GetCompatibleLoadInterfaceListForSwitchLegController(ushort outputNumber)
        {
            // The single-controller list is used only when the requested output is the one
            // controller's output; any other output number falls through to the keyed
            // multi-controller results.
            if (this.ChildSwitchLegControllers.Count == 1 && this.ChildSwitchLegControllers[0].OutputNumber == outputNumber)
            {
                // Single switch leg controller devices
                return this.GetCompatibleLoadInterfaceListForDevice();
            }
            else
            {
                // Multiple switch leg controller devices
                List<ModelInfo> lstCompatibleLoadInterfaces = new List<ModelInfo>();
                // An output number with no entry in the dictionary yields an empty list, and the
                // project is then never fetched.
                if (this.MultiSWLCLoadInterfaceResult.ContainsKey(outputNumber))
                {
                    Project project = Project.Fetch();
                    foreach (MultiSwitchlegLoadInterfaceCalculationResult calcRes in this.MultiSWLCLoadInterfaceResult[outputNumber])
                    {                 
                        if (!lstCompatibleLoadInterfaces.Contains(calcRes.LoadInterfaceModelInfo))
                        {
                            // Because && binds tighter than ||, a null interface passes, and any
                            // other interface must be both allowed for the user channel and
                            // accepted by the project's model filter.
                            if(calcRes.LoadInterfaceModelInfo == null ||
                                ProductInfoHelper.IsModelInfoAllowedForUserChannel(calcRes.LoadInterfaceModelInfo)
                                && project.IsModelFiltered(calcRes.LoadInterfaceModelInfo))
                            {
                                if (calcRes.LoadInterfaceModelInfo == null ||
                                DomainObjectUtilities.IsInterfaceAllowed(calcRes.LoadInterfaceModelInfo))
                                {
                                    // When no controller has this output number, swlc is null and
                                    // the emergency check below returns true.
                                    SwitchLegController swlc = ChildSwitchLegControllers.FirstOrDefault(slc => slc.OutputNumber == outputNumber);

                                    if (this.IsInterfaceCompatibleWithEmergencyController(calcRes.LoadInterfaceModelInfo, swlc))
                                    {
                                        lstCompatibleLoadInterfaces.Add(calcRes.LoadInterfaceModelInfo);
                                    }
                                }
                            }
                        }
                    }
                }                
                return lstCompatibleLoadInterfaces.AsReadOnly();
            }
        }

        /// <summary>
        /// Method to verify if the load interface can control normal load when the Emergency mode is active
        /// </summary>
        /// <param name="interfaceModelInfo">The load interface ModelInfo</param>
        /// <param name="switchLegController">The SwitchLegController</param>
        /// <returns>boolean returns true if the swlc type and the LI is compatible</returns>
        internal bool IsInterfaceCompatibleWithEmergencyController(ModelInfo interfaceModelInfo, SwitchLegController switchLegController)
        {
            // Rejects only one case. The device must be an emergency controller whose model can
            // drive normal loads through an interface, and the controller's assigned switch leg
            // must not be in an emergency mode. The interface must also be missing or unable to
            // drive a normal load with an emergency controller. Every other combination, including
            // a null controller or switch leg, returns true.
            if (this.IsEmergencyController && this.ModelInfo.CanControlNormalLoadsWithInterfaceWhenEmergency() &&
                switchLegController != null &&
                switchLegController.AssignedSwitchLeg != null &&
                !switchLegController.AssignedSwitchLeg.EmergencyModeType.IsEmergencyModeType() &&
                ( interfaceModelInfo == null ||
                !interfaceModelInfo.CanControlNormalLoadWithEmergencyController()))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the load interface solution for the specified device and CurrentSWLC
        /// </summary>
        /// <param name="modelInfo">The model info</param>
        /// <param name="currentSWLC">The CurrentSWLC</param>
        /// <returns>The load interface calculation result</returns>
        protected LoadInterfaceCalculationResult GetLoadInterfaceSolutionForDevice(ModelInfo modelInfo, SwitchLegController currentSWLC)
        {
            // Returns null for devices with more than one switch-leg controller or when no result
            // matches the model's Id.
            LoadInterfaceCalculationResult applicableSolution = null;

            if (this.ChildSwitchLegControllers.Count <= 1)
            {
                //Get the load interface solutions for device with the current modelinfo.
                var SWLCLIResultsAvailable = SingleSWLCLoadInterfaceResults.Where(slcr => slcr.DeviceModelInfo.Id == modelInfo.Id).ToList();
                if (SWLCLIResultsAvailable != null && SWLCLIResultsAvailable.Count > 0)
                {
                    //If load interface solution available, then check if powerboostermodelinfoes match.
                    applicableSolution = SWLCLIResultsAvailable.FirstOrDefault(slcr => slcr.LoadInterfaceModelInfo == null);
                    // currentSWLC is only dereferenced when no interface-free solution exists, so
                    // callers must pass a non-null controller in that case.
                    if (applicableSolution == null && currentSWLC.PowerBoosterModelInfo != null)
                    {
                        // Matches by Id against the controller's current power booster, keeping
                        // the existing interface when the model supports it.
                        applicableSolution = SWLCLIResultsAvailable.FirstOrDefault(slcr => slcr != null && slcr.LoadInterfaceModelInfo?.Id == currentSWLC.PowerBoosterModelInfo?.Id);
                    }

                    // If still not found, then use the first one.
                    if (applicableSolution == null)
                    {
                        applicableSolution = SWLCLIResultsAvailable[0];
                    }
                }
            }

            return applicableSolution;
        }

        /// <summary>
        /// Gets the device for the specified load interface
        /// </summary>
        /// <param name="loadInterfaceInfo">The load interface model info</param>
        /// <returns>The device model info</returns>
        public ModelInfo GetDeviceForLoadInterfaceSolution(ModelInfo loadInterfaceInfo)
        {
            // Returns the device model of the first result whose load interface Id matches. A null
            // argument matches the first result that has no interface. Multi-controller devices
            // and unmatched interfaces give null.
            if (this.ChildSwitchLegControllers.Count <= 1)
            {
                foreach (SingleSwitchlegLoadInterfaceCalculationResult calcRes in this.SingleSWLCLoadInterfaceResults)
                {
                    if (calcRes.LoadInterfaceModelInfo != null)
                    {
                        if (loadInterfaceInfo != null && calcRes.LoadInterfaceModelInfo.Id == loadInterfaceInfo.Id)
                        {
                            return calcRes.DeviceModelInfo;
                        }
                    }
                    else
                    {
                        if (loadInterfaceInfo == null)
                        {
                            return calcRes.DeviceModelInfo;
                        }
                    }
                }
            }
            return null;
        }
        #endregion LoadInterfaceCalculationResults

        #endregion ActiveModelInfo

        /// <summary>
        /// Sort the Device bases on the ancestors sort order
        /// </summary>
        /// <param name="deviceToCompare">The DeviceToCompare</param>
        /// <returns>comparison result</returns>          
        /// <remarks>
        /// Let us suppose the LINK is as follows
        /// 
        /// GATEWAY
        /// \_ TLINK [2]
        /// \_ DIMMER A [2]
        /// \_ DIMMER B [1]
        /// 
        /// If we call SortingResult <- (Device A).CompareDeviceByCalculatedSortOrder(Device B) the
        /// 1) we compare TLINK [2] <=> TLINK [2]
        /// 2) since both are same we move on to the next entry
        /// 3) we compare DimmerA [2] <=> DimmerB [1].
        /// 
        /// Since DimmerA > DimmerB the SortingResult > 0.
        /// 
        /// The return should be 
        /// 1 -> First device comes after the other device
        /// 0 -> the two device are equivalent
        /// -1 -> First device comes before the other device
        /// </remarks>
        public int CompareDeviceByCalculatedSortOrder(ILinkAssignable deviceToCompare)
        {
            // Despite the names, the result is this device's ancestor list compared with the
            // argument's, so a positive value puts this device after the other one.
            List<int> firstDeviceAncestors = deviceToCompare.AncestorSortOrderList;
            List<int> secondDeviceAncestors = this.AncestorSortOrderList;

            var minCount = Math.Min(secondDeviceAncestors.Count, firstDeviceAncestors.Count);
            for (int i = 0; i < minCount; i++)
            {
                if (secondDeviceAncestors[i] != firstDeviceAncestors[i])
                {
                    // Returns the raw difference rather than -1 or 1. For example, this [2,2]
                    // against [2,1] returns 1, and [5] against [2] returns 3; callers should test
                    // only the sign.
                    return secondDeviceAncestors[i] - firstDeviceAncestors[i];
                }
            }

            // When one path is a prefix of the other, the shorter path sorts first. For example,
            // [2] against [2,3] returns -1.
            return secondDeviceAncestors.Count - firstDeviceAncestors.Count;
        }

        #region IPlugInPowerSupplyExtensibility

        /// <summary>
        /// Creates and assign power supply to device with default power supply model info.
        /// </summary>
        public void CreateAndAssignPowerSupplyToDevice()
        {
            // A device with no compatible plug-in power supply models gets the localized
            // not-compatible message string looked up, and nothing is created or assigned.
            if (this.DeviceSpecificPluginPowerSupplies.Count == 0)
            {
                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MSG_PWPSU_NOT_COMPTBL_DEVS, (CultureInfo)null);
                return;
            }

            // The first compatible model is the default.
            ModelInfo modelInfo = this.DeviceSpecificPluginPowerSupplies[0];
            this.CreateAndAssignPowerSupplyToDevice(modelInfo);
        }

        /// <summary>
        /// Creates and assign power supply to device with specified power supply model info in <paramref name="powerSupplyModelInfo"/>.
        /// </summary>
        /// <param name="powerSupplyModelInfo">Power supply model info.</param>        
        public void CreateAndAssignPowerSupplyToDevice(ModelInfo powerSupplyModelInfo)
        {
            // The command does the creation and assignment; this method only builds it for this
            // device and the chosen model and runs it.
            CreateAndAssignPowerSupplyCommand createAndAssignPowerSupplyCommand = 
                new CreateAndAssignPowerSupplyCommand(this, powerSupplyModelInfo);
            createAndAssignPowerSupplyCommand.Execute();            
        }

        /// <summary>
        /// Deletes and unassigns power supply from this device.
        /// </summary>        
        public void DeletePluginPowerSupplyFromDevice()
        {
            // Removal is delegated entirely to the command, which receives only this device.
            DeleteAndUnassignPowerSupplyToDeviceCommand deleteAndUnassignPowerSupplyToDeviceCommand = new DeleteAndUnassignPowerSupplyToDeviceCommand(this);
            deleteAndUnassignPowerSupplyToDeviceCommand.Execute();
        }

        #endregion IPlugInPowerSupplyExtensibility        

        /// <summary>
        /// Changes the Assigned Emergency Modes for all the zones on the NON-ECO Devices only
        /// </summary>
        /// <param name="emergencyModeType">Emergency Mode Type</param>        
        /// <param name="emergencyLevel">int Emergency Level</param>
        public void ChangeEmergencyForAssignedNonEcoZones(EmergencyModeType emergencyModeType, int emergencyLevel = -1)
        {
            // An emergencyLevel of -1 is the default passed to the command when the caller gives
            // no level.
            ChangeEmergencyForAssignedNonEcoZonesCommand changeEmergencyForAssignedNonEcoZonesCommand = new ChangeEmergencyForAssignedNonEcoZonesCommand(this, emergencyModeType, emergencyLevel);
            changeEmergencyForAssignedNonEcoZonesCommand.Execute();
        }

        /// <summary>
        /// Changes the Assigned Emergency Modes for all the zones on the NON-ECO Devices only
        /// </summary>
        /// <param name="emergencyModeType">Emergency Mode Type</param>        
        /// <param name="emergencyLevel">int Emergency Level</param>
        /// <param name="listOfSelectedGraphicalItems">List of Graphcal Items</param>
        public void ChangeEmergencyForAssignedNonEcoZones(EmergencyModeType emergencyModeType, List<GraphicalObjectBase> listOfSelectedGraphicalItems, int emergencyLevel = -1)
        {
            // Same as the overload above, but the command also receives the selected graphical
            // items.
            ChangeEmergencyForAssignedNonEcoZonesCommand changeEmergencyForAssignedNonEcoZonesCommand = new ChangeEmergencyForAssignedNonEcoZonesCommand(this, emergencyModeType, listOfSelectedGraphicalItems, emergencyLevel);
            changeEmergencyForAssignedNonEcoZonesCommand.Execute();
        }

        /// <summary>
        /// Returns false for the control station types listed in the switch and true for every
        /// other type, because retVal is inverted on return.
        /// </summary>
        private bool IsIntegrableControlStationDevice()
        {
            bool retVal = true;
            switch (this.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType)
            {
                case ControlStationDeviceType.RetrofitADE:
                case ControlStationDeviceType.RetrofitFRONTstage:
                case ControlStationDeviceType.RetrofitPrograSeries:
                case ControlStationDeviceType.RetrofitHomeWorks:
                case ControlStationDeviceType.PowPakRetrofit:
                case ControlStationDeviceType.PowPakAuxiliaryInputDeviceSidecar:
                case ControlStationDeviceType.RetrofitSignatureSeriesShade:
                case ControlStationDeviceType.RetrofitSignatureSeriesBlind:
                case ControlStationDeviceType.RetrofitHomworks_FanSpeed:
                case ControlStationDeviceType.RetrofitHomworks_LiftShade:
                case ControlStationDeviceType.RetrofitHomworks_TiltShade:
                case ControlStationDeviceType.WRL_HomeworksQSVeritas_SH:
                case ControlStationDeviceType.RetrofitHomeWorks_GlobalDimmer:
                case ControlStationDeviceType.RetrofitHomeWorks_SystemDevices:
                    //do nothing
                    break;                
                default:
                    retVal = false;
                    break;
            }

            return !retVal;
        }


        /// <summary>
        /// Gets all links assigned to this device.
        /// </summary>
        /// <returns>List of links assigned to this device.</returns>
        public override IEnumerable<Link> GetLinksAssignedTo()
        {
            // A direct link to the communications master takes priority; only devices without one
            // report the links of their power-supply output associations.
            var returnList = new List<Link>();
            if (this.LinkToCommunicationsMasterDevice != null)
            {
                returnList.Add(this.LinkToCommunicationsMasterDevice);
            }
            else if (this.ObservablePowerSupplyLinkAssociations.Count > 0)
            {
                // Add all links from PwrSupplyOutput devices
                returnList.AddRange(this.ObservablePowerSupplyLinkAssociations.Select(psla => psla.LinkAssignedTo));
            }

            // Distinct drops repeats when several power-supply outputs share the same link; a
            // device with neither kind of link gives an empty sequence.
            return returnList.Distinct();
         }

        /// <summary>
        /// Counts zone control UIs with no assigned zone. It gives 0 for models without zone
        /// controls, for the two excluded device classes and for emergency power pack control
        /// stations.
        /// </summary>
        internal virtual int GetUnoccupiedZoneSlotsOnLink()
        {
            int freeSlots = 0;
            if (this.ModelInfo.ZoneControlUIInfoList.Count > 0 //Any device that supports assignable zones
                    && this.DeviceClassType != DeviceClass.MAJ_BackstagePlus
                    && this.DeviceClassType != DeviceClass.Contractor_BackstagePlus)
            {
                bool isEmergencyPanel = this is ControlStationDevice && this.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.EPP_EmergencyPowerPack;

                if (!isEmergencyPanel)
                { // EPP has no zone concept
                    freeSlots += this.ChildZoneControlUIs.Where(zoneControlUI => zoneControlUI.AssignedZone == null).Count();
                }
            }
            return freeSlots;
        }


        /// <summary>
        /// Resolves the link node sortorder for this device.
        /// </summary>
        /// <returns>The device link node sortorder on the specified link.</returns>
        public int? GetLinkOrder()
        {
            // Stays null when the device has a direct link with a TLink but no node on it, or when
            // it has no link, no power-supply association and is not a processor.
            int? sortOrder = null;
            if (LinkToCommunicationsMasterDevice != null)
            {
                if (LinkToCommunicationsMasterDevice.TLink == null)
                {
                    // On a link without a TLink, the order number is shifted down by one. For
                    // example, OrderOnCommunicationLink 3 gives 2.
                    sortOrder = OrderOnCommunicationLink - 1;
                }
                else if (TLinkNode.GetTLinkNodeOfDevice(this) != null)
                {
                    sortOrder = GetTLinkNodeSortorder();
                }
            }
            else if (this.ObservablePowerSupplyLinkAssociations.Count > 0)
            {
                // Power-supply-linked devices have no direct link, so the TLink lookup below runs
                // with a null link and searches the first link where the device appears.
                sortOrder = GetTLinkNodeSortorder();
            }
            else if (this.IsProcessor)
            {
                sortOrder = OrderOnCommunicationLink - 1;
            }

            return sortOrder;
        }


        /// <summary>
        /// Adds three parts: the node's index among sibling nodes that have a device, the devices
        /// counted from ancestor TLinks, and 1 extra when the owning link is its first link of QP2.
        /// A device with no visible node gives 0.
        /// </summary>
        private int GetTLinkNodeSortorder()
        {
            int sortOrder = 0;

            TLinkNode tlinkNode = GetVisibleTLinkNodeForDevice(this.LinkToCommunicationsMasterDevice);
            if (tlinkNode != null)
            {
                // Assumes the node's parent is a TLink and that a Link ancestor exists; both are
                // dereferenced without null checks.
                TLink tlink = tlinkNode.BelridorParent as TLink;
                sortOrder = sortOrder + tlink.ObservableChildTLinkNodes.Where(node => node.GetAssociatedDevice() != null).ToList().IndexOf(tlinkNode);
                sortOrder = sortOrder + GetChildDeviceCountFromParent(tlink.GetAncestorObject(ObjectType.TLinkNode) as TLinkNode);

                if ((tlink.GetAncestorObject(ObjectType.Link) as Link).IsFirstLinkOfQP2)
                {
                    sortOrder++;
                }
            }
            return sortOrder;
        }

        /// <summary>
        /// Walks upward one TLink level per call until the node is null or its parent is not a
        /// TLink. At each level it adds every sibling node that has a device. It also counts all
        /// devices nested under earlier siblings that have no device or whose device is a QS shade
        /// power supply.
        /// </summary>
        private int GetChildDeviceCountFromParent(TLinkNode tlinkNode)
        {
            int sortOrder = 0;
            if (tlinkNode != null)
            {
                TLink tlink = tlinkNode.BelridorParent as TLink;
                if (tlink != null)
                {
                    sortOrder = sortOrder + tlink.ObservableChildTLinkNodes.Where(node => node.GetAssociatedDevice() != null).Count();
                    sortOrder = sortOrder + GetChildDeviceCountFromParent(tlink.GetAncestorObject(ObjectType.TLinkNode) as TLinkNode);

                    if (tlink.ObservableChildTLinkNodes.Count > 0)
                    {
                        sortOrder = sortOrder + tlink.ObservableChildTLinkNodes.Sum(node =>
                        {
                            var nodeDevice = node.GetAssociatedDevice();
                            int count = 0;
                            if (nodeDevice == null || nodeDevice.IsQSShadePowerSupply)
                            {
                                // Only siblings with a lower SortOrder than the ancestor node
                                // contribute their nested devices, so later branches do not push
                                // this device's position back.
                                if (node.SortOrder < tlinkNode.SortOrder)
                                {
                                    foreach (var nodeTlink in node.ObservableChildTLinks)
                                    {
                                        count += GetAllChildDevicesCountInTLink(nodeTlink);
                                    }
                                }
                            }
                            return count;
                        }
                            );
                    }
                }
            }
            return sortOrder;
        }

        /// <summary>
        /// Recursively counts every Device-type node in this TLink and in all TLinks nested under
        /// its nodes. For example, two device nodes where one holds a child TLink with three device
        /// nodes gives 5.
        /// </summary>
        private int GetAllChildDevicesCountInTLink(TLink tlink)
        {
            int sortOrder = 0;

            sortOrder = sortOrder + tlink.ObservableChildTLinkNodes.Where(node => node.TLinkNodeType == TLinkNodeType.Device).Count();
            sortOrder = sortOrder + tlink.ObservableChildTLinkNodes.Sum(
                    node =>
                    {
                        int count = 0;
                        foreach (var nodeTlink in node.ObservableChildTLinks)
                        {
                            count += GetAllChildDevicesCountInTLink(nodeTlink);
                        }
                        return count;
                    });
            return sortOrder;
        }

        /// <summary>
        /// Get the visible TLink Node for the device based on the DevicType, Enclsoure Type and LINK passed.
        /// </summary>
        /// <param name="link">Link to search in. If this is null, the lookup is done on the first LINK where it appers.</param>
        /// <returns>The TLink Node of the device</returns>
        public TLinkNode GetVisibleTLinkNodeForDevice(Link link = null)
        {
            // The parent is only used, and must be an Enclosure, when the model has enclosure
            // device info.
            Enclosure enclosure = this.BelridorParent as Enclosure;
            if (this.ModelInfo.EnclosureDeviceInfo != null)
            {
                //Check added to get the Visible TlinkNode of Din Rail on the QS panel
                //The ESN Device even though has other links, will have only one visible TLinkNode
                if ((enclosure.IsQSDinRailPanel || enclosure.IsLVDinRailPanel) &&
                    this.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsESNModuleForQSPanel())
                {
                    return this.GetDinRailESNNode(link);
                }
            }

            return TLinkNode.GetTLinkNodeOfDevice(this, link);
        }

        internal override void OnBelridorListChanged<C>(System.Collections.ObjectModel.ReadOnlyCollection<C> sender, string listName, BelridorListChangedType belridorListChangedType, int index, IDomainObject objectAffected)
        {
            // The base handler runs first, and the area revalidation below is skipped whenever
            // list-changed events are suppressed.
            base.OnBelridorListChanged(sender, listName, belridorListChangedType, index, objectAffected);
            if (!SuppressListChangedEvent)
            {
                if (listName == nameof(ChildButtonGroups) && belridorListChangedType == BelridorListChangedType.Add)
                {
                    // Consider only added ButtonGroups considering remove might be suppressed for Undo purpose which would cause validation for compatibleControl to remove 
                    ValidateAreaFunctionForButtonGroups(isAdded: true, new List<ButtonGroup> { (ButtonGroup)objectAffected });
                }
            }
        }

        /// <summary>
        /// Passing null revalidates every button group on the device. For each control area, it
        /// gathers the item types each group's function affects and validates them with the isAdded
        /// flag.
        /// </summary>
        public void ValidateAreaFunctionForButtonGroups(bool isAdded, IEnumerable<ButtonGroup> buttonGroups)
        {
            // If no buttonGroups are passed, consider all ButtonGroups on the device.
            IEnumerable<ButtonGroup> affectedButtonGroups = buttonGroups ?? this.ChildButtonGroups;

            GetControlAreas().ForEach(area =>
            {
                // An empty set of button groups still calls ValidateAreaItems on each area, with
                // an empty array.
                AreaItemType[] areaItemTypesToValidate = affectedButtonGroups
                                                            .SelectMany(buttonGroup => area.GetAreaItemsToValidateForFunction(buttonGroup))
                                                            .ToArray();

                area.ValidateAreaItems(isAdded, areaItemTypesToValidate);
            });
        }

        /// <summary>
        /// Applies the same item types to every control area; unlike the button-group variant,
        /// nothing is derived per area.
        /// </summary>
        public void ValidateAssociatedAreasForDeviceFunction(bool isAdded, params AreaItemType[] areaItemTypesToValidate)
        {
            GetControlAreas().ForEach(area => area.ValidateAreaItems(isAdded, areaItemTypesToValidate));
        }

        public IEnumerable<AreaItemType> GetAreaItemsToValidateForDeviceFunction(params ButtonGroup[] buttonGroups)
        {
            // Control areas are fetched at call time, but the flattening runs lazily on
            // enumeration and keeps duplicate item types that several areas or groups produce.
            return GetControlAreas().SelectMany(
                area => buttonGroups.SelectMany(
                    btngrp => area.GetAreaItemsToValidateForFunction(btngrp)));
        }

        /// <summary>
        /// Any one condition is enough: a switch-leg controller with a load type that supports
        /// emergency mode, an ECO or DALI link, a circuit selector, or one of the three listed
        /// model families.
        /// </summary>
        public virtual bool CanSetAsEmergency()
        {
            return ChildSwitchLegControllers.Any(swlc => swlc.ControllableLoadTypeList.Any(loadType => loadType.SupportsEmergencyMode())) ||
                this.HasEcoOrDaliLink ||
                this.IsCircuitSelector ||
                this.ModelInfo.IsPegasusN3Device() ||
                this.ModelInfo.IsKitKatPowerSupply() ||
                this.ModelInfo.IsOrvisFloorWashController();
        }

        /// <summary>
        /// Returns true if the device can have sub-device connected to it.
        /// </summary>
        public bool SupportsTLinkNode(Link linkAssignedTo)
        {
            // With a link given, the answer is whether this device is on that link. With no link,
            // it is whether any of the device's link nodes supports T-taps. A device with no link
            // nodes at all returns true.
            bool retFlag = true;
            if (linkAssignedTo != null)
            {
                retFlag = linkAssignedTo.DevicesOnLink.Contains(this);
            }
            else if (GetLinkNodes().Any())
            {
                retFlag = GetLinkNodes().Any(ln => ln.LinkNodeInfo.LinkInfoList.Any(li => li.LinkType.IsTTapSupported()));
            }

            return retFlag;
        }

        /// <summary>
        /// The base device is never always-emergency; derived device types may override this.
        /// </summary>
        public virtual bool IsAlwaysEmergency()
        {
            return false;
        }

        internal virtual bool IsELCDRequired()
        {
            // Because && binds tighter than ||, ELCDs are required when the device is not an
            // emergency controller or has no TelneriaEli assignment of any of the three kinds. In both
            // cases the emergency PowPak condition below must also hold.
            bool requireELCDs = (!this.IsEmergencyController ||
                !this.IsTelneriaEliAssigned() &&
                !this.IsTelneriaEliAssignedViaProcessor() &&
                !this.IsTelneriaEliAssignedOnQSInterfaceOfPanel()) &&
                DoesEmergencyPowPakSupportsELCD();

            return requireELCDs;
        }

        private bool DoesEmergencyPowPakSupportsELCD()
        {
            // Any device that is not an emergency PowPak passes. An emergency PowPak passes only
            // when the selected state's country Id is 1.
            return !this.ModelInfo.IsEmergencyPowPakDevice() || Project.Fetch().SelectedState.LocationCountry.Id == 1u;
        }
    }
}
