/*
 * Adds to the zone domain object the rules for listing serial-link ballast interfaces, loading
 * raise/lower settings from preferences, offering condition operand values, managing HVAC
 * zone-to-area associations, and deciding whether loads or other zones may be grouped into it.
 * Area association events and handlers are forwarded to a lazily created helper, so subscribers
 * and raisers reach the same instance. Ballast interface lookups start from a device's first RS232
 * link node and pass into result-building overloads for the zone being checked. HVAC association
 * status compares the zone's stored associations with a processor's areas, or with an area's
 * ancestor chain and descendants. Grouping checks are layered: a per-load entry point rejects
 * loads already in this zone, a fixture check tests remote control, smart-load type, membership
 * and capacity, and a zone-merge check adds controller and link limits.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Zone : AssignableObjectBase, IAreaBasedAssignableObject
    {
        #region IAreaBasedAssignableObject Implementation

        /// <summary>
        /// Returns at most one area: the nearest Area ancestor found by GetAncestorObject. When
        /// there is none, the result is an empty read-only collection, never null, so callers can
        /// iterate it without a null check.
        /// </summary>
        public ReadOnlyCollection<Area> GetAssociatedAreas()
        {
            List<Area> areas = new();
            Area area = (Area)GetAncestorObject(ObjectType.Area);
            if (area != null)
            {
                areas = new List<Area> { area };
            }
            return areas.AsReadOnly();
        }

        /// <summary>
        /// Created on first access and then reused, so the event accessors and the
        /// OnAreaAssociated/OnAreaUnAssociated calls below always work on the same helper instance.
        /// Handlers added through the interface therefore fire when these methods are called.
        /// </summary>
        AreaBasedAssignableObject AssignableObjectHelper
        {
            get
            {
                if (this.assignableObjectHelper == null)
                    this.assignableObjectHelper = new AreaBasedAssignableObject(this);

                return this.assignableObjectHelper;
            }
        }

        /// <summary>
        /// Explicit interface event that only forwards add and remove to the helper. The zone keeps
        /// no handler list of its own.
        /// </summary>
        event AreaAssociated IAreaBasedAssignableObject.AreaAssociatedEvent
        {
            add { this.AssignableObjectHelper.AreaAssociatedEvent += value; }
            remove { this.AssignableObjectHelper.AreaAssociatedEvent -= value; }
        }

        event AreaUnassociated IAreaBasedAssignableObject.AreaUnAssociatedEvent
        {
            add { this.AssignableObjectHelper.AreaUnAssociatedEvent += value; }
            remove { this.AssignableObjectHelper.AreaUnAssociatedEvent -= value; }
        }

        /// <summary>
        /// Passes the notification to the helper, which raises AreaAssociatedEvent to the handlers
        /// registered through the accessor above.
        /// </summary>
        public void OnAreaAssociated(Area area)
        {
            this.AssignableObjectHelper.OnAreaAssociated(area);
        }

        public void OnAreaUnAssociated(Area area)
        {
            this.AssignableObjectHelper.OnAreaUnAssociated(area);
        }

        #endregion

        /// <summary>
        /// Convenience overload that always turns wattage verification on.
        /// </summary>
        internal ReadOnlyCollection<BallastInterfaceResult> GetBallastInterfaceResults(Zone existingZone, Link deviceEcoLink)
        {
            return GetBallastInterfaceResults(existingZone, deviceEcoLink, true);
        }

        /// <summary>
        /// Convenience overload for a keypad control UI, with wattage verification on.
        /// </summary>
        internal ReadOnlyCollection<BallastInterfaceResult> GetBallastInterfaceResults(ZoneControlUI zoneControlUI)
        {
            return GetBallastInterfaceResults(zoneControlUI, true);
        }

        /// <summary>
        /// Finds the serial link through the first RS232 owner link node of the UI's parent device.
        /// When the UI already has a zone, results are built for that zone; otherwise for this
        /// zone. Returns null, not an empty collection, when the device has no RS232 link node, so
        /// callers must check for null.
        /// </summary>
        internal ReadOnlyCollection<BallastInterfaceResult> GetBallastInterfaceResults(ZoneControlUI zoneControlUI, bool verifyWattage)
        {
            ReadOnlyCollection<LinkNode> linkNodes = (zoneControlUI.BelridorParent as DomainDeviceBase).GetOwnerLinkNodes(LinkType.RS232);
            if (linkNodes != null && linkNodes.Count > 0)
            {
                Link deviceEcoLink = linkNodes[0].LinkAssignedTo;
                if (zoneControlUI.AssignedZone != null)
                {
                    return GetBallastInterfaceResults(zoneControlUI.AssignedZone, deviceEcoLink, verifyWattage);
                }
                else
                {
                    return GetBallastInterfaceResults(this, deviceEcoLink, verifyWattage);
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Accepts a prospective interface only if every value collection from
        /// GetAllBallastInterfaceResults holds a result with the same model id. Each match adds its
        /// quantity to totalQnty, which is added to and never reset. Example: three collections all
        /// match, with quantities 2, 1 and 4, so totalQnty rises by 7 and the method returns true.
        /// If only two of the three match, the quantities are still added but the result is false.
        /// When there are no collections, 0 equals 0 and the result is true.
        /// </summary>
        private bool IsBallastInterfaceCandidateSolution(BallastInterfaceResult prospectBallastInterfaceResult, ref int totalQnty, bool verifyWattage)
        {
            int MatchedKeysCount = 0;

            foreach (ReadOnlyCollection<BallastInterfaceResult> results in GetAllBallastInterfaceResults(verifyWattage).Values)
            {
                BallastInterfaceResult bir = results.FirstOrDefault(ballastInterfaceResult => ballastInterfaceResult.LoadInterfaceModelInfo.Id == prospectBallastInterfaceResult.LoadInterfaceModelInfo.Id);
                if (bir != null)
                {
                    MatchedKeysCount++;
                    totalQnty = totalQnty + bir.LoadInterfaceQuantity;
                }
            }
            if (MatchedKeysCount == GetAllBallastInterfaceResults(verifyWattage).Values.Count)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Counts the switch legs on the link, leaving out those of existingZone when that zone is
        /// already on the link, so a zone being re-evaluated does not compete with its own slots.
        /// Example: 40 switch legs on the link, 6 of them in existingZone, gives 34. A null
        /// existingZone skips the subtraction.
        /// </summary>
        private int GetActualEcoLinkSlotsInUse(Link deviceEcoLink, Zone existingZone)
        {
            int slotsInUse = 0;
            slotsInUse = deviceEcoLink.GetAssignedSwitchLegsOnLink(true).Count();
            if (existingZone != null && deviceEcoLink.GetAssignedZones().Contains(existingZone))
            {
                slotsInUse -= existingZone.GetAssignedSwitchLegs().Count();
            }
            return slotsInUse;
        }

        /// <summary>
        /// Expects at least one assigned switch leg; First throws on an empty sequence. The link
        /// comes from the first switch leg's controller parent: an enclosure device gives its link
        /// to the communications master, and a control station gives its first RS232 owner link
        /// node. Only an RS232 link goes on to the lookup. Otherwise the list is empty.
        /// </summary>
        public ReadOnlyCollection<ModelInfo> GetCompatibleBallastInterfaceList()
        {
            List<ModelInfo> compatibleDimmingInterfaceList = new List<ModelInfo>();
            Link deviceEcoLink = null;
            if (GetAssignedSwitchLegs().First().ZonableControllerAssignedTo != null)
            {
                EnclosureDevice enclosureDevice = GetAssignedSwitchLegs().First().ZonableControllerAssignedTo.BelridorParent as EnclosureDevice;
                if (enclosureDevice != null)
                    deviceEcoLink = enclosureDevice.LinkToCommunicationsMasterDevice; // Keypads > Switch | EnclosureDevice
                else
                {
                    ControlStationDevice controlStationDevice = GetAssignedSwitchLegs().First().ZonableControllerAssignedTo.BelridorParent as ControlStationDevice;
                    if (controlStationDevice.GetOwnerLinkNodes(LinkType.RS232).Count > 0)
                        deviceEcoLink = controlStationDevice.GetOwnerLinkNodes(LinkType.RS232)[0].LinkAssignedTo;
                }

                if (deviceEcoLink != null && deviceEcoLink.LinkInfo.LinkType == LinkType.RS232)
                {
                    // The two-argument overload is used, so wattage is always verified here.
                    ReadOnlyCollection<BallastInterfaceResult> ballastInterfaceResults = GetBallastInterfaceResults(this, deviceEcoLink);
                    if (ballastInterfaceResults != null && ballastInterfaceResults.Count > 0)
                    {
                        Project currentProject = Project.Fetch();
                        foreach (BallastInterfaceResult result in ballastInterfaceResults)
                        {
                            // List.Contains stops duplicate model infos. It also means a null
                            // model info is added at most once.
                            if (!compatibleDimmingInterfaceList.Contains(result.LoadInterfaceModelInfo))
                            {
                                // Null model infos are always kept. Non-null ones are kept only
                                // when the current project's IsModelFiltered returns true for
                                // them.
                                if (result.LoadInterfaceModelInfo == null || (result.LoadInterfaceModelInfo != null && currentProject.IsModelFiltered(result.LoadInterfaceModelInfo)))
                                {
                                    compatibleDimmingInterfaceList.Add(result.LoadInterfaceModelInfo);
                                }
                            }
                        }
                    }
                }
            }
            return compatibleDimmingInterfaceList.AsReadOnly();
        }

        /// <summary>
        /// Sets the raise/lower configuration of the zone from the user preference
        /// that belongs to the zone's load type.
        /// </summary>
        public void InitializeZoneWithUserPreferences()
        {
            // Load types with no case below keep None and still query the preference manager with
            // it. The zone's configuration changes only if a preference comes back.
            PreferenceInfoType preferenceInfoType = PreferenceInfoType.None;
            switch (LoadType)
            {
                case LoadType.OblaniaECOSYSTEM:
                    preferenceInfoType = PreferenceInfoType.RaiseLowerZoneButtonConfigDimmed;
                    break;
                case LoadType.StandardLEDSXT:
                    preferenceInfoType = PreferenceInfoType.RaiseLowerZoneButtonConfigStandardLEDSXT;
                    break;
                case LoadType.LumenBriteSL:
                // Both of these load types share one preference, and the OblaniaECOSYSTEM case above
                // reads the dimmed preference rather than a preference of its own.
                case LoadType.BelridorECOSYSTEM:
                    preferenceInfoType = PreferenceInfoType.RaiseLowerZoneButtonConfigLumenBriteSL;
                    break;
                case LoadType.StandardLED:
                    preferenceInfoType = PreferenceInfoType.RaiseLowerZoneButtonConfigStandardLED;
                    break;
                case LoadType.LumenWare:
                    preferenceInfoType = PreferenceInfoType.RaiseLowerZoneButtonConfigLumenWare;
                    break;
                case LoadType.FourtyWattQBLed:
                    preferenceInfoType = PreferenceInfoType.RaiseLowerZoneButtonConfigFourtyWattQBLed;
                    break;
                case LoadType.TextronicsCCCLedHarmonize:
                    preferenceInfoType = PreferenceInfoType.RaiseLowerZoneButtonConfigTextronicsCCCLedHarmonize;
                    break;
                case LoadType.StandardLEDPlus:
                    preferenceInfoType = PreferenceInfoType.RaiseLowerZoneButtonConfigStandardLEDPlus;
                    break;
                case LoadType.RadialQSotInspire:
                    preferenceInfoType = PreferenceInfoType.RaiseLowerZoneButtonConfigRadialQSotInspire;
                    break;
                case LoadType.DigitalPhase:
                    preferenceInfoType = PreferenceInfoType.RaiseLowerZoneButtonConfigDigitalPhase;
                    break;
                default:
                    break;
            }
            //Preference Manager
            PreferenceDomainObjectBase preferencesRaiseLoweringConfig =
            Singleton<PreferenceManager>.Instance.GetPreference(preferenceInfoType, PreferenceTypes.NONINTERACTIVE);
            // With no matching preference, the existing RaiseLowerConfiguration is left unchanged.
            if (preferencesRaiseLoweringConfig != null)
                RaiseLowerConfiguration = (RaiseLowerConfiguration)preferencesRaiseLoweringConfig.PreferenceValue;
        }
        /// <summary>
        /// Supplies the allowed values for a condition on this zone for each condition type and
        /// property pair. List order is the order the values are offered in. Any pair not matched
        /// here, including a matched condition type with an unmatched property, falls through to
        /// the base implementation at the end.
        /// </summary>
        public override ConditionOperandValueBase GetConditionOperandValue(RuntimePropertyNumberEnum propertyEnum, ConditionType conditionType)
        {
            // Lighting and receptacle zones share the switched On/Off value set.
            if (conditionType.Equals(ConditionType.LightingZone) ||
                 (conditionType.Equals(ConditionType.Receptacles)))
            {
                #region LightingZone

                switch (propertyEnum)
                {
                    //Power on/off Zone
                    case RuntimePropertyNumberEnum.LightLevel:
                        List<object> list = new List<object>();
                        list.Add(LevelValuesForSwitchedControlType.On);
                        list.Add(LevelValuesForSwitchedControlType.Off);
                        return new EnumBasedConditionOperand(list);
                }
                #endregion LightingZone
            }
            else if (conditionType.Equals(ConditionType.CCO))//Output
            {
                switch (propertyEnum)
                {
                    case RuntimePropertyNumberEnum.ActivationState:
                        List<object> list = new List<object>();
                        // Contact closure outputs list Off before On, the reverse of the lighting
                        // order above.
                        list.Add(LevelValuesForContactClosureMaintainedControlType.Off);
                        list.Add(LevelValuesForContactClosureMaintainedControlType.On);
                        return new EnumBasedConditionOperand(list);
                }
            }
            else if (conditionType.Equals(ConditionType.Fan))
            {
                #region FanType
                {
                    switch (propertyEnum)
                    {
                        //Power on/off Zone
                        case RuntimePropertyNumberEnum.LightLevel:
                            if (ControlType.Equals(ControlType.ExhaustControl))
                            {
                                // Enum.GetValues returns values sorted by their underlying value,
                                // and Reverse puts them highest first. Exhaust control zones use
                                // the exhaust value set; every other fan control type uses the
                                // speed value set.
                                return new EnumBasedConditionOperand(Enum.GetValues(typeof(LevelValuesForFanExhaustControlType)).OfType<object>().Reverse().ToList());
                            }
                            else
                            {
                                return new EnumBasedConditionOperand(Enum.GetValues(typeof(LevelValuesForFanSpeedControlType)).OfType<object>().Reverse().ToList());
                            }
                    }
                }
                #endregion FanType
            }
            else if (conditionType.Equals(ConditionType.Motor))
            {
                switch (propertyEnum)
                {
                    //Power on/off Zone
                    case RuntimePropertyNumberEnum.LightLevel:
                        List<object> list = new List<object>();
                        list.Add(MotorZoneOperandValue.On);
                        list.Add(MotorZoneOperandValue.Off);
                        list.Add(MotorZoneOperandValue.Jog);
                        return new EnumBasedConditionOperand(list);
                }

            }
            else if (conditionType.Equals(ConditionType.HVAC))
            {
                switch (propertyEnum)
                {
                    case RuntimePropertyNumberEnum.HvacSystemModes:
                        {
                            IList<object> hvacOperatingMode = new List<object>();
                            // Only the first assigned fixture decides which modes are offered, so
                            // its flags must stand for the whole zone.
                            Fixture firstAssignedFixture = GetFirstAssignedFixture();
                            foreach (OperatingModes operatinMode in Enum.GetValues(typeof(OperatingModes)))
                            {
                                // A mode is offered when its bits overlap the fixture's
                                // AvailableOperatingModes flags. It is then translated into the
                                // device-level mode before being listed.
                                if ((firstAssignedFixture.AvailableOperatingModes & operatinMode) != OperatingModes.Unknown)
                                {
                                    hvacOperatingMode.Add(operatinMode.GetDeviceOperatingModeCorrespondingToHvacZoneOperatingMode());
                                }
                            }
                            return new EnumBasedConditionOperand(hvacOperatingMode);
                        }
                    case RuntimePropertyNumberEnum.HvacFanSpeeds:
                        {
                            IList<object> hvacOperatingMode = new List<object>();
                            Fixture firstAssignedFixture = GetFirstAssignedFixture();
                            foreach (FanSpeeds fanSpeed in Enum.GetValues(typeof(FanSpeeds)))
                            {
                                // Same flag filtering as for modes, applied to fan speeds and
                                // their device-level values.
                                if ((firstAssignedFixture.AvailableFanSpeeds & fanSpeed) != FanSpeeds.Unknown)
                                {
                                    hvacOperatingMode.Add(fanSpeed.GetDeviceFanSpeedCorrespondingToHvacZoneFanSpeed());
                                }
                            }
                            return new EnumBasedConditionOperand(hvacOperatingMode);
                        }
                    case RuntimePropertyNumberEnum.HvacSchedule:
                        {
                            List<object> list = new List<object>();
                            list.Add(HvacScheduleState.Occupied);
                            list.Add(HvacScheduleState.Unoccupied);
                            return new EnumBasedConditionOperand(list);
                        }
                }

            }
            return base.GetConditionOperandValue(propertyEnum, conditionType);
        }

        #region HvacZones

        public void CreateAreaAssociation(Area area)
        {
            // The association is made through a command object instead of being changed directly
            // here.
            CreateHvacZoneAreaAssociationCommand command = new CreateHvacZoneAreaAssociationCommand(area, this);
            command.Execute();
        }

        public void CreateAssociationWithRootArea()
        {
            Area rootArea = null;
            // For processor-system hierarchies the root area belongs to the first processor system
            // of the first domain. Otherwise it is the first domain's own root area. Both paths
            // index [0], so they need at least one domain, and in the first case at least one
            // processor system.
            if (GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy())
            {
                rootArea = Project.Fetch().GetDomains()[0].GetChildProcessorSystems()[0].RootArea;
            }
            else
            {
                rootArea = Project.Fetch().GetDomains()[0].RootArea;
            }

            CreateHvacZoneAreaAssociationCommand command = new CreateHvacZoneAreaAssociationCommand(rootArea, this);
            command.Execute();
        }

        public void DeleteAreaAssociation(Area area)
        {
            DeleteHvacZoneAreaAssociationCommand command = new DeleteHvacZoneAreaAssociationCommand(area, this);
            command.Execute();
        }

        /// <summary>
        /// Counts how many of the processor's areas have an association with this zone. All of them
        /// gives complete, some gives partial. None gives complete only if the zone is associated
        /// with a root area, otherwise no association. Example: 4 areas with 2 associated gives
        /// partial. A processor with no areas gives 0 equal to 0, so complete. A null processor
        /// gives no association.
        /// </summary>
        public HvacZoneAreaAssociationStatus GetAssociationStatusWithProcessor(Processor processor)
        {
            HvacZoneAreaAssociationStatus status = HvacZoneAreaAssociationStatus.NoAssociation;
            int associationCount = 0;

            if (processor != null)
            {
                List<HvacZoneAreaAssociation> allAssociations = GetAssignedHvacZoneAreaAssociations().ToList();

                foreach (Area area in processor.GetAssignedAreas())
                {
                    if (allAssociations.Any(association => association.AssociatedArea == area))
                        associationCount++;
                }

                if (associationCount == processor.GetAssignedAreas().Count)
                    status = HvacZoneAreaAssociationStatus.CompleteAssociation;
                else if (associationCount == 0)
                {
                    if (allAssociations.Any(association => association.AssociatedArea.IsRoot))
                        status = HvacZoneAreaAssociationStatus.CompleteAssociation;
                    else
                        status = HvacZoneAreaAssociationStatus.NoAssociation;
                }
                else
                    status = HvacZoneAreaAssociationStatus.PartialAssociation;
            }

            return status;
        }

        /// <summary>
        /// An association on the area or on any ancestor counts as complete, because it covers this
        /// area. Only when that walk finds nothing are descendants checked: an association on any
        /// of them gives partial. Example: zone associated with a child room only, then asking
        /// about its floor gives partial, and asking about the room gives complete. A null area
        /// gives no association.
        /// </summary>
        public HvacZoneAreaAssociationStatus GetAssociationStatusWithArea(Area area)
        {
            HvacZoneAreaAssociationStatus status = HvacZoneAreaAssociationStatus.NoAssociation;
            if (area != null)
            {
                List<HvacZoneAreaAssociation> allAssociations = GetAssignedHvacZoneAreaAssociations().ToList();
                Area areaToCheck = area;

                //Find complete association, iterate through whole tree.
                while (areaToCheck != null)
                {
                    if (allAssociations.Any(association => association.AssociatedArea == areaToCheck))
                    {
                        status = HvacZoneAreaAssociationStatus.CompleteAssociation;
                        break;
                    }

                    // The walk stops at the first parent that is not an Area, which ends the loop
                    // at the top of the area tree.
                    areaToCheck = areaToCheck.BelridorParent as Area;
                }

                if (status == HvacZoneAreaAssociationStatus.NoAssociation)
                {
                    List<Area> childAreas = area.GetAllChildAreas(false);
                    if (allAssociations.Any(association => childAreas.Contains(association.AssociatedArea)))
                        status = HvacZoneAreaAssociationStatus.PartialAssociation;
                }
            }

            return status;
        }

        /// <summary>
        /// Gathers the distinct communications master devices behind the zone's zonables. Zonables
        /// with no controller device, or whose controller has no master, are skipped by the
        /// null-conditional and null check.
        /// </summary>
        public ReadOnlyCollection<DomainDeviceBase> GetDevicesAssignedTo()
        {
            List<DomainDeviceBase> devices = new List<DomainDeviceBase>();
            foreach (IZonable zonable in GetAssignedZonables())
            {
                DomainDeviceBase device = zonable.GetControllerDevice()?.CommunicationsMasterDevice;
                if (device != null && !devices.Contains(device))
                    devices.Add(device);
            }

            return devices.AsReadOnly();
        }
        #endregion
        /// <summary>
        /// Groups a total fixture quantity with the drawing data, sheet and emergency flag of each
        /// fixture placement.
        /// </summary>
        internal struct FixtureStampingInfo
        {
            public uint TotalFixtureQty { get; set; }
            public List<FixtureGraphicalInfo> FixtureGraphicalInfos { get; set; }
        }

        internal struct FixtureGraphicalInfo
        {
            public IDrawingData DrawingData { get; set; }
            public GraphicalSheet GraphicalSheet { get; set; }
            public Boolean IsSetAsEmergency { get; set; }
        }

        /// <summary>
        /// Pairs fixture assignments with switch legs as one set of loads.
        /// </summary>
        private struct LoadsToUpdate
        {
            public List<FixtureAssignment> FixtureAssignments { get; set; }
            public List<SwitchLeg> SwitchLegs { get; set; }
        }

        /// <summary>
        /// The zone is kept if any one condition holds, checked left to right with
        /// short-circuiting: it has keypad assignments, it has an address on a link, an emitter's
        /// fixture has no matching zone in parentArea, or a relevant switch leg or group has none.
        /// Relevant means standalone switch legs, switch leg groups serving exactly one zone, and
        /// switch legs whose first group serves several zones. Items that are not SwitchLeg are
        /// cast to SwitchLegGroup.
        /// </summary>
        internal bool WillZoneRemainAfterAutoZone(Area parentArea)
        {
            if (GetAssignedZoneControlUIs().Count > 0      // Zone is assigned to a keypad
                || AddressOnLink != null               // Zone is assigned to a DIN/EMS/DMX device
                || GetAssignedZonables().OfType<Emitter>().Any(emtr => parentArea.GetZoneWithSameFixture(emtr) == null) // Zone is used with emitters from different areas
                || GetAssignedSwitchLegsAndSwitchLegGroups().Where(domainObject =>
                (domainObject is SwitchLeg) || (((SwitchLegGroup)domainObject).GetAssociatedZones().Count == 1))
                    .Union(GetAssignedSwitchLegs().Where(swl => swl.GetAssociatedSwitchLegGroups().Count > 0 && swl.GetAssociatedSwitchLegGroups().First().GetAssociatedZones().Count > 1)) // Zone is used with switch legs used with multiple zones and unused in hosted mode
                        .Any(swl => parentArea.GetZoneWithSameFixture(swl) == null)) // Zone is used with switch legs from different areas
                return true;
            return false;
        }

        /// <summary>
        /// Refuses an emitter already in this zone, then applies the fixture rules to the emitter's
        /// first associated fixture.
        /// </summary>
        internal bool CanGroupBasedOnEmitterFixture(Emitter emitter)
        {
            return (this != emitter.AssociatedZone) && CanGroupBasedOnFixture(emitter.GetAssociatedFixtures().FirstOrDefault()); // Zone of an emitter may be null, don't check for compatibility
        }

        /// <summary>
        /// Expects the switch leg to have at least one assigned fixture, since First is used. When
        /// the leg already belongs to another zone, that whole zone must also pass the merge rules.
        /// The controller's communications device is passed on and is null when the leg has no
        /// controller.
        /// </summary>
        internal bool CanGroupBasedOnSwitchLegFixture(SwitchLeg switchLeg)
        {
            bool bCanGroup = false;

            Zone switchLegZone = switchLeg.AssociatedZone;
            bCanGroup = (this != switchLegZone) && CanGroupBasedOnFixture(switchLeg.AssignedFixture.First());

            DomainDeviceBase communicationDevice = switchLeg.ZonableControllerAssignedTo?.CommunicationsMasterDevice;
            if (bCanGroup && switchLegZone != null)
            {
                bCanGroup = CanGroupAnotherZoneWithZone(switchLegZone, communicationDevice);
            }
            return bCanGroup;
        }

        /// <summary>
        /// The group's zone is taken from its first switch leg, so the group must have at least
        /// one. The communications device comes from the first leg that has a controller, or null
        /// if none has one.
        /// </summary>
        internal bool CanGroupBasedOnSwitchLegGroupFixture(SwitchLegGroup switchLegGroup)
        {
            bool bCanGroup = false;

            Zone zone = switchLegGroup.GetAssociatedSwitchLegs().First().AssociatedZone;
            bCanGroup = (this != zone) && CanGroupBasedOnFixture(switchLegGroup.AssociatedFixtureGroup);

            if (bCanGroup && zone != null)
            {
                SwitchLeg switchLeg = switchLegGroup.GetAssociatedSwitchLegs().FirstOrDefault(swl => swl.ZonableControllerAssignedTo != null);
                DomainDeviceBase communicationDevice = switchLeg != null ? switchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice : null;

                bCanGroup = CanGroupAnotherZoneWithZone(zone, communicationDevice);
            }
            return bCanGroup;
        }

        /// <summary>
        /// Order matters: a merge is refused when this zone has a load on the first controller kind
        /// and the other zone has any on another kind, when the other zone has any such load at
        /// all, or when any of its switch legs is on a single-zone controller of that kind. Only
        /// then are controller-device link rules checked.
        /// </summary>
        private bool CanGroupAnotherZoneWithZone(Zone zoneToGroup, DomainDeviceBase device)
        {
            if (IsAnyLoadAssignedOnPowPakFixtureController && zoneToGroup.IsAnyLoadAssignedOnNonPowPakFixtureController)
                return false;

            if (zoneToGroup.IsAnyLoadAssignedOnPowPakFixtureController)
                return false;

            if (zoneToGroup.GetAssignedSwitchLegs().Any(swl => swl.IsAssignedOnPowPakSingleZoneController)) // if any of the switchleg of zone to be assigned has pow pak, it cannot group
                return false;

            return CanAssignControllerDeviceOfSwitchlegOnZone(device);
        }

        /// <summary>
        /// All four conditions must hold: all control UIs are remote and there is no link address,
        /// the zone is a smart-load zone or all its fixtures share one smart-load family, the
        /// fixture is already assigned, and there is room for one more zonable. All returns true
        /// for a zone with no fixtures, but ContainsFixture then fails. Example: with a maximum of
        /// 10, 9 zonables pass and 10 fail.
        /// </summary>
        public bool CanGroupBasedOnFixture(Fixture fixture)
        {
            if (isRemoteZone() && !AddressOnLink.HasValue // Can't group if any of the zone controllers are local keypad or device on a link or if the zone controller is link
                && (IsSmartLoadZone() || (AssignedFixture.All(f => f.IsBelridorSmartLoadFixture) || AssignedFixture.All(f => f.LoadType.IsLegacyKNET()))) // Can't group if the zone is a belridor smart load zone or knet smart load
                && ContainsFixture(fixture) // Can't group if the fixture passed is not assigned to zone this is a safety check since this method gets invoked based on the load
                && GetAssignedZonables().Count < MaxZonableCount) // Can't group if this is the max limit
                return true;

            return false;
        }

        /// <summary>
        /// Unlike the fixture overload, this one needs IsSmartLoadZone itself, and capacity must
        /// fit the whole group. Example: with a maximum of 10, 6 assigned plus a 4-fixture group
        /// passes, while 7 plus 4 fails.
        /// </summary>
        public bool CanGroupBasedOnFixture(FixtureGroup FixtureGroup)
        {
            if (isRemoteZone() && !AddressOnLink.HasValue // Can't group if any of the zone controllers are local keypad or device on a link or if the zone controller is link
                && IsSmartLoadZone() // Can't group if the zone is a belridor smart load zone or knet smart load
                && ContainsFixtureGroup(FixtureGroup)  // Can't group if the group passed is not assigned to zone this is a safety check since this method gets invoked based on the load
                && (GetAssignedZonables().Count + FixtureGroup.ObservableAssignedFixtures.Count) <= MaxZonableCount) // Can't group if this is the max limit
                return true;

            return false;
        }

        /// <summary>
        /// Always allows a null device. Otherwise the device is rejected only when a remotely
        /// assigned control UI's parent device is on a GreenMode link and some switch leg of this
        /// zone is on a different communications master device.
        /// </summary>
        internal bool CanAssignControllerDeviceOfSwitchlegOnZone(DomainDeviceBase deviceOnSwitchleg) // Can be assigned in the same scenario as of GroupBasedOnFixture. So duplicate
        {
            // Similar Check as GetControllersAssociatedToZoneForControlType(controllerType), but accounting for multiple switchlegs
            if(deviceOnSwitchleg != null)
            {
                if (GetRemotelyAssignedZoneControlUIs().FirstOrDefault(zcUI => ((DomainDeviceBase)zcUI.BelridorParent).GetLinksAssignedTo().Any(link => link.LinkInfo.LinkType == LinkType.GreenMode)) != null)
                {
                    // Blocking end to end connection of MRF2/HMG1 with zone having GreenMode link. if (Any SwLeg of the Zone is CommDevice other than MRF2/HMG1)
                    if (IsSwlOfZoneAssignedOnDifferentDevices(deviceOnSwitchleg))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Switch legs with no controller give null, which differs from any non-null device, so
        /// they count as being on a different device.
        /// </summary>
        private bool IsSwlOfZoneAssignedOnDifferentDevices(DomainDeviceBase device)
        {
            return GetAssignedSwitchLegs().Any(swl => swl.ZonableControllerAssignedTo?.CommunicationsMasterDevice != device);
        }

        private bool ContainsFixture(Fixture fixture)
        {
            return AssignedFixture.Any(f => f == fixture);
        }

        private bool ContainsFixtureGroup(FixtureGroup fixtureGroup)
        {
            return GetAssignedSwitchLegGroups().Any(fg => fg.AssociatedFixtureGroup == fixtureGroup);
        }

        /// <summary>
        /// True when every assigned control UI is also remotely assigned, and also when the zone
        /// has no control UIs, since 0 equals 0.
        /// </summary>
        private bool isRemoteZone()
        {
            return ObservableAssignedZoneControlUIs.Count == GetRemotelyAssignedZoneControlUIs().Count;
        }

        /// <summary>
        /// A zone counts as on a link when it has its own link address, or when it has keypad
        /// assignments and at least one of its switch legs is assigned to a link.
        /// </summary>
        public bool IsZoneAssignedToLink()
        {
            if (AddressOnLink != null || ((GetAssignedZoneControlUIs().Count() > 0 && GetAssignedSwitchLegs().Any(swleg => swleg.IsAssignedToLink)) == true))
                return true;
            return false;
        }

        /// <summary>
        /// The direct cast needs the zone's parent to be an Area; any other parent throws
        /// InvalidCastException.
        /// </summary>
        public int DimCurveForParentArea()
        {
            return ((Area)BelridorParent).GetDefaultDimCurveId();
        }

        /// <summary>
        /// Virtual so derived zone types can widen the rule. Here only stairwell load zones move
        /// their associated device.
        /// </summary>
        internal virtual bool ShouldMoveAssociatedDevice()
        {
            return IsStairwellLoadZone;
        }

        /// <summary>
        /// The answer depends only on the object type, through its extension method, and derived
        /// zones may override it.
        /// </summary>
        public virtual bool IsSingleZonePerAreaAllowed()
        {
            return ObjectType.IsSingleObjectPerAreaAllowed();
        }
    }
}
