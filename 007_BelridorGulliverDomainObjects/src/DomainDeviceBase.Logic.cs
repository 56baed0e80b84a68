/*
 * Works out and applies load-interface solutions for a device's switch-leg outputs, and provides
 * the checks around them. GetDeviceParameters gathers the project voltage, the breaker rating and
 * the zone parameters for each output. UpdateInterfacePrivate feeds those to
 * LoadInterfaceCalculator and caches single-output or multi-output results, which
 * SetLoadInterfaceForDevice later reads back through SingleSWLCLoadInterfaceResults and
 * MultiSWLCLoadInterfaceResult to pick an interface per output, so results must be recomputed
 * before selection. The power refresh methods raise change notifications on this device and on the
 * devices feeding it. The zone helpers collect remote control-station assignments so they can be
 * reapplied, and the serial-number helpers build twelve-character wired-dimmer serials with a
 * trailing checksum and read them back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    public abstract partial class DomainDeviceBase : AssignableObjectBase, IAssociationObject<DomainDeviceBase, PowerSupplyOutput>
    {
        #region Static methods

        //  This method determines if a AvailableOption can be added to a device's Optional Models collection
        //  This method can be moved to the command itself if we don't want to pass the device in
        private bool CanAddAvailableOption(AvailableOption optionToAdd, ModelInfo sourceModelInfo)
        {
            // Starts permissive: an option the source model does not list, or a listed option that
            // is neither a back box nor an addon palette, is allowed.
            bool allowable = true;

            //  Look up the option being added among the source model's available optional models.
            AvailableOptionalModelInfo availableOptionalModelInfo = sourceModelInfo.AvailableOptionalModelInfoList.
                FirstOrDefault<AvailableOptionalModelInfo>(option => option.AvailableOptionalModelInfoId == optionToAdd.AvailableOptionalModelInfo.Id);

            if (availableOptionalModelInfo != null)
            {
                // A back box is allowed only when this device's own ModelInfo also lists the same
                // optional model id, so back boxes the target model does not offer are refused.
                if (availableOptionalModelInfo.AvailableOptionalModelType.IsBackBox())
                {
                    allowable = ModelInfo.AvailableOptionalModelInfoList.Any<AvailableOptionalModelInfo>(model => model.AvailableOptionalModelInfoId == optionToAdd.AvailableOptionalModelInfo.Id);
                }
                //  Addon palette plate cannot be added if addon palette holder is not available
                else if (availableOptionalModelInfo.AvailableOptionalModelType == AvailableOptionalModelType.AddonPalette)
                {
                    // Addon palette options are refused here whatever this device's model lists.
                    allowable = false;
                }
            }

            return allowable;

        }

        /// <summary>
        /// True only when the TLink being updated is the one the link belongs to and the new node
        /// sorts before the given position; for example, new node order 2 against 5 gives true, and
        /// 5 against 5 gives false.
        /// </summary>
        private bool IsSortOrderNeedsUpdationAfterAdditionOfNewTLinkNode(TLink parentTLink, Link linkAssignedTo, TLinkNode newlyAddedTLinkNodeOfDevice, int sortOrderOfTLinkNode)
        {
            return parentTLink == linkAssignedTo.TLink &&
                newlyAddedTLinkNodeOfDevice.SortOrder < sortOrderOfTLinkNode;
        }

        /// <summary>
        /// Applies each zone to every control UI listed under it, taking a map in the shape built
        /// by the two collectors below; it is static and touches no state of this device.
        /// </summary>
        private static void ReassignZoneToZoneControlUI(Dictionary<Zone, List<ZoneControlUI>> zoneControlUIList)
        {
            foreach (var keyValue in zoneControlUIList)
            {
                foreach (var zoneControlUI in keyValue.Value)
                {
                    zoneControlUI.AssignZone(keyValue.Key);
                }
            }
        }

        private Dictionary<Zone, List<ZoneControlUI>> GetZonesWithAssignedZoneControlUIsCollection()
        {
            Dictionary<Zone, List<ZoneControlUI>> zoneControlUIList = new Dictionary<Zone, List<ZoneControlUI>>();

            // Keys are the zones reached through this device's own control UIs, and values hold
            // assigned remote Maestro or Darter UIs with this device's own UIs removed by Except.
            // A zone reached through two child UIs appears twice in the source list, and is
            // added only once.
            foreach (Zone zone in GetZonesCollectionFromChildZoneControlUIs().Distinct())
            {
                zoneControlUIList.Add(zone, zone.GetAssignedZoneControlUIs().Where(p =>
                {
                    var controlStation = Zone.GetControlStationDeviceType(p);
                    return controlStation.IsRemoteMaestro() || controlStation.IsRemoteDarter();
                })
                .Except(ChildZoneControlUIs).ToList());
            }

            return zoneControlUIList;
        }

        private Dictionary<Zone, List<ZoneControlUI>> GetZonesWithRemotlyAssignedZoneControlUIsCollection()
        {
            Dictionary<Zone, List<ZoneControlUI>> zoneControlUIList = new Dictionary<Zone, List<ZoneControlUI>>();

            // Same keys as above, but values come from the zone's remotely assigned UIs, and this
            // device's own UIs are not excluded.
            foreach (Zone zone in GetZonesCollectionFromChildZoneControlUIs().Distinct())
            {
                zoneControlUIList.Add(zone, zone.GetRemotelyAssignedZoneControlUIs().
                    Where(p => { var controlStation = Zone.GetControlStationDeviceType(p); 
                                return controlStation.IsRemoteMaestro() || controlStation.IsRemoteDarter(); }).ToList());
                
            }

            return zoneControlUIList;
        }

        private List<Zone> GetZonesCollectionFromChildZoneControlUIs()
        {
            // Keeps only child UIs that have a zone and whose control-station type allows
            // assigning the zone on a remote dimmer or switch; duplicate zones are kept, in
            // ChildZoneControlUIs order.
            return ChildZoneControlUIs.Where(
                p => p.AssignedZone != null && Zone.GetControlStationDeviceType(p).CanAssignZoneOfDeviceOnRemoteDimmerOrSwitch())
                .Select(p => p.AssignedZone)
                .ToList();
        }
        #endregion //Static Methods

        internal void RefreshPowerSupplyData()
        {
            // Each call both notifies listeners and marks the object dirty; the two shade figures
            // are raised only for shade power supplies or devices supplying shades.
            RaisePropertyChangeAndMarkDirty(nameof(RemainingPowerSupply));
            RaisePropertyChangeAndMarkDirty(nameof(TotalUsedPowerSupply));
            if (IsShadePowerSupplyOrSupplyingPowerToShade)
            {
                RaisePropertyChangeAndMarkDirty(nameof(TotalUsedPowerSupplyWithoutShade));
                RaisePropertyChangeAndMarkDirty(nameof(TotalPowerSupplyWithoutShade));
            }
        }

        internal void RefreshPowerDrawData()
        {
            // After this device's draw changes, the device owning the assigned power supply output
            // and the communications master recompute their supply figures, and only then is the
            // graphical power display updated.
            RaisePropertyChangeAndMarkDirty(nameof(PowerDrawFromLink));
            if (PowerSupplyOutputAssignedTo != null)
            {
                (PowerSupplyOutputAssignedTo.BelridorParent as DomainDeviceBase).RefreshPowerSupplyData();
            }
            if (LinkToCommunicationsMasterDevice != null)
            {
                LinkToCommunicationsMasterDevice.RefreshPowerSupplyData();
            }
            
            // Runs last so the graphic sees the supply figures already raised above.
            UpdateGraphicalPowerInformations(null, false);
        }

        public virtual DeviceParameters GetDeviceParameters()
        {
            // A new DeviceParameters is built from the current project and assignments on every
            // call, so each call fetches the project again.
            Project projInfo = Project.Fetch();
            DeviceParameters deviceParams = new DeviceParameters();
            deviceParams.DeviceModelInfo = ModelInfo;

            // Uses the location's most common voltage when the model supports it; otherwise it
            // takes the project's alternate voltage, which is not checked against the model's
            // list.
            if (ModelInfo.VoltageTypeList.Contains(projInfo.SelectedLocationMostCommonVoltage))
            {
                deviceParams.DeviceVoltage = projInfo.SelectedLocationMostCommonVoltage;
            }
            else
            {
                deviceParams.DeviceVoltage = projInfo.AlternateVoltage;
            }
            deviceParams.DeviceSupportedVoltages = ModelInfo.VoltageTypeList.ToList<VoltageTypes>();

            // Neutral availability and broken fins are fixed values here, not read from the
            // device.
            deviceParams.IsNeutralAvailable = false;
            deviceParams.NumberOfFinsBroken = 0;
            // GRX legacy devices get a fixed rating of 9999 instead of the project breaker rating.
            if (deviceParams.DeviceModelInfo.IsGRXLegacyDevice())
            {
                deviceParams.LoadCircuitRating = 9999d;
            }
            else
            {
                deviceParams.LoadCircuitRating = projInfo.LoadCircuitBreakerRating;
            }

            // Zone parameters are keyed by output number, so two child controllers with the same
            // output number would make Add throw.
            deviceParams.DeviceProperties = new Dictionary<UInt16, ZoneParameters>();
            deviceParams.IsSameFeedRequired = SameFeedRequired;

            // The filtering below differs between a device with one controller and a device with
            // several.
            int totalChildSLCForCurrentDevice = ChildSwitchLegControllers.Count;
            foreach (SwitchLegController swLegController in ChildSwitchLegControllers)
            {
                // Outputs with no switch leg get no entry, so DeviceProperties can end up empty.
                if (swLegController.AssignedSwitchLeg != null)
                {
                    // With several controllers, a leg whose first fixture is a smart-load fixture
                    // is included only if it is a DALI load and the controller has a compatible
                    // TVM interface, and is skipped otherwise; a leg with no fixture assignments
                    // is treated as not smart. A single controller always contributes its leg.
                    if (totalChildSLCForCurrentDevice != 1)
                    {
                        if (swLegController.AssignedSwitchLeg.GetFixtureAssignments().Count > 0 && swLegController.AssignedSwitchLeg.GetFixtureAssignments()[0].AssignedFixture.IsSmartLoadFixture)
                        {
                            if (swLegController.AssignedSwitchLeg.LoadType.IsDALI() && swLegController.SwitchLegControllerInfo.GetCompatibleTVMInterface() != null)
                            {
                                ZoneParameters zoneParams = swLegController.AssignedSwitchLeg.GetZoneParameters();
                                deviceParams.DeviceProperties.Add(swLegController.OutputNumber, zoneParams);                                
                            }
                            continue;
                        }
                    }

                    // Reached by non-smart legs on multi-controller devices and by any leg on a
                    // single-controller device.
                    ZoneParameters zoneParameters = swLegController.AssignedSwitchLeg.GetZoneParameters();
                    deviceParams.DeviceProperties.Add(swLegController.OutputNumber, zoneParameters);
                }
            }
            

            //Multiple voltages are supported for systems in single device, and hence we need to recalculate the load interface for different loads.
            if (SupportsLoadsOfSameVoltage() || DeviceClassType.IsMultiFeedDevice())
            {
                // Set only in this case; otherwise the flag keeps whatever value DeviceParameters
                // starts with.
                deviceParams.DeviceFeedDependsOnLoadVoltage = true;
            }
            return deviceParams;
        }

        /// <summary>
        /// Since Maestro RF Receiver's ModelAppearance is MaestroRFeceiver, which is not case for MCTs(ModelAppearance is MaestroColorChangeKits)
        /// and hence we resorted by DeviceClassType which is Maestro RF receiver for all.
        /// </summary>
        /// <returns></returns>
        public bool SupportsLoadsOfSameVoltage()
        {
            // True for wireless bridges, hybrid hubs and the 3-way and 4-way color change kits;
            // the is-checks guard the casts because ModelAppearance can hold values of different
            // enum types.
            if (DeviceClassType == DeviceClass.MaestroWirelessBridge
                || DeviceClassType == DeviceClass.MaestroWirelessHybridHub
                || ModelAppearance is ModelAppearanceType.MaestroColorChangeKits && (ModelAppearanceType.MaestroColorChangeKits)ModelAppearance == ModelAppearanceType.MaestroColorChangeKits.MaestroColorChangeKits_3way
                || ModelAppearance is ModelAppearanceType.MaestroColorChangeKits && (ModelAppearanceType.MaestroColorChangeKits)ModelAppearance == ModelAppearanceType.MaestroColorChangeKits.MaestroColorChangeKits_4way)
            {
                return true;
            }

            // For DPM kits the value is converted by parsing its name into the DPMKits enum, so
            // only Kit1 returns true.
            return ModelAppearance is ModelAppearanceType.DPMKits && (ModelAppearanceType.DPMKits)System.Enum.Parse(typeof(ModelAppearanceType.DPMKits), ModelAppearance.ToString()) == ModelAppearanceType.DPMKits.Kit1;
        }

        /// <summary>
        /// Get serial number used for activation of a QED shade from its full serial number
        /// </summary>
        /// <param name="fullSerialNumber">full serial number of device</param>
        private UInt32 GetSerialNumberForActivationForQEDShade(string fullSerialNumber)
        {
            UInt32 activationSerialNumber = 0;
            // Only a twelve-character serial is read, and anything else yields 0. Characters 2 to
            // 8 are read as hexadecimal, so "021234567200" gives 0x1234567, which is 19088743; a
            // non-hex character makes Convert throw.
            if (fullSerialNumber.Length == 12)
            {
                activationSerialNumber = Convert.ToUInt32(fullSerialNumber.Substring(2, 7), 16);
            }
            return activationSerialNumber;
        }

        /// <summary>
        /// Get serial number used for activation of a wired dimmer from its full serial number
        /// </summary>
        /// <param name="fullSerialNumber">full serial number of device</param>
        private UInt32 GetSerialNumberForActivationForWiredDimmer(string fullSerialNumber)
        {
            UInt32 activationSerialNumber = 0;
            if (fullSerialNumber.Length == 12)
            {
                // Same slice as the QED version but read as decimal, so it reverses
                // GetFullSerialNumberForWiredDimmer for decimal serials: "021234567200" gives
                // 1234567. A junction-box serial with hex letters in that slice makes Convert
                // throw.
                activationSerialNumber = Convert.ToUInt32(fullSerialNumber.Substring(2, 7), 10);
            }
            return activationSerialNumber;
        }

        /// <summary>
        /// Get full serial number for wired dimmer device
        /// </summary>
        /// <param name="unitID">RF MAC ID</param>
        public static string GetFullSerialNumberForWiredDimmer(UInt32 unitID, DeviceClass deviceClassType)
        {
            string fullSerialNumber = "";
            // A unit id of 0 returns an empty string.
            if (unitID != 0)
            {
                UInt32 reservedHexaCode = 0x0;
                // Decimal digits padded to seven. An id above 9999999 is not cut, which gives a
                // longer serial whose checksum still covers only the first nine characters.
                string strSerialNumber = string.Format("{0:d}", unitID).ToUpper().PadLeft(7, '0');

                // Device classes not listed keep reserved code 0, written as "00".
                switch (deviceClassType)
                {
                    case DeviceClass.LEDDimmer:
                    case DeviceClass.LED3DimmerMFD:
                        reservedHexaCode = 2;
                        break;
                    case DeviceClass.ZeroToTenVoltDimmer:
                        reservedHexaCode = 15;
                        break;
                    case DeviceClass.JunctionBox:
                        reservedHexaCode = 10;
                        // Junction boxes write the id in uppercase hex instead, so 255 becomes
                        // "00000FF".
                        strSerialNumber = string.Format("{0:x2}", unitID).ToUpper().PadLeft(7, '0');
                        break;
                }

                // The reserved code is written with its decimal ToString, so 15 and 10 become "15"
                // and "10", and 2 is padded to "02".
                string numberForCheckSum = reservedHexaCode.ToString().PadLeft(2, '0') + strSerialNumber;
                // Worked example: LED dimmer id 1234567 gives "021234567", checksum 200, and full
                // serial "021234567200".
                fullSerialNumber = numberForCheckSum + CalculateCheckSum(numberForCheckSum).ToString().PadLeft(3, '0');
            }
            return fullSerialNumber;
        }

        /// <summary>
        /// CheckSum = 2 digit reserved hexaCode + 7-digit RF mac addrress in hexadecimal or decimal values 
        /// and its sum will be calculate after each hexaCode multiplyied with consequtive numbers from 1 to 9
        /// </summary>
        /// <param name="serialNumber">serial number of device</param>
        public static int CalculateCheckSum(string serialNumber)
        {
            // Each of the first nine characters is read as a hex digit and weighted by its
            // position 1 to 9; for "021234567" the terms are 0, 4, 3, 8, 15, 24, 35, 48 and 63,
            // summing to 200.
            int checkSum = 0;
            char[] charsNumArray = serialNumber.ToCharArray();

            // A string shorter than nine characters throws IndexOutOfRangeException, and
            // characters after the ninth are ignored.
            for (int i = 1; i <= 9; i++)
            {
                int currentNumber = Convert.ToInt32(charsNumArray[i - 1].ToString(), 16);
                checkSum += currentNumber * i;
            }

            // Reduced modulo 256, so the result is 0 to 255 and fits the three-digit padding used
            // by GetFullSerialNumberForWiredDimmer.
            checkSum = checkSum % 256;
            return checkSum;
        }

        #region Load Interfaces

        /// <summary>
        /// Update Interface only
        /// </summary>
        internal virtual void UpdateLoadInterface()
        {
            // Virtual so device types can extend the update; the base only recomputes the cached
            // results.
            UpdateInterfacePrivate();
        }


        /// <summary>
        /// Update Interfaces for this device based on the passed in parameters.
        /// </summary>
        private void UpdateInterfacePrivate()
        {
            // Old results are emptied first, so a device whose controller count has changed keeps
            // no stale results from the other mode; with no controllers, nothing is recomputed.
            if (multiSWLCLoadInterfaceResult != null)
            {
                multiSWLCLoadInterfaceResult.Clear();
            }
            if (singleSWLCLoadInterfaceResults != null)
            {
                singleSWLCLoadInterfaceResults.Clear();
            }

            DeviceParameters deviceParams = GetDeviceParameters();

            // Several controllers use the multi-output calculator, whose results are read per
            // output number later; exactly one controller uses the single-output calculator.
            if (ChildSwitchLegControllers.Count > 1)
            {
                multiSWLCLoadInterfaceResult = LoadInterfaceCalculator.MultiSwitchLegDeviceCalculator(deviceParams, CheckPowerLimitsForLoadInterface);
            }
            else if (ChildSwitchLegControllers.Count == 1)
            {                
                // A local with the field's name holds the raw results, and the field itself is set
                // through this below.
                List<SingleSwitchlegLoadInterfaceCalculationResult> singleSWLCLoadInterfaceResults = LoadInterfaceCalculator.GetAvailableSingleSwitchLegDeviceResults(ChildSwitchLegControllers[0].OutputNumber, deviceParams, CheckPowerLimitsForLoadInterface);
                
                // Entries with no load interface are kept; the others are kept only if their model
                // is allowed for the user's channel.
                this.singleSWLCLoadInterfaceResults = singleSWLCLoadInterfaceResults.Where(lir => lir.LoadInterfaceModelInfo == null || ProductInfoHelper.IsModelInfoAllowedForUserChannel(lir.LoadInterfaceModelInfo)).ToList();

                // Quantum Resi and RadioRa3 order results by model number base with
                // AlphaNumericStringComparer, and other products order them by model id.
                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    this.singleSWLCLoadInterfaceResults= this.singleSWLCLoadInterfaceResults.OrderBy(x => x.DeviceModelInfo.BelridorModelNumberBase, new AlphaNumericStringComparer()).ToList();
                }
                else
                {
                    this.singleSWLCLoadInterfaceResults= this.singleSWLCLoadInterfaceResults.OrderBy(x => x.DeviceModelInfo.Id).ToList();

                }
                // Only the single-controller path notifies CompatibleModelInfos.
                RaisePropertyChangeAndMarkDirty(nameof(CompatibleModelInfos));
            }

            // Every controller is told to recompute its compatible interfaces, whichever path ran.
            foreach (SwitchLegController swl in ChildSwitchLegControllers)
            {
                swl.RaisePropertyChangeAndMarkDirty(nameof(SwitchLegController.CompatibleLoadInterfaceModelInfos));
            }
        }

        private List<SingleSwitchlegLoadInterfaceCalculationResult> GetSingleSwitchLegLoadInterfaceResultsWithObsolete()
        {
            // Returns an empty list unless the device has exactly one controller; the results are
            // neither sorted nor stored.
            List<SingleSwitchlegLoadInterfaceCalculationResult> allInterfaceResults = new List<SingleSwitchlegLoadInterfaceCalculationResult>();
            DeviceParameters deviceParams = GetDeviceParameters();

            if (ChildSwitchLegControllers.Count == 1)
            {
                // Same user-channel filter as UpdateInterfacePrivate, but this calculator call
                // includes obsolete interfaces.
                allInterfaceResults = LoadInterfaceCalculator.GetAvailableSingleSwitchLegDeviceResultsWithObsolete(ChildSwitchLegControllers[0].OutputNumber, deviceParams, CheckPowerLimitsForLoadInterface).Where(lir => lir.LoadInterfaceModelInfo==null || ProductInfoHelper.IsModelInfoAllowedForUserChannel(lir.LoadInterfaceModelInfo)).ToList();
            }

            return allInterfaceResults;
        }

        protected void SetLoadInterfaceForDevice(Boolean isAuto)
        {
            // The booster list is captured before any change so it can be compared with the list
            // after the update.
            AssignedInterfaceChangedEventArgs eventArgs = new AssignedInterfaceChangedEventArgs();
            AddPowerBoosterModelInfoToPowerBoosterList(eventArgs.OldPowerBoosterList);
            if (ChildSwitchLegControllers.Count == 1)
            {
                // Clears the interface when no solution exists, or when a manual choice no longer
                // lists the current model as compatible; the output is flagged invalid only if it
                // carries a switch leg.
                if (SingleSWLCLoadInterfaceResults.Count <= 0 || (!isAuto && !CompatibleModelInfos.Contains(ModelInfo)))
                {
                    if (ChildSwitchLegControllers[0].AssignedSwitchLeg != null)
                    {
                        ChildSwitchLegControllers[0].IsInvalidLoadInterfaceSolution = true;
                    }
                    else
                    {
                        ChildSwitchLegControllers[0].IsInvalidLoadInterfaceSolution = false;
                    }

                    UpdateLoadInterfaceForDevice(ChildSwitchLegControllers[0].OutputNumber, ModelInfo, null, 0);
                }
                else
                {
                    if (isAuto)
                    {
                        // Automatic mode leaves the choice to SelectTheAppropriateAutoModel.
                        SelectTheAppropriateAutoModel();
                    }
                    else
                    {
                        if (CompatibleModelInfos.Contains(ModelInfo))
                        {
                            ChildSwitchLegControllers[0].IsInvalidLoadInterfaceSolution = false;
                            // Manual mode keeps the current model and applies the solution found
                            // for it.
                            LoadInterfaceCalculationResult loadInterfaceCalculationResult = GetLoadInterfaceSolutionForDevice(ModelInfo, ChildSwitchLegControllers[0]);
                            
                            UpdateLoadInterfaceOfDeviceWithModelInfo(loadInterfaceCalculationResult, ModelInfo);
                        }
                    }
                }
            }
            else
            {
                // get all load interface combination with wattages
                foreach (SwitchLegController swlc in ChildSwitchLegControllers)
                {
                    // Handles only outputs with a leg that is not a smart load, or a DALI smart
                    // load whose controller has a TVM interface; CCO loads and an empty result set
                    // are skipped just below.
                    if ((swlc.AssignedSwitchLeg != null) && (!swlc.AssignedSwitchLeg.IsSmartLoad || (swlc.AssignedSwitchLeg.LoadType.IsDALI() && swlc.SwitchLegControllerInfo.GetCompatibleTVMInterface() != null)))
                    {
                        if(!swlc.AssignedSwitchLeg.LoadType.IsCCOLoadType() && MultiSWLCLoadInterfaceResult.Count!=0)
                        {
                        UInt16 output = swlc.OutputNumber;
                        // Without a calculated solution, or with no compatible interface while the
                        // current booster is not obsolete, the interface is cleared; it is flagged
                        // invalid only when the leg draws wattage.
                        if (MultiSWLCLoadInterfaceResult[output].Count <= 0 || (swlc.CompatibleLoadInterfaceModelInfos.Count <= 0 && ((swlc.PowerBoosterModelInfo == null) || !swlc.PowerBoosterModelInfo.IsObsolete)))
                        {
                            if (swlc.AssignedSwitchLeg.TotalWattage > 0)
                            {
                                swlc.IsInvalidLoadInterfaceSolution = true;
                            }
                            else
                            {
                                swlc.IsInvalidLoadInterfaceSolution = false;
                            }

                            UpdateLoadInterfaceForDevice(swlc.OutputNumber, ModelInfo, null, 0);
                            continue;
                        }
                        swlc.IsInvalidLoadInterfaceSolution = false;

                        // With a null compatible entry, the current interface is cleared unless
                        // ShouldResetInterface returns false, and no other choice is made.
                        if (swlc.CompatibleLoadInterfaceModelInfos.Contains(null))
                        {
                            if (ShouldResetInterface(swlc))
                            {
                                UpdateLoadInterfaceForDevice(swlc.OutputNumber, ModelInfo, null, 0);
                            }
                            continue;
                        }

                        // Keeps the current booster if it is still compatible, keeps an obsolete
                        // booster even if it is not listed, and otherwise takes the first
                        // compatible one; for example, with compatible [A, B], current B gives B,
                        // non-obsolete C gives A, and obsolete C gives C.
                        int indexOfModelInfo = -1;
                        indexOfModelInfo = swlc.CompatibleLoadInterfaceModelInfos.IndexOf(swlc.PowerBoosterModelInfo);
                        ModelInfo loadInterfaceToBeSelected = null;
                        if (indexOfModelInfo < 0)
                        {
                            if (swlc.PowerBoosterModelInfo != null && swlc.PowerBoosterModelInfo.IsObsolete)
                            {
                                loadInterfaceToBeSelected = swlc.PowerBoosterModelInfo;
                            }
                            else
                            {
                                indexOfModelInfo = 0;
                            }
                        }
                        if (indexOfModelInfo >= 0)
                        {
                            loadInterfaceToBeSelected = swlc.CompatibleLoadInterfaceModelInfos[indexOfModelInfo];
                        }

                        if (loadInterfaceToBeSelected == null)
                        {
                            UpdateLoadInterfaceForDevice(swlc.OutputNumber, ModelInfo, null, 0);
                            continue;
                        }
                        // Matches the result by model id; if none matches, the first result for
                        // the output is used, together with its quantity.
                        MultiSwitchlegLoadInterfaceCalculationResult loadInterfaceCalculationResult = MultiSWLCLoadInterfaceResult[output].FirstOrDefault(r => r.LoadInterfaceModelInfo != null && r.LoadInterfaceModelInfo.Id == loadInterfaceToBeSelected.Id);
                        if (loadInterfaceCalculationResult == null)
                        {
                            loadInterfaceCalculationResult = MultiSWLCLoadInterfaceResult[output].First();
                        }
                        UpdateLoadInterfaceForDevice(swlc.OutputNumber, ModelInfo, loadInterfaceCalculationResult.LoadInterfaceModelInfo, loadInterfaceCalculationResult.LoadInterfaceQuantity);
                        }
                    }

                    // An output without a leg is always valid, and its interface is cleared only
                    // when its booster chain count is above zero.
                    if (swlc.AssignedSwitchLeg == null)
                    {
                        swlc.IsInvalidLoadInterfaceSolution = false;
                        if (swlc.PowerBoosterChainCount > 0)
                        {
                            UpdateLoadInterfaceForDevice(swlc.OutputNumber, ModelInfo, null, 0);
                        }
                    }
                }

                // The event fires only when the boosters differ in content or order, and it is
                // raised with a null sender; the single-controller branch never raises it.
                AddPowerBoosterModelInfoToPowerBoosterList(eventArgs.NewPowerBoosterList);
                eventArgs.Device = this;
                if (!(eventArgs.OldPowerBoosterList.SequenceEqual(eventArgs.NewPowerBoosterList)))
                {
                    OnAssignedInterfaceChanged?.Invoke(null, eventArgs);
                }
            }
        }

        private void AddPowerBoosterModelInfoToPowerBoosterList(List<ModelInfo> powerBoosterList)
        {
            foreach (SwitchLegController swlc in ChildSwitchLegControllers)
            {
                // A booster counts only when its output has zone parameters and the calculator
                // says the controller info will control that load; every GetDeviceParameters
                // access here builds the parameters again.
                if (swlc.PowerBoosterModelInfo != null && GetDeviceParameters().DeviceProperties.ContainsKey(swlc.OutputNumber) &&
                    LoadInterfaceCalculator.WillSwitchLegControllerInfoControlLoad(GetDeviceParameters().DeviceModelInfo.GetSwitchLegControllerInfo(swlc.OutputNumber),
                     GetDeviceParameters().DeviceProperties[swlc.OutputNumber], GetDeviceParameters().NumberOfFinsBroken,
                     GetDeviceParameters().IsNeutralAvailable, GetDeviceParameters().BreakerSizeType))
                {
                    powerBoosterList.Add(swlc.PowerBoosterModelInfo);
                }
            }
        }
        #endregion

        #region hande UI choices

        /// <summary>
        /// This method will determine if we need to reset the interface solution to 0 based on the solutions.  
        /// If we use the generic panel, this is where we stop the LI solution from being set to 0 because we don't support 'placeholder' LI solutions yet.
        /// Place-holder LI solutions are where we allow the user to assign a device (such as a MS-DT-2W-G-XX) with a smaller amp rating CB that is actually a valid,
        /// supportable solution, but there is no LI solution in the software that allows us to track it besides the device 'on its own'.
        /// We hard set the LI solution to device only for circuit-level control because only this load interface can physically control a single circuit-level load.
        /// </summary>
        private bool ShouldResetInterface(SwitchLegController swlc)
        {
            // Resetting is the default, and only a device inside a generic panel enclosure can
            // keep its interface.
            bool shouldResetInterface = true;
            if (BelridorParent is Enclosure && (BelridorParent as Enclosure).IsGenericPanel)
            {
                ZoneParameters zoneParameters = swlc.AssignedSwitchLeg.GetZoneParameters();
                // An obsolete booster is always reset.
                if (swlc.PowerBoosterModelInfo == null || !swlc.PowerBoosterModelInfo.IsObsolete)
                {
                    // Keeps the interface when any solution for this controller and zone, using
                    // the zone's own circuit rating, matches the current booster with ==; a null
                    // booster matches a solution with no interface.
                    if (LoadInterfaceCalculator.GetAllLoadInterfacesForSwitchLegControllerInfo(swlc.SwitchLegControllerInfo, zoneParameters, true,
                        zoneParameters.LoadCircuitRating, GetDeviceParameters().BreakerSizeType).Any(result => result.LoadInterfaceModelInfo == swlc.PowerBoosterModelInfo))
                    {
                        shouldResetInterface = false;
                    }
                }                
            }

            return shouldResetInterface;
        }
        #endregion
    }
}
