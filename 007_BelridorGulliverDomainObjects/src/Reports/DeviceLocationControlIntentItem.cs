/*
 * Turns one placed project object into a single report or riser line item, then decides when two
 * such items count as the same so they can be merged into one row with a quantity. The
 * domain-object constructor routes by object type to one Populate method, which fills model
 * number, description, drawing block, names, emergency and wiring flags and, where needed, a list
 * of child items. Setting CheckChildDevicesForEquality to true can fill the child list of a device
 * container lazily, sorted by hash so order does not matter. Equals, GetHashCode and GetUniqueKey
 * all read the same filled fields, and the two key methods cache their result on first call, so
 * every field they use must be final before then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.Reports
{
    public class DeviceLocationControlIntentItem : IControlIntentItem
    {
        /// <summary>
        /// Joins an area name and an item name, so area "Lobby" and item "KP1" give "Lobby\KP1" in
        /// NameWithParentArea.
        /// </summary>
        private const string PathSepeartor = @"\";
        /// <summary>
        /// Stays null until one of the Populate methods assigns a new list; Equals, GetHashCode and
        /// ToString all read it.
        /// </summary>
        private List<DeviceControlIntentItem> childDevices;
        private bool checkChildDevicesForEquality;
        /// <summary>
        /// Caches of GetHashCode and GetUniqueKey; null means not yet computed, and neither is ever
        /// reset.
        /// </summary>
        private int? hashCode = null;
        private int? uniqueKey = null;
        #region Public Properties

        /// <summary>
        /// Returns the field itself, not a copy, so callers that add to it also change what
        /// equality and hashing see.
        /// </summary>
        public IList<DeviceControlIntentItem> ChildDevices
        {
            get { return childDevices; }
        }

        public int Quantity
        {
            get; set;
        }

        public string Description
        {
            get; private set;
        }

        public ReportBlockInfo BlockInfo
        {
            get; private set;
        }

        public string ModelNumber
        {
            get; private set;
        }

        public string HexColorValue
        {
            get; private set;
        }

        public string FaceplateModelNumber
        {
            get; private set;
        }

        public string FaceplateDescription
        {
            get; private set;
        }

        //Loc name is enclosure name for enclosure, control station name for control station
        public string Name
        {
            get; set;
        }

        //Room Name.
        public string ParentAreaName
        {
            get; set;
        }

        public string NameWithParentArea
        {
            get; set;
        }

        public ProjectDomainObjectBase DomainObject
        {
            get; private set;
        }

        public ModelInfo ModelInfo
        {
            get; private set;
        }

        public bool IsDeviceContainer
        {
            get; private set;
        }

        /// <summary>
        /// Turning this on only when it was off calls PopulateChildsInContainer, which may fill the
        /// child list of a device container; turning it off leaves any children already added in
        /// place.
        /// </summary>
        public bool CheckChildDevicesForEquality
        {
            get
            {
                return this.checkChildDevicesForEquality;
            }
            set
            {
                if (value != this.checkChildDevicesForEquality)
                {
                    this.checkChildDevicesForEquality = value;
                    PopulateChildsInContainer();
                }
            }
        }

        public bool IsEmergency { get; private set; }

        /// <summary>
        /// When true, Equals and the hash keys also compare IsEmergency, ShowOblaniaWiring and the
        /// block's ModelNumberKey. It must be set before the first GetHashCode or GetUniqueKey
        /// call, because both cache their result.
        /// </summary>
        public bool IsItemForRiser { get; set; }
        public bool ShowOblaniaWiring
        {
            get; private set;
        }
        #endregion Public Properties
        #region Constructors
        /// <summary>
        /// Assigning false to a flag that is already false does not run the setter body, so this
        /// never fills children.
        /// </summary>
        private DeviceLocationControlIntentItem()
        {
            Quantity = 1;
            CheckChildDevicesForEquality = false;
        }
        /// <summary>
        /// Runs the private constructor first, then fills every field from the domain object
        /// through PopulateData.
        /// </summary>
        public DeviceLocationControlIntentItem(ProjectDomainObjectBase domainObject)
            : this()
        {
            Quantity = 1;
            DomainObject = domainObject;
            PopulateData();
        }

        /// <summary>
        /// Does not chain to the private constructor, so CheckChildDevicesForEquality keeps its
        /// default of false and DomainObject stays null; only model number, description, block and
        /// an empty child list are filled.
        /// </summary>
        public DeviceLocationControlIntentItem(ModelInfo modelInfo)
        {
            ModelInfo = modelInfo;
            Quantity = 1;
            PopulateDeviceWithModelInfo(modelInfo);
            BlockInfo = Singleton<BlockNameGenerator>.Instance.GetDXFBlockName(modelInfo);
        }

        #endregion

        #region Private Methods

        private void PopulateData()
        {
            // With a null domain object nothing is filled and childDevices stays null.
            if (DomainObject != null)
            {
                switch (DomainObject.ObjectType)
                {
                    case ObjectType.Enclosure:
                        PopulateChildEnclosureDevices((Enclosure)DomainObject);
                        break;
                    case ObjectType.ControlStation:
                        PopulateControlStationItem((ControlStation)DomainObject);
                        break;
                    case ObjectType.PowpakWiredMotionSensor:
                    case ObjectType.Sensor:
                    case ObjectType.SmartLampPcbaHardwareModel:
                        PopulateSensorBase((SensorBase)DomainObject);
                        break;
                    case ObjectType.EnclosureDevice:
                    case ObjectType.ShadeDevice:
                        PopulateEnclosureDevice((EnclosureDevice)DomainObject);
                        break;
                    case ObjectType.SmartLamp:
                        PopulateSmartLampDevice((SmartLamp)DomainObject);
                        break;
                    default:
                        // Any type not listed here stops construction with NotSupportedException,
                        // so a new riser object type needs its own case.
                        throw new NotSupportedException("Object not supported for riser");
                }
            }
        }

        private void PopulateControlStationItem(ControlStation controlStation)
        {
            (string ModelNumer, string DescriptionModel) tuple = ReportUtilities.FillModelNumberAndDescriptionForControlStation(controlStation, false);
            string faceplateModelNumber = tuple.ModelNumer;
            string faceplateDescription = tuple.DescriptionModel;
            if (!string.IsNullOrEmpty(faceplateModelNumber))
            {
                FaceplateModelNumber = faceplateModelNumber;
                FaceplateDescription = faceplateDescription;
            }
            // The setter runs PopulateChildsInContainer now, but IsDeviceContainer is still false
            // for a station, so the check stops before reading childDevices, which is still null
            // here.
            CheckChildDevicesForEquality = true;
            PopulateChildControlStationDevices(controlStation);
        }

        private void PopulateChildControlStationDevices(ControlStation controlStation)
        {
            childDevices = new List<DeviceControlIntentItem>();
            BlockInfo = Singleton<BlockNameGenerator>.Instance.GetDXFBlockName(controlStation);
            // Reads the first device and its first family category, so a station needs at least
            // one device. Keypads in that category become a single item with no children, while
            // every other station lists each device as a child.
            if (BlockInfo != null && controlStation.ObservableControlStationDevices[0].ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.ProjectValuesKeypadCategory)
            {
                ModelNumber = controlStation.ObservableControlStationDevices[0].ModelInfo.BelridorModelNumberBase;

                Description = controlStation.ObservableControlStationDevices[0].ModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo);
                // A keypad counts as emergency only when the device both allows the emergency
                // setting and has it turned on.
                IsEmergency = controlStation.ObservableControlStationDevices[0].CanSetAsEmergency() && controlStation.ObservableControlStationDevices[0].IsEmergencyController;
            }
            else
            {
                // Color comes from the station and is empty when it has none, so color-less
                // stations match one another in Equals.
                HexColorValue = controlStation.ColorInfo != null ? controlStation.ColorInfo.HexColorValue : string.Empty;
                foreach (ControlStationDevice device in controlStation.ObservableControlStationDevices)
                {
                    childDevices.Add(new DeviceControlIntentItem(device));
                }

                // The station is emergency when any child device is.
                IsEmergency = childDevices.Any(item => item.IsEmergency);
            }

            Name = controlStation.Name;
            ParentAreaName = controlStation.BelridorParent.Name;
            NameWithParentArea = ParentAreaName + PathSepeartor + Name;
        }

        //Populate the Child enclosure devices
        private void PopulateChildEnclosureDevices(Enclosure enclosure)
        {
            childDevices = new List<DeviceControlIntentItem>();
            BlockInfo = Singleton<BlockNameGenerator>.Instance.GetDXFBlockName(enclosure);
            ModelNumber = enclosure.BelridorModelNumber;
            Description = ReportUtilities.GetModelDescription(enclosure.ModelInfo);
            // These defaults hold unless a branch below rewrites model number or description for a
            // particular enclosure type.
            IsEmergency = enclosure.IsEmergency;
            ModelInfo = enclosure.ModelInfo;

            if (enclosure.ModelInfo.EnclosureInfo != null)
            {
                // Also decides whether PopulateChildsInContainer will later add the enclosure's
                // devices as children.
                IsDeviceContainer = enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsDeviceContainer();
                if (enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.ThreeSeriesDinRailPanel)
                {
                    ModelNumber = enclosure.ModelInfo.BelridorModelNumberBase;
                }
                else if (enclosure.IsPowPakFixtureController)
                {
                    // Keeps the text before the first slash, so a model number "A/B" becomes "A".
                    ModelNumber = enclosure.BelridorModelNumber.Split('/').First();
                }
                else
                {
                    if (enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsAPowerPanel())
                    {
                        Description = enclosure.GetPowerPanelDescription(enclosure.ModelInfo.EnclosureInfo.EnclosureType, ReportUtilities.ReportCultureInfo);
                    }
                    else if (enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsServerOrPc())
                    {
                        Description = enclosure.HardwareModelSolution.GetReportDescription();
                    }
                    else if (enclosure.IsQSDinRailPanel || enclosure.IsThirdPartyPanel)
                    {
                        Description = enclosure.Description;
                    }
                    else if (enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.DinRailPanel && enclosure.ModelInfo.AssociatedLineItems.Any())
                    {
                        // Takes only the first associated line item. Model number "A" with option
                        // "B" becomes "A + B", and the option's description is added on a new
                        // line.
                        ModelInfo estopOption = ModelInfo.Fetch(enclosure.ModelInfo.AssociatedLineItems.First());
                        ModelNumber = $"{ModelNumber} + {estopOption.BelridorModelNumberBase}";
                        Description = $"{Description}\n{estopOption.GetModelInfoDescription(ReportUtilities.ReportCultureInfo)}";
                    }
                    else if (enclosure.ModelInfo.EnclosureDeviceInfo != null && enclosure.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsMyRoomPowerSupply())
                    {
                        EnclosureDevice device = enclosure.ObservableEnclosureDevices.FirstOrDefault();
                        // Looks only at the first enclosure device, and adds its first child
                        // option only when that device is itself this power supply type.
                        if (device != null && device.EnclosureDeviceType.IsMyRoomPowerSupply() && device.ChildAvailableOptions.Any() == true)
                        {
                            ModelInfo powerSupplyOption = device.ChildAvailableOptions.First().AvailableOptionalModelInfo;
                            ModelNumber = $"{ModelNumber} + {powerSupplyOption.BelridorModelNumberBase}";
                            Description = $"{Description}\n{powerSupplyOption.GetModelInfoDescription(ReportUtilities.ReportCultureInfo)}";
                        }
                    }
                    else if (enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsKitKatPowerSupply() || enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsOrvisFloorWashController())
                    {
                        // Adds a localized note on a new line below the model description.
                        Description = Description + "\n" + VisualIdManager.GetManager().GetString(I18NStringKey.DINRail_PowerSupply_InformationString, ReportUtilities.ReportCultureInfo);
                    }
                }
                //Floor Washer is a single item, so add only one item in child list
                if (enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.FloorWasher)
                {
                    // First throws when the enclosure holds no devices. Because the list is then
                    // not empty, PopulateChildsInContainer will not add the devices again.
                    childDevices.Add(new DeviceControlIntentItem(enclosure.ObservableEnclosureDevices.First()));
                }
            }
            Name = enclosure.Name;
            ParentAreaName = enclosure.BelridorParent.Name;
            NameWithParentArea = ParentAreaName + PathSepeartor + Name;
            // Runs last so the flag is worked out from the final, possibly rewritten, model
            // number.
            ShowOblaniaWiring = ReportUtilities.ShowOblaniaWiring(ModelNumber, enclosure);
        }

        private void PopulateQSPS30PanelContextDeviceInfo(EnclosureDevice enclosureDevice)
        {
            // Casts the device's parent to Enclosure, which throws InvalidCastException if the
            // parent is any other type.
            Enclosure enclosure = (Enclosure)enclosureDevice.BelridorParent;

            if (enclosure.ModelInfo.EnclosureInfo.EnclosureType != EnclosureType.QSShadePowerSupply30Panel)
            {
                return;
            }
            // Replaces the device's own model, description and block with the panel's, so devices
            // in this panel are reported as the panel.
            ModelNumber = enclosure.BelridorModelNumber;
            Description = ReportUtilities.GetModelDescription(enclosure.ModelInfo);
            BlockInfo = Singleton<BlockNameGenerator>.Instance.GetDXFBlockName(enclosure);
            Name = enclosure.Name + PathSepeartor + enclosureDevice.Name;
            // Relies on ParentAreaName set by PopulateEnclosureDevice before this call; the result
            // looks like "Room\Panel\Device".
            NameWithParentArea = ParentAreaName + PathSepeartor + Name;
            // Writes the slot position into the block key, so with IsItemForRiser two slots never
            // compare equal even with the same model. BlockInfo must be non-null here.
            BlockInfo.ModelNumberKey = string.Format("QSShadePowerSupply30Panel_{0}", enclosureDevice.Position);
        }

        //Populate Sensors and PowPak wired motion sensor items
        private void PopulateSensorBase(SensorBase sensor)
        {
            childDevices = new List<DeviceControlIntentItem>();
            // With no template the null-conditional yields null and the base model number is used;
            // with a color it gives the full, color-specific model number.
            ColorInfo colorInfo = sensor.AssociatedTemplate?.GetProperty<ColorInfo>(Parameter.ColorInfo);
            ModelNumber = colorInfo != null ? sensor.ModelInfo.GetFullBelridorModelNumber(colorInfo) : sensor.ModelInfo.BelridorModelNumberBase;
            Description = sensor.ModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo);
            BlockInfo = Singleton<BlockNameGenerator>.Instance.GetDXFBlockName(sensor);
            Name = sensor.Name;
            // Needs an Area among the sensor's ancestors; otherwise reading Name on the result
            // fails.
            ParentAreaName = sensor.GetAncestorObject(ObjectType.Area).Name;
            NameWithParentArea = ParentAreaName + PathSepeartor + Name;
        }

        private void PopulateDeviceWithModelInfo(ModelInfo modelInfo)
        {
            // Replaces childDevices with a new empty list, so callers that add children must call
            // this first.
            childDevices = new List<DeviceControlIntentItem>();
            this.ModelNumber = modelInfo.BelridorModelNumberBase;
            this.Description = modelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo);
        }

        private void PopulateChildsInContainer()
        {
            // Runs only for device containers that still have no children; when
            // checkChildDevicesForEquality is false, or the item is not a container, the && stops
            // before childDevices is read.
            if (this.checkChildDevicesForEquality && this.IsDeviceContainer && !this.childDevices.Any())
            {
                Enclosure eclosure = this.DomainObject as Enclosure;
                if (eclosure != null)
                {
                    foreach (EnclosureDevice eclosureDevice in eclosure.ObservableEnclosureDevices)
                    {
                        this.childDevices.Add(new DeviceControlIntentItem(eclosureDevice));
                    }

                    // Sorting by child hash code makes two containers holding the same devices in
                    // different slots give the same sequence, so SequenceEqual in Equals matches
                    // them.
                    this.childDevices = this.childDevices.OrderBy(item => item.GetHashCode()).ToList();
                }
            }
        }

        private void PopulateSmartLampDevice(SmartLamp smartLamp)
        {
            ModelInfo laminiaModelInfo = smartLamp.SmartLampInfo.ModelInfo;
            if (smartLamp.SmartLampInfo.FixtureProductType == SmartLampFixtureType.OmnikeetRGBWW)
            {
                // First throws if the model lists no option of that type.
                uint availableOptionalInfoId = smartLamp.SmartLampInfo.ModelInfo.AvailableOptionalModelInfoList.
                    First(opt => opt.AvailableOptionalModelType == AvailableOptionalModelType.OmnikeetOnCeilingRGBWW).
                    AvailableOptionalModelInfoId;
                laminiaModelInfo = ModelInfoController.GetController().GetModelInfo(availableOptionalInfoId);
            }
            PopulateDeviceWithModelInfo(laminiaModelInfo);
            // For these two fixture types the fixture's own manufacturer model number replaces the
            // one from model info, while description and block stay from model info.
            if (smartLamp.SmartLampInfo.FixtureProductType == SmartLampFixtureType.RobinBulb || smartLamp.SmartLampInfo.FixtureProductType == SmartLampFixtureType.OrlunaFixture)
            {
                this.ModelNumber = smartLamp.AssignedFixture.ManufacturerModel;
            }
            BlockInfo = Singleton<BlockNameGenerator>.Instance.GetDXFBlockName(laminiaModelInfo);
            // Name is left empty, and both area fields hold the full "Area\Lamp" path, so area
            // "Lobby" and lamp "L1" give "Lobby\L1".
            Name = string.Empty;
            ParentAreaName = NameWithParentArea = smartLamp.GetAncestorObject(ObjectType.Area).Name + PathSepeartor + smartLamp.Name;
        }

        private void PopulateEnclosureDevice(EnclosureDevice enclosureDevice)
        {
            PopulateDeviceWithModelInfo(enclosureDevice.ModelInfo);
            BlockInfo = Singleton<BlockNameGenerator>.Instance.GetDXFBlockName(enclosureDevice);

            switch (enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType)
            {
                case EnclosureDeviceType.LivingProcessor:
                case EnclosureDeviceType.QSDigitalPowerSupply:
                    {
                        // These device types list themselves as their only child.
                        childDevices.Add(new DeviceControlIntentItem(enclosureDevice));

                        break;
                    }
                default:
                    {
                        if (enclosureDevice.IsPowPakFixtureControllerDevice)
                        {
                            // Keeps the text before the first slash, as for the enclosure case.
                            ModelNumber = enclosureDevice.BelridorModelNumber.Split('/').First();
                        }
                        else if (enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.ArtetaLED && enclosureDevice.ModelInfo.AssociatedLineItems.Any())
                        {
                            ModelInfo lVDPowerSupplyModelInfo = ModelInfo.Fetch(enclosureDevice.ModelInfo.AssociatedLineItems.First());
                            // Model number "A" with power supply "B" becomes "A + B", and the
                            // supply's description goes on a new line.
                            ModelNumber = $"{ModelNumber} + {lVDPowerSupplyModelInfo.BelridorModelNumberBase}";
                            Description = $"{Description}\n{lVDPowerSupplyModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo)}";
                        }
                        else if (enclosureDevice.EnclosureDeviceType.IsMyRoomPowerSupply() && enclosureDevice.ChildAvailableOptions.Any())
                        {
                            ModelInfo powerSupplyOption = enclosureDevice.ChildAvailableOptions.First().AvailableOptionalModelInfo;
                            ModelNumber = $"{ModelNumber} + {powerSupplyOption.BelridorModelNumberBase}";
                            Description = $"{Description}\n{powerSupplyOption.GetModelInfoDescription(ReportUtilities.ReportCultureInfo)}";
                        }
                        break;
                    }
            }
            Name = enclosureDevice.Name;
            ParentAreaName = enclosureDevice.GetAncestorObject(ObjectType.Area).Name;
            NameWithParentArea = ParentAreaName + PathSepeartor + Name;
            // Computed after the model number is final, but before the QS panel step below, which
            // can still replace it.
            ShowOblaniaWiring = ReportUtilities.ShowOblaniaWiring(ModelNumber, enclosureDevice);
            // Must stay after the name fields are set, because it builds NameWithParentArea from
            // ParentAreaName.
            PopulateQSPS30PanelContextDeviceInfo(enclosureDevice);
        }

        #endregion Private Methods
        #region Overridden methods

        public override bool Equals(object obj)
        {
            DeviceLocationControlIntentItem deviceIntentItem = obj as DeviceLocationControlIntentItem;
            // Name, area names and Quantity take no part, so identical items in different rooms
            // are equal and can be grouped into one row.
            if (deviceIntentItem != null && ModelNumber == deviceIntentItem.ModelNumber &&
                deviceIntentItem.Description == Description &&
                deviceIntentItem.HexColorValue == HexColorValue && deviceIntentItem.FaceplateModelNumber == FaceplateModelNumber && deviceIntentItem.FaceplateDescription == FaceplateDescription)
            {
                // Only this item's IsItemForRiser is checked. Block keys are compared only when
                // both items have a block, so a missing block on either side does not block a
                // match.
                if (!IsItemForRiser || (deviceIntentItem.IsEmergency == IsEmergency && deviceIntentItem.ShowOblaniaWiring == ShowOblaniaWiring &&
                    (BlockInfo == null || deviceIntentItem.BlockInfo == null || BlockInfo.ModelNumberKey == deviceIntentItem.BlockInfo.ModelNumberKey)))
                {
                    // Uses this item's flag only; with it on, children must match in the same
                    // order with their own Equals.
                    if (CheckChildDevicesForEquality)
                    {
                        if (deviceIntentItem.childDevices.SequenceEqual(childDevices))
                            return true;
                    }
                    else
                        return true;
                }
            }
            return false;
        }

        public override int GetHashCode()
        {
            if (this.hashCode == null)
            {
                // Uses the same fields as Equals, with child hash codes written out as decimal
                // text, so equal children give equal strings.
                string stringToHashcode = ModelNumber + Description + HexColorValue + FaceplateModelNumber + FaceplateDescription + (CheckChildDevicesForEquality ? string.Concat(childDevices.Select(item => item.GetHashCode())) : string.Empty);
                if (this.IsItemForRiser)
                {
                    // Adds the flags as text ("True" or "False") and the block key, matching the
                    // extra fields Equals checks for riser items.
                    stringToHashcode = stringToHashcode + this.IsEmergency;
                    stringToHashcode = stringToHashcode + this.ShowOblaniaWiring;
                    if (this.BlockInfo != null)
                    {
                        stringToHashcode += this.BlockInfo.ModelNumberKey;
                    }
                }
                this.hashCode = stringToHashcode.GetHashCode();
            }
            return this.hashCode.Value;
        }

        public int GetUniqueKey()
        {
            if (this.uniqueKey == null)
            {
                // Same as the hash but also includes Name and ParentAreaName, so identical items
                // in different rooms get different keys.
                string stringToHashcode = ModelNumber + Description + HexColorValue + FaceplateModelNumber + Name + ParentAreaName + FaceplateDescription + string.Concat(childDevices.Select(item => item.GetHashCode()));
                if (this.IsItemForRiser)
                {
                    stringToHashcode = stringToHashcode + this.IsEmergency;
                    stringToHashcode = stringToHashcode + this.ShowOblaniaWiring;
                    if (this.BlockInfo != null)
                    {
                        stringToHashcode += this.BlockInfo.ModelNumberKey;
                    }
                }
                this.uniqueKey = stringToHashcode.GetHashCode();
            }
            return this.uniqueKey.Value;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Quantity: " + Quantity.ToString());
            sb.AppendLine("Description: " + Description);
            // Prints nothing after the label when there is no block.
            sb.AppendLine("BlockName: " + BlockInfo?.ToString());
            foreach (DeviceControlIntentItem device in childDevices)
            {
                sb.AppendLine("Child: " + device.ToString());
            }
            return sb.ToString();
        }

        #endregion Overridden methods
    }
}
