/*
 * Works out which ballast interface models suit a zone and how many of each it needs, and caches
 * per-zone results while a command transaction is open. The parameter-based lookup filters a model
 * list by voltage, power, user channel and project filter and sizes each match with
 * CalculateNumberOfJunctionBoxBallastInterfacesRequired. The zone-based lookups delegate to
 * Zone.GetBallastInterfaceResults and store the answer by zone Id. StartTransaction turns caching
 * on; EndTransaction and Reset clear it and turn it off. The IsBallastInterfaceSolutionAvailable
 * overloads derive the interface, link and leg count, then share one power and link-node check.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Linq;
using System;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// One shared instance through Singleton&lt;T&gt;, so the cache and the isValid flag are shared
    /// by every caller.
    /// </summary>
    internal sealed class BallastInterfaceDataManager : Singleton<BallastInterfaceDataManager>, IBallastInterfaceDataManager, ICommandDataStorage
    {
        #region constructor
        internal BallastInterfaceDataManager()
        {
            // Registers as an ICommandDataStorage with the CommandManager singleton; that
            // interface's StartTransaction and EndTransaction switch the cache on and off.
            Singleton<CommandManager>.Instance.RegisterDataStorageManager(this);
        }
        #endregion

        #region Methods(Internal)

        /// <summary>
        /// <see cref="IBallastInterfaceDataManager.CalculateNumberOfJunctionBoxBallastInterfacesRequired"/>/>
        /// </summary>
        /// <param name="totalWattage"></param>
        /// <param name="ballastInterfaceMaxPower"></param>
        /// <returns></returns>
        public int CalculateNumberOfJunctionBoxBallastInterfacesRequired(uint totalWattage, uint totalFixtureQuantity, double? ballastInterfaceMaxPower, double? maximumNumberOfDrivers)
        {
            // The count is wattage over the interface's maximum power, rounded up, or 1 when
            // wattage is zero, then raised to the driver-based count if that is larger. Example:
            // 250 W over 100 W gives 2.5, which becomes 3; with 10 fixtures and 4 drivers per
            // interface, Ceiling(2.5) is also 3, so 3 is returned.
            int numberOfBallastInterfacesRequired = 0;

            if (totalWattage != 0)
            {
                // With nonzero wattage but a null or zero maximum power the power-based count
                // stays 0, leaving only the driver rule to set the result.
                if (ballastInterfaceMaxPower != null && ballastInterfaceMaxPower != 0)
                {                   
                    double? numberOfBallastInterfaces = totalWattage / ballastInterfaceMaxPower;
                    // Convert.ToInt32 rounds to nearest with ties to even, so 2.5 gives 2 and the
                    // check below raises it to 3; 3.5 already rounds up to 4 and is kept. Together
                    // they give the ceiling.
                    numberOfBallastInterfacesRequired = Convert.ToInt32(numberOfBallastInterfaces);
                    if (numberOfBallastInterfacesRequired < numberOfBallastInterfaces)
                    {
                        numberOfBallastInterfacesRequired++;
                    }
                }
            }
            else
            {
                // Zero wattage still needs one interface.
                numberOfBallastInterfacesRequired++;
            }
            if (maximumNumberOfDrivers != null && maximumNumberOfDrivers > 0)
            {
                // totalFixtureQuantity is promoted to double, so the division is not truncated
                // before Ceiling; a null, zero or negative driver limit skips this rule.
                numberOfBallastInterfacesRequired = Math.Max(numberOfBallastInterfacesRequired, (int)Math.Ceiling((totalFixtureQuantity / maximumNumberOfDrivers.Value)));
            }
            return numberOfBallastInterfacesRequired;
        }


        #endregion Methods(Internal)


        #region ICommandDataStorage implementation

        /// <summary>
        /// <see cref="ICommandDataStorage.StartTransaction"/>
        /// </summary>
        public void StartTransaction()
        {
            // Opening a transaction empties old entries and turns caching on, so each zone is
            // computed fresh once and then reused.
            ballastInterfaceResults.Clear();
            isValid = true;
        }

        /// <summary>
        /// <see cref="ICommandDataStorage.EndTransaction"/>
        /// </summary>
        public void EndTransaction()
        {
            // Dropping entries on close means nothing cached during one transaction is returned
            // after it.
            ballastInterfaceResults.Clear();
            isValid = false;
        }

        #endregion

        /// <summary>
        /// <see cref="IBallastInterfaceDataManager.GetBallastInterfaceResults(Zone,ZoneControlUI)"/>
        /// </summary>
        /// <param name="zone"></param>
        /// <returns></returns>
        public ReadOnlyCollection<BallastInterfaceResult> GetBallastInterfaceResults(Zone zone, ZoneControlUI zoneControlUI)
        {
            // Inside a transaction the first result computed for a zone Id is kept and returned on
            // later calls. Outside one, the result is recomputed on every call and overwrites the
            // stored entry.
            if (isValid)
            {
                if (!ballastInterfaceResults.ContainsKey(zone.Id))
                {
                    ballastInterfaceResults.Add(zone.Id, zone.GetBallastInterfaceResults(zoneControlUI));
                }
            }
            else
            {
                if (!ballastInterfaceResults.ContainsKey(zone.Id))
                {
                    ballastInterfaceResults.Add(zone.Id, zone.GetBallastInterfaceResults(zoneControlUI));
                }
                else
                {
                    ballastInterfaceResults[zone.Id] = zone.GetBallastInterfaceResults(zoneControlUI);
                }
            }
            return ballastInterfaceResults[zone.Id];
        }

        /// <summary>
        /// <see cref="IBallastInterfaceDataManager.GetBallastInterfaceResults(Zone,Zone, Link)"/>
        /// </summary>
        /// <param name="zone"></param>
        /// <returns></returns>
        public ReadOnlyCollection<BallastInterfaceResult> GetBallastInterfaceResults(Zone zone, Zone existingZone, Link ecoLink)
        {
            // Calls the four-argument overload with verifyWattage set to true.
            return GetBallastInterfaceResults(zone, existingZone, ecoLink, true);
        }

        public ReadOnlyCollection<BallastInterfaceResult> GetBallastInterfaceResults(Zone zone, Zone existingZone, Link ecoLink, bool verifyWattage)
        {
            if (isValid)
            {
                // Entries are keyed by zone Id alone and shared with the ZoneControlUI overload,
                // so within a transaction whichever overload runs first for a zone supplies what
                // both return.
                if (!ballastInterfaceResults.ContainsKey(zone.Id))
                {
                    ballastInterfaceResults.Add(zone.Id, zone.GetBallastInterfaceResults(existingZone, ecoLink, verifyWattage));
                }
            }
            else
            {
                if (!ballastInterfaceResults.ContainsKey(zone.Id))
                {
                    ballastInterfaceResults.Add(zone.Id, zone.GetBallastInterfaceResults(existingZone, ecoLink, verifyWattage));
                }
                else
                {
                    ballastInterfaceResults[zone.Id] = zone.GetBallastInterfaceResults(existingZone, ecoLink, verifyWattage);
                }
            }
            return ballastInterfaceResults[zone.Id];
        }

        /// <summary>
        /// <see cref="IBallastInterfaceDataManager.GetBallastInterfaceResults(ZoneParameters)"/>
        /// </summary>
        public ReadOnlyCollection<BallastInterfaceResult> GetBallastInterfaceResults(ZoneParameters zoneParameters)
        {
            // Not cached: every call rebuilds the list from the zone parameters' ballast info.
            List<BallastInterfaceResult> ballastInterfaceResult = new List<BallastInterfaceResult>();
            Project project = Project.Fetch();
            // Missing ballast info, or a load type that does not support ballast interfaces for
            // the configured product type, yields an empty list.
            if (zoneParameters.BallastInfo != null && zoneParameters.LoadType.SupportsBallastInterfaces(GulliverConfiguration.Instance.ProductType))
            {
                foreach (BallastInterfaceInfo ballastInterfaceInfo in zoneParameters.BallastInfo.BallastInfo.BallastInterfaceInfoList)
                {
                    // Only models listing the zone's voltage are considered, so every returned
                    // result supports that voltage.
                    if (ballastInterfaceInfo.InterfaceModelInfo.VoltageTypeList.Contains(zoneParameters.Voltage))
                    {
                        double? interfaceMaximumPower = ballastInterfaceInfo.InterfaceModelInfo.GetMaximumPower(zoneParameters.Voltage, zoneParameters.PowerUnitType);
                        // The largest boosted power of any single fixture must fit one interface;
                        // Max throws on an empty FixtureParameters sequence, so the parameters
                        // must hold at least one fixture.
                        double fixturePower = zoneParameters.FixtureParameters.Max(fp => fp.FixtureBoostedPower);
                        double? interfaceMinimumPower = ballastInterfaceInfo.InterfaceModelInfo.GetMinimumPower(zoneParameters.Voltage, zoneParameters.PowerUnitType);
                        double? maximumDrivers = ballastInterfaceInfo.InterfaceModelInfo.GetMaximumDrivers(zoneParameters.Voltage, zoneParameters.BallastInfo);

                        // A null maximum power makes the lifted comparison false, so that model is
                        // skipped. The model must also be allowed for the user channel and pass
                        // the project's model filter.
                        if (fixturePower <= interfaceMaximumPower
                            && ProductInfoHelper.IsModelInfoAllowedForUserChannel(ballastInterfaceInfo.InterfaceModelInfo) && project.IsModelFiltered(ballastInterfaceInfo.InterfaceModelInfo))
                        {
                            // When fixture power is nonzero, the zone's total wattage must reach
                            // the interface minimum; a null minimum also makes >= false and drops
                            // the model. Zero fixture power skips the minimum check.
                            if (fixturePower != 0 && !(zoneParameters.TotalWattage >= interfaceMinimumPower))
                            {
                                continue;
                            }
                            int numberOfBallastInterfaces = CalculateNumberOfJunctionBoxBallastInterfacesRequired(zoneParameters.TotalWattage, zoneParameters.TotalFixtureQuantity, interfaceMaximumPower, maximumDrivers);
                            ballastInterfaceResult.Add(new BallastInterfaceResult(ballastInterfaceInfo.InterfaceModelInfo, numberOfBallastInterfaces, false));
                        }
                    }
                }
            }
            return ballastInterfaceResult.AsReadOnly();
        }

        /// <summary>
        /// <see cref="IBallastInterfaceDataManager.GetCompatibleBallastInterfaceResults(ZoneParameters)"/>
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<BallastInterfaceResult> GetCompatibleBallastInterfaceResults(ZoneParameters zoneParameters)
        {
            // Keeps only results whose model is fixture-mounted or that need exactly one
            // interface.
            return GetBallastInterfaceResults(zoneParameters).Where(result => result.IsFixtureMount || result.LoadInterfaceQuantity == 1).ToList().AsReadOnly();
        }

        /// <summary>
        /// <see cref="IBallastInterfaceDataManager.GetDefaultBallastInterface(ZoneParameters)"/>
        /// </summary>
        /// <returns></returns>
        public Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo GetDefaultBallastInterface(ZoneParameters zoneParameters)
        {
            List<BallastInterfaceResult> ballastInterfaceResults = GetBallastInterfaceResults(zoneParameters).ToList();
            // Prefers the first model that is not fixture-mounted, falls back to the first result
            // of any kind, and returns null when nothing qualifies.
            BallastInterfaceResult ballastInterfaceResult = ballastInterfaceResults.FirstOrDefault(bi => !bi.LoadInterfaceModelInfo.EnclosureDeviceInfo.IsFixtureMount);

            if (ballastInterfaceResult != null)
            {
                return ballastInterfaceResult.LoadInterfaceModelInfo;
            }
            if (ballastInterfaceResults.Count > 0)
            {
                return ballastInterfaceResults[0].LoadInterfaceModelInfo;
            }
            return null;
        }
        
        public bool IsVoltageSupportedByBallastInterface(SwitchLeg switchLeg, ZoneParameters zoneParameters)
        {
            bool isBallastInterfaceSupportsVoltage = true;
            Gulliver.InfoObjects.ModelInfo.ModelInfo ballastInterface = switchLeg.BallastInterface;
            // Requires at least one child fixture assignment; index 0 throws otherwise.
            Gulliver.InfoObjects.ModelInfo.ModelInfo assignedFixtureBallastInterface = switchLeg.ChildFixtureAssignments[0].AssignedFixture.BallastInterface;
            // The fixture's own interface is checked first: if it lacks the voltage, the answer is
            // false whatever the switch leg's interface supports.
            if (assignedFixtureBallastInterface != null && !assignedFixtureBallastInterface.VoltageTypeList.Contains(zoneParameters.Voltage))
            {
                isBallastInterfaceSupportsVoltage = false;
            }
            else if (ballastInterface != null && !ballastInterface.VoltageTypeList.Contains(zoneParameters.Voltage))
            {
                // A switch leg interface without the voltage is still accepted if some candidate
                // exists. Since GetBallastInterfaceResults already filters by voltage, this is
                // false only when that list is empty.
                ReadOnlyCollection<BallastInterfaceResult> ballastInterfaceResults = GetBallastInterfaceResults(zoneParameters);

                if (!ballastInterfaceResults.Any(interfaceResult => interfaceResult.LoadInterfaceModelInfo.VoltageTypeList.Contains(zoneParameters.Voltage)))
                {
                    {
                        isBallastInterfaceSupportsVoltage = false;
                    }
                }
            }
            return isBallastInterfaceSupportsVoltage;
        }

        public bool IsBallastInterfaceSolutionAvailable(SwitchLeg switchLeg, ZoneParameters zoneParameters, Link ecoLink, Fixture changedFixture)
        {
            // The interface under test comes from the first fixture assignment, or from the
            // changed fixture when a fixture change is being checked.
            Gulliver.InfoObjects.ModelInfo.ModelInfo ballastInterface = switchLeg.ChildFixtureAssignments[0].AssignedFixture.BallastInterface;
            if (changedFixture != null)
            {
                ballastInterface = changedFixture.BallastInterface;
            }
            // A switch leg with no zone counts as the only leg. Otherwise all legs assigned to its
            // zone are counted, so they can be subtracted from the link's total later.
            int assignedSwitchLegsCount = 1;
            if (switchLeg.AssociatedZone != null)
            {
                assignedSwitchLegsCount = switchLeg.AssociatedZone.GetAssignedSwitchLegs().Count();
            }
            return IsBallastInterfaceSolutionAvailable(ballastInterface, zoneParameters, ecoLink, assignedSwitchLegsCount);
        }

        public bool IsBallastInterfaceSolutionAvailable(Zone zone, ZoneParameters zoneParameters, Link ecoLink, Fixture changedFixture)
        {            
            // Uses the zone's first assigned switch leg; First throws if the zone has none.
            return IsBallastInterfaceSolutionAvailable(zone.GetAssignedSwitchLegs().First(), zoneParameters, ecoLink, changedFixture);
        }

        public bool IsBallastInterfaceSolutionAvailable(ICommand command, Zone newZone, Zone existingZone, DomainDeviceBase device)
        {
            // Only the command types below can yield true. Any other command, a device with no
            // EcoSystem owner link node, or an unassigned link returns false.
            bool solutionAvailable = false;
            if (command is AssignItemCommand)
            {
                AssignItemCommand assignItemCommand = command as AssignItemCommand;
                if (assignItemCommand.Child is SwitchLeg)
                {
                    // The ECO link is the one assigned to the device's first EcoSystem owner link
                    // node.
                    if (device.GetOwnerLinkNodes(LinkType.EcoSystem).Count > 0)
                    {
                        Link link = device.GetOwnerLinkNodes(LinkType.EcoSystem)[0].LinkAssignedTo;
                        if (link != null)
                        {
                            ReadOnlyCollection<BallastInterfaceResult> ballastInterfaceResults = GetBallastInterfaceResults(newZone, existingZone, link);
                            if (ballastInterfaceResults != null && ballastInterfaceResults.Count > 0)
                            {
                                solutionAvailable = true;
                            }
                        }
                    }
                }
                else if (assignItemCommand.Child is ZoneControlUI)
                {
                    ZoneControlUI zoneControlUI = assignItemCommand.Child as ZoneControlUI;

                    // Zone control UI assignments use the ZoneControlUI overload, which needs no
                    // link.
                    ReadOnlyCollection<BallastInterfaceResult> ballastInterfaceResults = GetBallastInterfaceResults(newZone, zoneControlUI);
                    if (ballastInterfaceResults != null && ballastInterfaceResults.Count > 0)
                    {
                        solutionAvailable = true;
                    }
                }
            }
            else if (command is AssignToLinkCommand)
            {
                // A zone with no assigned switch legs gets false; otherwise the link comes from
                // the command itself.
                if (newZone.GetAssignedSwitchLegs().Any())
                {
                    SwitchLeg switchLeg = newZone.GetAssignedSwitchLegs().First();
                    AssignToLinkCommand assignItemCommand = (AssignToLinkCommand)command;

                    ReadOnlyCollection<BallastInterfaceResult> ballastInterfaceResults = GetBallastInterfaceResults(newZone, existingZone, assignItemCommand.Link);
                    if (ballastInterfaceResults != null && ballastInterfaceResults.Count > 0)
                    {
                        solutionAvailable = true;
                    }
                }
            }            
            else if (command is AddNewSwitchLegAndAssignToZoneCommand)
            {
                if (device.GetOwnerLinkNodes(LinkType.EcoSystem).Count > 0)
                {
                    Link link = device.GetOwnerLinkNodes(LinkType.EcoSystem)[0].LinkAssignedTo;
                    if (link != null)
                    {
                        ReadOnlyCollection<BallastInterfaceResult> ballastInterfaceResults = GetBallastInterfaceResults(newZone, existingZone, link);
                        if (ballastInterfaceResults != null && ballastInterfaceResults.Count > 0)
                        {
                            solutionAvailable = true;
                        }
                    }
                }
            }
            return solutionAvailable;
        }

        public void Reset()
        {
            // Same effect as EndTransaction: clears entries and turns caching off.
            ballastInterfaceResults.Clear();
            isValid = false;
        }

        /// <summary>
        /// Checks if Ballast interface can be assigned when the zone is assigned to an ECO Link and its ballast allows fixture changes.
        /// When ballast interface assigned to a Switch Leg is corresponding to a fixture, and the fixture 
        /// changed to a new fixture which corresponds to a ballast with higher power then the ECO should support those many drivers.
        /// </summary>
        /// <param name="ballastInterface">Ballast interface which need to be verified</param>
        /// <param name="zoneParameters">Zone parameters excluding switchleg about to be assigned</param>
        /// <param name="ecoLink">ECO where the ballast interface will be assigned</param>
        /// <param name="assignedSwitchLegsCount">Number of switch legs of the zone already assigned</param>
        /// <returns>True if valid else False</returns>
        private bool IsBallastInterfaceSolutionAvailable(Gulliver.InfoObjects.ModelInfo.ModelInfo ballastInterface, ZoneParameters zoneParameters, Link ecoLink, int assignedSwitchLegsCount)
        {
            // This local hides the isValid field and only carries this method's answer.
            bool isValid = true;
            // Only fixture-mounted interfaces are limited here; a null or non-fixture-mount
            // interface always passes.
            if (ballastInterface != null && ballastInterface.EnclosureDeviceInfo.IsFixtureMount)
            {
                double fixturePower = zoneParameters.FixtureParameters.Max(fp => fp.FixtureBoostedPower);
                // A null maximum power for the zone's voltage and power unit makes the lifted
                // comparison below false, so no solution is reported.
                double? ballastInterfaceMaxPower = ballastInterface.GetMaximumPower(zoneParameters.Voltage, zoneParameters.PowerUnitType);
                int maxLinkNodes = Convert.ToInt32(ecoLink.GetMaximumNumberOfLinkNodes());
                // The zone's already-assigned switch legs are subtracted, so they are not counted
                // twice when its fixtures are added.
                int assignedLinkNodes = ecoLink.GetAssignedSwitchLegsOnLink(true).Count - assignedSwitchLegsCount;
                // Each fixture counts as one link node. Example: link maximum 64 and 60 legs on
                // the link, 2 of them this zone's, gives 58; a zone with 7 fixtures needs 65 > 64,
                // so the result is false.
                if (!(fixturePower <= ballastInterfaceMaxPower) || (zoneParameters.TotalFixtureQuantity + assignedLinkNodes) > maxLinkNodes)
                {
                    isValid = false;
                }
            }
            return isValid;
        }

        #region Members

        /// <summary>
        /// True only between StartTransaction and EndTransaction or Reset; decides whether zone
        /// lookups reuse stored entries.
        /// </summary>
        private bool isValid;        

        /// <summary>
        /// Per-zone results keyed by zone Id, shared by both zone-based lookup overloads.
        /// </summary>
        private readonly Dictionary<uint, ReadOnlyCollection<BallastInterfaceResult>> ballastInterfaceResults = new Dictionary<uint, ReadOnlyCollection<BallastInterfaceResult>>();

        #endregion Members
    }
}
