/*
 * Turns lighting zones, switch legs, chroma zones and zone groups into zone entries for a one-line
 * wiring diagram report. The constructors fill each entry's name, number, area, voltage, load
 * type, fixture type, fixture counts and sequence numbers. They work either from one zone or from
 * a list of switch legs that may span several zones and areas. The static factories choose the
 * kind of entry: a ballast zone for smart-load zones, or else triac zones, one per power interface
 * assignment with its own power booster when a switch-leg controller splits the load. When ballast
 * loads are hidden from the report, the factories return null and add the skipped loads to a
 * parent's hidden count instead.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public abstract class OneLineZoneBase : OneLineItem, IOneLineZone
    {
        /// <summary>
        /// Created empty by both constructors and filled only by the LoadSwitchLegsInZone
        /// overloads; the ConnectionOwnerWireIndex setter pushes its value to every entry already
        /// in it.
        /// </summary>
        protected IList<IOneLineSwitchLeg> childSwitchLegs;
        private int connectionOwnerWireIndex;

        #region Loading

        /// <summary>
        /// Wraps every switch leg returned by GetNonEcoOrNonELCDLoads in a child entry and sets
        /// TotalWattage to their sum, replacing the zone total set by the constructor; with no
        /// switch legs the total becomes 0.
        /// </summary>
        protected void LoadSwitchLegsInZone(Zone zone)
        {
            long totalWattage = 0;

            foreach (SwitchLeg switchLeg in OneLineUtils.GetNonEcoOrNonELCDLoads(zone))
            {
                IOneLineSwitchLeg oneLineSwitchLeg = new OneLineSwitchLeg(switchLeg, this);
                childSwitchLegs.Add(oneLineSwitchLeg);
                totalWattage += oneLineSwitchLeg.TotalWattage;
                // Only the first fixture assignment of each switch leg is looked at for white
                // tuning.
                var firstFixture = switchLeg.ObservableFixtureAssignments.FirstOrDefault().AssignedFixture;
                // The empty check lets only the first white-tunable fixture met set the
                // white-tuning info; IsWhiteTunableIntensityFixture is true for it unless it is a
                // color-temperature fixture.
                if (firstFixture.IsWhiteTunableFixture && string.IsNullOrEmpty(AdditionalFixtureMapInfoForWhiteTuning))
                {
                    IsWhiteTunableIntensityFixture = !firstFixture.IsColorTempFixture;
                    AdditionalFixtureMapInfoForWhiteTuning = ReportUtilities.GetFixtureRelationWithFixtureGroupInfo(firstFixture);
                }
            }
            TotalWattage = totalWattage;
        }

        /// <summary>
        /// Works like the zone overload but only over switch legs on the given ballast link, and
        /// hidden legs are counted on the passed parent rather than added.
        /// </summary>
        protected void LoadSwitchLegsInZone(Zone zone, Link ballastLink, IOneLineItem parent)
        {
            long totalWattage = 0;

            foreach (SwitchLeg switchLeg in OneLineUtils.GetNonEcoOrNonELCDLoadsAssignedOnLink(zone, ballastLink))
            {
                // When ballast loads are visible every leg is kept; when they are hidden, a leg
                // with its own ballast interface, or with any fixture that has one, is still kept.
                if (!OneLineUtils.IsBallastLoadsVisibleInReport() && switchLeg.BallastInterface == null)
                {
                    //no ballast interface, meaning the switchleg or its fixtures are not on a ballast where ballast loads is shown
                    // check if the fixture have ballast interface
                    if (switchLeg.AssignedFixture.All(fixture => fixture.BallastInterface == null))
                    {
                        // The count goes on the passed parent, not on this zone, and continue
                        // keeps the leg out of both the child list and the wattage sum.
                        parent.HiddenBallastLoadsCount += 1;
                        continue;
                    }
                }
                IOneLineSwitchLeg oneLineSwitchLeg = new OneLineSwitchLeg(switchLeg, this);
                childSwitchLegs.Add(oneLineSwitchLeg);
                totalWattage += oneLineSwitchLeg.TotalWattage;
                var firstFixture = switchLeg.ObservableFixtureAssignments.FirstOrDefault().AssignedFixture;
                // Unlike the other overloads, a fixture whose LoadType.IsTSeries() is true never
                // sets the white-tuning info here.
                if (!firstFixture.LoadType.IsTSeries() && firstFixture.IsWhiteTunableFixture && string.IsNullOrEmpty(AdditionalFixtureMapInfoForWhiteTuning))
                {
                    IsWhiteTunableIntensityFixture = !firstFixture.IsColorTempFixture;
                    AdditionalFixtureMapInfoForWhiteTuning = ReportUtilities.GetFixtureRelationWithFixtureGroupInfo(firstFixture);
                }
            }
            TotalWattage = totalWattage;
        }

        /// <summary>
        /// Same as the first overload, but over a list of switch legs chosen by the caller, with no
        /// filtering.
        /// </summary>
        protected void LoadSwitchLegsInZone(IEnumerable<SwitchLeg> listOfSwitchLegs)
        {
            long totalWattage = 0;

            foreach (SwitchLeg switchLeg in listOfSwitchLegs)
            {
                IOneLineSwitchLeg oneLineSwitchLeg = new OneLineSwitchLeg(switchLeg, this);
                childSwitchLegs.Add(oneLineSwitchLeg);
                totalWattage += oneLineSwitchLeg.TotalWattage;
                var firstFixture = switchLeg.ObservableFixtureAssignments.FirstOrDefault().AssignedFixture;
                if (firstFixture.IsWhiteTunableFixture && string.IsNullOrEmpty(AdditionalFixtureMapInfoForWhiteTuning))
                {
                    IsWhiteTunableIntensityFixture = !firstFixture.IsColorTempFixture;
                    AdditionalFixtureMapInfoForWhiteTuning = ReportUtilities.GetFixtureRelationWithFixtureGroupInfo(firstFixture);
                }
            }
            TotalWattage = totalWattage;
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Uses the zone's own total fixture quantity as the shown fixture count.
        /// </summary>
        public OneLineZoneBase(Zone zone, IOneLineItem parent)
            : this(zone, parent, zone.TotalFixtureQuantity)
        {
        }

        #region Private Members
        /// <summary>
        /// Localized text for a mixed fixture type, read in the report culture when each entry is
        /// built; the static triac-zone factory also reads it through the new entry.
        /// </summary>
        private readonly string mixedType = VisualIdManager.GetManager().GetString(I18NStringKey.IDS_DIS_MIXED, ReportUtilities.ReportCultureInfo);
        #endregion


        /// <summary>
        /// Fills the entry from a single zone. fixtureCount sets only the shown NumberOfFixtures,
        /// while TotalFixturesInZone always holds the zone's full quantity, so a triac zone split
        /// over power interfaces can show 4 of 10 fixtures.
        /// </summary>
        public OneLineZoneBase(Zone zone, IOneLineItem parent, uint fixtureCount)
            : base(OneLineItemType.Zone, false, false, parent)
        {
            ID = zone.Id;
            ZoneName = zone.Name;
            // AreaName comes from the zone's direct parent, while id, multiplier and label come
            // from the nearest Area ancestor and keep their defaults when there is none.
            AreaName = zone.BelridorParent.Name;
            Area ancestorArea = zone.GetAncestorObject(ObjectType.Area) as Area;
            if (ancestorArea != null)
            {
                AreaId = ancestorArea.Id;
                AreaMultiplier = ancestorArea.MultiplierCount;
                AreaLabel = ancestorArea.Path.FullPathWithoutRootArea.ToString();
            }
            ZoneNumber = zone.ZoneNumber.ToString();
            Voltage = OneLineUtils.GetVoltageStringForLoad(zone);
            // Set before childSwitchLegs exists, so the setter's null check skips its loop and
            // only the field is written.
            ConnectionOwnerWireIndex = 1;
            childSwitchLegs = new List<IOneLineSwitchLeg>();

            if (zone is DeviceZone)
            {
                IsDeviceZone = true;
            }

            //if this zone is remote assigned to a device
            foreach (ZoneControlUI zCUI in zone.GetAllAssignedZoneControlUIs())
            {
                // The zone counts as remotely assigned only through a control UI owned by this
                // entry's parent, and the first such UI ends the search.
                if (zCUI.BelridorParent.Id == parent.ID && zCUI.IsRemoteZone)
                {
                    IsZoneRemotelyAssigned = true;
                    break;
                }
            }

            // More than one load type marks the zone mixed with LoadType Unknown; with exactly
            // one, that type is used.
            if (zone.LoadTypes.Count > 1)
            {
                IsMixed = true;
                LoadType = Infrastructure.DomainObjectFramework.LoadType.Unknown;
            }
            else
            {
                IsMixed = false;
                LoadType = zone.LoadTypes[0];
            }
            // Zone total wattage; a later LoadSwitchLegsInZone call or the triac factory replaces
            // it.
            TotalWattage = zone.TotalWattage;
            NumberOfFixtures = fixtureCount.ToString();
            TotalFixturesInZone = zone.TotalFixtureQuantity;

            // GetZoneSequenceNumber reads IsZoneRemotelyAssigned and Parent, so this call has to
            // come after the remote-assignment check above.
            ZoneSequenceNumber = new List<int>();
            ZoneSequenceNumber.Add(GetZoneSequenceNumber(zone));

            // Distinct fixture names decide the type. Two or more give the mixed text. None, or a
            // single non-user-defined fixture, gives "-". Otherwise the one name is shown, so two
            // non-user-defined fixtures with the same name still show that name.
            var fixtures = zone.AssignedFixture.Select(fix => fix.Name).Distinct();
            if (fixtures.Count() > 1)
            {
                FixtureType = mixedType;
            }
            else if ((zone.AssignedFixture.Count == 1 && !zone.AssignedFixture[0].IsUserDefined) || !fixtures.Any())
            {
                FixtureType = "-";
            }
            else
            {
                FixtureType = fixtures.FirstOrDefault().ToString();
            }

            // Only the first switch leg on a link is used. BallastLoopIndex is the 1-based
            // position of its ballast link among the digital links of the owning device, or of all
            // devices in that device's enclosure, and it stays 0 when no leg is on a link.
            SwitchLeg firstBallastSwl = zone.GetAssignedSwitchLegs().FirstOrDefault(swl => swl.IsAssignedToLink);
            if (firstBallastSwl != null)
            {
                Link ballastLink = firstBallastSwl.AssociatedBallastLink;
                DomainDeviceBase parentBallast = ballastLink.GetOwnerLinkNode().BelridorParent as DomainDeviceBase;

                if (parentBallast.BelridorParent is Enclosure)
                {
                    // Links of all enclosure devices are joined in order, so with two devices of
                    // two links each, the second device's first link gets 3; a link not found
                    // makes IndexOf return -1 and so gives 0.
                    BallastLoopIndex = ((Enclosure)parentBallast.BelridorParent).GetEnclosureDevices().SelectMany(ed => ed.GetDigitalLinks()).ToList().IndexOf(ballastLink) + 1;
                }
                else
                {
                    BallastLoopIndex = parentBallast.GetDigitalLinks().ToList().IndexOf(ballastLink) + 1;
                }
            }
        }

        /// <summary>
        /// Builds one entry for a group of switch legs that may belong to different zones and
        /// areas. The first leg supplies the id and is read at once, so the list must hold at least
        /// one leg, and each shared field falls back to a mixed or "-" value when the legs differ.
        /// </summary>
        public OneLineZoneBase(IEnumerable<SwitchLeg> listOfSwitchLegs, IOneLineItem parent)
            : base(OneLineItemType.Zone, false, false, parent)
        {
            var firstSwitchLeg = listOfSwitchLegs.FirstOrDefault();

            ID = firstSwitchLeg.Id;

            // Only the first leg's zone is checked for null; when it has a zone, any leg in
            // another zone or in none gives the localized mixed zone name.
            if (firstSwitchLeg.AssociatedZone == null)
            {
                ZoneName = "-";
                ZoneNumber = "-";
            }
            else if (listOfSwitchLegs.Any(swl => swl.AssociatedZone != firstSwitchLeg.AssociatedZone))
            {
                ZoneName = VisualIdManager.GetManager().GetString(I18NStringKey.IDS_DIS_MIXED_ZONE_NAME, ReportUtilities.ReportCultureInfo);
                ZoneNumber = "-";
            }
            else
            {
                ZoneName = firstSwitchLeg.AssociatedZone.Name;
                ZoneNumber = firstSwitchLeg.AssociatedZone.ZoneNumber.ToString();
            }

            Area parentArea = firstSwitchLeg.GetAncestorObject(ObjectType.Area) as Area;
            // Each leg's nearest Area ancestor is compared with the first leg's; any difference
            // gives the localized mixed parent name.
            if (listOfSwitchLegs.Any(swl => (swl.GetAncestorObject(ObjectType.Area) as Area) != parentArea))
            {
                AreaName = VisualIdManager.GetManager().GetString(I18NStringKey.IDS_MIXED_PARENT_NAME, ReportUtilities.ReportCultureInfo);
            }
            else
            {
                AreaName = parentArea.Name;
            }

            //voltage
            VoltageTypes voltages = VoltageTypes.Unknown;
            // The voltage flags of all legs are OR-ed together, so legs at two voltages pass both
            // flags to GetVoltageString with "/" as separator.
            listOfSwitchLegs.ForEach(swl => voltages |= swl.Voltage);
            Voltage = OneLineUtils.GetVoltageString(voltages, "/");
            ConnectionOwnerWireIndex = 1;
            childSwitchLegs = new List<IOneLineSwitchLeg>();
            //loads
            if (listOfSwitchLegs.Any(swl => swl.LoadType != firstSwitchLeg.LoadType))
            {
                IsMixed = true;
                LoadType = Infrastructure.DomainObjectFramework.LoadType.Unknown;
            }
            else
            {
                IsMixed = false;
                LoadType = firstSwitchLeg.LoadType;
            }


            // Sums every leg's fixture quantity; this constructor leaves NumberOfFixtures unset,
            // so it stays null.
            TotalFixturesInZone = 0;
            foreach (SwitchLeg sl in listOfSwitchLegs)
            {
                TotalFixturesInZone = TotalFixturesInZone + sl.TotalFixtureQuantity;
            }

            // Unlike the zone constructor, a single name is always shown, even for a
            // non-user-defined fixture, and a list with no fixtures counts as mixed.
            List<String> fixtures = listOfSwitchLegs.SelectMany(swl => swl.AssignedFixture.Select(fix => fix.Name)).Distinct().ToList();
            if (fixtures.Count == 1)
            {
                FixtureType = fixtures.FirstOrDefault();
            }
            else
            {
                FixtureType = mixedType;
            }

            ZoneSequenceNumber = new List<int>();
            // Each distinct zone adds its number once and legs without a zone add 0. The result is
            // sorted ascending, so zones numbered 5, 2 and 5 give [2, 5]. This constructor never
            // sets IsZoneRemotelyAssigned, so any zone with a link address uses that address here.
            listOfSwitchLegs.Select(swl => swl.AssociatedZone).Distinct().ToList()
                .ForEach(zone =>
                {
                    int zoneSequencenumber = GetZoneSequenceNumber(zone);
                    if (!ZoneSequenceNumber.Contains(zoneSequencenumber))
                    {
                        ZoneSequenceNumber.Add(zoneSequencenumber);
                    }
                });
            ZoneSequenceNumber.Sort();
        }

        /// <summary>
        /// Uses the zone's link address when it has one, unless the zone is remotely assigned under
        /// a OneLineGrafikEye parent. Otherwise, when this parent owns a local control UI for the
        /// zone, it uses the 1-based SortOrder of the first UI whose device class passes
        /// IsDeviceClassForQSG, or else of the zone's first UI; a null zone or no match gives 0.
        /// </summary>
        private int GetZoneSequenceNumber(Zone zone)
        {
            int zoneSequenceNumber = 0;
            if (zone != null)
            {
                if (zone.AddressOnLink > 0 && (!IsZoneRemotelyAssigned || !(Parent is OneLineGrafikEye)))
                {
                    zoneSequenceNumber = Convert.ToUInt16(zone.AddressOnLink);
                }
                else if (zone.GetAllAssignedZoneControlUIs().Any(zCUI => zCUI.BelridorParent.Id == Parent.ID && !zCUI.IsRemoteZone))
                {
                    // The search covers all of the zone's control UIs, not only those on this
                    // parent; a UI with SortOrder 2 gives 3.
                    IEnumerable<ZoneControlUI> qswZones = zone.ObservableAssignedZoneControlUIs.Where(zCUI =>
                    {
                        var modelInfo = ((DomainDeviceBase)zCUI.BelridorParent).ModelInfo;
                        return (modelInfo.ControlStationDeviceInfo != null && modelInfo.ControlStationDeviceInfo.DeviceClassType.IsDeviceClassForQSG());
                    });
                    if (qswZones.Count() > 0)
                    {
                        zoneSequenceNumber = qswZones.First().SortOrder + 1;
                    }
                    else
                    {
                        zoneSequenceNumber = zone.ObservableAssignedZoneControlUIs[0].SortOrder + 1;
                    }
                }
            }
            return zoneSequenceNumber;
        }
        #endregion

        #region External interface

        #region common properties
        /// <summary>
        /// Set by the zone constructor from the parent's remote control UIs; read by
        /// GetZoneSequenceNumber and PlaceAsRemoteZone.
        /// </summary>
        public bool IsZoneRemotelyAssigned { get; set; }
        public bool IsDeviceZone { get; set; }

        /// <summary>
        /// Kept as text so it can hold "-" when no zone, or more than one, applies.
        /// </summary>
        public string ZoneNumber { get; set; }
        /// <summary>
        /// Holds one number for a single zone, or the sorted distinct numbers of the zones behind a
        /// group of switch legs.
        /// </summary>
        public List<int> ZoneSequenceNumber { get; set; }
        public string ZoneName { get; set; }
        public WireType LoadWireType { get; set; }
        public LoadType LoadType { get; set; }
        public WiringControlType WiringControlType { get; set; }
        /// <summary>
        /// Starts as the zone total, or 0 in the switch-leg constructor, until a
        /// LoadSwitchLegsInZone call or the triac factory sets it.
        /// </summary>
        public long TotalWattage { get; set; }
        public bool IsMixed { get; set; }

        public string AreaName { get; set; }
        /// <summary>
        /// Shown fixture count, which for a triac zone split over power interfaces is only that
        /// part's share.
        /// </summary>
        public string NumberOfFixtures { get; protected set; }
        public uint TotalFixturesInZone { get; protected set; }
        public string FixtureType { get; set; }

        /// <summary>
        /// Set at most once per entry, from the first white-tunable fixture met while loading
        /// switch legs.
        /// </summary>
        public string AdditionalFixtureMapInfoForWhiteTuning { get; set; }
        /// <summary>
        /// True only for a remotely assigned zone whose parent is a OneLineGrafikEye or a control
        /// station device of class DeviceClass_KA; the triac factory then gives the zone no power
        /// booster.
        /// </summary>
        public bool PlaceAsRemoteZone
        {
            get
            {
                DeviceClass parentDeviceClassType = DeviceClass.None;

                if (Parent != null)
                {
                    if (Parent is IOneLineControlStationDevice)
                    {
                        parentDeviceClassType = (Parent as OneLineControlStationDevice).DeviceClassType;
                    }
                }

                return IsZoneRemotelyAssigned && (Parent is OneLineGrafikEye || parentDeviceClassType == DeviceClass.DeviceClass_KA);
            }
        }

        public IOneLineItem ZonePhysicallyAssigneTo { get; set; }
        /// <summary>
        /// 1-based loop position of the zone's ballast link; 0 when no switch leg is on a link.
        /// </summary>
        public int BallastLoopIndex { get; set; }

        /// <summary>
        /// Uses the normal visibility rule, so a hidden ballast zone gives an empty list.
        /// </summary>
        internal static ReadOnlyCollection<IOneLineZone> CreateOneLineZoneList(SwitchLeg switchLeg, IOneLineItem parent)
        {
            return CreateOneLineZoneList(switchLeg, parent, false);
        }
        /// <param name="parent">To Whom this OneLineZone is placed under</param>
        /// <param name="disregardAssociatedZone">When true, the leg's zone is not turned into a ballast
        /// zone entry; the entry is built from the leg itself, so the list is never empty.</param>
        internal static ReadOnlyCollection<IOneLineZone> CreateOneLineZoneList(SwitchLeg switchLeg, IOneLineItem parent, bool overrideVisibility = false, bool disregardAssociatedZone = false)
        {
            // The result holds one ballast zone, or one triac zone per power interface assignment
            // of the leg's controller, or a single triac zone for the whole leg; it is empty only
            // when a ballast zone is hidden.
            List<IOneLineZone> oneLineZones = new List<IOneLineZone>();
            Zone zone = switchLeg.AssociatedZone;
            // No link is passed here, so a hidden ballast zone adds one to the hidden count when a
            // zonable controller holds the leg, or else all of the zone's switch legs.
            if (!disregardAssociatedZone && ShouldZoneBeOneLineBallastZone(zone, parent))
            {
                IOneLineBallastZone oneLineBallastZone = CreateOnelineBallastZoneIfVisible(zone, null, parent, switchLeg.ZonableControllerAssignedTo, overrideVisibility);
                if (oneLineBallastZone != null)
                {
                    oneLineZones.Add(oneLineBallastZone);
                }
                return oneLineZones.AsReadOnly();
            }

            //special cases for Triac switchleg containing boosters
            OneLineTriacZone lightingZone = null;
            if (switchLeg.IsAssignedToSwitchLegController)
            {
                SwitchLegController switchLegController = switchLeg.SwitchLegControllerAssignedTo;

                //Taking care of scenario where the power interface assignment count mismatch the power booster chain count
                if (switchLegController.GetChildPowerInterfaceAssignments().Count != switchLegController.PowerBoosterChainCount)
                {
                    // need to update the load interface for QS ballast in offline mode                   
                    (switchLegController.BelridorParent as DomainDeviceBase).UpdateLoadInterface();
                }
                // Updating power assignments according to the boosters
                IList<PowerInterfaceAssignment> assignments = switchLegController.GetChildPowerInterfaceAssignments();
                // With no assignments the code falls through to a single triac zone that covers
                // the whole switch leg.
                if (assignments.Count > 0)
                {
                    // A zone held remotely by this OneLineGrafikEye parent also falls through to
                    // the single whole-leg triac zone.
                    if (!(parent is OneLineGrafikEye) || !(zone.ObservableAssignedZoneControlUIs.Any(zCUI => zCUI.BelridorParent.Id == parent.ID && zCUI.IsRemoteZone)))
                    {
                        //for one line, we want to carry the fixtures as well
                        List<Tuple<FixtureAssignment,uint>> wattages = OneLineUtils.GetWattage(switchLegController.AssignedSwitchLeg);
                        
                        // Fixtures are handed out in order: each assignment takes the next
                        // NumberOfFixtures items from wattages, which are then removed, so
                        // assignments of 4 and 3 over 7 items get items 1 to 4 and 5 to 7.
                        foreach (PowerInterfaceAssignment pia in assignments)
                        {
                            // The count passed here becomes this part's shown fixture count, while
                            // TotalFixturesInZone still holds the zone's full quantity.
                            lightingZone = new OneLineTriacZone(zone, parent, (uint)pia.NumberOfFixtures, switchLeg);

                            //Create powerbooster line items only if the place is not remote zone  
                            List<IOneLinePowerBooster> powerBoosters = new List<IOneLinePowerBooster> { };
                            if (!lightingZone.PlaceAsRemoteZone)
                            {
                                // isColorApiBooster starts from IsEmergency and, when the
                                // controller has a communications master device, is narrowed to
                                // that device's IsEmergencyController.
                                bool isColorApiBooster = lightingZone.IsEmergency;

                                if (isColorApiBooster && switchLegController.CommunicationsMasterDevice != null)
                                {
                                    isColorApiBooster = switchLegController.CommunicationsMasterDevice.IsEmergencyController;
                                }

                                OneLinePowerBooster newPowerBooster = new OneLinePowerBooster(switchLegController.PowerBoosterModelInfo, lightingZone, isColorApiBooster);
                                powerBoosters.Add(newPowerBooster);
                            }

                            List<Tuple<FixtureAssignment, uint>> subLoadZones = wattages.Take((int)pia.NumberOfFixtures).ToList();
                            // Summed as long so many large uint wattages cannot overflow the
                            // total; the distinct fixtures in this part then decide fixture type
                            // and load type.
                            long totalWattage = subLoadZones.Sum(w => (long)w.Item2);
                            var fixtures = subLoadZones.Select((w) => w.Item1.AssignedFixture).Distinct().ToList();
                            lightingZone.TotalWattage = totalWattage;

                            // When no fixtures are taken, fixture type and load type keep the
                            // values set by the constructor.
                            if (fixtures.Count > 0)
                            {
                                if (fixtures.Count > 1)
                                {
                                    lightingZone.FixtureType = lightingZone.mixedType;
                                }
                                else if (fixtures.Count == 1 && fixtures[0].Name.ToString().ToUpper() == "OVERRIDE FIXTURE")
                                {
                                    // The upper-case compare matches the override fixture name in
                                    // any letter case, and such a part shows "-" but still takes
                                    // that fixture's load type.
                                    lightingZone.FixtureType = "-";
                                    lightingZone.LoadType = fixtures[0].LoadType;
                                }
                                else
                                {
                                    lightingZone.FixtureType = fixtures[0].Name.ToString();
                                    lightingZone.LoadType = fixtures[0].LoadType;
                                }
                                if (fixtures.Select(fix => fix.LoadType).Distinct().Count() == 1)
                                {
                                    lightingZone.WiringControlType = LoadTypeReference.Instance.GetWiringControlTypeForGivenLoadType(fixtures[0].LoadType);
                                }
                                else
                                {
                                    lightingZone.WiringControlType = WiringControlType.Invalid;
                                }
                            }

                            //remove the fixtures/wattages from the remaining list
                            subLoadZones.ForEach(w => wattages.Remove(w));
                            // A zone placed as remote gets an empty booster list, never a null
                            // one.
                            lightingZone.PowerBoosters = powerBoosters.AsReadOnly();

                            oneLineZones.Add(lightingZone);
                        }
                        // Returning here keeps the whole-leg triac zone below from being added
                        // next to the split ones.
                        return oneLineZones.AsReadOnly();
                    }
                }
            }

            // Not SWitchLeg Controller or SWitchLeg doesn't have power booster
            lightingZone = new OneLineTriacZone(zone, parent, switchLeg.TotalFixtureQuantity, switchLeg);
            // Shows the switch leg's full fixture quantity; no power boosters are set on it here.
            oneLineZones.Add(lightingZone);

            return oneLineZones.AsReadOnly();
        }

        /// <summary>
        /// Builds a chroma zone only when ballast loads are visible; otherwise it returns null and
        /// adds to the loop's hidden count every zonable of the chroma zone when there is no link,
        /// or only its emitters on the given link.
        /// </summary>
        private static IOneLineBallastZone CreateOnelineChromaZoneIfVisible(ChromaZone chromaZone, Link ballastLinkAssignedTo, IOneLineLoop loop)
        {
            IOneLineBallastZone oneLineZone = null;
            if (OneLineUtils.IsBallastLoadsVisibleInReport())
            {
                oneLineZone = new OneLineChromaZone(chromaZone, ballastLinkAssignedTo, loop);
            }
            else if (ballastLinkAssignedTo == null)
                loop.HiddenBallastLoadsCount += chromaZone.GetAssignedZonables().Count();
            else
                loop.HiddenBallastLoadsCount += OneLineUtils.GetEmittersAssignedOnLink(chromaZone, ballastLinkAssignedTo).Count();

            return oneLineZone;
        }

        /// <summary>
        /// Returns null for a hidden zone after adding to the passed parent's hidden count: one for
        /// a zonable controller, all of the zone's switch legs when there is no link, or only its
        /// legs on the link.
        /// </summary>
        private static IOneLineBallastZone CreateOnelineBallastZoneIfVisible(Zone zone, Link ballastLinkAssignedTo, IOneLineItem parent, ZonableControllerBase zonableController, bool overrideVisibility)
        {
            // A loop parent is replaced by the loop's own parent, and the loop is passed on
            // separately.
            IOneLineItem actualParent = parent is IOneLineLoop ? parent.Parent : parent;
            // overrideVisibility forces the entry to be built even when it would be hidden.
            if (IsBallastZoneVisible(zone, parent, ballastLinkAssignedTo) || overrideVisibility)
            {
                if (parent is IOneLineLoop)
                {
                    return new OneLineBallastZone(zone, ballastLinkAssignedTo, actualParent, parent as IOneLineLoop);
                }
                else
                {
                    return new OneLineBallastZone(zone, ballastLinkAssignedTo, actualParent, null);
                }
            }
            //ballast zone not visible
            if (zonableController != null)
                parent.HiddenBallastLoadsCount++;
            else if (ballastLinkAssignedTo == null)
                parent.HiddenBallastLoadsCount += zone.GetAssignedSwitchLegs().Count();
            else
                parent.HiddenBallastLoadsCount += OneLineUtils.GetSwitchLegsAssignedOnLink(zone, ballastLinkAssignedTo).Count();

            return null;
        }

        /// <summary>
        /// A smart-load zone becomes a ballast zone unless the parent is an IOneLineGrafikEye of
        /// class DeviceClass_G5_GRAFIKEYE, a control station device of class DeviceClass_KA, or a
        /// GRAFIKEye item that holds the zone remotely.
        /// </summary>
        private static bool ShouldZoneBeOneLineBallastZone(Zone zone, IOneLineItem parent)
        {
            bool isBallastZone = false;

            IOneLineGrafikEye ctrlStationParent = parent as IOneLineGrafikEye;
            IOneLineControlStationDevice ccdParent = parent as IOneLineControlStationDevice;
            if ((ctrlStationParent != null && ctrlStationParent.DeviceClassType == DeviceClass.DeviceClass_G5_GRAFIKEYE) ||
                (ccdParent != null && ccdParent.DeviceClassType == DeviceClass.DeviceClass_KA) || IsZoneRemotelyAssignedOnGrafikEye(zone, parent))
            {
                isBallastZone = false;
            }
            else if (zone.IsSmartLoadZone() || IsZoneRemotelyAssignedOnGrafikEye(zone, parent))
            {
                isBallastZone = true;
            }

            return isBallastZone;
        }

        /// <summary>
        /// True when the parent's item type is GRAFIKEye and one of the zone's control UIs on that
        /// parent is remote.
        /// </summary>
        private static bool IsZoneRemotelyAssignedOnGrafikEye(Zone zone, IOneLineItem parent)
        {
            return parent.OneLineItemType == OneLineItemType.GRAFIKEye && zone.ObservableAssignedZoneControlUIs.Any(zcui => zcui.BelridorParent.Id == parent.ID && zcui.IsRemoteZone);
        }

        /// <summary>
        /// Visible when ballast loads are shown, or when the zone has a remote control UI and the
        /// parent is an IOneLineGrafikEye; otherwise only when the zone carries a ballast
        /// interface.
        /// </summary>
        private static bool IsBallastZoneVisible(Zone zone, IOneLineItem parent, Link ballastLinkAssignedTo)
        {
            if (!OneLineUtils.IsBallastLoadsVisibleInReport()
                && (zone.GetRemotelyAssignedZoneControlUIs().Count <= 0
                || !(parent is IOneLineGrafikEye)))
            {
                return IsZoneContainingBallastInterface(zone, parent, ballastLinkAssignedTo);
            }
            return true;
        }

        /// <summary>
        /// Under a loop or a standalone power pack only legs on the given link count, each through
        /// its own ballast interface or its first fixture's; elsewhere any leg of the zone, or any
        /// of its fixtures, with a ballast interface counts.
        /// </summary>
        private static bool IsZoneContainingBallastInterface(Zone zone, IOneLineItem parent, Link ballastLinkAssignedTo)
        {
            if (parent is IOneLineLoop || parent is OneLineStandalonePowerPack)
            {
                return OneLineUtils.GetSwitchLegsAssignedOnLink(zone, ballastLinkAssignedTo).Any(swl => swl.BallastInterface != null ||
                        (swl.AssignedFixture != null && swl.AssignedFixture.Any() && swl.AssignedFixture[0].BallastInterface != null));
            }
            else
            {
                return zone.GetAssignedSwitchLegs().Any(swl => swl.BallastInterface != null) || zone.AssignedFixture.Any(fixture => fixture.BallastInterface != null);
            }
        }

        /// <summary>
        /// Builds a ballast zone from a group of switch legs when ballast loads are visible or
        /// overrideVisibility is set; otherwise it returns null and counts every leg as hidden on
        /// the parent. With disregardAssociatedZone the legs are a device's own load, not a zone
        /// entry, so the report's ballast-zone visibility does not hide them.
        /// </summary>
        internal static IOneLineZone CreateOneLineZone(IEnumerable<SwitchLeg> listOfSwls, Link ballastLinkAssignedTo, IOneLineItem parent, IOneLineLoop parentLoop = null, bool overrideVisibility = false, bool disregardAssociatedZone = false)
        {
            if (OneLineUtils.IsBallastLoadsVisibleInReport() || overrideVisibility || disregardAssociatedZone)
            {
                return new OneLineBallastZone(listOfSwls, ballastLinkAssignedTo, parent, parentLoop);
            }
            parent.HiddenBallastLoadsCount += listOfSwls.Count();
            return null;
        }

        /// <summary>
        /// Same factory name as the other overloads, for chroma zones.
        /// </summary>
        internal static IOneLineZone CreateOneLineZone(ChromaZone chromaZone, Link ballastLinkAssignedTo, IOneLineLoop loop)
        {
            return CreateOnelineChromaZoneIfVisible(chromaZone, ballastLinkAssignedTo, loop);
        }

        /// <summary>
        /// No zonable controller and no override, so a hidden zone counts its switch legs on the
        /// link, or all of them when the link is null.
        /// </summary>
        internal static IOneLineZone CreateOneLineZone(Zone zone, Link ballastLinkAssignedTo, IOneLineItem parent)
        {
            return CreateOnelineBallastZoneIfVisible(zone, ballastLinkAssignedTo, parent, null, false);
        }

        /// <summary>
        /// Builds a group ballast zone only when ballast loads are visible. Otherwise it returns
        /// null and counts as hidden only those legs of the first zone, all of them or just those
        /// on the link, whose first switch-leg group covers the given zones; zones must not be
        /// empty there, since First is called.
        /// </summary>
        internal static IOneLineZone CreateOneLineGroupZone(IEnumerable<Zone> zones, Link ballastLinkAssignedTo, IOneLineItem parent)
        {
            IOneLineBallastZone onelineGroupBallast = null;

            IOneLineItem actualParent = parent is IOneLineLoop ? parent.Parent : parent;
            if (OneLineUtils.IsBallastLoadsVisibleInReport())
            {
                onelineGroupBallast = new OneLineGroupBallastZone(zones, ballastLinkAssignedTo, actualParent, parent as IOneLineLoop);
            }
            else
            {
                if (ballastLinkAssignedTo == null)
                    parent.HiddenBallastLoadsCount += zones.First().GetAssignedSwitchLegs().Where(swlg => DomainObjectUtilities.CollectionEquals(swlg.GetAssociatedSwitchLegGroups().First().GetAssociatedZones(), zones)).Count();
                else
                    parent.HiddenBallastLoadsCount += OneLineUtils.GetSwitchLegsAssignedOnLink(zones.First(), ballastLinkAssignedTo).Where(swlg => DomainObjectUtilities.CollectionEquals(swlg.GetAssociatedSwitchLegGroups().First().GetAssociatedZones(), zones)).Count();
            }
            return onelineGroupBallast;
        }


        /// <summary>
        /// Read by the triac factory to choose the booster kind; this class never sets it.
        /// </summary>
        public bool IsEmergency
        {
            get; set;
        }
        public bool IsWhiteTunableIntensityFixture
        {
            get; set;
        }

        public bool HasPowerSupply
        {
            get; set;
        }
        #endregion


        #region Area Data
        /// <summary>
        /// Set from the nearest Area ancestor in the zone constructor; it stays 0 when there is
        /// none and in the switch-leg constructor.
        /// </summary>
        public int AreaMultiplier { get; protected set; }
        public uint AreaId { get; protected set; }
        public string AreaLabel { get; protected set; }
        #endregion

        #region Link Types
        public IReadOnlyCollection<LinkType> LinkTypes { get; protected set; }
        #endregion

        #region IOneLineLoad
        /// <summary>
        /// Each read returns a new copy, so callers cannot change the internal list, and later
        /// loads do not change a list already handed out.
        /// </summary>
        public ReadOnlyCollection<IOneLineSwitchLeg> ChildSwitchLegs => childSwitchLegs.ToList().AsReadOnly();        

        /// <summary>
        /// Setting the index also sets it on every child switch leg present at that moment; this
        /// setter does not update legs added later.
        /// </summary>
        public int ConnectionOwnerWireIndex
        {
            get { return connectionOwnerWireIndex; }
            set
            {
                connectionOwnerWireIndex = value;

                if (childSwitchLegs != null)
                {
                    foreach (IOneLineSwitchLeg childSwitchLeg in childSwitchLegs)
                    {
                        childSwitchLeg.ConnectionOwnerWireIndex = connectionOwnerWireIndex;
                    }
                }
            }
        }
        #endregion
        #endregion
    }
}
