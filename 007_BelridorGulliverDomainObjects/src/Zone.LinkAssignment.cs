/*
 * Models a zone that groups zonables (switch legs among them), derives its zone type from the
 * first fixture's load type, and places itself on a link at a chosen or first free address. Public
 * assign and unassign calls wrap the work in command objects, and the commands' internal
 * counterparts do the actual moves. Leaving a link moves the ceiling sensors of each switch leg's
 * ceiling enclosure onto other ballasts on that link. Zonables, zone control UIs and timeclock
 * associations are loaded from the project database on demand. Each load runs with events
 * suppressed, and the zone is marked clean again unless it was already dirty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Zone : AssignableObjectBase, IComponent, IAreaBasedAssignableObject, IObjectActivationState, IGloballyUniquelyIdentifiable
    {
        /// <summary>
        /// Only the first assigned zonable and the first fixture it returns are looked at, so a
        /// mixed zone takes its type from whichever zonable comes first. For example, if that
        /// fixture's load type is Elv the result is LogDim. First() throws if that zonable has no
        /// fixtures. A zone with no zonables gives Unknown.
        /// </summary>
        internal ZoneType GetZoneType()
        {
            if (GetAssignedZonables().Any())
            {
                var loadType = GetAssignedZonables()[0].GetAssociatedFixtures().First().LoadType;
                switch (loadType)
                {
                    case LoadType.ClosedNeutralMotorReverse:
                    case LoadType.ClosedNeutralMotor:
                        return ZoneType.Shade;

                    case LoadType.IntelispaceDisplay:
                        return ZoneType.SawDust;

                    case LoadType.CeilingFanLowfast:
                    case LoadType.CeilingFanMedfast:
                        return ZoneType.Cco;

                    case LoadType.Incandescent:
                    case LoadType.FluorescentElectronic:
                    case LoadType.LEDDriverLinear:
                    case LoadType.ContactorWiring:
                    case LoadType.FullRange:
                    case LoadType.FullRange_AmpleTone:
                    case LoadType.LEDDriver_ContactorWiring:
                    case LoadType.LEDFullRange:
                    case LoadType.LEDEForceDriver0_10V:
                    case LoadType.LEDEForceDriver1_10V:
                    case LoadType.LEDTypicalRetrofit:
                    case LoadType.LEDDriver_Basic:
                    case LoadType.LEDDriver:
                    case LoadType.HighCurrentDriver:
                    case LoadType.LEDDriver_LowestTrim_Lock:
                    case LoadType.IncandescentAccelerated:
                    case LoadType.LEDDriver_Accelerated:
                    case LoadType.IncandescentDrop2_1:
                    case LoadType.IncandescentDrop2_2:
                    case LoadType.FluorescentDrop4096_2:
                    case LoadType.LinearPreheat:
                    case LoadType.NeonWithReverse:
                    case LoadType.LEDDriver0_10V_Errt:
                    case LoadType.LEDDriver1_10V_Errt:
                        return ZoneType.LinearDim;

                    case LoadType.MagneticLowVoltage:
                    case LoadType.Neon:
                    case LoadType.ColdCathode:
                    case LoadType.LogOutputCrossZero:
                    case LoadType.AnalogOutput:
                    case LoadType.AnalogOutputCrossZero:
                    case LoadType.ELV:
                    case LoadType.ElvReverse:
                    case LoadType.ElvForward:
                    case LoadType.ElvNoTrim:
                    case LoadType.ElvReverseNoTrim:
                    case LoadType.ModifiedClosedNeutral:
                    case LoadType.ModifiedClosedNeutralReverse:
                    case LoadType.LogOutput:
                    case LoadType.LogOutputReverse:
                    case LoadType.NonDimNeon:
                        return ZoneType.LogDim;

                    case LoadType.HVAC:
                    case LoadType.SpaceConditioning:
                        return ZoneType.Hvac;

                    case LoadType.ContactClosure:
                    case LoadType.FanSpeedControl:
                        return ZoneType.Fan;

                    case LoadType.Receptacle:
                        return ZoneType.NonLightingSwitched;

                    case LoadType.DcMotor:
                        return ZoneType.Motor;

                    case LoadType.VenetianBlind:
                        return ZoneType.VenetianBlind;

                    case LoadType.HorizontalSheerBlind:
                        return ZoneType.HorizontalSheerBlind;

                    case LoadType.DmxThreeChannelLighting:
                        return ZoneType.DmxThreeChannelLighting;
                    case LoadType.DmxOneChannel:
                        return ZoneType.DmxOneChannelIntegration;

                    case LoadType.WireMatic:
                    case LoadType.CcoEco:
                    case LoadType.CcoUeco:
                    case LoadType.CcoHwEco:
                    case LoadType.CcoHwUeco:
                    case LoadType.CcoPhaseAdvancingDim:
                    case LoadType.CcoSingleCurve:
                    case LoadType.LeviatonEcoRjThreeWire:
                    case LoadType.PfdOutdoor:
                    case LoadType.PfdBusway:
                    case LoadType.PfdQuickConnect:
                    case LoadType.HighCurrentNonDim:
                    case LoadType.HighCurrentNonDimReverse:
                        return ZoneType.Switched;

                    case LoadType.WarmDim:
                    case LoadType.CctIntensityLFixtures:
                    case LoadType.PulseTime:
                    case LoadType.AnalogOut3CctService:
                    case LoadType.LogOut3CctService:
                    case LoadType.CctService:
                        return ZoneType.ColorTemperature;

                    case LoadType.SpectrumTuning:
                    case LoadType.AnalogOut3ChannelRgbService:
                    case LoadType.RgbService:
                        return ZoneType.Spectrum;

                    // A load type not listed above still maps to CCT_Intensity when
                    // IsWhiteTuningSmartLamp says so; anything else is Unknown.
                    default:
                        if (loadType.IsWhiteTuningSmartLamp())
                            return ZoneType.CCT_Intensity;

                        return ZoneType.Unknown;
                }
            }

            return ZoneType.Unknown;

        }
        /// <summary>
        /// Finds the address, then goes through the public command overload, so the same checks run
        /// as when a caller passes an explicit address.
        /// </summary>
        internal virtual void AssignZoneToLink(Link link)
        {
            
            uint addressOnLink = GetFirstFreeAddress(link);
            AssignZoneToLink(link, addressOnLink);
        }
        /// <summary>
        /// Scans addresses from 1 up to the enclosure's per-loop zone limit and returns the lowest
        /// one no zone on the link holds. For example, with a limit of 3 and zones at 1 and 3, it
        /// returns 2. If every address is taken, or the limit is zero or less, it returns
        /// uint.MaxValue, which then goes to the command as the address.
        /// </summary>
        private uint GetFirstFreeAddress(Link link)
        {
            uint firstFreeAddress = uint.MaxValue;

            // The cast assumes the owner link node's parent is an EnclosureDevice; any other
            // parent throws InvalidCastException.
            int maxZoneCountAllowed = ((EnclosureDevice)link.GetOwnerLinkNode().BelridorParent).GetMaximumZoneCountOnEachLoop();

            for (uint address = 1; address <= maxZoneCountAllowed; address++)
            {
                if (!link.GetAssignedZones().Any(zone => zone.AddressOnLink == address))
                {
                    firstFreeAddress = address;
                    break;
                }
            }

            return firstFreeAddress;
        }
        public virtual void AssignZoneToLink(Link link, uint addressOnLink)
        {
            AssignToLinkCommand assignZoneToLinkCommand = new AssignToLinkCommand(this, link, addressOnLink);
            assignZoneToLinkCommand.Execute();
        }
        /// <summary>
        /// Builds the same command as the assign path but only asks CanExecute, so nothing changes.
        /// The address may be null, and prevalidateAllRules is passed through to the command.
        /// </summary>
        public bool CanAssignToLink(Link link, uint? addressOnLink, bool prevalidateAllRules)
        {
            AssignToLinkCommand assignZoneToLinkCommand = new AssignToLinkCommand(this,
                                                                                  link,
                                                                                  addressOnLink,
                                                                                  prevalidateAllRules);
            return assignZoneToLinkCommand.CanExecute();
        }
        /// <summary>
        /// The order of steps matters. It first drops the first non-remote control UI, then takes
        /// the zone off any link it is on, then frees the target address, then moves the switch
        /// legs. Freeing the address before the legs are assigned keeps two zones from sharing an
        /// address on the link.
        /// </summary>
        internal virtual void AssignZoneToLinkInternal(uint addressOnLink, Link link)
        {
            if (GetAssignedZoneControlUIs().Count > 0)
            {
                GetAssignedZoneControlUIs()[0].UnassignZone(this);
            }

            if (GetAssignedSwitchLegs().Any(swl => swl.IsAssignedToLink))
            {
                // Runs the full unassign command when any switch leg is already on a link, so
                // sensors are moved off this zone's ballasts before the legs go to the new link.
                UnAssignZoneFromLink();
            }

            //Unassign zones from same address

            foreach (Zone zoneInSameAddress in link.GetAssignedZones())
            {
                // Only the first zone found at the requested address is unassigned, because of the
                // break; a second zone at the same address would stay.
                if (zoneInSameAddress.AddressOnLink == addressOnLink)
                {
                    zoneInSameAddress.UnAssignZoneFromLink();
                    break ;
                }
            }             

            foreach (SwitchLeg switchLeg in GetAssignedSwitchLegs())
            {
                switchLeg.AssignToLink(link);
            }

            // The address is written whenever it differs from the one held, so a zone that already
            // holds an address takes the requested one.
            if (this.addressOnLink != addressOnLink)
            {
                SetAddressOnLink(addressOnLink);
            }
        }
        /// <summary>
        /// Goes through the unassign command.
        /// </summary>
        public void UnAssignZoneFromLink()
        {
            UnassignFromLinkCommand unassignZoneFromLinkCommand = new UnassignFromLinkCommand(this);
            unassignZoneFromLinkCommand.Execute();
        }
        /// <summary>
        /// Copies the switch legs with ToList before handing them over.
        /// </summary>
        internal void UnAssignZoneFromLinkInternal()
        {                    
            UnAssignSwitchLegsFromLink(GetAssignedSwitchLegs().ToList());
        }

        /// <summary>
        /// For each switch leg, it collects the sensors on that leg's controller's ceiling
        /// enclosure, unassigns the leg, and then moves each sensor to a ballast found through the
        /// controller's communications master device on the same link. At the end it clears the
        /// zone's address, even when there were no switch legs.
        /// </summary>
        internal void UnAssignSwitchLegsFromLink(List<SwitchLeg> assignedSwitchLegs)
        {
            // Search filter for a ballast with a free occupancy or daylight-occupancy connection;
            // the second list below is used to find a ballast that still has a free
            // daylight-occupancy connection.
            List<SensorTypes> sensorTypes = new List<SensorTypes>();
            sensorTypes.Add(SensorTypes.Occupancy);
            sensorTypes.Add(SensorTypes.DaylightOccupancy);  

            List<SensorTypes> daylightOccupanctSensorTypesOnly = new List<SensorTypes>();
            daylightOccupanctSensorTypesOnly.Add(SensorTypes.DaylightOccupancy);   
            
            foreach (SwitchLeg slSwitchLeg in assignedSwitchLegs)
            {
                List<Sensor> assignedSensors = new List<Sensor>();
                Sensor daylightSensor = null;
                Link link = null;

                // Legs with no controller are skipped entirely. A controller whose parent is not a
                // ceiling enclosure leaves the sensor list empty and link null, so only the
                // unassign of that leg happens.
                if (slSwitchLeg.ZonableControllerAssignedTo != null)
                {
                    DomainDeviceBase domainDevice = slSwitchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice;
                    EnclosureDevice enclosure = slSwitchLeg.ZonableControllerAssignedTo.BelridorParent as EnclosureDevice;

                    if (enclosure != null && enclosure.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.CeilingDevice)
                    {   
                        // The link is taken from the first child link node of the enclosure, and
                        // that link is where replacement ballasts are searched.
                        link = enclosure.ChildLinkNodes[0].LinkAssignedTo;

                        foreach (SensorConnection sensorConnection in enclosure.ObservableSensorConnections)
                        {
                            foreach (Sensor sensor in sensorConnection.ObservableAssignedSensors)
                                assignedSensors.Add(sensor);
                        }
                    }
                    // The sensor list is gathered before this call, which means the sensors are
                    // known even after the leg has left the link.
                    slSwitchLeg.UnassignFromLink();
                    foreach (Sensor sensor in assignedSensors)
                    {
                        //Saving daylight sensor to assign it first to the new network available ballast as it has the highest priority to
                        //be recognized by Quasinetwork.
                        if (sensor.SensorInfo.SensorTypes == SensorTypes.DaylightOccupancy && sensor.ModelInfo.CeilingDeviceInfo != null)
                            daylightSensor = sensor;
                        
                        //Assigning the occupancy sensor to the new network available ballast with highest priority to be recognized.
                        //i.e the new network available ballast that has daylight sensor connection is chosen to assign
                        //the occupancy sensor connection before any other ballast.
                        else if (sensor.SensorInfo.SensorTypes == SensorTypes.Occupancy && sensor.ModelInfo.CeilingDeviceInfo != null)
                        {
                            //Getting the new network available ballast that has empty occupancy sensor connecitons
                            EnclosureDevice newNetworkAvailableballast = domainDevice.GetBallastWithAvailableSensorConnections(sensorTypes, link) as EnclosureDevice;

                        // With no daylight sensor pending, the occupancy sensor goes to the first
                        // occupancy connection of the ballast found. Where(...).ToList()[0] throws
                        // if that ballast has no such connection.
                        if (newNetworkAvailableballast != null)
                        {
                                if (daylightSensor == null)
                                {
                                    //Day Light Sensors are assigned before Occupancy Sensors (bug fix:14358)
                                    SensorConnection occupancySensorConnection = newNetworkAvailableballast.ChildSensorConnections.Where(s => s.SensorConnectionDetailInfo.SensorTypes == SensorTypes.Occupancy).ToList()[0];
                                    domainDevice.AssignSensor(occupancySensorConnection, sensor);
                                }
                                else
                                {
                                    // The paired placement needs the same ballast to offer both a
                                    // free occupancy connection and a free daylight-occupancy
                                    // connection. If the two searches return different ballasts,
                                    // the occupancy sensor is not assigned here.
                                    EnclosureDevice enclosureBallastWithDLS = domainDevice.GetBallastWithAvailableSensorConnections(daylightOccupanctSensorTypesOnly, link) as EnclosureDevice;

                                    if(newNetworkAvailableballast == enclosureBallastWithDLS )
                                    {
                                        SensorConnection occupancySensorConnection = newNetworkAvailableballast.ChildSensorConnections.Where(s => s.SensorConnectionDetailInfo.SensorTypes == SensorTypes.Occupancy).ToList()[0];
                                        domainDevice.AssignSensor(occupancySensorConnection, sensor);

                                        // The daylight sensor is attached only after checking that
                                        // the occupancy sensor really landed first on that
                                        // connection, so a rejected assignment does not leave a
                                        // lone daylight sensor.
                                        if (occupancySensorConnection.ObservableAssignedSensors[0] == sensor)
                                        {
                                            SensorConnection dayLightsensorConnection = newNetworkAvailableballast.ChildSensorConnections.Where(s => s.SensorConnectionDetailInfo.SensorTypes == SensorTypes.DaylightOccupancy).ToList()[0];
                                            domainDevice.AssignSensor(dayLightsensorConnection, daylightSensor);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Sensors that are neither daylight-occupancy nor occupancy ceiling
                            // devices go to whichever ballast connection on the link is next
                            // available.
                            domainDevice.AssignSensorToNextAvailableBallastSensorConnection(sensor, link);                            
                        }                       
                    }
                }                   
            }
            AddressOnLink = null;
        }

        /// <summary>
        /// Raises the change and marks the zone dirty only when the value really changes, so
        /// setting the same address again does not dirty the zone.
        /// </summary>
        private void SetAddressOnLink(uint? propertyValue)
        {
            if (addressOnLink != propertyValue)
            {
                addressOnLink = propertyValue;
                RaisePropertyChangeAndMarkDirty("AddressOnLink");
            }
        }
        #region Internal Methods
        /// <summary>
        /// Lazily loads timeclock associations for the zone. New zones skip the database and keep
        /// an empty list. Events are suppressed while loading, and the zone is marked clean again
        /// if it was clean before, so the load itself never counts as an edit.
        /// </summary>
        private void FetchTimeclockAssignableObjectAssociationsForThisZone()
        {
            bool wasDirty = false;
            bool oldValueSuppressEvent = SuppressEvent;
            SuppressEvent = true;
            wasDirty = IsDirty;
            if (timeclockAssignableObjectAssociations == null)
            {
                // Builds the list on first use, so a second fetch adds to the list already there
                // instead of replacing it.
                timeclockAssignableObjectAssociations = new AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase>(this, "TimeclockAssignableObjectAssociations");
            }
            if (!IsNew)
            {
                using (IDBProvider provider = Belridor.Gulliver.Infrastructure.DatabaseFramework.DataAccessManager.NewProjectProvider("sel_TmclkAsnbleObjAssnAsndToObj"))
                {
                    provider.Add("@InpAssignableObjectAssignedToID", (uint?)this.Id);
                    var reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        TimeclockAssignableObjectAssociation newTimeclockAssignableObjectAssociation = TimeclockAssignableObjectAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        // Rows resolve through the cache, so an association already in the list is
                        // not added twice.
                        if (newTimeclockAssignableObjectAssociation != null && !this.timeclockAssignableObjectAssociations.Contains(newTimeclockAssignableObjectAssociation))
                        {
                            bool timeclockAssignableObjectAssociationWasDirty = newTimeclockAssignableObjectAssociation.IsDirty;
                            this.AssignItemInternal(newTimeclockAssignableObjectAssociation);
                            // Each association keeps the dirty state it had before being attached,
                            // and MarkOld marks it as already stored so it is not inserted again.
                            if (!timeclockAssignableObjectAssociationWasDirty)
                            {
                                newTimeclockAssignableObjectAssociation.MarkClean();
                            }
                            newTimeclockAssignableObjectAssociation.MarkOld();
                        }
                    }
                }
            }
            if (!wasDirty)
            {
                MarkClean();
            }
            // SuppressEvent goes back to the caller's value, not to false, so nested loads keep
            // suppression on.
            SuppressEvent = oldValueSuppressEvent;
        }
        /// <summary>
        /// Loads the zone control UIs from the database through the cache. Unlike the zonable and
        /// timeclock loads, it does not check IsNew first. It keeps the zone's dirty state the same
        /// way they do.
        /// </summary>
        private void FetchAssignedZoneControlUIsForThisZone()
        {
            bool wasDirty = false;
            bool oldValueSuppressEvent = SuppressEvent;
            SuppressEvent = true;
            wasDirty = IsDirty;
            using (IDBProvider provider = Belridor.Gulliver.Infrastructure.DatabaseFramework.DataAccessManager.NewProjectProvider("sel_ZoneControlUIsInZone"))
            {
                provider.Add("@ZoneID", (uint?)this.Id);
                var reader = provider.ExecuteReader();

                while (reader.Read())
                {
                    ZoneControlUI zoneControlUI = ZoneControlUI.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    if (zoneControlUI != null)
                    {
                        this.LoadItemInternal(zoneControlUI);
                    }
                }
            }
            if (!wasDirty)
            {
                MarkClean();
            }
            SuppressEvent = oldValueSuppressEvent;
        }
        #region List creation
        /// <summary>
        /// The list takes this fetch method as its loader, so the database is read only when the
        /// list is first used.
        /// </summary>
        private void CreateAssignedZoneControlUIList()
        {
            assignedZoneControlUIs = new AssociationList<ZoneControlUI, Zone>(this, "AssignedZoneControlUIs", FetchAssignedZoneControlUIsForThisZone);
        }
        /// <summary>
        /// Reads zonable ids and object types for the zone and resolves each one to its domain
        /// object. Rows with a null id, or ids that do not resolve, are skipped.
        /// </summary>
        private void FetchZonablesForThisZone()
        {
            bool wasDirty = false;
            bool oldValueSuppressEvent = SuppressEvent;
            SuppressEvent = true;
            wasDirty = IsDirty;
            if (!IsNew)
            {
                using (IDBProvider provider = Belridor.Gulliver.Infrastructure.DatabaseFramework.DataAccessManager.NewProjectProvider("sel_ZonablesInZone"))
                {
                    provider.Add("@ZoneID", (uint?)this.Id);
                    var reader = provider.ExecuteReader();
                    while (reader.Read())
                    {                        
                        if (reader.GetUInt32("ZonableID").HasValue)
                        {
                            uint id = reader.GetUInt32("ZonableID").Value;
                            // The stored object type is needed to resolve the id, since zonables
                            // of several kinds share this list.
                            ObjectType zonableType = (ObjectType)reader.GetInt32("ZonableObjectType").Value;
                            IZonable zonable =  DomainObjectUtilities.GetDomainObject<IZonable>(id, zonableType);
                            if (zonable != null)
                            {
                                this.LoadItemInternal((ProjectDomainObjectBase)zonable);
                            }
                        }
                    }
                }
            }
            if (!wasDirty)
            {
                MarkClean();
            }
            SuppressEvent = oldValueSuppressEvent;
        }
        /// <summary>
        /// Besides the lazy fetch, the list calls OnZonablesListClear when it is cleared.
        /// </summary>
        private void CreateAssignedZonablesList()
        {
            zonables = new AssociationList<IZonable, Zone>(this, "Zonables", OnZonablesListClear, FetchZonablesForThisZone);
        }
        #endregion
        #endregion

        #region Methods

        /// <summary>
        /// This will check if the zonable is eligible to be assigned to this Zone.
        /// If allowed it assigns the zonable as well as the Zonable's Fixtures.
        /// </summary>
        /// <param name="zonable"></param>
        public void AssignZonable(IZonable zonable)
        {
            // The as cast gives null if the zonable is not a ProjectDomainObjectBase, and the
            // command receives that null.
            AssignItemCommand assignZonableCommand = new AssignItemCommand(this, zonable as ProjectDomainObjectBase);
            assignZonableCommand.Execute();
        }

        /// <summary>
        /// This will check if the HvacZoneAreaAssociation is eligible to be assigned to this Zone.
        /// </summary>
        /// <param name="hvacZoneAreaAssociation"></param>
        public void AssignHvacZoneAreaAssociation(HvacZoneAreaAssociation hvacZoneAreaAssociation)
        {
            AssignItemCommand assignZonableCommand = new AssignItemCommand(this, hvacZoneAreaAssociation as ProjectDomainObjectBase);
            assignZonableCommand.Execute();
        }

        /// <summary>
        /// This will check if the item passed can be assigned to this Zone.
        /// </summary>        
        public bool CanAssignZoneControlUI(ZoneControlUI zoneControlUI, bool prevalidateAllrules)
        {
            // prevalidateAllrules is passed to the command, which decides whether all rules are
            // checked up front.
            AssignItemCommand assignZonableCommand = new AssignItemCommand(this, zoneControlUI as ProjectDomainObjectBase, prevalidateAllrules);
            return assignZonableCommand.CanExecute();
        }

        /// <summary>
        /// This determines if the zone is compatible to the zone control ui assosciated
        /// by checking if there's any SwitchLegAssignedToCompatibleSwitchLegController rule violations of the assignemtComamnd of the zone to zonecontrolui.
        /// </summary>
        /// <param name="zoneControlUI"></param>
        /// <returns></returns>
        public bool IsCompatibleTo(ZoneControlUI zoneControlUI)
        {
            // Only the SwitchLegAssignedToCompatibleSwitchLegController rule is checked, so other
            // rule failures do not make the zone incompatible.
            return new AssignItemCommand(this,zoneControlUI)
                .CanExecute(typeof(SwitchLegAssignedToCompatibleSwitchLegController));
        }

        /// <summary>
        /// This will check if the ZoneControlUI is eligible to be assigned to this Zone.       
        /// </summary>
        /// <param name="zoneControlUI"></param>
        public void AssignZoneControlUI(ZoneControlUI zoneControlUI)
        {
            AssignItemCommand assignZonableCommand = new AssignItemCommand(this, zoneControlUI);
            assignZonableCommand.Execute();
        }
        /// <summary>
        /// This will check if the zonable passed can be unassigned from this Zone.
        /// If allowed it unassigns the zonable as well as the Zonable's Fixtures.
        /// </summary>
        /// <param name="zonable"></param>
        public void UnassignZonable(IZonable zonable)
        {
            UnassignItemCommand unAssignZonableCommand = new UnassignItemCommand(this, zonable as ProjectDomainObjectBase);
            unAssignZonableCommand.Execute();
        }
        /// <summary>
        /// This will check if the zonable passed can be unassigned from this Zone.
        /// and then the association is unassigned.
        /// </summary>
        /// <param name="hvacZoneAreaAssociation"></param>
        public void UnAssignHvacZoneAreaAssociation(HvacZoneAreaAssociation hvacZoneAreaAssociation)
        {
            UnassignItemCommand unAssignZoneAreaAssociation = new UnassignItemCommand(this, hvacZoneAreaAssociation as ProjectDomainObjectBase);
            unAssignZoneAreaAssociation.Execute();
        }
        /// <summary>
        /// This will check if the zone control UI passed can be unassigned from this Zone.   
        /// </summary>       
        public void UnassignZoneControlUI(ZoneControlUI zoneControlUI)
        {
            UnassignItemCommand unAssignZonableCommand = new UnassignItemCommand(this, zoneControlUI as ProjectDomainObjectBase);
            unAssignZonableCommand.Execute();
        }

        /// <summary>
        /// This will return true, if a zone has ONLY smartlamps, nothing else.
        /// </summary>
        public bool IsSmartLoadZone()
        {
            // All is true on an empty sequence, so a zone with no switch legs counts as a smart
            // load zone. Zonables that are not switch legs are ignored.
            return GetAssignedSwitchLegs().All(k => k.IsSmartLoad);
        }

        public IEnumerable<SwitchLeg> GetAssignedSwitchLegs()
        {
            // Filters the zonables list by type, which triggers its lazy database load on first
            // access.
            return Zonables.OfType<SwitchLeg>();
        }

        public ReadOnlyCollection<IZonable> GetAssignedZonables()
        {
            return Zonables.GetContents();
        }

        public virtual IEnumerable<GraphicalDomainObjectBase> GetAssignedGraphicalZonables()
        {
            // Distinct removes graphics shared by more than one switch leg.
            return GetAssignedSwitchLegs().SelectMany(swl => swl.GetAssignedGraphicalObjects()).Distinct();
        }

        public ReadOnlyCollection<SwitchLegGroup> GetAssignedSwitchLegGroups()
        {
            // A group that holds several of this zone's switch legs appears once.
            return GetAssignedSwitchLegs().SelectMany(swl => swl.GetAssociatedSwitchLegGroups()).Distinct().ToList().AsReadOnly();
        }

        /// <summary>
        /// This method returns a generic collection of 
        /// SwitchLeg and SwitchLegGroup.
        /// If ther eis a switch leg assigned to a group then only the group is added to the collection
        /// if not, the switch leg is only added to the collection.
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<ProjectDomainObjectBase> GetAssignedSwitchLegsAndSwitchLegGroups()
        {
            // Ungrouped switch legs come first, then each distinct group. For example, leg A in
            // group G plus ungrouped leg B gives B, then G, and A is shown only through G.
            List<ProjectDomainObjectBase> assignedSwitchLegsAndSwitchLegGroups = new List<ProjectDomainObjectBase>();
            GetAssignedSwitchLegs().ToList().ForEach(sw =>
            {
                if (sw.ObservableAssignedSwitchLegGroupSwitchLegAssociations.Count == 0)
                {
                    assignedSwitchLegsAndSwitchLegGroups.Add(sw);
                }
            });

            assignedSwitchLegsAndSwitchLegGroups.AddRange(GetAssignedSwitchLegGroups().Select(p => p as ProjectDomainObjectBase));
            return assignedSwitchLegsAndSwitchLegGroups.AsReadOnly();
        }

        public ReadOnlyCollection<ZoneControlUI> GetAssignedZoneControlUIs()
        {
            // Remote zone control UIs are left out. The link assignment and QSNet checks use only
            // these local ones.
            return AssignedZoneControlUIs.GetContents().Where(p => p.IsRemoteZone == false).ToList().AsReadOnly();
        }

        public ReadOnlyCollection<ZoneControlUI> GetAllAssignedZoneControlUIs()
        {
            return AssignedZoneControlUIs.GetContents();
        }

        public ReadOnlyCollection<ZoneControlUI> GetRemotelyAssignedZoneControlUIs()
        {
            return AssignedZoneControlUIs.GetContents().Where(p => p.IsRemoteZone).ToList().AsReadOnly();
        }

        public DMXChannelZoneControlUI GetAssignedDMXChannelZoneControlUI()
        {
            // Returns the first DMX channel control UI, or null when there is none.
            return AssignedZoneControlUIs.GetContents().FirstOrDefault( p => p is DMXChannelZoneControlUI) as DMXChannelZoneControlUI;
        }

        public BelridorObservableReadOnlyCollection<IZonable> ObservableAssignedZonables
        {
            get
            {
                return Zonables.GetObservableContents();
            }
        }

        public BelridorObservableReadOnlyCollection<ZoneControlUI> ObservableAssignedZoneControlUIs
        {
            get
            {
                return AssignedZoneControlUIs.GetObservableContents();
            }
        }
        #endregion

        /// <summary>
        /// Returns the id of the first assigned zonable, or 0 rather than null when the zone has no
        /// zonables.
        /// </summary>
        internal uint? GetIdOfZoneMasterSwitchLeg()
        {
            return (uint?)(GetAssignedZonables().Any() ? GetAssignedZonables().First().Id : 0);
        }
        /// <summary>
        /// Removes the zone and all the attached zonables.
        /// To be called only from Designer.
        /// </summary>
        public void DeleteZoneAndAssociatedZonables()
        {
            ICommand deleteZoneCommand = new DeleteZoneAndAssociatedZonablesCommand(this);
            deleteZoneCommand.Execute();
        }
        /// <summary>
        /// Deletes each zonable from a copy of the list, because deleting them changes the live
        /// collection. The zone calls Delete on itself only when it has no zonables.
        /// </summary>
        internal void DeleteZoneAndAssociatedZonablesInternal()
        {
            if (GetAssignedZonables().Any())
            {
                foreach (IZonable zonable in GetAssignedZonables().ToList())
                {
                    zonable.DeleteZonable();
                }
            }
            else
            {
                Delete();
            }
        }

        /// <summary>
        /// True when the zone has a link address, or when the QSNet rule below asks for link
        /// assignment.
        /// </summary>
        public bool ShouldSwitchLegsBeAssignedOnLink()
        {
            if (AddressOnLink.HasValue || ShouldSwitchLegsBeAssignedOnQSGLink())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Applies only to the QSNet product type and to zones with switch legs. The loop returns
        /// on its first pass, so only the first local control UI decides; with none it returns
        /// false.
        /// </summary>
        public bool ShouldSwitchLegsBeAssignedOnQSGLink()
        {
            if (GulliverConfiguration.Instance.ProductType == Infrastructure.Configuration.ProductType.QSNet && GetAssignedSwitchLegs().Any())
            {
                foreach (var zoneControlUI in GetAssignedZoneControlUIs())
                {
                    return zoneControlUI.ShouldZoneBeAssignedOnLink(this);
                }
            }
            return false;
        }
    }
}
