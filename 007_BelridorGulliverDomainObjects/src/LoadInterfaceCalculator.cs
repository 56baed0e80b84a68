/*
 * Decides, for one output or for every output of a device, which options can drive each zone's
 * load: the output's own switch-leg controller directly, or a compatible load interface with a
 * worked-out quantity. The single-output path builds a ZoneParameters from one entry of the
 * device's output map, tests the controller's power and driver limits, and then asks
 * GetAllLoadInterfacesForSwitchLegControllerInfo for interfaces of each related dimmer or switch
 * model. The multi-output path builds an ordered candidate list per output, with the direct option
 * first. It then drops first candidates until the device or per-feed power caps and the per-driver
 * fixture ceilings hold, and clears everything when they cannot. Product lookups run named
 * database queries through DataAccessManager and fetch ModelInfo objects by ID; one lookup writes
 * the two static family fields, which every caller shares.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// The Load interface calculator.
    /// </summary>
    public static class LoadInterfaceCalculator
    {
        // added to read the value from the query result
        #region Fields

        /// <summary>
        /// The family type.
        /// </summary>
        private static FamilyType familyType;

        /// <summary>
        /// The family group type.
        /// </summary>
        private static FamilyGroupType familyGroupType;

        #endregion Fields

        /// <summary>
        /// The max power switch leg controller can support.
        /// </summary>
        /// <param name="switchlegControllerInfo">
        /// The switchleg controller info.
        /// </param>
        /// <param name="zoneParameters">
        /// The zone parameters.
        /// </param>
        /// <param name="numberOfFinsBroken">
        /// The number of fins broken.
        /// </param>
        /// <param name="isNeutralAvailable">
        /// The is neutral available.
        /// </param>
        /// <param name="loadCircuitRating">
        /// The load circuit rating.
        /// </param>
        /// <param name="breakerSize">
        /// The breaker size.
        /// </param>
        /// <returns>
        /// The <see cref="double?"/>.
        /// </returns>
        internal static double? MaxPowerSwitchLegControllerCanSupport(SwitchLegControllerInfo switchlegControllerInfo, ZoneParameters zoneParameters, uint numberOfFinsBroken, bool isNeutralAvailable, double loadCircuitRating, BreakerSizeTypes breakerSize)
        {
            // Stays null unless every check below passes, so a null return means the controller
            // cannot drive the zone, and callers only need to test HasValue.
            double? result = null;
            // Controller power ceiling for the zone's voltage, load type, power unit, broken-fin
            // count and breaker size; a null here means no rule matched, and the controller is
            // rejected outright.
            double? maximumPower = switchlegControllerInfo.GetMaximumPower(zoneParameters.Voltage, zoneParameters.LoadType, zoneParameters.PowerUnitType, (int)numberOfFinsBroken, breakerSize);
            if (maximumPower != null)
            {
                // Driver-count ceiling for the voltage, load type and ballast; a null also rejects
                // the controller before any power test runs.
                double? maxNumberDrivers = switchlegControllerInfo.GetNumberOfDriversSupported(zoneParameters.Voltage, zoneParameters.LoadType, zoneParameters.BallastInfo);
                if (maxNumberDrivers != null)
                {
                    // The effective ceiling is the smaller of the controller limit and the circuit
                    // rating. Example: 1920 and 1500 give 1500. A controller limit of -1 is also
                    // smaller than any positive rating, so an unlimited controller returns -1.
                    double maximumPowerSwitchLeg = maximumPower.Value < loadCircuitRating ? maximumPower.Value : loadCircuitRating;
                    double totalWattage = zoneParameters.TotalWattage;
                    double totalFixtureQuantity = zoneParameters.TotalFixtureQuantity;

                    // Power passes when the controller limit is -1, when the zone has no wattage
                    // yet, or when the wattage lies between the controller minimum and the
                    // effective ceiling, both ends included. Example: ceiling 1500, minimum 25, a
                    // 1200 W zone passes and a 1600 W zone fails. The minimum is read with Value,
                    // so its rule must exist whenever this side is evaluated.
                    if ((maximumPower.Value == -1 || totalWattage == 0) || ((totalWattage <= maximumPowerSwitchLeg) &&
                        (totalWattage >= switchlegControllerInfo.GetMinimumPower(zoneParameters.Voltage, zoneParameters.LoadType, zoneParameters.PowerUnitType).Value)))
                    {
                        // Because && binds tighter than ||, a negative driver ceiling passes on
                        // its own. Otherwise the fixture count must lie between the minimum and
                        // maximum driver counts, both truncated to uint. Example: ceiling 32 and
                        // minimum 1 accept 20 fixtures and reject 40.
                        if (maxNumberDrivers.Value < 0 || totalFixtureQuantity <= (uint)maxNumberDrivers && (totalFixtureQuantity >= (uint)switchlegControllerInfo.GetMinimumNumberOfDriversSupported(zoneParameters.Voltage, zoneParameters.LoadType, zoneParameters.BallastInfo).Value))
                        {
                            // Returns the effective ceiling rather than the zone wattage, so
                            // callers receive the limit the zone must stay under.
                            return maximumPowerSwitchLeg;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The will switch leg controller support load.
        /// </summary>
        /// <param name="switchlegControllerInfo">
        /// The switchleg controller info.
        /// </param>
        /// <param name="zoneParameters">
        /// The zone parameters.
        /// </param>
        /// <param name="numberOfFinsBroken">
        /// The number of fins broken.
        /// </param>
        /// <param name="isNeutralAvailable">
        /// The is neutral available.
        /// </param>
        /// <param name="breakerSize">
        /// The breaker size.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public static bool WillSwitchLegControllerInfoControlLoad(SwitchLegControllerInfo switchlegControllerInfo, ZoneParameters zoneParameters, uint numberOfFinsBroken, bool isNeutralAvailable, BreakerSizeTypes breakerSize)
        {
            // Shares every rule with the power calculation and uses the zone's own
            // LoadCircuitRating as the cap; the answer is simply whether a ceiling came back.
            return MaxPowerSwitchLegControllerCanSupport(switchlegControllerInfo, zoneParameters, numberOfFinsBroken, isNeutralAvailable, zoneParameters.LoadCircuitRating, breakerSize).HasValue;
        }

        /// <summary>
        /// The max power switch leg controller can support.
        /// </summary>
        /// <param name="switchlegControllerInfo">
        /// The switchleg controller info.
        /// </param>
        /// <param name="zoneParameters">
        /// The zone parameters.
        /// </param>
        /// <param name="numberOfFinsBroken">
        /// The number of fins broken.
        /// </param>
        /// <param name="isNeutralAvailable">
        /// The is neutral available.
        /// </param>
        /// <param name="breakerSize">
        /// The breaker size.
        /// </param>
        /// <returns>
        /// The <see cref="double?"/>.
        /// </returns>
        public static double? MaxPowerSwitchLegControllerCanSupport(SwitchLegControllerInfo switchlegControllerInfo, ZoneParameters zoneParameters, uint numberOfFinsBroken, bool isNeutralAvailable, BreakerSizeTypes breakerSize)
        {
            // Convenience overload that fixes the circuit-rating cap to the zone's
            // LoadCircuitRating instead of taking one from the caller.
            return MaxPowerSwitchLegControllerCanSupport(switchlegControllerInfo, zoneParameters, numberOfFinsBroken, isNeutralAvailable, zoneParameters.LoadCircuitRating, breakerSize);
        }

        /// <summary>
        /// The get all load interfaces for switch leg controller info.
        /// </summary>
        /// <param name="switchlegControllerInfo">
        /// The switchleg controller info.
        /// </param>
        /// <param name="zoneParameters">
        /// The zone parameters.
        /// </param>
        /// <param name="checkPowerLimits">
        /// The check power limits.
        /// </param>
        /// <param name="loadCircuitRating">
        /// The load circuit rating.
        /// </param>
        /// <param name="breakerSize">
        /// The breaker size.
        /// </param>
        /// <returns>
        /// The <see cref="List{LoadInterfaceCalculationResult}"/>.
        /// </returns>
        internal static List<LoadInterfaceCalculationResult> GetAllLoadInterfacesForSwitchLegControllerInfo(SwitchLegControllerInfo switchlegControllerInfo, ZoneParameters zoneParameters, bool checkPowerLimits, double loadCircuitRating, BreakerSizeTypes breakerSize)
        {
            // Each accepted interface becomes one result holding the interface model, how many of
            // it the zone needs and the power cap per interface. The list is empty when nothing
            // fits.
            List<LoadInterfaceCalculationResult> loadInterfaceCalculationResults = new List<LoadInterfaceCalculationResult>();
            List<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo> allModelInfoList = new List<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo>();
            double maximumPowerLoadInterface = 0;
            double maximumPowerSwitchLeg = 0;

            // A null controller, or a zone circuit rating of exactly 9999, yields an empty list
            // without looking at any interface.
            if (switchlegControllerInfo != null && zoneParameters.LoadCircuitRating != 9999d)
            {
                // Only linked models allowed for the user's channel become candidates, so the
                // evaluation loop below never sees the others.
                foreach (ReferenceLazyLoad<uint, ModelInfoObjectType, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo> item in switchlegControllerInfo.CompatibleLoadInterfaceList)
                {
                    Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo linkedModelInfo = item.Value;
                    if (ProductInfoHelper.IsModelInfoAllowedForUserChannel(linkedModelInfo))
                    {
                        allModelInfoList.Add(linkedModelInfo);
                    }
                }

                // Each candidate is judged on its own; a rejected interface is skipped with
                // continue or by falling through, and the rest still run.
                foreach (Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo linkedModelInfo in allModelInfoList)
                {
                    // Counts chains, not fixtures. It rises once for each chain the packing loop
                    // opens and becomes the interface quantity in the result.
                    int numberOfFixturesPerChain = 0;
                    // Holds the zone's total wattage, which is compared with the interface floor
                    // below.
                    maximumPowerSwitchLeg = zoneParameters.TotalWattage;

                    // MaximumPower limit for LoadInterface based on the device LoadType, PowerUnit, NeutralAvailability, Voltage, possible breaker sizes and OutputMode.
                    double? maxPowerLI = linkedModelInfo.LoadInterfaceInfo.GetMaximumPower(zoneParameters.Voltage, zoneParameters.LoadType, zoneParameters.PowerUnitType);

                    // With no power rule for this voltage, load type and power unit, the interface
                    // cannot be used and nothing is added for it.
                    if (maxPowerLI != null)
                    {
                        // Maximum number of drivers that can be connected to Load interface based on the device LoadType, Ballast type, NeutralAvailability, Voltage and OutputMode.
                        double? loadInterfaceMaxDrivers = linkedModelInfo.LoadInterfaceInfo.GetMaximumDrivers(zoneParameters.Voltage, zoneParameters.LoadType, zoneParameters.BallastInfo, PowerUnitType.Chain);
                        // The driver ceiling is always looked up per chain. The interface minimum
                        // is read with Value, so a minimum rule must exist wherever a maximum rule
                        // does.
                        double minPowerLI = linkedModelInfo.LoadInterfaceInfo.GetMinimumPower(zoneParameters.Voltage, zoneParameters.LoadType, zoneParameters.PowerUnitType).Value;

                        // MinimumPower limit for SwitchLegController based on the device LoadType, PowerUnit, NeutralAvailability, Voltage, possible breaker sizes and OutputMode.
                        double? maxPowerDevice = switchlegControllerInfo.GetMinimumPower(zoneParameters.Voltage, zoneParameters.LoadType, zoneParameters.PowerUnitType);

                        // maxPowerDevice holds the controller's minimum power. When no rule names
                        // the load type, the lookup falls back to the rule keyed by voltage and
                        // power unit alone.
                        if (maxPowerDevice == null)
                        {
                            maxPowerDevice = switchlegControllerInfo.GetMinimumPower(zoneParameters.Voltage, zoneParameters.PowerUnitType);
                        }

                        // To avoid sp_ShowPowerOptions erroring while accessing maxPowerLI.Value[ EV: 149940]
                        if (minPowerLI == -1 && maxPowerDevice != null)
                        {
                            // An interface minimum of -1 is replaced by the controller minimum, so
                            // the wattage test below still has a floor when the controller defines
                            // one.
                            minPowerLI = maxPowerDevice.Value;
                        }

                        // Goes on when power checks are off, when the zone has no wattage yet, or
                        // when the zone wattage reaches the interface floor. Example: with a 10 W
                        // floor and checks on, an 8 W zone skips this interface.
                        if (!checkPowerLimits || (zoneParameters.TotalWattage == 0) || (maximumPowerSwitchLeg >= minPowerLI))
                        {
                            // For interfaces whose ceiling is tied to the device minimum, a
                            // positive controller minimum becomes the interface ceiling.
                            if (linkedModelInfo.LoadInterfaceInfo.MaximumPowerDependsOnDeviceMinimumPower && maxPowerDevice != null && maxPowerDevice > 0)
                            {
                                //If the channel is not associated with special rule and the user has not selected an optional LI, reject LI
                                if (!switchlegControllerInfo.ControllableLoadTypeList.Contains(zoneParameters.LoadType) && linkedModelInfo.AvailableOptionalModelInfoList.Count == 0)
                                {
                                    // Rejected unless the controller lists the zone's load type or
                                    // the interface model offers optional models.
                                    continue;
                                }
                                else
                                {
                                    maximumPowerLoadInterface = maxPowerDevice.Value;
                                    // Keeps the ceiling strictly below the controller minimum: a
                                    // fractional value is floored and a whole value loses one.
                                    // Example: 40.5 becomes 40, and 40 becomes 39.
                                    maximumPowerLoadInterface = Math.Floor(maximumPowerLoadInterface) < maximumPowerLoadInterface ? Math.Floor(maximumPowerLoadInterface) : maximumPowerLoadInterface - 1;
                                }
                            }
                            else
                            {
                                // Otherwise the interface's own power rule is the ceiling.
                                maximumPowerLoadInterface = maxPowerLI.Value;
                            }

                            // -1 marks an interface with no power ceiling. The controller's watt
                            // limit, looked up with zero broken fins and the given breaker size,
                            // is used instead when one exists.
                            if (maximumPowerLoadInterface == -1)
                            {
                                double? maximumPowerSwitchLegInWatts = switchlegControllerInfo.GetMaximumPower(zoneParameters.Voltage, zoneParameters.PowerUnitType, 0, breakerSize);
                                if (maximumPowerSwitchLegInWatts != null)
                                {
                                    maximumPowerLoadInterface = maximumPowerSwitchLegInWatts.Value;

                                    //EV:185677: Power check lead to rejecting unlimited power DALI interfaces with dual chains
                                    //We have already used power unit to calculate power limit, now reject the power check
                                    if (maximumPowerLoadInterface == -1)
                                    {
                                        // When the controller is unlimited as well, power checks
                                        // are switched off. The parameter itself changes, so every
                                        // later interface in this loop also skips the floor test
                                        // and the chain packing.
                                        checkPowerLimits = false;
                                    }
                                }
                            }

                            // Caps the per-interface power at the circuit rating passed in.
                            // Example: a 600 W interface with a 1500 W rating stays at 600.
                            double maximumPower = maximumPowerLoadInterface < loadCircuitRating ? maximumPowerLoadInterface : loadCircuitRating;
                            // Running remainder of the current chain's power budget; it is
                            // refilled from maximumPower whenever a new chain opens.
                            double copyOfMaximumPower = maximumPower;

                            // The maxPerChain and chainCount are referenced to perform the power limit check. Hence intializing these variables outside the loadInterfaces are added to the result.
                            // Calculate the max number of fixtures per chain based on per fixture power draw

                            if (loadInterfaceMaxDrivers != null)
                            {
                                //EV:185677- If power check is rejected due to unlimited power, return interfaces without doing the calcs else do the calcs
                                if (!checkPowerLimits)
                                {
                                    // Reached only when a per-chain driver rule exists; without
                                    // power checks, one interface is assumed and maximumPower is
                                    // reported as its cap.
                                    loadInterfaceCalculationResults.Add(new LoadInterfaceCalculationResult(linkedModelInfo, 1, maximumPower));
                                }
                                else
                                {
                                    //EV : 185811 - Calculate the Max Per Chain Count based on minimum fixture power.
                                    List<double> individualFixturePowerDraw = new List<double>();
                                    // Expands every fixture type into one entry per fixture.
                                    // Example: 3 fixtures of 40 W and 2 of 60 W give 40, 40, 40,
                                    // 60, 60, in fixture-parameter order.
                                    foreach (FixtureParameters fixtureParam in zoneParameters.FixtureParameters)
                                    {
                                        //EV:186130 - Changed from FixtureWattage to FixtureBoostedPower since BallastFactor has to be considered in power always
                                        double fixturePower = fixtureParam.FixtureBoostedPower;
                                        // The count is cast to int for Enumerable.Repeat; a zero
                                        // count adds no entries.
                                        individualFixturePowerDraw.AddRange(Enumerable.Repeat(fixturePower, (int)fixtureParam.NumberOfFixtures));
                                    }

                                    // Fixtures placed on the current chain; zero means the next
                                    // fixture opens a new chain.
                                    uint currentFixtureCount = 0;
                                    // Packs fixtures in list order and opens a new chain when the
                                    // next fixture does not fit the remaining budget or the chain
                                    // already holds the driver ceiling. Example: budget 100 W, no
                                    // driver ceiling, fixtures 40, 40, 40. The first chain takes
                                    // 40 and 40, leaving 20, so the third 40 opens a second chain
                                    // and the quantity is 2.
                                    foreach (double fixturePower in individualFixturePowerDraw)
                                    {
                                        // A single fixture drawing more than one whole interface
                                        // can never be placed, so the count is zeroed and the
                                        // interface is rejected after the loop.
                                        if (fixturePower > maximumPower)
                                        {
                                            numberOfFixturesPerChain = 0;
                                            break;
                                        }
                                        else
                                        {
                                            // A driver ceiling of zero or less sets no count limit
                                            // per chain; only the remaining power can force a new
                                            // chain then.
                                            if (fixturePower > copyOfMaximumPower || ((loadInterfaceMaxDrivers.Value > 0) && (currentFixtureCount >= loadInterfaceMaxDrivers.Value)))
                                            {
                                                //If there is no space for Fixture in the current chain, revert back to actual max power and start a new chain
                                                currentFixtureCount = 0;
                                                copyOfMaximumPower = maximumPower;
                                            }

                                            // The first fixture at the start, or after a reset,
                                            // opens a chain and raises the chain count.
                                            if (currentFixtureCount == 0)
                                            {
                                                ++numberOfFixturesPerChain;
                                            }

                                            currentFixtureCount++;
                                            // Spends this fixture's power from the current chain's
                                            // budget.
                                            copyOfMaximumPower = copyOfMaximumPower - fixturePower;
                                        }
                                    }

                                    // Accepted only when at least one chain was opened and the
                                    // count fits the interface's MaxChainCount. An empty fixture
                                    // list opens no chain, so with checks on, such a zone gets no
                                    // interfaces.
                                    if ((numberOfFixturesPerChain > 0) && (numberOfFixturesPerChain <= linkedModelInfo.LoadInterfaceInfo.MaxChainCount))
                                    {
                                        // The chain count is reported as the number of interfaces
                                        // the zone needs.
                                        loadInterfaceCalculationResults.Add(new LoadInterfaceCalculationResult(linkedModelInfo, numberOfFixturesPerChain, maximumPower));
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Results keep the order of the controller's compatible-interface list.
            return loadInterfaceCalculationResults;
        }

        /// <summary>
        /// The single switch leg device calculator.
        /// </summary>
        /// <param name="outputNumber">
        /// The output number.
        /// </param>
        /// <param name="deviceParameters">
        /// The device parameters.
        /// </param>
        /// <param name="checkPowerLimits">
        /// The check power limits.
        /// </param>
        /// <returns>
        /// The <see cref="List{SingleSwitchlegLoadInterfaceCalculationResult}"/>.
        /// </returns>
        public static List<SingleSwitchlegLoadInterfaceCalculationResult> SingleSwitchLegDeviceCalculator(ushort outputNumber, DeviceParameters deviceParameters, bool checkPowerLimits)
        {
            // Returns direct device options, each with no interface and quantity 0, followed by
            // interface options for the related dimmer or switch models. The list is empty when
            // the device has no outputs.
            List<SingleSwitchlegLoadInterfaceCalculationResult> result = new List<SingleSwitchlegLoadInterfaceCalculationResult>();
            uint dimmerSwitchModelInfoID = 0;

            // If deviceParameter DeviceModelInfo provide ControlStationDeviceInfo information based on deviceLookType retrive respective Dimmer / Switch modelInfoID.
            if (deviceParameters.DeviceModelInfo.ControlStationDeviceInfo != null)
            {
                // The device look type also serves as the ID used to find related dimmer or switch
                // models; zero means the device has no control-station info.
                dimmerSwitchModelInfoID = deviceParameters.DeviceModelInfo.ControlStationDeviceInfo.DeviceLookType;
            }

            // When outputs exist, outputNumber must be a key of DeviceProperties, since the
            // indexer is read directly below.
            if (deviceParameters.DeviceProperties.Count > 0)
            {
                // Copies only the load fields of the chosen output; Feed and the other output
                // fields are not carried into this zone.
                ZoneParameters zoneParameter = new ZoneParameters
                {
                    LoadType = deviceParameters.DeviceProperties[outputNumber].LoadType,
                    FixtureParameters = deviceParameters.DeviceProperties[outputNumber].FixtureParameters,
                    PowerUnitType = deviceParameters.DeviceProperties[outputNumber].PowerUnitType,
                    Voltage = deviceParameters.DeviceProperties[outputNumber].Voltage,
                    LoadCircuitRating = deviceParameters.DeviceProperties[outputNumber].LoadCircuitRating,
                    BallastInfo = deviceParameters.DeviceProperties[outputNumber].BallastInfo
                };

                uint numberOfFinsBroken = deviceParameters.NumberOfFinsBroken;
                bool isNeutralAvailable = deviceParameters.IsNeutralAvailable;
                // Read once here so that the negative-wattage exit below uses the zone as built.
                double totalWattage = zoneParameter.TotalWattage;
                BreakerSizeTypes breakerSize = deviceParameters.BreakerSizeType;

                //if deviceParameter DeviceModelInfo doesn't provideControlStationDeviceInfo, no need to get relevant Dimmer / Switch. Need to Check the load can be controlled
                //by the device_modelInfoID provided in DeviceModelInfo
                if (dimmerSwitchModelInfoID <= 0 && deviceParameters.DeviceModelInfo.EnclosureDeviceInfo == null)
                {
                    //function to check the MaxPower Switch leg Controller can support
                    double? maximumPowerSwitchLeg = MaxPowerSwitchLegControllerCanSupport(deviceParameters.DeviceModelInfo.SwitchLegControllerInfoList[0], zoneParameter, numberOfFinsBroken, isNeutralAvailable, breakerSize);  // Checking power limits with switch leg controller

                    // A plain device, with neither look type nor enclosure, that can drive the
                    // zone returns just its own first controller's result. Otherwise processing
                    // goes on with the device alone in both candidate lists.
                    if (maximumPowerSwitchLeg != null)
                    {
                        result.Add(new SingleSwitchlegLoadInterfaceCalculationResult(deviceParameters.DeviceModelInfo, null, 0, maximumPowerSwitchLeg, null));
                        return result;
                    }
                }

                // Direct candidates: models that are checked for driving the zone themselves.
                List<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo> allDevicesWithSameDeviceLookType;
                // Models whose first controller is asked for load interfaces.
                IList<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo> listOfDevicesAssocitedToModelInfo = new List<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo>();

                // If deviceParameter DeviceModelInfo doesn't provideControlStationDeviceInfo, no need to get relevant Dimmer / Switch. Need to Check the load can be controlled by the device_modelInfoID provided in DeviceModelInfo
                if (dimmerSwitchModelInfoID <= 0)
                {
                    // With no look type, the device itself is the only candidate in both lists.
                    listOfDevicesAssocitedToModelInfo = new List<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo> { deviceParameters.DeviceModelInfo };
                    allDevicesWithSameDeviceLookType = new List<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo> { deviceParameters.DeviceModelInfo };
                }
                else
                {
                    // TFS:166730 To support new requirements for powering dimmer modules - using the short hand switch it will result in only one solution, but not what we are looking for.
                    // Get all dimmer device if the device type is Dimmer
                    allDevicesWithSameDeviceLookType = GetAllModelInfosWithSameDeviceLookType(deviceParameters.DeviceModelInfo);

                    // Get model info of devices based on device look type
                    listOfDevicesAssocitedToModelInfo = GetDevicesForDeviceLookType(dimmerSwitchModelInfoID);
                }

                // Calculates the power limit check for each device in the list and adds to the result list if required
                foreach (Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo currentDevice in allDevicesWithSameDeviceLookType)
                {
                    //function to check the MaxPower Switch leg Controller can support
                    double? maximumPowerSwitchLeg = MaxPowerSwitchLegControllerCanSupport(currentDevice.SwitchLegControllerInfoList[0], zoneParameter, numberOfFinsBroken, isNeutralAvailable, breakerSize);

                    // Models sharing the look type (non-obsolete ones plus the requested one) are
                    // checked through their first controller, and only those that return a ceiling
                    // are added, carrying that ceiling.
                    if (maximumPowerSwitchLeg != null)
                    {
                        result.Add(new SingleSwitchlegLoadInterfaceCalculationResult(currentDevice, null, 0, maximumPowerSwitchLeg, null));
                    }
                }

                // If the total wattage is negative, nothing else to do.
                if (totalWattage < 0)
                {
                    // A negative zone wattage stops after the direct options, and no interface
                    // search runs.
                    return result;
                }

                // Each related model's first controller is asked for interfaces; null models or a
                // null first controller are skipped, but the controller list itself must not be
                // empty.
                foreach (Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo dimmerSwitchModelInfo in listOfDevicesAssocitedToModelInfo)
                {
                    if (dimmerSwitchModelInfo != null && dimmerSwitchModelInfo.SwitchLegControllerInfoList[0] != null)
                    {
                        // DALI loads always skip power limits here, whatever the caller asked for.
                        foreach (LoadInterfaceCalculationResult currentInterface in GetAllLoadInterfacesForSwitchLegControllerInfo(dimmerSwitchModelInfo.SwitchLegControllerInfoList[0], zoneParameter, zoneParameter.LoadType.IsDALI() ? false : checkPowerLimits, zoneParameter.LoadCircuitRating, breakerSize))
                        {
                            // Interface options carry the interface model, its chain-based
                            // quantity and its power cap, with no direct ceiling.
                            result.Add(new SingleSwitchlegLoadInterfaceCalculationResult(dimmerSwitchModelInfo, currentInterface.LoadInterfaceModelInfo, currentInterface.LoadInterfaceQuantity, null, currentInterface.MaxInterfacePower));
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the available single switch leg device results.
        /// </summary>
        /// <param name="outputNumber">The output number.</param>
        /// <param name="deviceParameters">The device parameters.</param>
        /// <param name="checkPowerLimits">if set to <c>true</c> [check power limits].</param>
        public static List<SingleSwitchlegLoadInterfaceCalculationResult> GetAvailableSingleSwitchLegDeviceResults(ushort outputNumber, DeviceParameters deviceParameters, bool checkPowerLimits)
        {
            // Get the list of Model Info IDs corresponding to the product.
            IEnumerable<uint> allProductModelInfoIDs = ProductInfo.Instance.GetAllModelInfoIdsForProduct();
            // Keeps every result for the requested device. Results for other models are kept only
            // when those models are not obsolete and belong to the current product's model IDs.
            return SingleSwitchLegDeviceCalculator(outputNumber, deviceParameters, checkPowerLimits).Where(slicr =>
            deviceParameters.DeviceModelInfo == slicr.DeviceModelInfo ||
            !slicr.DeviceModelInfo.IsObsolete && allProductModelInfoIDs.Contains(slicr.DeviceModelInfo.Id)).ToList();
        }

        /// <summary>
        /// Gets the available single switch leg device results.
        /// </summary>
        /// <param name="outputNumber">The output number.</param>
        /// <param name="deviceParameters">The device parameters.</param>
        /// <param name="checkPowerLimits">if set to <c>true</c> [check power limits].</param>
        public static List<SingleSwitchlegLoadInterfaceCalculationResult> GetAvailableSingleSwitchLegDeviceResultsWithObsolete(ushort outputNumber, DeviceParameters deviceParameters, bool checkPowerLimits)
        {
            // Get the list of Model Info IDs corresponding to the product.
            IEnumerable<uint> allProductModelInfoIDs = ProductInfo.Instance.GetAllModelInfoIdsForProduct();

            // Runs the calculator twice. The first pass keeps current product models and the
            // second keeps obsolete product models, and each pass is sorted by base model number
            // with AlphaNumericStringComparer before the second is appended, so current options
            // always come first.
            List<SingleSwitchlegLoadInterfaceCalculationResult> orderedSingleSolutionCollection = SingleSwitchLegDeviceCalculator(outputNumber, deviceParameters, checkPowerLimits).Where(slicr =>
            deviceParameters.DeviceModelInfo == slicr.DeviceModelInfo ||
            !slicr.DeviceModelInfo.IsObsolete && allProductModelInfoIDs.Contains(slicr.DeviceModelInfo.Id)).OrderBy(x => x.DeviceModelInfo.BelridorModelNumberBase
                , new AlphaNumericStringComparer()).ToList();

            //Add Obsolete Devices Calculatons
            orderedSingleSolutionCollection.AddRange(SingleSwitchLegDeviceCalculator(outputNumber, deviceParameters, checkPowerLimits).Where(slicr =>
            deviceParameters.DeviceModelInfo != slicr.DeviceModelInfo &&
            slicr.DeviceModelInfo.IsObsolete && allProductModelInfoIDs.Contains(slicr.DeviceModelInfo.Id)).OrderBy(x => x.DeviceModelInfo.BelridorModelNumberBase
                , new AlphaNumericStringComparer()).ToList());

            return orderedSingleSolutionCollection;
        }

        /// <summary>
        /// Gets the switch for look type.
        /// </summary>
        /// <param name="deviceLookType">Type of the device look.</param>
        public static Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo GetSwitchForLookType(uint deviceLookType)
        {
            // Looks up the switch model paired with a device look type and reads only the first
            // row; returns null when no row comes back or its ID column is null.
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_PwrBstrSwByDevLookType", true))
            {
                dbProvider.Add("@DeviceLookTypeID", deviceLookType);

                IBelridorDataReader dataReader = dbProvider.ExecuteReader();

                if (dataReader.Read())
                {
                    // The nullable read lets a missing ID fall through to the null return instead
                    // of fetching a model.
                    uint? switchBoosterModelInfoID = dataReader.GetUInt32("PowerBoosterSwitchModelInfoID");
                    if (switchBoosterModelInfoID != null)
                    {
                        return Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo.Fetch(switchBoosterModelInfoID.Value);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The get only distinct feed.
        /// </summary>
        /// <param name="feedList">
        /// The feed list.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable{T}"/>.
        /// </returns>
        private static IEnumerable<string> GetOnlyDistinctFeed(List<string> feedList)
        {
            // Returns the feed names used by exactly one output, ignoring null or empty names.
            // Example: A, A, B and an empty feed give just B.
            return feedList.Where(fd => !string.IsNullOrEmpty(fd)).GroupBy(feed => feed).Where(feed => feed.Count() == 1).Select(feed => feed.First());
        }

        /// <summary>
        /// The check if only one distinct feed.
        /// </summary>
        /// <param name="deviceProperties">
        /// The device properties.
        /// </param>
        /// <param name="output">
        /// The output.
        /// </param>
        /// <param name="onlyDistinctFeed">
        /// The only distinct feed.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private static bool CheckIfOnlyOneDistinctFeed(Dictionary<ushort, ZoneParameters> deviceProperties, ushort output, IEnumerable<string> onlyDistinctFeed)
        {
            // True when not every output has its own feed, exactly one feed is used by a single
            // output, and this output is on that feed. Example: feeds A, A, B give true for the B
            // output and false for both A outputs.
            return (deviceProperties.Count != onlyDistinctFeed.Count()) && (onlyDistinctFeed.Count() == 1) && onlyDistinctFeed.Contains(deviceProperties[output].Feed);
        }

        /// <summary>
        /// The check if two pair distinct feed.
        /// </summary>
        /// <param name="deviceProperties">
        /// The device properties.
        /// </param>
        /// <param name="output">
        /// The output.
        /// </param>
        /// <param name="distinctFeedList">
        /// The distinct feed list.
        /// </param>
        /// <param name="onlyDistinctFeed">
        /// The only distinct feed.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private static bool CheckIfTwoPairDistinctFeed(Dictionary<ushort, ZoneParameters> deviceProperties, ushort output, List<string> distinctFeedList, IEnumerable<string> onlyDistinctFeed)
        {
            // True when outputs outnumber distinct feeds, there are at least two feeds, no feed is
            // used by a single output, and this output's feed is the first distinct feed. Example:
            // A, A, B, B is true for the A outputs only. The Count > 1 test runs first, so First
            // never sees an empty list.
            return (deviceProperties.Count > distinctFeedList.Count && (distinctFeedList.Count > 1) && (deviceProperties[output].Feed == distinctFeedList.First().ToString()) && !onlyDistinctFeed.Any());
        }

        /// <summary>
        /// The check if one pair.
        /// </summary>
        /// <param name="deviceProperties">
        /// The device properties.
        /// </param>
        /// <param name="output">
        /// The output.
        /// </param>
        /// <param name="distinctFeedList">
        /// The distinct feed list.
        /// </param>
        /// <param name="onlyDistinctFeed">
        /// The only distinct feed.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private static bool CheckIfOnePair(Dictionary<ushort, ZoneParameters> deviceProperties, ushort output, List<string> distinctFeedList, IEnumerable<string> onlyDistinctFeed)
        {
            // True when there is one fewer distinct feed than outputs, more than two outputs, at
            // least two single-use feeds, and this output is on a single-use feed. Example: A, A,
            // B, C has 3 distinct feeds for 4 outputs with B and C single-use, so it is true for
            // the B and C outputs.
            return (deviceProperties.Count - 1 == distinctFeedList.Count) && (deviceProperties.Count > 2) && (onlyDistinctFeed.Count() > 1) && onlyDistinctFeed.Contains(deviceProperties[output].Feed);
        }

        /// <summary>
        /// The should interface be added based on feed.
        /// </summary>
        /// <param name="deviceProperties">
        /// The device properties.
        /// </param>
        /// <param name="output">
        /// The output.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public static bool ShouldInterfaceBeAddedBasedOnFeed(Dictionary<ushort, ZoneParameters> deviceProperties, ushort output)
        {
            // True means this output gets no direct option in the multi-output calculator. output
            // must be a key of deviceProperties, since its feed is read through the indexer.
            List<string> distinctFeedList = new List<string>();
            // One feed per output in dictionary order, empty ones included, so the singleton
            // counts are compared against all outputs.
            List<String> list = deviceProperties.Values.Select(ZoneParameters => ZoneParameters.Feed).ToList();

            // Distinct non-empty feeds in first-seen order; CheckIfTwoPairDistinctFeed depends on
            // that first entry.
            distinctFeedList = list.Distinct().Where(fd => !string.IsNullOrEmpty(fd)).ToList();
            IEnumerable<string> onlyDistinctFeed = GetOnlyDistinctFeed(list);

            // The last case applies when every output has its own non-empty feed: every output
            // except the first key then returns true. Example: A, B, C gives false, true, true.
            return CheckIfOnlyOneDistinctFeed(deviceProperties, output, onlyDistinctFeed) ||
                CheckIfTwoPairDistinctFeed(deviceProperties, output, distinctFeedList, onlyDistinctFeed) ||
                CheckIfOnePair(deviceProperties, output, distinctFeedList, onlyDistinctFeed) ||
                distinctFeedList.Count == deviceProperties.Count && output != deviceProperties.First().Key;
        }

        /// <summary>
        /// Filter the Device Properties where Unique Feed Rule Can Apply
        /// </summary>
        /// <param name="deviceParameters">The device parameters.</param>
        public static Dictionary<ushort, ZoneParameters> FilterDevicePropertiesWhereUniqueFeedRuleCanApply(DeviceParameters deviceParameters)
        {
            // Keeps only the outputs whose own controller can drive their zone, so the feed rules
            // compare the feeds of usable outputs only; order follows DeviceProperties.
            Dictionary<ushort, ZoneParameters> feeds = new Dictionary<ushort, ZoneParameters>();

            foreach (ushort output in deviceParameters.DeviceProperties.Keys)
            {
                SwitchLegControllerInfo controllerInfo = deviceParameters.DeviceModelInfo.GetSwitchLegControllerInfo(output);
                ZoneParameters zoneParameters = deviceParameters.DeviceProperties[output];

                if ((bool)WillSwitchLegControllerInfoControlLoad(controllerInfo, zoneParameters, deviceParameters.NumberOfFinsBroken, deviceParameters.IsNeutralAvailable, deviceParameters.BreakerSizeType))
                {
                    feeds.Add(output, zoneParameters);
                }
            }

            return feeds;
        }

        /// <summary>
        /// The multi switch leg device calculator.
        /// </summary>
        /// <param name="deviceParameters">
        /// The device parameters.
        /// </param>
        /// <param name="checkPowerLimits">
        /// The check power limits.
        /// </param>
        /// <returns>
        /// The <see cref="Dictionary{ushort, List{MultiSwitchlegLoadInterfaceCalculationResult}}"/>.
        /// </returns>
        public static Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>> MultiSwitchLegDeviceCalculator(DeviceParameters deviceParameters, bool checkPowerLimits)
        {
            // Per output, an ordered candidate list: index 0 is the option currently chosen, and
            // trimming removes index 0 so that the next option takes over.
            Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>> multiSwitchLegDevice = new Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>>();
            // Outputs that take part in the power and driver checks, with their zone power,
            // fixture count and ballast.
            Dictionary<ushort, DeviceOutputLimits> outputNumMaxPower = new Dictionary<ushort, DeviceOutputLimits>();

            // 31700 - Filter the Device Properties where Unique Feed Rule Can Apply
            Dictionary<ushort, ZoneParameters> feeds = FilterDevicePropertiesWhereUniqueFeedRuleCanApply(deviceParameters);

            // EV:  182007- Calculate Max power for each output and done only for devices with more than one zone
            foreach (ushort output in deviceParameters.DeviceProperties.Keys)
            {
                List<MultiSwitchlegLoadInterfaceCalculationResult> loadInterfaceCalculations = new List<MultiSwitchlegLoadInterfaceCalculationResult>();
                // Each output has its own controller, taken from the device model by output
                // number.
                SwitchLegControllerInfo controllerInfo = deviceParameters.DeviceModelInfo.GetSwitchLegControllerInfo(output);
                ZoneParameters zoneParameters = deviceParameters.DeviceProperties[output];

                // EV:185677- Power Check doesn't have to be done on the Zone for DALI devices
                List<LoadInterfaceCalculationResult> loadInterfacesForOutput = GetAllLoadInterfacesForSwitchLegControllerInfo(controllerInfo, zoneParameters, zoneParameters.LoadType.IsDALI() ? false : checkPowerLimits, zoneParameters.LoadCircuitRating, deviceParameters.BreakerSizeType);

                double totalWattage = zoneParameters.TotalWattage;
                // When the controller can drive this zone directly, the output joins the limit
                // checks and may get a direct option, added first so that it sits at index 0.
                if ((bool)WillSwitchLegControllerInfoControlLoad(controllerInfo, zoneParameters, deviceParameters.NumberOfFinsBroken, deviceParameters.IsNeutralAvailable, deviceParameters.BreakerSizeType))
                {
                    outputNumMaxPower.Add(output, new DeviceOutputLimits(totalWattage, zoneParameters.TotalFixtureQuantity, zoneParameters.BallastInfo));
                    // The direct option is added unless the device's feed depends on load voltage,
                    // the device is single-feed, and the feed rules say this output must go
                    // through an interface. Example: on such a device, feeds A, B, C give the
                    // direct option to the first output only.
                    if (!deviceParameters.DeviceFeedDependsOnLoadVoltage || deviceParameters.IsMultiFeedDevice || (deviceParameters.DeviceFeedDependsOnLoadVoltage && !ShouldInterfaceBeAddedBasedOnFeed(feeds, output)))
                    {
                        // Direct option: flag true, no interface, quantity 0, the zone wattage as
                        // its draw, and the fixture count.
                        loadInterfaceCalculations.Add(new MultiSwitchlegLoadInterfaceCalculationResult(true, null, 0, totalWattage, zoneParameters.TotalFixtureQuantity));
                    }
                }

                foreach (LoadInterfaceCalculationResult loadInterface in loadInterfacesForOutput)
                {
                    // The interface's draw for this voltage, load type and power unit; the cast to
                    // double requires a value.
                    double? loadInterfacePower = loadInterface.LoadInterfaceModelInfo.LoadInterfaceInfo.GetPowerDraw(zoneParameters.Voltage, zoneParameters.LoadType, zoneParameters.PowerUnitType);
                    double loadInterfaceMaxPower = (double)loadInterfacePower;

                    if (loadInterfaceMaxPower == -1)
                    {
                        // If LI's power is unrestricted, the device's power is used in power check later, so adding it in here.
                        loadInterfaceMaxPower = totalWattage;
                        // With power checks on, an output whose interface draw is -1 is registered
                        // for the limit checks with the zone's figures.
                        if (checkPowerLimits)
                        {
                            outputNumMaxPower[output] = new DeviceOutputLimits(totalWattage, zoneParameters.TotalFixtureQuantity, zoneParameters.BallastInfo);
                        }
                    }

                    // TVM interfaces are kept only when the device supports the zone voltage and
                    // the panel's TVM count at this output is within its maximum; other interface
                    // types skip this test.
                    if (loadInterface.LoadInterfaceModelInfo.LoadInterfaceInfo.InterfaceType.IsTVMInterface() == false || IsTVMInterfaceCompatibleWithDevice(output, deviceParameters, zoneParameters))
                    {
                        // For devices whose feed depends on load voltage, the interface model must
                        // list the zone voltage.
                        if (!deviceParameters.DeviceFeedDependsOnLoadVoltage || loadInterface.LoadInterfaceModelInfo.VoltageTypeList.Contains(zoneParameters.Voltage))
                        {
                            // The draw stored here is per interface; GetDeviceTotalPower
                            // multiplies it by the quantity.
                            loadInterfaceCalculations.Add(new MultiSwitchlegLoadInterfaceCalculationResult(false, loadInterface.LoadInterfaceModelInfo, loadInterface.LoadInterfaceQuantity, loadInterfaceMaxPower, zoneParameters.TotalFixtureQuantity));
                        }
                    }
                }

                // Every output gets an entry, even an empty list, so the later indexing by output
                // number finds a key.
                multiSwitchLegDevice.Add(output, loadInterfaceCalculations);
            }

            // Heaviest outputs come first, so trimming starts with the outputs that draw the most
            // power.
            List<ushort> sortedOutputNumbers = GetSortedOutputNumberListBasedOnWattage(outputNumMaxPower);

            // EV:- 185806- Avoid doing power check calculation when SortedOutputNumList is 0. Can happen with hintCriteria SharedHotNeutral=True and DALI device in device group
            if (sortedOutputNumbers.Count > 0)
            {
                double deviceMaximumPower = (double)deviceParameters.DeviceModelInfo.GetMaximumPower(deviceParameters.DeviceVoltage, PowerUnitType.Watts);

                // EV:168093: No need to calculate Device LoadCircuitRating when there is no Device MaxPower, temp fix.
                double maximumPower = (deviceMaximumPower < deviceParameters.LoadCircuitRating) ? deviceMaximumPower : deviceParameters.LoadCircuitRating;

                // The device cap is the smaller of its watt limit and its circuit rating, e.g. a
                // 2000 W device on a 1500 W rating gives 1500. A watt limit of -1 or below sends
                // the check to per-feed limits instead.
                if (deviceMaximumPower > -1)
                {
                    // Worked trim with a 1500 W cap: output 1 has only a 900 W direct option, and
                    // output 2 has an 800 W direct option followed by a 50 W interface. The total
                    // is 1700. Output 1 is skipped for having one option; output 2 drops its
                    // direct option, giving 950, which fits. If trimming cannot get under the cap,
                    // every option and limit is cleared.
                    if (RemoveIncompatibleMultiSwitchlegDevices(multiSwitchLegDevice, outputNumMaxPower, sortedOutputNumbers, maximumPower) > maximumPower)
                    {
                        multiSwitchLegDevice.Clear();
                        outputNumMaxPower.Clear();
                    }
                }
                else
                {
                    // ES-19116: LoadCircuitRating only a concern when device doesn't have MaximumPower rule and switchcontroller does.
                    // EV:168093: If we failed, possibly because of LoadCircuitRating. So try this out.
                    // Device Limit didn't work, so check feedswise
                    foreach (KeyValuePair<FeedInfo, List<ushort>> feedOutputPair in GroupOutputNumberByFeed(deviceParameters))
                    {
                        FeedInfo feedInfo = feedOutputPair.Key;
                        List<ushort> feedOutputNum = feedOutputPair.Value;

                        // Each feed's own circuit rating is its cap; outputs without a feed belong
                        // to no group and are never counted here.
                        double feedMaximumPower = feedInfo.LoadCircuitRating;

                        // Trims only this feed's outputs, still in heaviest-first order; a single
                        // feed that cannot fit clears everything and stops the loop.
                        if (RemoveIncompatibleMultiSwitchlegDevices(multiSwitchLegDevice, outputNumMaxPower, sortedOutputNumbers, feedOutputNum, feedMaximumPower) > feedMaximumPower)
                        {
                            multiSwitchLegDevice.Clear();
                            outputNumMaxPower.Clear();
                            break;
                        }
                    }
                }

                // Check for Device Driver Count
                foreach (var oLimitsPerDriver in outputNumMaxPower.GroupBy(keyValue => keyValue.Value.DriverModel))
                {
                    // Outputs are grouped by driver model, and those with none skip the driver
                    // check.
                    if (oLimitsPerDriver.Key == null)
                    {
                        continue;
                    }

                    // Device driver ceiling for its voltage and this driver; no rule, or a value
                    // of zero or less, means there is no ceiling to enforce.
                    double? maximumFixtureCount = deviceParameters.DeviceModelInfo.GetMaximumDrivers(deviceParameters.DeviceVoltage, oLimitsPerDriver.Key);

                    if (maximumFixtureCount == null || maximumFixtureCount.Value <= 0)
                    {
                        continue;
                    }

                    // Collect the quantity for all the channel with same driver to make anyone of those 0
                    List<KeyValuePair<ushort, DeviceOutputLimits>> outputNumMaxPowerWithDriverModel = oLimitsPerDriver.ToList<KeyValuePair<ushort, DeviceOutputLimits>>();
                    // Counts fixtures only on outputs in this driver group whose current choice is
                    // the direct option.
                    double numberOfFixturesInDevice = GetTotalNumberOfFixturesInDevice(multiSwitchLegDevice, outputNumMaxPowerWithDriverModel);

                    int loopControl = 0;
                    // Outputs with the largest FixtureLimit are trimmed first.
                    List<ushort> driverOrderedList = GetSortedOutputNumberListBasedOnFixtureLimit(outputNumMaxPowerWithDriverModel);
                    // Each pass drops the current option of one output that still has an
                    // alternative, usually moving it from its direct option to an interface so
                    // that its fixtures leave the count. Example: with a ceiling of 64, direct
                    // outputs of 40 and 30 fixtures give 70; dropping the 40-fixture output's
                    // direct option leaves 30, which fits.
                    while (numberOfFixturesInDevice > maximumFixtureCount && driverOrderedList.Count > loopControl)
                    {
                        ushort currentOutput = driverOrderedList[loopControl];

                        if (multiSwitchLegDevice[currentOutput].Count > 1)
                        {
                            // Outputs with a single option keep it, but the counter still moves
                            // on, so each output is tried at most once.
                            multiSwitchLegDevice[currentOutput].RemoveAt(0);
                            numberOfFixturesInDevice = GetTotalNumberOfFixturesInDevice(multiSwitchLegDevice, outputNumMaxPowerWithDriverModel);
                        }

                        loopControl++;
                    }

                    // If common device(5 Switch legs 0-5-10) comes, we should do at the last.. else previous processed dali runs are also added into this count and removes the valid solutions.
                    // Reject all for dali as we processed everything
                    if (numberOfFixturesInDevice > maximumFixtureCount)
                    {
                        // Still over the ceiling after every output was tried: all options are
                        // cleared and no further driver group is checked.
                        multiSwitchLegDevice.Clear();
                        break;
                    }
                }
            }

            // An empty dictionary means no combination of options fits the device.
            return multiSwitchLegDevice;
        }

        /// <summary>
        /// Remove the solution where total power exceeds maximum power
        /// </summary>
        /// <param name="multiSwitchLegDevice">The multi switch leg device.</param>
        /// <param name="outputNumWithPowerAndNumberOfFixtures">The output number with power and number of fixtures.</param>
        /// <param name="sortedOutputNumbers">The sorted output numbers.</param>
        /// <param name="maximumPower">The maximum power.</param>
        /// <returns>Total Device Power</returns>
        private static double RemoveIncompatibleMultiSwitchlegDevices(Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>> multiSwitchLegDevice, Dictionary<ushort, DeviceOutputLimits> outputNumWithPowerAndNumberOfFixtures, List<ushort> sortedOutputNumbers, double maximumPower)
        {
            // Trims across all outputs of the device.
            return RemoveIncompatibleMultiSwitchlegDevices(multiSwitchLegDevice, outputNumWithPowerAndNumberOfFixtures, sortedOutputNumbers, multiSwitchLegDevice.Keys, maximumPower);
        }

        /// <summary>
        /// Remove the solution where total power exceeds maximum power
        /// </summary>
        /// <param name="multiSwitchLegDevice">The multi switch leg device.</param>
        /// <param name="outputNumWithPowerAndNumberOfFixtures">The output number with power and number of fixtures.</param>
        /// <param name="sortedOutputNumbers">The sorted output numbers.</param>
        /// <param name="outputsToFilter">The outputs to filter.</param>
        /// <param name="maximumPower">The maximum power.</param>
        /// <returns>Total Device Power</returns>
        private static double RemoveIncompatibleMultiSwitchlegDevices(Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>> multiSwitchLegDevice, Dictionary<ushort, DeviceOutputLimits> outputNumWithPowerAndNumberOfFixtures, List<ushort> sortedOutputNumbers, IEnumerable<ushort> outputsToFilter, double maximumPower)
        {
            // The filtered dictionary holds the same List instances as the full one, so removals
            // made through multiSwitchLegDevice show up in the recomputed total.
            Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>> filteredMultiSwitchLegDevice = multiSwitchLegDevice.Where(solution => outputsToFilter.Contains(solution.Key)).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            double totalDevicePower = GetDeviceTotalPower(filteredMultiSwitchLegDevice);
            int listReferenceCounter = 0;

            // Get rid of first switch
            sortedOutputNumbers = sortedOutputNumbers.Intersect(outputsToFilter).ToList();
            // Intersect keeps the heaviest-first order of sortedOutputNumbers and drops outputs
            // that are outside this group or were never registered for limits; each remaining
            // output is visited once.
            while (totalDevicePower > maximumPower && sortedOutputNumbers.Count > listReferenceCounter)
            {
                ushort selectedOutput = sortedOutputNumbers[listReferenceCounter];
                if (multiSwitchLegDevice[selectedOutput].Count > 1)
                {
                    multiSwitchLegDevice[selectedOutput].RemoveAt(0);
                    // A trimmed output also leaves the limit map, so the driver-count check that
                    // runs later ignores it.
                    outputNumWithPowerAndNumberOfFixtures.Remove(selectedOutput);
                    totalDevicePower = GetDeviceTotalPower(filteredMultiSwitchLegDevice);
                }

                listReferenceCounter++;
            }

            // The caller compares this total with its cap to decide whether the trim succeeded.
            return totalDevicePower;
        }

        /// <summary>
        /// Group all the outputs by Feed and gives key value pair of Feed and output channel under the same feed
        /// </summary>
        /// <param name="deviceParameter">The DeviceParameter to be processed. Should have already initialized DeviceProperties variable.</param>
        /// <returns>Dictionary of Feed and All the outputChannel connected with that feed</returns>
        private static Dictionary<FeedInfo, List<ushort>> GroupOutputNumberByFeed(DeviceParameters deviceParameter)
        {
            // FeedInfo keys compare by reference, so existing groups are found by searching the
            // keys for feed and voltage rather than by a dictionary lookup with a new instance.
            Dictionary<FeedInfo, List<ushort>> feedOutputNumMapping = new Dictionary<FeedInfo, List<ushort>>();

            // A same-feed device forms one group from the first output's feed, the device voltage
            // and the device circuit rating, and holds every output; DeviceProperties must not be
            // empty here.
            if (deviceParameter.IsSameFeedRequired)
            {
                ZoneParameters zoneParam = deviceParameter.DeviceProperties.First().Value;
                FeedInfo feedInfo = new FeedInfo
                {
                    Feed = zoneParam.Feed,
                    Voltage = deviceParameter.DeviceVoltage,
                    LoadCircuitRating = deviceParameter.LoadCircuitRating
                };
                feedOutputNumMapping.Add(feedInfo, new List<ushort>());
                foreach (KeyValuePair<ushort, ZoneParameters> oZoneParam in deviceParameter.DeviceProperties)
                {
                    feedOutputNumMapping[feedInfo].Add(oZoneParam.Key);
                }
            }
            else
            {
                foreach (KeyValuePair<ushort, ZoneParameters> zoneParam in deviceParameter.DeviceProperties)
                {
                    // Outputs with a blank feed are left out of every group.
                    if (!string.IsNullOrWhiteSpace(zoneParam.Value.Feed))
                    {
                        FeedInfo feedInfo = feedOutputNumMapping.Keys.FirstOrDefault(f => f.Feed == zoneParam.Value.Feed && f.Voltage == zoneParam.Value.Voltage);

                        if (feedInfo == null)
                        {
                            // The first output seen on a feed and voltage supplies the group's
                            // circuit rating; later outputs on that group do not change it.
                            feedInfo = new FeedInfo
                            {
                                Feed = zoneParam.Value.Feed,
                                Voltage = zoneParam.Value.Voltage,
                                LoadCircuitRating = zoneParam.Value.LoadCircuitRating
                            };
                        }

                        // A freshly made key is never in the map yet, while a found key always is,
                        // so only new groups get added.
                        if (!feedOutputNumMapping.ContainsKey(feedInfo))
                        {
                            feedOutputNumMapping.Add(feedInfo, new List<ushort>());
                        }

                        feedOutputNumMapping[feedInfo].Add(zoneParam.Key);
                    }
                }
            }

            return feedOutputNumMapping;
        }

        /// <summary>
        /// Perform power check for multiple device groups
        /// </summary>
        /// <param name="deviceParameters">
        /// The device parameters.
        /// </param>
        /// <returns>
        /// The <see cref="Dictionary{uint, Dictionary{ushort, List{MultiSwitchlegLoadInterfaceCalculationResult}}}"/>.
        /// </returns>
        public static Dictionary<uint, Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>>> MultiDeviceGroupCalculator(List<DeviceParameters> deviceParameters)
        {
            // Runs the multi-output calculation with power checks on for each device, keyed by
            // device position; two devices at the same position make Dictionary.Add throw.
            Dictionary<uint, Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>>> deviceGroupCollection = new Dictionary<uint, Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>>>();
            deviceParameters.ForEach(deviceParameter =>
            {
                Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>> multiSwitchLegDevice = MultiSwitchLegDeviceCalculator(deviceParameter, true);

                deviceGroupCollection.Add(deviceParameter.DevicePosition, multiSwitchLegDevice);
            });

            return deviceGroupCollection;
        }

        /// <summary>
        /// Get the total power for the device group.
        /// </summary>
        /// <param name="deviceGroupCollection">
        /// The device group collection.
        /// </param>
        /// <returns>
        /// The <see cref="uint"/>.
        /// </returns>
        public static uint GetDeviceGroupTotalPower(Dictionary<uint, Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>>> deviceGroupCollection)
        {
            // Accumulates the index-0 option power of every device in the group.
            double numberOfNormalDeviceGroupFixtures = 0;
                        
            foreach (Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>> multiSwitchLegSolution in deviceGroupCollection.Values)
            {                
                numberOfNormalDeviceGroupFixtures = numberOfNormalDeviceGroupFixtures + LoadInterfaceCalculator.GetDeviceTotalPower(multiSwitchLegSolution);                
            }

            // Convert.ToUInt32 rounds to the nearest whole number with ties to even, and throws
            // OverflowException when the rounded value is outside the uint range. Example: 1250.5
            // becomes 1250, and 1251.5 becomes 1252.
            return Convert.ToUInt32(numberOfNormalDeviceGroupFixtures);
        }

        /// <summary>
        /// The get sorted output number list based on fixture limit.
        /// </summary>
        /// <param name="outputNumWithFixturQty">
        /// The output num with fixtur qty.
        /// </param>
        /// <returns>
        /// The <see cref="List{ushort}"/>.
        /// </returns>
        private static List<ushort> GetSortedOutputNumberListBasedOnFixtureLimit(List<KeyValuePair<ushort, DeviceOutputLimits>> outputNumWithFixturQty)
        {
            // Largest FixtureLimit first; equal limits keep their input order, since
            // OrderByDescending is stable.
            return outputNumWithFixturQty.OrderByDescending((outputNumberWattagePair) => outputNumberWattagePair.Value.FixtureLimit).Select(outputNumberWattagePair => outputNumberWattagePair.Key).ToList();
        }

        /// <summary>
        /// The get total number of fixtures in device.
        /// </summary>
        /// <param name="multiSwitchLegSolution">
        /// The multi switch leg solution.
        /// </param>
        /// <param name="outputNumWithFixtureQtyMap">
        /// The output num with fixture qty map.
        /// </param>
        /// <returns>
        /// The <see cref="double"/>.
        /// </returns>
        private static double GetTotalNumberOfFixturesInDevice(Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>> multiSwitchLegSolution, List<KeyValuePair<ushort, DeviceOutputLimits>> outputNumWithFixtureQtyMap)
        {
            // Sums fixture counts only for outputs whose index-0 option has no interface; outputs
            // with empty lists or an interface choice add nothing. Every key in the map must exist
            // in the solution dictionary.
            double finalZpcOverload = 0;

            foreach (KeyValuePair<ushort, DeviceOutputLimits> outputFixtureCountPair in outputNumWithFixtureQtyMap)
            {
                // Ignore Channels interfaces which have negative interface power based on the driver model.
                if (multiSwitchLegSolution[outputFixtureCountPair.Key].Count > 0 && multiSwitchLegSolution[outputFixtureCountPair.Key][0].LoadInterfaceModelInfo == null)
                {
                    // Apply driver requirements only on ZPC interfaces
                    // EV:168645 : MultiSwitchlegLoadInterfaceCalculationResult[0] should be always used.
                    finalZpcOverload = finalZpcOverload + multiSwitchLegSolution[outputFixtureCountPair.Key][0].NumberOfFixture;
                }
            }

            return finalZpcOverload;
        }

        /// <summary>
        /// Determines whether [is TVM interface compatible with device] [the specified channel].
        /// </summary>
        /// <param name="outputNumber">The channel.</param>
        /// <param name="deviceParameters">The device parameters.</param>
        /// <param name="zoneParameters">The zone parameters.</param>
        private static bool IsTVMInterfaceCompatibleWithDevice(ushort outputNumber, DeviceParameters deviceParameters, ZoneParameters zoneParameters)
        {
            // Both the device's supported-voltage list and the panel's TVM quota must allow the
            // interface.
            return deviceParameters.DeviceSupportedVoltages.Contains(zoneParameters.Voltage) && IsTVMInterfaceQuantityInRange(outputNumber, deviceParameters);
        }

        /// <summary>
        /// Determines whether [is TVM interface quantity in range] [the specified channel].
        /// </summary>
        /// <param name="outputNumber">The output number.</param>
        /// <param name="deviceParameters">The device parameters.</param>
        private static bool IsTVMInterfaceQuantityInRange(ushort outputNumber, DeviceParameters deviceParameters)
        {
            // Compares the TVM count that PowerPanelCalculator reports for this device position
            // and output with the panel maximum; an equal count passes.
            return PowerPanelCalculator.GetTVMCountForPanel(deviceParameters.DevicePosition, outputNumber) <= deviceParameters.MaximumTVMCountForPanel;
        }

        /// <summary>
        /// The get device total power.
        /// </summary>
        /// <param name="multiSwitchLegSolution">
        /// The multi switch leg solution.
        /// </param>
        /// <returns>
        /// The <see cref="double"/>.
        /// </returns>
        private static double GetDeviceTotalPower(Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>> multiSwitchLegSolution)
        {
            // Uses only each output's index-0 option: interfaces add their draw times their
            // quantity, and direct options add the zone wattage. Example: a 50 W interface times 3
            // plus a 900 W direct option gives 1050.
            double finalPower = 0;
            foreach (ushort key in multiSwitchLegSolution.Keys)
            {
                if (multiSwitchLegSolution[key].Count > 0)
                {
                    if (multiSwitchLegSolution[key][0].LoadInterfaceModelInfo != null)
                    {
                        finalPower = finalPower + (multiSwitchLegSolution[key][0].PowerDraw * multiSwitchLegSolution[key][0].LoadInterfaceQuantity);
                    }
                    else
                    {
                        finalPower = finalPower + multiSwitchLegSolution[key][0].PowerDraw;
                    }
                }
            }

            return finalPower;
        }

        /// <summary>
        /// The get family category info for model info.
        /// </summary>
        /// <param name="modelInfoID">
        /// The model info id.
        /// </param>
        private static void GetFamilyCategoryInfoForModelInfo(uint modelInfoID)
        {
            // Writes familyGroupType and familyType from the first row. Because they are static,
            // every caller shares the last values read, and they stay unchanged when no row comes
            // back.
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_FamilyCatInfoByModelInfoID", true))
            {
                dbProvider.Add("@ModelInfoID", modelInfoID);

                IBelridorDataReader dataReader = dbProvider.ExecuteReader();

                if (dataReader.Read())
                {
                    // Both IDs are read as uints and cast through int to their enum types.
                    familyGroupType = (Belridor.Gulliver.InfoObjects.ModelInfo.FamilyGroupType)(int)dataReader.GetNotNullUInt32("FamilyGroupTypeID");
                    familyType = (FamilyType)(int)dataReader.GetNotNullUInt32("FamilyTypeID");
                }
            }
        }

        /// <summary>
        /// The get sorted output number list based on wattage.
        /// </summary>
        /// <param name="outputNumWithWattages">
        /// The output num with wattages.
        /// </param>
        /// <returns>
        /// The <see cref="List{ushort}"/>.
        /// </returns>
        private static List<ushort> GetSortedOutputNumberListBasedOnWattage(Dictionary<ushort, DeviceOutputLimits> outputNumWithWattages)
        {
            // Largest ZonePower first; ties keep the dictionary's enumeration order.
            return outputNumWithWattages.OrderByDescending((outputNumberWattagePair) => outputNumberWattagePair.Value.ZonePower).Select(outputNumberWattagePair => outputNumberWattagePair.Key).ToList();
        }

        /// <summary>
        /// The get all model infos with same device look type.
        /// </summary>
        /// <param name="deviceModelInfo">
        /// The device model info.
        /// </param>
        /// <returns>
        /// The <see cref="List{ModelInfo}"/>.
        /// </returns>
        public static List<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo> GetAllModelInfosWithSameDeviceLookType(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo deviceModelInfo)
        {
            // Needs ControlStationDeviceInfo on the model. Obsolete models are dropped, except the
            // model passed in, which stays even when obsolete.
            return GetAllModelInfoForDeviceLookType(deviceModelInfo.ControlStationDeviceInfo.DeviceLookType).Where(mInfo => !mInfo.IsObsolete || mInfo.Equals(deviceModelInfo)).ToList();
        }

        /// <summary>
        /// Gets all model infos with same device look type.
        /// </summary>
        /// <param name="deviceLookType">Type of the device look.</param>
        internal static List<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo> GetAllModelInfoForDeviceLookType(uint deviceLookType)
        {
            // One model is fetched per returned row, in query order.
            List<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo> allModelInfosWithSameDeviceLookType = new List<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo>();

            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_ModelInfoIDByDeviceLookType", true))
            {
                dbProvider.Add("@DeviceLookTypeID", deviceLookType);

                IBelridorDataReader dataReader = dbProvider.ExecuteReader();
                while (dataReader.Read())
                {
                    Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo mI = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo.Fetch(dataReader.GetNotNullUInt32("ModelInfoID"));
                    allModelInfosWithSameDeviceLookType.Add(mI);
                }
            }

            return allModelInfosWithSameDeviceLookType;
        }

        /// <summary>
        /// The get dimmer for look type.
        /// </summary>
        /// <param name="deviceLookType">
        /// The device look type.
        /// </param>
        /// <returns>
        /// The <see cref="ModelInfo"/>.
        /// </returns>
        public static Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo GetDimmerForLookType(uint deviceLookType)
        {
            // Same pattern as the switch lookup, reading the paired dimmer model ID instead;
            // returns null when no row or no ID is found.
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_PwrBstrDmrByDevLookType", true))
            {
                dbProvider.Add("@DeviceLookTypeID", deviceLookType);

                IBelridorDataReader dataReader = dbProvider.ExecuteReader();

                if (dataReader.Read())
                {
                    uint? dimmerBoosterModelInfoID = dataReader.GetUInt32("PowerBoosterDimmerModelInfoID");
                    if (dimmerBoosterModelInfoID != null)
                    {
                        return Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo.Fetch(dimmerBoosterModelInfoID.Value);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The get devices for device look type.
        /// </summary>
        /// <param name="deviceLookType">
        /// The device look type.
        /// </param>
        /// <returns>
        /// The <see cref="List{ModelInfo}"/>.
        /// </returns>
        public static ReadOnlyCollection<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo> GetDevicesForDeviceLookType(uint deviceLookType)
        {
            // Rows with a null model ID are skipped, and the result is returned as a read-only
            // view of the list.
            List<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo> listOfDevicesAssocitedToModelInfo = new List<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo>();

            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_PowerInterfaceDevices", true))
            {
                dbProvider.Add("@DeviceLookTypeID", deviceLookType);

                IBelridorDataReader dataReader = dbProvider.ExecuteReader();

                while (dataReader.Read())
                {
                    uint? modelInfoID = dataReader.GetUInt32("ModelInfoID");
                    if (modelInfoID != null)
                    {
                        listOfDevicesAssocitedToModelInfo.Add(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo.Fetch(modelInfoID.Value));
                    }
                }
            }

            return listOfDevicesAssocitedToModelInfo.AsReadOnly();
        }

        /// <summary>
        /// The feed info.
        /// </summary>
        private class FeedInfo
        {
            #region Properties

            /// <summary>
            /// Gets or sets the feed.
            /// </summary>
            /// <value>
            /// The feed.
            /// </value>
            public string Feed { get; set; }

            /// <summary>
            /// Gets or sets the voltage.
            /// </summary>
            /// <value>
            /// The voltage.
            /// </value>
            public VoltageTypes Voltage { get; set; }

            /// <summary>
            /// Gets or sets the load circuit rating.
            /// </summary>
            /// <value>
            /// The load circuit rating.
            /// </value>
            public double LoadCircuitRating { get; set; }

            #endregion Properties
        }
    }
}
