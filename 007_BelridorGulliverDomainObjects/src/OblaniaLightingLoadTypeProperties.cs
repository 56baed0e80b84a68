/*
 * Keeps a smart-lamp fixture's kind, its owner fixture's load type, wattage, size, optional
 * styling object and manufacturer model number consistent with one another, and saves and loads
 * them. Changing the fixture type, load type or size runs one shared update path. That path
 * corrects the load type, rebuilds the styling object, picks a valid wattage and size, and
 * recomputes the model number. Model numbers come either from a builder chosen by fixture type ID
 * or from a lazily built static map keyed by fixture type and load type. The styling objects call
 * back into this class when their own values change, so the model number and wattage stay current.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.CyteMex;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Load-type properties for smart-lamp fixtures; most changes here are pushed onto OwnerFixture
    /// (load type, voltage, model number, size) rather than held locally.
    /// </summary>
    [BelridorLogging]
    class OblaniaLightingLoadTypeProperties : LightingLoadTypeProperties
    {
        private static ILogger<OblaniaLightingLoadTypeProperties> Log => BelridorLogging<OblaniaLightingLoadTypeProperties>.Log;

        /// <summary>
        /// Current fixture type; written directly (bypassing the setter) when loading or forcing a
        /// value, so that no dependent updates run.
        /// </summary>
        private SmartLampFixtureType fixtureType;
        /// <summary>
        /// Styling object for the current fixture type; null for types that have no configurable
        /// styling.
        /// </summary>
        private OblaniaFixtureProperties oblaniaFixtureProperties;
        /// <summary>
        /// Cached product info; refreshed on load and when the fixture type changes while the load
        /// type stays valid.
        /// </summary>
        private SmartLampInfo smartLampInfo;
        /// <summary>
        /// Static cache shared by all instances, built on first use and cleared by
        /// ClearDefaultManufacturerModelsMap.
        /// </summary>
        private static Dictionary<(SmartLampFixtureType FixtureType, LoadType LoadType), string> defaultManufacturerModels = null;
        /// <summary>
        /// Template for the Orluna line on 120 V or 277 V supply; the '#' is replaced by a
        /// product-type code in GetOrlunaLightModelNumber.
        /// </summary>
        private const string Orluna120VAnd277VModelNumber = "#-xE[12]OTT1xx";
        private const string OrlunaFloorwash120VAnd277VModelNumber = "UN-PE1OTT1xx";
        /// <summary>
        /// Wattages forced for the A20 and S30/S38 types under the RaniaOblaniaLamp load type,
        /// whether or not they appear in that type's wattage list.
        /// </summary>
        private static uint RaniaA20DefaultWattage = 8;
        private static uint RaniaS30AndS38DefaultWattage = 14;

        /// <summary>
        /// Physical high and low ends start from the owner fixture's load type and are set again
        /// whenever the fixture type changes.
        /// </summary>
        public OblaniaLightingLoadTypeProperties(Fixture fixture) : base(fixture)
        {
            physicalHighEnd = LoadTypeDefaultValues.GetPhysicalHighEnd(fixture.LoadType).Value;
            physicalLowEnd = LoadTypeDefaultValues.GetPhysicalLowEnd(fixture.LoadType).Value;
        }

        public SmartLampFixtureType FixtureType
        {
            get { return fixtureType; }
            // Only a real change triggers work; the previous type is passed on so that a model
            // number that was the old type's default can be recognised and replaced.
            private set
            {
                if (fixtureType != value)
                {
                    var oldFixturetype = fixtureType;
                    fixtureType = value;
                    UpdateFixtureTypeDependentProperties(oldFixturetype);
                    LoadTypePropertyHasChanged(nameof(FixtureType));
                }
            }
        }

        public OblaniaFixtureProperties OblaniaFixtureProperties
        {
            get { return oblaniaFixtureProperties; }
            // Two notifications are raised because OblaniaLightBarFixtureProperties is a view of
            // this same object.
            private set
            {
                oblaniaFixtureProperties = value;
                LoadTypePropertyHasChanged(nameof(OblaniaFixtureProperties));
                LoadTypePropertyHasChanged(nameof(OblaniaLightBarFixtureProperties));
            }
        }

        /// <summary>
        /// Null unless the styling object is a light-bar one, which is the case only for fixture
        /// type ID 16 in GetFixtureProperties.
        /// </summary>
        public OblaniaLightBarFixtureProperties OblaniaLightBarFixtureProperties
        {
            get { return OblaniaFixtureProperties as OblaniaLightBarFixtureProperties; }
        }

        public override LoadTypePropertiesType LoadTypePropertiesType
        {
            get { return LoadTypePropertiesType.OblaniaLighting; }
        }

        /// <summary>
        /// returns the SmartLampInfo for this Fixture
        /// if it can not be found for the current Channel Settings, returns SmartLampInfo for Robin (by default)
        /// The LoadType of the OwnerFixture is compared with the SupportedLoadType to figure out which SmartLampInfo is applicable.
        /// </summary>
        public SmartLampInfo SmartLampInfo
        {
            get
            {
                // Lazily fills the cache; the fallback keeps callers that read ModelInfo from
                // getting null when no info matches the current type and load type.
                if (smartLampInfo == null)
                {
                    smartLampInfo = GetSmartLampInfo(OwnerFixture.LoadType) ?? ProductInfoHelper.FilteredSmartLampInfos.FirstOrDefault(fp => fp.FixtureProductType == SmartLampFixtureType.RobinBulb);
                }
                return smartLampInfo;
            }
        }

        public LinearLampInfo LinearLampInfo
        {
            get
            {
                return GetLinearLampInfo();
            }
        }

        /// <summary>
        /// Built once per process and reused; changes to the filtered product infos or the product
        /// type show up only after ClearDefaultManufacturerModelsMap.
        /// </summary>
        private static Dictionary<(SmartLampFixtureType FixtureType, LoadType LoadType), string> DefaultManufacturerModels
        {
            get
            {
                if (defaultManufacturerModels == null)
                {
                    defaultManufacturerModels = GetFixtureTypeLoadTypeToModelNumberMap();
                }

                return defaultManufacturerModels;
            }
        }

        public override bool IsCloneOf(LoadTypePropertiesBase target)
        {
            bool isCloneOf = false;

            // The target must be of this class, because the cast throws otherwise; the result is
            // true only when base fields, fixture type and styling (both null, or equal) all
            // match.
            OblaniaLightingLoadTypeProperties oblaniaLampingLoadTypeProperties = (OblaniaLightingLoadTypeProperties)target;
            if (base.IsCloneOf(target))
            {
                isCloneOf = oblaniaLampingLoadTypeProperties.FixtureType == FixtureType && 
                    ((oblaniaLampingLoadTypeProperties.OblaniaFixtureProperties == null && 
                    this.OblaniaFixtureProperties == null) || 
                    this.OblaniaFixtureProperties?.Equals(oblaniaLampingLoadTypeProperties.OblaniaFixtureProperties) == true);
            }
            return isCloneOf;
        }

        public override void CopySingleChildProperty(LoadTypePropertiesBase target)
        {
            var targetOblaniaLightingLoadTypeProperties = (OblaniaLightingLoadTypeProperties)target;
            // Setting the fixture type first matters: if it differs, the target's setter rebuilds
            // its styling object for the new type, and the next line then copies the styling into
            // that fresh object.
            targetOblaniaLightingLoadTypeProperties.FixtureType = FixtureType;
            targetOblaniaLightingLoadTypeProperties.OblaniaFixtureProperties?.CopyProperties(OblaniaFixtureProperties);
            base.CopySingleChildProperty(target);
        }

        public override void CopyProperties(LoadTypePropertiesBase sourceObject)
        {
            base.CopyProperties(sourceObject);
            // Same order as the single-property copy: base values, then fixture type (which may
            // rebuild the styling object), then the styling values.
            OblaniaLightingLoadTypeProperties sourceOblaniaLightingLoadTypeProperties = (OblaniaLightingLoadTypeProperties)sourceObject;
            FixtureType = sourceOblaniaLightingLoadTypeProperties.FixtureType;
            OblaniaFixtureProperties?.CopyProperties(sourceOblaniaLightingLoadTypeProperties.OblaniaFixtureProperties);
        }

        internal override void WriteProperties(IWriter writer)
        {
            base.WriteProperties(writer);
            // The type is stored by its numeric ID, which InitializeFromDatabase turns back with
            // SmartLampFixtureType.FromID.
            writer.Write("FixtureInfoID", (uint)fixtureType.ID);           
            if (OblaniaFixtureProperties != null)
            {
                OblaniaFixtureProperties.WriteProperties(writer);
            }
            else
            {
                // An empty string is written so the column is always present; on load, a blank
                // value leaves the styling object unset.
                writer.Write("ConfigurableFixtureProperties", string.Empty);
            }
        }

        /// <summary>
        /// Writes the same empty styling placeholder for callers that have no instance to write.
        /// </summary>
        internal static void WriteNullProperties(IWriter writer)
        {
            writer.Write("ConfigurableFixtureProperties", string.Empty);
        }

        internal override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            base.InitializeFromDatabase(reader);

            // A missing ID keeps the current fixture type; fields are set directly so no change
            // notifications or dependent updates run while loading.
            uint? fixtureInfoID = reader.GetUInt32("FixtureInfoID");
            if (fixtureInfoID.HasValue)
            {
                fixtureType = SmartLampFixtureType.FromID((int)fixtureInfoID);
            }

            // Styling is parsed only for types that support it and only from a non-blank string,
            // with the model and wattage callbacks attached so later edits update the fixture.
            if (fixtureType.IsAestheticSupported())
            {
                string oblaniaLightingPropertiesString = reader.GetString("ConfigurableFixtureProperties");
                if (!string.IsNullOrWhiteSpace(oblaniaLightingPropertiesString))
                {
                    oblaniaFixtureProperties = GetFixtureProperties(fixtureType, updateManufacturerModelAction: () => UpdateDefaultManufacturerModel(), updateWattageAction: UpdateLampWattage);
                    oblaniaFixtureProperties.InitializeFromDatabase(oblaniaLightingPropertiesString);
                }
            }

            // Refreshed after the fixture type is known, because the lookup matches on both
            // fixture type and load type.
            smartLampInfo = GetSmartLampInfo(OwnerFixture.LoadType);
        }

        internal void InitializeFromCSVFile(Dictionary<string, string> propertiesMap)
        {
            // For fixture types that have no styling object this yields null, and the
            // null-conditional call then skips reading the CSV map.
            oblaniaFixtureProperties = GetFixtureProperties(fixtureType, updateManufacturerModelAction: () => UpdateDefaultManufacturerModel(), updateWattageAction: UpdateLampWattage);
            oblaniaFixtureProperties?.InitializeFromCSVFile(propertiesMap);
        }

        internal IEnumerable<int> GetAvailableFixtureLengths()
        {
            return SmartLampDataProvider.GetFixtureLengths(fixtureType);
        }

        /// <summary>
        /// Runs after the owner's load type changes: it sets full dimming, refreshes the
        /// controllers, and makes the fixture type fit the new load type.
        /// </summary>
        internal override void UpdateLoadDependentProperties(PhaseControl? phaseControl = null)
        {
            base.UpdateLoadDependentProperties(phaseControl);

            DimmingRange = DimmingRangeType.Full;

            OwnerFixture.UpdateAvailableFixtureControllers();

            // User-defined fixtures take the first available integrated control as their
            // controller.
            if (OwnerFixture.IsUserDefined && OwnerFixture.AvailableIntegratedControls.Any())
            {
                OwnerFixture.FixtureControllerModelInfo = OwnerFixture.AvailableIntegratedControls.First().Key;
            }

            //update FT based on LT
            IEnumerable<SmartLampFixtureType> availableFixtureTypes = SmartLampFixtureTypeExtensionMethods.GetFixtureTypes(OwnerFixture.LoadType, false);
            SmartLampFixtureType oldFixturetype = fixtureType;

            // Resetting the model number must happen before the type switch, because it checks
            // whether the old type supports a calculated model number.
            if (!availableFixtureTypes.Contains(fixtureType))
            {
                ResetModelNumberIfConfigurableProduct();
                fixtureType = SmartLampFixtureTypeExtensionMethods.DefaultSmartLampFixtureType(OwnerFixture.LoadType);

                // Channel voltages are left as they are; any other voltage that the new type
                // cannot use is replaced by the first compatible project voltage, or by the
                // default value if there is none.
                if (OwnerFixture.Voltage != VoltageTypes.Channel1 && 
                    OwnerFixture.Voltage != VoltageTypes.Channel2 && 
                    !ProductInfoHelper.GetProjectVoltagesCompatibleWithSmartLamp(fixtureType).Contains(OwnerFixture.Voltage))
                {
                    OwnerFixture.Voltage = ProductInfoHelper.GetProjectVoltagesCompatibleWithSmartLamp(fixtureType).FirstOrDefault();
                }

                LoadTypePropertyHasChanged(nameof(FixtureType));
            }

            //update depependent properties
            UpdateFixtureTypeDependentProperties(oldFixturetype);
        }

        /// <summary>
        /// The size is part of some calculated model numbers and of the light-bar wattage, so both
        /// are recomputed after the base handles the new size.
        /// </summary>
        protected override void OnSizeUpdated()
        {
            base.OnSizeUpdated();
            UpdateDefaultManufacturerModel();
            UpdateLampWattage();
        }

        /// <summary>
        /// Returns the previous value for FixtureType, for example for undo, and null for any other
        /// property name, which is ignored.
        /// </summary>
        internal object SetPropertyInternal(string propertyName, object propertyValue)
        {
            object oldValue = null;
            if (propertyName == nameof(FixtureType))
            {
                oldValue = FixtureType;
                SmartLampFixtureType newFixtureType = (SmartLampFixtureType)propertyValue;
                if (FixtureType != newFixtureType)
                {
                    // Clearing a calculated model number first means that, if the new type has no
                    // calculated number, UpdateDefaultManufacturerModel sees an empty model and
                    // assigns the new type's default.
                    ResetModelNumberIfConfigurableProduct();
                    FixtureType = newFixtureType;
                }
            }
            return oldValue;
        }

        /// <summary>
        /// Forces the type without load-type, wattage, size or model updates; propertyName is not
        /// used.
        /// </summary>
        internal void SetPropertyInternalForFixtureType(string propertyName, object propertyValue)
        {
            fixtureType = (SmartLampFixtureType)propertyValue;
            LoadTypePropertyHasChanged(nameof(FixtureType));
        }

        internal SmartLampFixtureType GetFixtureTypeFromString(string fixtureTypeString)
        {
            // A match is found by exact key; when none is found, FirstOrDefault returns a default
            // pair, which is reported as SmartLampFixtureType.None.
            var fixtureTypeDetails = SmartLampFixtureTypeExtensionMethods.GetSortedFixtureTypes().FirstOrDefault(type => type.Key == fixtureTypeString);
            if (fixtureTypeDetails.Equals(default(KeyValuePair<string, SmartLampFixtureType>)))
            {
                return SmartLampFixtureType.None;
            }

            return fixtureTypeDetails.Value;
        }

        internal Belridor.Gulliver.Infrastructure.DomainObjectFramework.LoadType GetNewLoadType(SmartLampFixtureType fixtureType)
        {
            // Only load types valid on the current channel are considered; GetLoadTypeForOblaniaLamp
            // then picks a legacy one or the first one.
            return GetLoadTypeForOblaniaLamp(SmartLampFixtureTypeExtensionMethods.GetLoadTypes(fixtureType).Where(loadType => loadType.IsValidWithCurrentChannel()));
        }

        /// <summary>
        /// The next read of DefaultManufacturerModels rebuilds the map from current product infos
        /// and configuration.
        /// </summary>
        internal static void ClearDefaultManufacturerModelsMap()
        {
            defaultManufacturerModels = null;
        }

        /// <summary>
        /// Types with a calculated model number always overwrite the model. Other types replace it
        /// only when it is empty or still equals the old type's default, which keeps a model number
        /// the user typed. Callbacks pass no old type, so for them only an empty model is filled.
        /// </summary>
        private void UpdateDefaultManufacturerModel(SmartLampFixtureType oldFixtureType = null)
        {
            if (FixtureType.DoesSupportCalculatedMfgModelNumber())
            {
                OwnerFixture.ManufacturerModel = GetCalculatedModelNumber(FixtureType);
            }
            else if (string.IsNullOrEmpty(OwnerFixture.ManufacturerModel) ||
                     IsFixtureModelNumberDefault(oldFixtureType, OwnerFixture.ManufacturerModel))
            {
                OwnerFixture.ManufacturerModel = GetDefaultModelNumber(fixtureType, OwnerFixture.LoadType);
            }
        }

        /// <summary>
        /// True when the model equals the old type's description or any map value for the old type
        /// under any load type; a null or None old type never counts as default.
        /// </summary>
        private static bool IsFixtureModelNumberDefault(SmartLampFixtureType oldFixtureType, string previousModelNumber)
        {
            return oldFixtureType != null && 
                   oldFixtureType != SmartLampFixtureType.None &&
                   (oldFixtureType.GetDescription() == previousModelNumber || DefaultManufacturerModels.Any(map => map.Key.FixtureType == oldFixtureType && map.Value == previousModelNumber));
        }

        private SmartLampInfo GetSmartLampInfo(LoadType loadType)
        {
            return ProductInfoHelper.FilteredSmartLampInfos.FirstOrDefault(fp => fp.FixtureProductType == FixtureType && fp.SupportedLoadType == loadType);     
        }

        private LinearLampInfo GetLinearLampInfo()
        {
            return ProductInfoHelper.GetFilteredLinearLampInfos().FirstOrDefault(fp => fp.FixtureProductType == FixtureType);
        }

        /// <summary>
        /// Only LightBarSlim derives wattage from size: wattage per inch for the lens style times
        /// Size. For example 2.5 × 48 = 120; Math.Round rounds midpoints to even, so 62.5 becomes
        /// 62.
        /// </summary>
        private void UpdateLampWattage()
        {
            if (FixtureType == SmartLampFixtureType.LightBarSlim && OblaniaLightBarFixtureProperties != null)
            {
                LampWattage = (uint)Math.Round(OblaniaLightBarFixtureProperties.GetWattagePerInchForLensStyle() * Size);
            }
        }

        /// <summary>
        /// Order matters. The load type is corrected first, since physical ends, SmartLampInfo and
        /// wattages depend on it. Then a new styling object replaces the old one, so previous
        /// styling is dropped. The model number is updated before the size is checked.
        /// </summary>
        private void UpdateFixtureTypeDependentProperties(SmartLampFixtureType oldFixturetype)
        {
            IEnumerable<Belridor.Gulliver.Infrastructure.DomainObjectFramework.LoadType> availableLoadTypes = SmartLampFixtureTypeExtensionMethods.GetLoadTypes(fixtureType);

            if (availableLoadTypes.Contains(OwnerFixture.LoadType) == false)
            {
                // The owner's load type is set through its internal setter.
                var newLoadType = GetLoadTypeForOblaniaLamp(availableLoadTypes);
                Belridor.Gulliver.Infrastructure.DomainObjectFramework.LoadType loadType = newLoadType;
                OwnerFixture.SetPropertyInternal(nameof(this.OwnerFixture.LoadType), loadType);
            }
            else if(OwnerFixture.LoadType != Belridor.Gulliver.Infrastructure.DomainObjectFramework.LoadType.OblaniaLamp)
            {
                smartLampInfo = GetSmartLampInfo(OwnerFixture.LoadType);
            }

            PhysicalLowEnd = LoadTypeDefaultValues.GetPhysicalLowEnd(OwnerFixture.LoadType).Value;
            PhysicalHighEnd = LoadTypeDefaultValues.GetPhysicalHighEnd(OwnerFixture.LoadType).Value;
            // The styling object is recreated on every call, even when the fixture type did not
            // change.
            oblaniaFixtureProperties = GetFixtureProperties(fixtureType, updateManufacturerModelAction: () => UpdateDefaultManufacturerModel(), updateWattageAction: UpdateLampWattage);

            if (FixtureType != SmartLampFixtureType.LightBarSlim)
            {
                IEnumerable<uint> wattages = SmartLampFixtureTypeExtensionMethods.GetFixtureWattages(fixtureType);
                // RaniaOblaniaLamp always gets its type-specific default; other load types keep
                // their wattage if it is listed, otherwise they take the highest listed wattage,
                // or 0 when the list is empty.
                if (OwnerFixture.LoadType == Belridor.Gulliver.Infrastructure.DomainObjectFramework.LoadType.RaniaOblaniaLamp)
                {
                    LampWattage = GetRaniaDefaultWattage(fixtureType, wattages);
                }
                else if (wattages.Contains(LampWattage) == false)
                {
                    LampWattage = wattages.OrderByDescending(w => w).FirstOrDefault();
                }
            }
            UpdateDefaultManufacturerModel(oldFixturetype);
            IEnumerable<int> availableFixtureLengths = GetAvailableFixtureLengths();
            // An unlisted size becomes the first available length, or 0 when none exist; light
            // bars with a still-valid size recompute wattage here, because that branch is skipped
            // when the size is reset.
            if (availableFixtureLengths.Contains(Size) == false)
            {
                Size = availableFixtureLengths.FirstOrDefault();
            }
            else if(FixtureType == SmartLampFixtureType.LightBarSlim)
            {
                UpdateLampWattage();
            }
        }

        private static uint GetRaniaDefaultWattage(SmartLampFixtureType fixtureType, IEnumerable<uint> availableWattages)
        {
            // Starts from the highest listed wattage, or 0 if none, and the A20 and S30/S38
            // constants replace it.
            uint defaultWattage = availableWattages.OrderByDescending(w => w).FirstOrDefault();
            if (fixtureType == SmartLampFixtureType.A20)
            {
                defaultWattage = RaniaA20DefaultWattage;
            }
            else if (fixtureType == SmartLampFixtureType.S30 || fixtureType == SmartLampFixtureType.S38)
            {
                defaultWattage = RaniaS30AndS38DefaultWattage;
            }
            return defaultWattage;
        }

        /// <summary>
        /// Smart-lamp entries come first, then linear-lamp entries. Within each source, TryAdd
        /// keeps the first model for a repeated key. A key present in both sources makes
        /// ToDictionary throw.
        /// </summary>
        private static Dictionary<(SmartLampFixtureType, LoadType), string> GetFixtureTypeLoadTypeToModelNumberMap()
        {
            var smartLampManufacturerModelCodeMap = new Dictionary<(SmartLampFixtureType, LoadType), string>();
            foreach (SmartLampInfo d in ProductInfoHelper.FilteredSmartLampInfos)
            {
                // OmnikeetRGBWW in those product types uses the fixture type's own manufacturer
                // code instead of the product model base.
                if (d.FixtureProductType == SmartLampFixtureType.OmnikeetRGBWW && GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                {
                    smartLampManufacturerModelCodeMap.TryAdd((d.FixtureProductType, d.SupportedLoadType), d.FixtureProductType.GetManufacturerModelCode());
                }
                else
                {
                    smartLampManufacturerModelCodeMap.TryAdd((d.FixtureProductType, d.SupportedLoadType), d.ModelInfo.BelridorModelNumberBase);
                }
            }

            var linearManufacturerModelCodeMap = new Dictionary<(SmartLampFixtureType, LoadType), string>();
            foreach (LinearLampInfo d in ProductInfoHelper.GetFilteredLinearLampInfos())
            {
                linearManufacturerModelCodeMap.TryAdd((d.FixtureProductType, d.LoadType), d.ModelInfo.BelridorModelNumberBase);
            }

            var defaultManufacturerModelsMap = smartLampManufacturerModelCodeMap.Concat(linearManufacturerModelCodeMap).ToDictionary(kv => kv.Key, kv => kv.Value);
        
            return defaultManufacturerModelsMap;
        }

        private string GetLightBarSlimModelNumber()
        {
            if (OblaniaLightBarFixtureProperties == null)
            {
                return string.Empty;
            }

            // int.MaxValue stands for an unset length and is written as XX; the number is built
            // from a fixed prefix, the lens style code, the trim code, the size and a fixed
            // suffix.
            string sizeStr = Size == int.MaxValue ? "XX" : Size.ToString();
            return $"{"CM-LS0"}" +
                   $"{OblaniaLightBarFixtureProperties.LensStyle.GetModelNumberString()}" +
                   $"{OblaniaLightBarFixtureProperties.Trim.GetModelNumberString()}{sizeStr}WW";
        }

        private string GetL3IL4RModelNumber()
        {
            // The last four characters of the default number are replaced by the lead length. A
            // Size of 130 gives 130 / 12 = 10 by integer division, formatted "0010"; a Size of 0
            // keeps the default number unchanged.
            string modelNumber = GetDefaultModelNumber(fixtureType, OwnerFixture.LoadType);
            if (Size == 0)
            {
                return modelNumber;
            }

            string leadLength = (Size / 12).ToString("D4");

            // -1021L3 or -L3 replace last 4 digits as lead
            return modelNumber.Substring(0, modelNumber.Length - 4) + leadLength;
        }

        private string GetRobinLampModelNumber()
        {
            // Without a RobinFixtureProperties styling object, there is nothing to build from, so
            // an empty model is returned.
            if (!(OblaniaFixtureProperties is RobinFixtureProperties robinProperties))
            {
                return string.Empty;
            }

            if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
            {
                return string.Format(
                    "RRL-{0}{1}-TW",
                    robinProperties.FormFactor.GetModelNumberString(),
                    robinProperties.Trim.GetModelNumberString());
            }

            // for HomeWorks and RoomReadyLightingTouch we use the prefix HWL
            string defaultModelNumber = GetDefaultModelNumber(fixtureType, OwnerFixture.LoadType);
            string productPrefix = GulliverConfiguration.Instance.ProductType.IsQuantumResiProduct() ? "HWL" : "CM";
            // Keeps everything from the first '-' in the default number and swaps the prefix
            // before it; for a default of "AB-XYZ" the result is "HWL-XYZ" for Quantum residential
            // products or "CM-XYZ" otherwise.
            return $"{productPrefix}{defaultModelNumber.AsSpan(defaultModelNumber.IndexOf('-'))}";
        }

        private string GetOrlunaLightModelNumber()
        {
            // The voltage comes from the project's selected location, not from this fixture's own
            // voltage.
            VoltageTypes voltage = Project.Instance.SelectedLocationMostCommonVoltage;
            if (voltage.IsCompatibleWithVoltage(VoltageTypes.Wired120VoltsAC) ||
                voltage.IsCompatibleWithVoltage(VoltageTypes.Wired277VoltsAC))
            {
                string motionDetectionCharacter;
                switch (GulliverConfiguration.Instance.ProductType)
                {
                    case ProductType.RadioRA2:
                        motionDetectionCharacter = "RR";
                        break;
                    case ProductType.QuantumResi:
                        motionDetectionCharacter = "HW";
                        break;
                    case ProductType.QuantumHomeWorks:
                    case ProductType.QuantumRoomReadySceneControlLine:
                    case ProductType.RoomReady:
                        motionDetectionCharacter = "CM";
                        break;
                    default:
                        motionDetectionCharacter = string.Empty;
                        break;
                }
                // Unlisted product types replace '#' with an empty string, so the template loses
                // that character.
                return Orluna120VAnd277VModelNumber.Replace("#", motionDetectionCharacter);
            }

            string defaultModelNumber = GetDefaultModelNumber(fixtureType, OwnerFixture.LoadType);
            string controlProtocolCharacter;
            switch (GulliverConfiguration.Instance.ProductType)
            {
                case ProductType.RadioRA2:
                    controlProtocolCharacter = "R";
                    break;
                case ProductType.QuantumResi:
                    controlProtocolCharacter = "H";
                    break;
                case ProductType.QuantumHomeWorks:
                case ProductType.QuantumRoomReadySceneControlLine:
                case ProductType.RoomReady:
                    controlProtocolCharacter = "C";
                    break;
                default:
                    controlProtocolCharacter = string.Empty;
                    break;
            }
            // On other voltages the default model number's '#' takes a single-letter code; other
            // product types remove it.
            return defaultModelNumber.Replace("#", controlProtocolCharacter);        
        }

        private string GetOrlunaFloorwashLightModelNumber()
        {
            VoltageTypes voltage = Project.Instance.SelectedLocationMostCommonVoltage;
            if (voltage.IsCompatibleWithVoltage(VoltageTypes.Wired120VoltsAC) ||
                voltage.IsCompatibleWithVoltage(VoltageTypes.Wired277VoltsAC))
            {
                return OrlunaFloorwash120VAnd277VModelNumber;
            }
            else
            {
                return GetDefaultModelNumber(fixtureType, OwnerFixture.LoadType);
            }
        }

        private string GetTapeLightModelNumber()
        {
            // Kit ordering uses the default model number; otherwise it uses the tape accessory's
            // model number, taken from the first optional model of that kind in SmartLampInfo.
            return PreferenceHelper.GetOrderingPreference(OwnerFixture.LoadType, OwnerFixture.FixtureProductType, Singleton<PreferenceManager>.Instance) ==
                   PreferenceEnumerations.DeviceOrderingPreference.Kit
                ? GetDefaultModelNumber(fixtureType, OwnerFixture.LoadType)
                : ModelInfoController.GetController().GetModelInfo(SmartLampInfo.ModelInfo.AvailableOptionalModelInfoList
                    .First(opt => opt.AvailableOptionalModelType == AvailableOptionalModelType.Oblania_Accessory_Tape)
                    .AvailableOptionalModelInfoId).BelridorModelNumberBase;
        }

        private string GetCalculatedModelNumber(SmartLampFixtureType fixtureType)
        {
            // Chooses a builder by fixture type ID; unlisted IDs give an empty string, which
            // UpdateDefaultManufacturerModel then stores as the model.
            switch (fixtureType.ID)
            {
                case 16:
                    return GetLightBarSlimModelNumber();
                case 3:
                    return GetL3IL4RModelNumber();
                case 2:
                    return GetL3IL4RModelNumber();
                case 22:
                    return GetTapeLightModelNumber();
                case 19:
                    return GetTapeLightModelNumber();
                case 17:
                    return GetRobinLampModelNumber();
                case 25:
                    return GetOrlunaLightModelNumber();
                case 26:
                    return GetOrlunaFloorwashLightModelNumber();
                default:
                    return string.Empty;
            }
        }

        // for Quantum Oblania Lamps we use OblaniaLamp load type. For legacy KNET based Oblania lamps we use OblaniaLampLegacyKNET. 
        public Belridor.Gulliver.Infrastructure.DomainObjectFramework.LoadType GetLoadTypeForOblaniaLamp(IEnumerable<Belridor.Gulliver.Infrastructure.DomainObjectFramework.LoadType> loadTypes)
        {
            Belridor.Gulliver.Infrastructure.DomainObjectFramework.LoadType loadType;

            // Legacy status follows the owner's current load type; First throws if no candidate
            // matches.
            if (OwnerFixture.LoadType.IsLegacyKNET())
            {
                loadType = loadTypes.First(x => x.IsLegacyOblania());
            }
            else
            {
                loadType = loadTypes.First();
            }

            return loadType;
        }

        internal override bool CanChangeToCompatibleVoltageType()
        {
            // Only a LightBarSlim on the OblaniaLightbar load type refuses a compatible voltage
            // change.
            return !(FixtureType == SmartLampFixtureType.LightBarSlim
                                    && OwnerFixture.LoadType == Belridor.Gulliver.Infrastructure.DomainObjectFramework.LoadType.OblaniaLightbar);
        }

        private static string GetDefaultModelNumber(SmartLampFixtureType fixtureType, Belridor.Gulliver.Infrastructure.DomainObjectFramework.LoadType loadType)
        {
            string defaultModelNumber = null;
            (SmartLampFixtureType FixtureType, Belridor.Gulliver.Infrastructure.DomainObjectFramework.LoadType LoadType) lookUpKey = (fixtureType, loadType);
            
            // Falls back to the fixture type's description when the map has no entry, and to null
            // when fixtureType itself is null.
            if (DefaultManufacturerModels.TryGetValue(lookUpKey, out string modelNumber))
            {
                defaultModelNumber = modelNumber;
            }
            
            defaultModelNumber ??= fixtureType?.GetDescription();

            return defaultModelNumber;
        }

        private void ResetModelNumberIfConfigurableProduct()
        {
            // Checks the current (old) type; the empty value is written without validation so that
            // the coming type change can fill it.
            if (FixtureType.DoesSupportCalculatedMfgModelNumber())
            {
                OwnerFixture.SetPropertyInternalWithoutValidation(nameof(OwnerFixture.ManufacturerModel), string.Empty);
            }
        }

        private static OblaniaFixtureProperties GetFixtureProperties(SmartLampFixtureType fixtureType, Action updateManufacturerModelAction, Action updateWattageAction)
        {
            // Only IDs 16 and 17 have styling objects; the light-bar one also gets the wattage
            // callback because its lens style affects wattage. Any other ID returns null.
            switch (fixtureType.ID)
            {
                case 16:
                    return new OblaniaLightBarFixtureProperties(updateManufacturerModelAction, updateWattageAction);

                case 17:
                    return new RobinFixtureProperties(updateManufacturerModelAction);
            }

            return null;
        }
    }
}
