/*
 * Builds one-line report entries for ballast zones, groups of ballast zones, smart lamps and
 * special devices, and colour (chroma) zones on a link. A ballast zone constructor sets the wire
 * indices, loads its child switch legs through the base class, and sums their fixture counts. It
 * then reduces the legs' ballast interfaces to one BallastInterfaces value, so that reduction has
 * to run after the legs are loaded. The group zone is built from the first of its zones, then its
 * name and wattage are replaced with values covering the whole group. The smart-device entry fills
 * its fields from either a SmartLamp or an EnclosureDevice, and the chroma zone takes its wattage
 * and fixture count from the emitters assigned on the link.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    /// <summary>
    /// One line representation of a Ballast Zone. All switch legs should be zoned.
    /// </summary>
    public class OneLineBallastZone : OneLineZoneBase, IOneLineBallastZone
    {

        /// <summary>
        /// Retrieves the appropriate ballast interface value for the current Parent Zone
        /// </summary>
        /// <returns>BallastInterfaces</returns>
        private BallastInterfaces GetBallastInterfaceForZone()
        {
            // Starts at None, so a zone with no child switch legs reports None.
            var ballastInterface = BallastInterfaces.None;
            var isfirst = true;
            foreach (IOneLineSwitchLeg childSwitchLeg in ChildSwitchLegs)
            {
                // A leg with no interface, or with none of the flags below set, counts as None and
                // still takes part in the comparison. For example, a BMF leg followed by a leg
                // with no interface gives Mixed.
                var bi = BallastInterfaces.None;
                if (childSwitchLeg.OneLineBallastInterface != null)
                {
                    // The flags are tested in this order and the first true one wins, so an
                    // interface with several flags set maps to the earliest match.
                    if (childSwitchLeg.OneLineBallastInterface.IsBMF)
                    {
                        bi = BallastInterfaces.BMF;
                    }
                    else if (childSwitchLeg.OneLineBallastInterface.IsBMJ)
                    {
                        bi = BallastInterfaces.BMJ;
                    }
                    else if (childSwitchLeg.OneLineBallastInterface.IsLMF)
                    {
                        bi = BallastInterfaces.LMF;
                    }
                    else if (childSwitchLeg.OneLineBallastInterface.IsXPJ)
                    {
                        bi = BallastInterfaces.XPJ;
                    }
                    else if (childSwitchLeg.OneLineBallastInterface.IsBMJWBX)
                    {
                        bi = BallastInterfaces.BMJWBX;
                    }
                    else if (childSwitchLeg.OneLineBallastInterface.IsBMJTVI)
                    {
                        bi = BallastInterfaces.BMJTVI;
                    }

                    else if (childSwitchLeg.OneLineBallastInterface.IsHiLume0Point1Percent)
                    {
                        // Both HiLume variants map to the same value, so a zone that mixes 0.1%
                        // and 1% legs stays HiLume instead of becoming Mixed.
                        bi = BallastInterfaces.HiLume;
                    }
                    else if (childSwitchLeg.OneLineBallastInterface.IsHiLume1Percent)
                    {
                        bi = BallastInterfaces.HiLume;
                    }
                }
                // The first leg sets the baseline and any later leg that differs turns the result
                // into Mixed. Because bi is never Mixed, the result stays Mixed from then on. For
                // example, legs BMJ, BMJ, XPJ give BMJ, then BMJ, then Mixed.
                if (isfirst)
                {
                    ballastInterface = bi;
                }
                else if (ballastInterface != bi)
                {
                    ballastInterface = BallastInterfaces.Mixed;
                }
                isfirst = false;
            }
            return ballastInterface;
        }


        /// <summary>
        /// Create a single BallastZone given a standard zone, without an assigned ballast link or loop.
        /// </summary>
        public OneLineBallastZone(Zone zone, IOneLineItem parent)
            : this(zone, null, parent, null)
        {
        }

        /// <summary>
        /// Create a single BallastZone given a standard zone (non emergency only)
        /// </summary>
        /// <param name="zone">The zone which will anchor the new one line representation.</param>
        /// <param name="parent">The parent item of this BallastZone</param>
        public OneLineBallastZone(Zone zone, Link ballastLinkAssignedTo, IOneLineItem parent, IOneLineLoop loop)
          : base(zone, parent)
        {
            // The zone is emergency if its mode set contains either Emergency or NormalEmergency.
            this.IsEmergency = zone.EmergencyModeType.Contains(EmergencyModeType.Emergency) || zone.EmergencyModeType.Contains(EmergencyModeType.NormalEmergency);
            // All three zone constructors in this file set the same ConnectedToLoadWire and
            // ConnectionOwnerWireIndex values.
            this.ConnectedToLoadWire = 6;
            this.parentLoop = loop;
            this.ConnectionOwnerWireIndex = 1; // Link
            if (ballastLinkAssignedTo != null)
            {
                // Only legs assigned to this link are loaded. They are owned by the loop when one
                // is given, otherwise by the parent.
                LoadSwitchLegsInZone(zone, ballastLinkAssignedTo, this.parentLoop ?? parent);
                this.BallastLinkAssignedToID = ballastLinkAssignedTo.Id;
                // The fixture count is stored as text, and this constructor sets it only when a
                // link is given.
                this.NumberOfFixtures = (this.ChildSwitchLegs.Sum(swl => swl.NumberOfFixtures)).ToString();
            }
            else
            {
                // With no link, the single-argument overload loads all of the zone's switch legs.
                LoadSwitchLegsInZone(zone);
            }
            // Must come after loading, because GetBallastInterfaceForZone reads ChildSwitchLegs.
            this.BallastInterfaces = this.GetBallastInterfaceForZone();

        }

        /// <summary>
        ///  Create a single Ballast Zone given a collection of switch legs. (currently these switch legs must be emergency only)
        /// </summary>
        /// <param name="listOfSwitchLegs">the collection of charting switchlegs</param>
        /// <param name="parent">The parent of the ballast zone</param>
        public OneLineBallastZone(IEnumerable<SwitchLeg> listOfSwitchLegs,Link ballastLinkAssignedTo, IOneLineItem parent, IOneLineLoop parentLoop)
          : base(listOfSwitchLegs, parent)
        {
            // This overload always marks the zone as emergency.
            this.IsEmergency = true;
            this.ConnectedToLoadWire = 6;
            this.parentLoop = parentLoop;
            this.ConnectionOwnerWireIndex = 1; // Link
            this.LoadSwitchLegsInZone(listOfSwitchLegs);
            // Unlike the zone overload, this one dereferences ballastLinkAssignedTo without a
            // check, so the link must not be null here.
            this.BallastLinkAssignedToID = ballastLinkAssignedTo.Id;
            this.NumberOfFixtures = this.ChildSwitchLegs.Sum(swl => swl.NumberOfFixtures).ToString();
            this.BallastInterfaces = this.GetBallastInterfaceForZone();
        }

        /// <summary>
        /// Get and set the ballast sensors.
        /// </summary>
        public ReadOnlyCollection<IOneLineSensor> Sensors { get; private set; }

        /// <summary>
        /// Get and set the BallastInterfaces
        /// </summary>
        public BallastInterfaces BallastInterfaces { get; private set; }

        /// <summary>
        /// The loop passed to the constructor, which may be null. When it is set, it owns
        /// link-assigned switch legs.
        /// </summary>
        public IOneLineLoop parentLoop { get; set; }
        /// <summary>
        /// Stays 0 when the zone was built without a link.
        /// </summary>
        public uint BallastLinkAssignedToID { get; private set; }

        /// <summary>
        /// True for every value GetBallastInterfaceForZone can produce except None and BMF,
        /// including LMF, HiLume and Mixed.
        /// </summary>
        public bool HasBMJXPJMixed
        {
            get { return this.BallastInterfaces == BallastInterfaces.BMJ || this.BallastInterfaces == BallastInterfaces.XPJ  || this.BallastInterfaces == BallastInterfaces.BMJWBX || this.BallastInterfaces == BallastInterfaces.Mixed || this.BallastInterfaces == BallastInterfaces.BMJTVI || this.BallastInterfaces == BallastInterfaces.LMF || this.BallastInterfaces == BallastInterfaces.HiLume; }
        }

        /// <summary>
        /// Return true if the parent is a GrafikEye whose ballast zones are all remotely assigned and which has no hidden ballast loads
        /// </summary>
        public bool IsAllBallastZoneOnParentAreRemote
        {
            get
            {
                // Parents that are not a GrafikEye always give false.
                var isAllRemote = false;
                if (this.Parent is OneLineGrafikEye grafikEye)
                {
                    // Only the eye's ballast zones are checked. An eye with no ballast zones and
                    // no hidden ballast loads also gives true, because Any is false on an empty
                    // sequence.
                    if (!grafikEye.Zones.Where(z => z is IOneLineBallastZone).Any(z => !z.IsZoneRemotelyAssigned)
                        && grafikEye.HiddenBallastLoadsCount == 0)
                    {
                        isAllRemote = true;
                    }
                }
                return isAllRemote;
            }
        }
    }

    /// <summary>
    /// A single entry that stands for several zones sharing one switch-leg group on a link.
    /// </summary>
    public class OneLineGroupBallastZone : OneLineBallastZone
    {
        /// <summary>
        /// The base is built from the first zone, so at least one zone is needed; an empty
        /// collection passes null into a constructor that reads zone.EmergencyModeType.
        /// </summary>
        public OneLineGroupBallastZone(IEnumerable<Zone> zones, Link ballastLinkAssignedTo, IOneLineItem parent, IOneLineLoop loop) 
            : base(zones.FirstOrDefault(),ballastLinkAssignedTo, parent, loop)
        {
            //For One line report ON and PowerUp,
            //checked the assigned zone and assinged Link in IEnumerable<Zone>.
                  this.ZoneName = string.Join(",", zones.Select(zone => zone.Name));
                  // Collects wattage across the whole group, then replaces the single-zone
                  // TotalWattage. NumberOfFixtures keeps the value the base computed from the
                  // first zone.
                  long TotalWattage = 0;
                    // A leg counts only if its first switch-leg group covers exactly these zones,
                    // its own zone is in the set, and it is not a colour-temperature load. For
                    // example, legs of 100 W and 150 W that pass these tests give 250. First
                    // throws for a leg that has no group.
                    ballastLinkAssignedTo.GetAssignedNonShadeSwithLegs(true).Where(swlg => swlg.GetAssociatedSwitchLegGroups().First().GetAssociatedZones().CollectionEquals(zones))
                                                                             .Where(swl => zones.Contains(swl.AssociatedZone))
                                                                             .Where(swl => !swl.LoadType.IsColorTempLoad())
                                                                             .ForEach(swl => TotalWattage += swl.TotalWattage);
                  this.TotalWattage = TotalWattage;
        }
    }

    /// <summary>
    /// OneLine version of a CCX BelridorConnectable
    /// </summary>
    public class OneLineCCXConnectable : OneLineItem, IOneLineCCXConnectable
    {
        /// <summary>
        /// Only SmartLamp and EnclosureDevice fill any fields; any other object leaves everything
        /// except the item type at its default.
        /// </summary>
        public OneLineCCXConnectable(DomainObjectBase domainObject) 
            : base(OneLineItemType.CCXConnectable)
        {

            SmartLamp smartLamp = domainObject as SmartLamp;
            if (smartLamp != null)
            {
                this.Name = smartLamp.Name;
                this.AreaName = smartLamp.BelridorParent.Name;
                this.ZoneName = smartLamp.GetAssociatedZone().Name;
                // When the lamp has no fixture, wattage, fixture type and product type get no
                // fixture data.
                this.Wattage = smartLamp.AssignedFixture?.FixtureWattage;
                this.FixtureType = smartLamp.AssignedFixture?.Name;
                this.ProductType = smartLamp.AssignedFixture?.FixtureProductType;
                // Orluna fixtures get their area name from AreaNameField instead of the parent's
                // name, plus a voltage string joined with "/".
                if (this.ProductType == SmartLampFixtureType.OrlunaFixture)
                {
                    this.AreaName = OneLineItem.AreaNameField(smartLamp);
                    this.Voltage = OneLineUtils.GetVoltageString(smartLamp.AssignedFixture?.Voltage ?? VoltageTypes.None, "/");
                }

                var loadType = smartLamp.AssignedFixture?.LoadType;
                if (loadType.HasValue)
                {
                    // The display name depends on whether the project's country counts as
                    // domestic.
                    this.LoadType = loadType.Value.GetDisplayName(Project.Fetch().LocationCityInfo.LocationStateInfo.LocationCountryInfo.IsDomesticLocation);
                }
                // Emergency requires both the lamp's flag and ELCD model info.
                this.IsEmergency = smartLamp.IsEmergency && smartLamp.ELCDModelInfo != null;
                this.ModelNumber = GetSmartLampModelNumber(smartLamp) ?? string.Empty;

                // A lamp with no controlling processor gives null here. The cast throws if the
                // processor's parent is not an Enclosure.
                this.IsConnectedToLPOEEnabledProc = ((Enclosure)smartLamp.ControllingProcessor?.BelridorParent)?.IsPowerRequired;
            }
            else if (domainObject is EnclosureDevice device)
            {
                // The parent's name is the default; the Portable and Archipelago cases replace it
                // below.
                this.Name = device.BelridorParent.Name;
                this.AreaName = OneLineItem.AreaNameField(device);
                this.ModelNumber = device.BelridorModelNumber;
                // Stays None unless a case below sets it.
                this.ProductType = SmartLampFixtureType.None;
                switch (device.EnclosureDeviceType)
                {
                    case EnclosureDeviceType.TrilightExtremeWifi:
                        this.ProductType = SmartLampFixtureType.N3Linear;
                        break;
                    case EnclosureDeviceType.KitKat:
                        this.ProductType = SmartLampFixtureType.KitKat;
                        this.AssignedLoadDetails = GetAssignedLoadDetails(device);
                        break;
                    case EnclosureDeviceType.Portable:
                        // Uses the first assignment of the first zonable, and throws if the device
                        // has none.
                        Fixture fixtureAssigned = device.GetAssignedZonables().First().GetFixtureAssignments().First().AssignedFixture;
                        this.Name = device.DisplayName;
                        this.FixtureType = fixtureAssigned.Name;
                        this.Wattage = fixtureAssigned.FixtureWattage;
                        this.LoadType = fixtureAssigned.LoadType.Abreviation();
                        this.DeviceType = device.DeviceClassType;
                        // The model number is placed inside a localized template string.
                        this.ModelNumber = VisualIdManager.GetManager().GetString(I18NStringKey.RiseAndShinePortableDeviceOneLine, device.BelridorModelNumber);
                        break;
                    case EnclosureDeviceType.Archipelago:
                        this.Name = device.Name;
                        this.DeviceType = device.DeviceClassType;
                        break;
                    case EnclosureDeviceType.OrlunaFloorWash:
                        this.ProductType = SmartLampFixtureType.OrlunaFloorWash;
                        this.Voltage = OneLineUtils.GetDeviceVoltageString(device);
                        this.AssignedLoadDetails = GetAssignedLoadDetails(device);
                        break;
                    default:
                        break;
                }
                // IsEmergency is set only for models with ELCD info; all other devices stay false.
                if (Belridor.Gulliver.DomainObjects.ELCD.ELCDCalculator.GetELCDDeviceModelInfo(device.ModelInfo) != null)
                {
                    this.IsEmergency = device.IsEmergencyController;
                }
                // Unlike the smart-lamp branch, there is no null check on the controlling
                // processor here.
                this.IsConnectedToLPOEEnabledProc = ((Enclosure)device.ControllingProcessor.BelridorParent).IsPowerRequired;
            }

        }

        /// <summary>
        /// Returns the selected load type and fixture details assigned to devices
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        private static string GetAssignedLoadDetails(EnclosureDevice device)
        {
            // Each assigned leg adds its fixture model, full path and the quantity of its first
            // assignment, separated by newlines. Consecutive legs are also separated by a newline.
            // Returns null when no leg is assigned.
            StringBuilder assignedLoadDetails = new StringBuilder();
            IEnumerable<SwitchLeg> assignedSwitchLegs = device.ChildSwitchLegControllers.Select(x => x.AssignedSwitchLeg)
                                             .Where(swl => swl != null);
            foreach (SwitchLeg swl in assignedSwitchLegs)
            {
                if (assignedLoadDetails.Length > 0) { assignedLoadDetails.Append(" \n "); }
                assignedLoadDetails.Append($"{swl.AssignedFixture.First().ManufacturerModel} \n {swl.FullPath} \n Qty {swl.GetFixtureAssignments().First().NumberOfFixtures}");               
            }
            return assignedLoadDetails.Length > 0 ? assignedLoadDetails.ToString() : null;
        }

        private static string GetSmartLampModelNumber(SmartLamp smartLamp)
        {
            // Without model info for the lamp itself, or without a fixture, the fixture's manufacturer model is used.
            var SmartLampModelInfo = ((ModelInfoComponentObjectBase)smartLamp.SmartLampInfo)?.ModelInfo;
            if (SmartLampModelInfo == null || smartLamp.AssignedFixture == null)
            {
                return smartLamp.AssignedFixture?.ManufacturerModel;
            }

            // The ordering preference is looked up from the fixture's load type and product type.
            var currentPref = Gulliver.DomainObjects.Preferences.PreferenceHelper.GetOrderingPreference(smartLamp.AssignedFixture.LoadType, smartLamp.AssignedFixture.FixtureProductType, Singleton<Gulliver.DomainObjects.Preferences.PreferenceManager>.Instance);
            // With the Carte preference and optional models available, the base model number of
            // the first Orderable option is reported instead.
            if (currentPref == Gulliver.DomainObjects.Preferences.PreferenceEnumerations.DeviceOrderingPreference.Carte
                && SmartLampModelInfo.AvailableOptionalModelInfoList.Count > 0)
            {
                var orderable = SmartLampModelInfo.AvailableOptionalModelInfoList.FirstOrDefault(t => t.AvailableOptionalModelType == AvailableOptionalModelType.Orderable);
                // For a class type, default means null, so this tests whether any Orderable option
                // was found.
                if (orderable != default(AvailableOptionalModelInfo))
                {
                    return InfoObjects.ModelInfo.ModelInfoController.GetController()
                                                .GetModelInfo(orderable.AvailableOptionalModelInfoId).BelridorModelNumberBase;
                }
            }

            // Also reached when the preference is not Carte or no option is Orderable.
            return smartLamp.AssignedFixture?.ManufacturerModel;
        }

        public uint? Wattage { get; set; }
        public string Name { get; set; }
        public string ZoneName { get; set; }
        public string FixtureType { get; set; }
        public string AreaName { get; set; }
        public SmartLampFixtureType ProductType { get; set; }
        public bool IsEmergency { get; set; }
        public string LoadType { get; set; }
        public DeviceClass? DeviceType { get; set; }
        public bool? IsConnectedToLPOEEnabledProc { get; set; }
        public string Description { get; private set; }
        public string AssignedLoadDetails { get; private set; }
    }

    /// <summary>
    /// One line information for the ballasts in a chroma zone. this is essentially a ballast zone except its attached to CD2000 link
    /// </summary>
    public class OneLineChromaZone : OneLineZoneBase, IOneLineBallastZone
    {
        /// <summary>
        /// The parent is taken from loop.Parent, so loop must not be null.
        /// </summary>
        public OneLineChromaZone(ChromaZone chromaZone, Link ballastLinkAssignedTo, IOneLineLoop loop)
            :base(chromaZone,loop.Parent)
        {
            this.IsEmergency = false;
            this.ConnectedToLoadWire = 6;
            this.parentLoop = loop;
            this.ConnectionOwnerWireIndex = 1; // Link
            this.BallastLinkAssignedToID = ballastLinkAssignedTo.Id;
            // Always None, which matches the constant false of HasBMJXPJMixed below.
            this.BallastInterfaces = BallastInterfaces.None;
            // Emitters on this link are queried twice: once for the wattage sum and once, below,
            // for the fixture count stored as text.
            this.TotalWattage = OneLineUtils.GetEmittersAssignedOnLink(chromaZone, ballastLinkAssignedTo).Sum(emitter => emitter.GetTotalWattage());
            this.NumberOfFixtures = OneLineUtils.GetEmittersAssignedOnLink(chromaZone, ballastLinkAssignedTo).Count().ToString();
        }
        /// <summary>
        /// Get and set the BallastInterfaces
        /// </summary>
        public BallastInterfaces BallastInterfaces { get; private set; }

        public bool HasBMJXPJMixed
        {
            get { return false; }
        }

        public bool IsAllBallastZoneOnParentAreRemote
        {
            get { return false; }
        }
        public IOneLineLoop parentLoop { get; set; }
        public uint BallastLinkAssignedToID { get; private set; }
    }
}
