/*
 * Builds the one-line item for a standalone power pack, choosing how to collect zones by item
 * type. Switch-leg controllers produce zones in output order. Link-owning packs merge their ELCD
 * loads into one zone and then add the other zones. Integrated controllers take a single zone and
 * their fixture details from the first switch leg. All remaining types use zone control UIs and
 * may derive a link type from their sensors. After the switch, every type collects sensors,
 * options, the emergency and sensor flags, the family flag and a ballast count.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    internal class OneLineStandalonePowerPack : OneLineDevice, IOneLineStandalonePowerPack
    {
        /// <summary>
        /// Zones in the order they were built. Never null, but may be empty.
        /// </summary>
        public ReadOnlyCollection<IOneLineZone> Zones { get; private set; }
        public ReadOnlyCollection<List<IOneLineSensor>> Sensors { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance contains sensor.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance contains sensor; otherwise, <c>false</c>.
        /// </value>
        public bool ContainsSensor { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the device is a Vive Power pack.
        /// </summary>
        public bool IsVivePowPack { get; private set; }

        /// <summary>
        /// One line representation of Integrated Zone. Available only for Integrated Devices
        /// </summary>
        public IOneLineZone IntegratedZone { get; private set; }

        /// <summary>
        /// Set only for IntegratedController. For every other item type it stays null.
        /// </summary>
        public List<string> LoadNumbers { get; private set; }

        /// <summary>
        /// Sum of the maximum node counts of the digital links. For example, links that allow 32
        /// and 16 nodes give 48.
        /// </summary>
        public int BallastCount { get; private set; }

        #region Constructors
        public OneLineStandalonePowerPack(DomainDeviceBase device, OneLineItemType itemType, IOneLineLink link) : base(itemType, 0,
            DevicePositionOnLink.OnlyDeviceOnLink, device, link)
        {
            List<IOneLineZone> oneLineZones = new List<IOneLineZone>();
            // Shared by the link-owner branch and the default branch.
            List<SwitchLeg> withELCDFixtures = null;

            switch (OneLineItemType)
            {
                case OneLineItemType.PowPakCCO:
                case OneLineItemType.PowPakRelay:
                case OneLineItemType.PowPakZeroToTen:
                case OneLineItemType.PowPakFC:
                case OneLineItemType.ViveInlineDimmer:
                    // Ordered by OutputNumber so zones appear in output order. Controllers with no
                    // assigned switch leg add nothing.
                    foreach (SwitchLegController switchLegController in device.ObservableSwitchLegControllers.OrderBy(slc => slc.OutputNumber))
                    {
                        if (switchLegController.AssignedSwitchLeg != null)
                        {
                            oneLineZones.AddRange(OneLineZoneBase.CreateOneLineZoneList(switchLegController.AssignedSwitchLeg, this));
                        }
                    }
                    break;
                case OneLineItemType.PowPakEco:
                case OneLineItemType.PowPakFCEco:
                case OneLineItemType.PowPakDali:
                    foreach (LinkNode linknode in device.GetLinkNodes())
                    {
                        // Only link nodes that own their link contribute. Within each one, all
                        // ELCD loads form a single zone first, then each assigned zone that has
                        // other loads on the link adds its own zone. Null results are dropped.
                        if (linknode.LinkNodeInfo.IsLinkOwner)
                        {
                            Link assignedLink = linknode.LinkAssignedTo;
                            withELCDFixtures = OneLineUtils.GetEcoLoadsWithELCD(linknode);
                            if (withELCDFixtures.Any())
                            {
                                var withELCDZone = OneLineZoneBase.CreateOneLineZone(withELCDFixtures, assignedLink, this);
                                if (withELCDZone != null)
                                {
                                    oneLineZones.Add(withELCDZone);
                                }
                            }
                            var nonELCDZones = assignedLink.GetAssignedZones()
                                .Where(zone => OneLineUtils.GetNonEcoOrNonELCDLoadsAssignedOnLink(zone, assignedLink).Any());
                            foreach (var zone in nonELCDZones)
                            {
                                var oneLineZone = OneLineZoneBase.CreateOneLineZone(zone, assignedLink, this);
                                if (oneLineZone != null)
                                {
                                    oneLineZones.Add(oneLineZone);
                                }
                            }
                        }
                    }
                    break;
                case OneLineItemType.IntegratedController:
                    {
                        var switchLegs = device.GetAssignedSwitchLegs();
                        // First throws if the device has no assigned switch legs, so an integrated
                        // controller needs at least one.
                        var firstLoad = switchLegs.First();
                        // If the first load belongs to no zone, a one-leg zone is built on the
                        // owner node's link, and ThrowIfNull requires that node to exist.
                        // Otherwise the first zone built from the load is used. Both paths ignore
                        // the associated zone.
                        if (firstLoad.AssociatedZone == null)
                        {
                            var zoneSwitchLegs = new List<SwitchLeg>();
                            zoneSwitchLegs.Add(firstLoad);
                            var ownerLinkNode = device.GetLinkNodes().FirstOrDefault(l => l.LinkNodeInfo.IsLinkOwner);
                            ArgumentNullException.ThrowIfNull(ownerLinkNode, nameof(ownerLinkNode));
                            IntegratedZone = OneLineZoneBase.CreateOneLineZone(zoneSwitchLegs, ownerLinkNode.LinkAssignedTo, this, disregardAssociatedZone: true);
                        }
                        else
                        {
                            IntegratedZone = OneLineZoneBase.CreateOneLineZoneList(firstLoad, this, disregardAssociatedZone: true).First();
                        }

                        ModelAppearanceValue = GetModelAppearanceValueForIntegratedControl(device.ModelInfo);
                        // The model number and description come from the first fixture of the
                        // first load. The index throws if that load has no fixture.
                        ModelNumber = firstLoad.AssignedFixture[0].ManufacturerModel;
                        Description = firstLoad.AssignedFixture[0].FixtureDescription;
                        // Load names without repeats. For example, legs named A, A and B give A
                        // and B.
                        LoadNumbers = switchLegs.Select(s => s.Name).Distinct().ToList();
                        break;
                    }
                default:
                    // A link type is derived only when no link is passed and the first power
                    // supply output has sensors. The first link of the first sensor then becomes
                    // the single LinkTypes entry. First throws if the enclosure has no outputs.
                    if (device is EnclosureDevice enclosureDevice)
                    {
                        var sensorList = enclosureDevice.ObservablePowerSupplyOutputs.First().GetAssignedPowerDrawnSensors();
                        if (link == null && sensorList.Any())
                        {
                            var linkTypes = sensorList.First().GetLinksAssignedTo();
                            if (linkTypes.Count() > Constants.Zero)
                            {
                                var linkType = linkTypes.First().LinkInfo.LinkType;
                                var linksType = new List<LinkType> { linkType };
                                this.LinkTypes = new ReadOnlyCollection<LinkType>(linksType);
                            }
                        }
                    }

                    withELCDFixtures = OneLineUtils.GetEcoLoadsWithELCD(device);
                    if (withELCDFixtures.Any())
                    {
                        // All ELCD loads are merged into one zone on the first load's ballast
                        // link.
                        IOneLineZone withELCDDeviceOneLineZone = OneLineZoneBase.CreateOneLineZone(withELCDFixtures, withELCDFixtures.First().AssociatedBallastLink, this);
                        oneLineZones.Add(withELCDDeviceOneLineZone);
                    }
                    // Each zone UI with an assigned zone that has non-ELCD loads adds the zones
                    // built from the first of those loads only.
                    foreach (ZoneControlUI zui in device.ObservableZoneControlUIs)
                    {
                        if (zui.AssignedZone != null)
                        {
                            Zone zone = zui.AssignedZone;
                            if (OneLineUtils.GetNonEcoOrNonELCDLoads(zone).Any())
                            {
                                oneLineZones.AddRange(OneLineZoneBase.CreateOneLineZoneList(OneLineUtils.GetNonEcoOrNonELCDLoads(zone).First(), this));
                            }
                        }
                    }
                    ModelNumber = device.BelridorModelNumber;
                    break;
            }

            // Fixed as read-only once every branch has finished adding zones.
            Zones = new ReadOnlyCollection<IOneLineZone>(oneLineZones);
            ReadOnlyCollection<SensorBase> sensor = OneLineSensorHelper.GetSensorConnectedToDevice(device);
            Sensors = OneLineSensorHelper.GetDistinctSensorList(sensor, this, device, 1, true);
            // Options are added only when the device reports some.
            AddAvailableOptions(device, itemType);
            IsEmergencyMode = device.IsEmergencyController;
            ContainsSensor = device.ModelInfo.SensorInfoList.Count > 0;
            // Reads only the first family category. The index throws if the list is empty.
            IsVivePowPack = device.ModelInfo.FamilyCategoryInfoList[0].FamilyType.IsVivePowPack();
            BallastCount = device.GetDigitalLinks().Sum(l => (int)l.GetMaximumNumberOfLinkNodes());
        }

        // Written here: the appearance values of an integrated-control power pack,
        // named by the method below; their names are the ModelAppearanceValue strings it returns.
        internal enum ModelAppearanceType
        {
            PowPak,
            PowPak1,
            PowPak2,
        }

        /// <summary>
        /// A photosensor takes precedence over a multi-sensor, so a model with both gives PowPak1.
        /// A model with neither gives plain PowPak.
        /// </summary>
        private string GetModelAppearanceValueForIntegratedControl(ModelInfo modelInfo)
        {
            if (modelInfo.SensorInfoList.Any(si => si.SensorTypes == SensorTypes.DAL_SENSOR_PHOTOSENSOR))
            {
                return ModelAppearanceType.PowPak1.ToString();
            }
            else if (modelInfo.SensorInfoList.Any(si => si.SensorTypes == SensorTypes.DAL_SENSOR_MULTI))
            {
                return ModelAppearanceType.PowPak2.ToString();
            }
            else
            {
                return ModelAppearanceType.PowPak.ToString();
            }
        }
        #endregion Constructors

        /// <summary>
        /// Add available model options associated with this One Line Item type.
        /// </summary>
        /// <param name="itemType"></param>
        private void AddAvailableOptions(DomainDeviceBase device, OneLineItemType itemType)
        {
            // When there are no options, AvailableOptions is left as the base class set it.
            // Otherwise there is one entry per reported option, each typed from the item type.
            if (device.GetAvailableOptions().Count > 0)
            {
                var options = device.GetAvailableOptions();
                var optionsList = new List<IOneLineAvailableOptions>();
                foreach (var option in options)
                {
                    IOneLineAvailableOptions availableOption = new OneLineAvailableOptions(GetAvailableOptionType(itemType), this);
                    optionsList.Add(availableOption);
                }
                AvailableOptions = optionsList.AsReadOnly();
            }
        }


        private AvailableOptionalModelType GetAvailableOptionType(OneLineItemType itemType)
        {
            AvailableOptionalModelType availableOptionalModelType 
                = AvailableOptionalModelType.None;
            // Only PowerPack maps to StandAloneModule. Every other item type gives None.
            if (itemType == OneLineItemType.PowerPack)
            {
                availableOptionalModelType = AvailableOptionalModelType.StandAloneModule;
            }
            return availableOptionalModelType;
        }
    }
}
