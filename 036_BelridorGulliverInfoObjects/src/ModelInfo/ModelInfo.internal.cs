/*
 * Holds the parts of ModelInfo that look up, on demand, data tied to one product model: driver and
 * power limits, images, list prices, outputs, sensors and LEDs, counterparts for other faceplate
 * systems and openings, power supplies, and localized model numbers and descriptions. Most lookups
 * query the database once per instance by Id and keep the rows in instance fields, so later calls
 * answer from memory. Images go through a process-wide cache and resource manager held by
 * ModelInfoResourceManager; these must be created before any image lookup, and access to them goes
 * through a shared lock. Fetch and CreateNew put whole ModelInfo objects into the controller's
 * object cache, so each Id maps to one shared instance.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using IImageSource = System.Windows.Media.ImageSource;
using I18N = Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public partial class ModelInfo
    {
        #region Internal Member functions
        /// <summary>
        /// Returns one of three kinds of result: -1 when no ballast is given or the ballast has no
        /// driver limit, null when a limit exists but no matching power lookup is found, and
        /// otherwise the lookup's MaximumPower read as a driver count.
        /// </summary>
        internal double? GetMaximumDrivers(VoltageTypes voltageType, ModelInfo ballastInfo)
        {
            double? maximumDrivers = null;

            if ((ballastInfo != null) && (ballastInfo.BallastInfo.HasDriverLimit == true))
                {                    
                    // The ballast's own model is passed through so that the lookup can match
                    // entries specific to that ballast.
                    var compatiblePowerLookupInfo = GetCompatiblePowerLookupInfo(voltageType, PowerUnitType.Ballasts, ballastInfo);

                    if (compatiblePowerLookupInfo != null)
                    {
                        maximumDrivers = compatiblePowerLookupInfo.MaximumPower;
                    }
                }            
            else
            {
                // -1 means "no limit" to callers, which is different from null, meaning "limit
                // unknown".
                maximumDrivers = -1;
            }

            return maximumDrivers;
        }

        /// <summary>
        /// Same three-way result as GetMaximumDrivers (-1 for no limit, null for no match,
        /// otherwise MaximumPower), but the lookup is narrowed to one load type.
        /// </summary>
        internal double? GetMaximumDriversForLoadType(VoltageTypes voltageType, ModelInfo ballastInfo, LoadType loadType)
        {
            double? maximumDrivers = null;

            if ((ballastInfo != null) && (ballastInfo.BallastInfo.HasDriverLimit == true))
            {
                var compatiblePowerLookupInfo = GetCompatiblePowerLookupInfo(voltageType, PowerUnitType.Ballasts, loadType, ballastInfo);

                if (compatiblePowerLookupInfo != null)
                {
                    maximumDrivers = compatiblePowerLookupInfo.MaximumPower;
                }
            }
            else
            {
                maximumDrivers = -1;
            }

            return maximumDrivers;
        }
        #endregion

        #region Public Member functions
        public double? GetMinimumPower(VoltageTypes voltageType, PowerUnitType powerUnitType)
        {
            // No ballast model is passed, so the lookup is not narrowed to any one ballast; a
            // missing lookup gives null, not a number.
            var compatiblePowerLookupInfo = GetCompatiblePowerLookupInfo(voltageType, powerUnitType, null);
            return compatiblePowerLookupInfo != null ? compatiblePowerLookupInfo.MinimumPower : (double?)null;
        }

        public Image GetImage(ImageType typeOfImage)
        {
            // The name comes from the per-instance imageNames table, which always has an entry for
            // every ImageType, so this step does not fail for a missing type.
            string imageName = GetImageName(typeOfImage);
            return GetImage(typeOfImage, imageName);
        }

        /// <summary>
        /// Returns a cached System.Drawing image by resource name; the same Image instance is
        /// handed to every caller that asks for that name.
        /// </summary>
        public static Image GetImage(ImageType typeOfImage, string imageName)
        {
            #region Initialize Image Cache and Resource Manager

            // The cache and resource manager are created lazily on first use; creating them also
            // preloads the "image not found" images that the fallback below depends on.
            if ((ModelInfoResourceManager.GetManager().ImageCache == null) || (ModelInfoResourceManager.GetManager().ResourceManager == null))
            {
                CreateImageCacheAndResourceManager();
            }

            #endregion

            lock (ModelInfoResourceManager.GetManager().ImageCacheLock)
            {
                // On a cache miss the image is read from the resource assembly; a name that has no
                // resource is never cached, so it is looked up again on every later call.
                if (!ModelInfoResourceManager.GetManager().ImageCache.ContainsKey(imageName))
                {
                    Image image = (Image)ModelInfoResourceManager.GetManager().ResourceManager.GetObject(imageName);

                    if (image == null)
                    {
                        #region Get Requested Default "Image Not Found" Image

                        // Switching the name lets the indexer below return the preloaded
                        // placeholder instead of failing; this works only because
                        // CreateImageCacheAndResourceManager has already added every "not found"
                        // image to the cache.
                        imageName = GetImageNotFoundName(typeOfImage);

                        #endregion
                    }
                    else
                    {
                        ModelInfoResourceManager.GetManager().ImageCache.Add(imageName, image);
                    }
                }

                return ModelInfoResourceManager.GetManager().ImageCache[imageName];
            }
        }

        /// <summary>
        /// Builds a WPF ImageSource for this model. It reads the resource and converts it on every
        /// call and never uses the image cache, so each call returns a new object.
        /// </summary>
        public IImageSource GetMediaImage(ImageType typeOfImage)
        {
            string imageName = GetImageName(typeOfImage);

            #region Initialize Resource Manager

            if (ModelInfoResourceManager.GetManager().ResourceManager == null)
            {
                CreateImageCacheAndResourceManager();
            }

            #endregion

            // The cache lock is reused here so resource reads do not overlap with the cache
            // filling that GetImage does.
            lock (ModelInfoResourceManager.GetManager().ImageCacheLock)
            {
                Image image = (Image)ModelInfoResourceManager.GetManager().ResourceManager.GetObject(imageName);

                if (image == null)
                {
                    #region Get Requested Default "Image Not Found" Image

                    imageName = GetImageNotFoundName(typeOfImage);

                    // The placeholder is read directly from resources, not from the cache, because
                    // this path keeps nothing in the cache.
                    image = (Image)ModelInfoResourceManager.GetManager().ResourceManager.GetObject(imageName);

                    #endregion
                }

                return Infrastructure.Utilities.ConversionUtilities.ConvertDrawingImageToMediaImage(image);
            }
        }

        /// <summary>
        /// Linear search by LED number; the first match wins, and null means this model has no LED
        /// with that number.
        /// </summary>
        public LedInfo GetLedInfo(uint ledNumber)
        {
            foreach (LedInfo ledInfo in this.LedInfoList)
            {
                if (ledInfo.Number == ledNumber)
                {
                    return ledInfo;
                }
            }
            return null;
        }

        internal bool CanAssignedToLinkType(LinkType linkType)
        {
            // Returns true when at least one link node of this model has a link of the given type.
            // All matching nodes are counted, but only "more than zero" matters.
            int connectedCount = LinkNodeInfoList.Where(linkNodeInfo => linkNodeInfo.LinkInfoList.Any(linkInfo => linkInfo.LinkType == linkType)).Count();
            return connectedCount > 0;
        }

        internal bool CanAssignedToCcaLinkType()
        {
            // Same test as CanAssignedToLinkType, but it accepts any link type that
            // IsCcaLinkConnection reports as a CCA connection, and it stops at the first match.
            return LinkNodeInfoList.Any(linkNodeInfo => linkNodeInfo.LinkInfoList.Any(linkInfo => linkInfo.LinkType.IsCcaLinkConnection()));
        }

        /// <summary>
        /// Returns the list price in the given currency, or -1.0 when the model has no price in
        /// that currency. All currencies are loaded from the database in one query the first time
        /// any price is asked for.
        /// </summary>
        public double GetListPrice(CurrencyType currencyType)
        {
            double currentPrice;
            if (listPrices == null)
            {
                // The dictionary is assigned before the query runs, and from then on it counts as
                // loaded, so the query runs at most once per instance.
                listPrices = new Dictionary<CurrencyType, double>();
                using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_ListPrices", true))
                {
                    dbProvider.Add("@ModelInfoID", Id);
                    IBelridorDataReader dataReader = dbProvider.ExecuteReader();

                    while (dataReader.Read())
                    {
                        // Dictionary.Add throws if the query returns two rows for the same
                        // currency, so there can be at most one price per currency.
                        listPrices.Add((CurrencyType)dataReader.GetNotNullUInt32("CurrencyTypeID"), dataReader.GetDouble("ListPrice"));
                    }
                }
            }
            if (listPrices.ContainsKey(currencyType))
            {
                currentPrice = listPrices[currencyType];
            }
            else
            {
                // -1.0 is the "no price" value; callers must check for it rather than treat it as
                // a real amount.
                currentPrice = -1.0;
            }
            return currentPrice;
        }

        /// <summary>
        /// Finds the switch-leg controller entry that covers a given output number; null when none
        /// covers it.
        /// </summary>
        public SwitchLegControllerInfo GetSwitchLegControllerInfo(ushort outputNumber)
        {
            foreach (SwitchLegControllerInfo switchLegControllerInfo in SwitchLegControllerInfoList)
            {
                if (EnclosureDeviceInfo != null)
                {
                    //For dummy HVAC controller and thirdy party HVAC BACnet controller, output number acts as NoOfHvacZones.
                    //Hence, the zones should be returned from the first Switch Leg Controller Info.
                    if (EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ThirdPartyHVACDevice ||
                        EnclosureDeviceInfo.EnclosureDeviceType.IsFakeBacnetHvacController() ||
                        EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.XPPanel ||
                        EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.GPPanel ||
                        EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QSInterfaceForLegacyPanel)
                    {
                        // For these enclosure device types the output number is not an index, so
                        // the first entry in the list is returned whatever number was asked for;
                        // with an empty list the method still returns null.
                        return switchLegControllerInfo;
                    }
                }

                // Each entry covers a half-open range of output numbers: with
                // OutputNumberOfFirstSwitchLegController = 5 and NumberOfSwitchLegControllers = 4,
                // outputs 5, 6, 7 and 8 match, and 9 does not.
                if (outputNumber >= switchLegControllerInfo.OutputNumberOfFirstSwitchLegController &&
                    outputNumber < (switchLegControllerInfo.OutputNumberOfFirstSwitchLegController + switchLegControllerInfo.NumberOfSwitchLegControllers))
                {
                    return switchLegControllerInfo;
                }
            }
            return null;
        }

        public SensorInfo GetSensorInfo(uint sensorNumber)
        {
            // Linear search by sensor number; the first match wins, and null means no such sensor.
            foreach (SensorInfo sensorInfo in SensorInfoList)
            {
                if (sensorInfo.SensorNumber == sensorNumber)
                {
                    return sensorInfo;
                }
            }
            return null;
        }

        public bool DoesSupportColor(uint colorInfoId)
        {
            // The color is fetched by id and looked up in the product group's color list, so the
            // result depends on how ColorInfo instances compare for equality.
            return ProductGroupColorInfoList.Contains(ColorInfo.Fetch(colorInfoId));
        }

        public string GetBelridorModelNumberWithColor(string colorAbbreviation)
        {
            // string.Replace replaces every occurrence of the color placeholder; if the base has
            // no placeholder, the base is returned unchanged.
            return BelridorModelNumberBase.Replace(ColorReplacementText, colorAbbreviation);
        }

        /// <summary>
        /// Fills the color slots of the model number base in two passes. First the three-letter
        /// placeholder becomes the matte or gloss text, or the generic color placeholder for any
        /// other finish. Then every generic color placeholder becomes the abbreviation.
        /// </summary>
        public string GetBelridorModelNumberWithColorGroupAndColor(ColorFinish colorFinish, string colorAbbreviation)
        {
            string strBelridorModelNumber = BelridorModelNumberBase;

            if (colorFinish.Equals(ColorFinish.Matte))
            {
                strBelridorModelNumber = strBelridorModelNumber.Replace(ThreeLetterXColorPlaceholder, PicoReplacementTextForMatteFinish);
            }

            else if (colorFinish.Equals(ColorFinish.Gloss))
            {
                strBelridorModelNumber = strBelridorModelNumber.Replace(ThreeLetterXColorPlaceholder, PicoReplacementTextForGlossFinish);
            }

            else
            {
                // Writing the generic placeholder here is what lets the final Replace put the
                // color abbreviation into this slot too, so for a finish other than matte or gloss
                // both slots end up holding the abbreviation.
                strBelridorModelNumber = strBelridorModelNumber.Replace(ThreeLetterXColorPlaceholder, ColorReplacementText);
            }

            // This pass must run last; run first, it would miss the placeholder that the else
            // branch above has just written.
            return strBelridorModelNumber.Replace(ColorReplacementText, colorAbbreviation);
        }

        /// <summary>
        /// Counts every ballast-type link on the link nodes that this model owns. A node that owns
        /// two ballast links adds two, and nodes it does not own add nothing.
        /// </summary>
        public int GetEcoSystemOrDaliLoopCount()
        {
            int ecoSystemLoopCount = 0;

            foreach (LinkNodeInfo linkNodeInfo in LinkNodeInfoList)
            {
                if (linkNodeInfo.IsLinkOwner == true)
                {
                    foreach (LinkInfo linkInfo in linkNodeInfo.LinkInfoList)
                    {
                        if (linkInfo.LinkType.IsLinkTypeBallast())
                        {
                            ++ecoSystemLoopCount;
                        }
                    }
                }
            }
            return ecoSystemLoopCount;
        }
        #endregion

        #region PrivateMemberFunctions
        /// <summary>
        /// Runs the device-to-power-supply map query for this model on every call and returns the
        /// mapped models that are not obsolete. Each id is resolved through Fetch, so cached
        /// instances are reused.
        /// </summary>
        private IList<ModelInfo> GetModelInfoSpecificPowerSupplies()
        {
            IList<ModelInfo> modelInfoSpecificPowerSupplies = new List<ModelInfo>();
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("SEL_DEVICEPOWERSUPPLYMAP", true))
            {
                dbProvider.Add("@INMODELINFOID", Id);
                IBelridorDataReader dataReader = dbProvider.ExecuteReader();

                while (dataReader.Read())
                {
                    ModelInfo modelInfo = Fetch(dataReader.GetNotNullUInt32("POWERSUPPLYMODELINFOID"));

                    if (modelInfo.IsObsolete == false)
                    {
                        modelInfoSpecificPowerSupplies.Add(modelInfo);
                    }
                }
            }

            return modelInfoSpecificPowerSupplies;
        }

        /// <summary>
        /// Returns the mapped power supplies whose plug transformer type matches, keeping one list
        /// per transformer type. A type with no match keeps an empty list, so the query is not run
        /// again for it.
        /// </summary>
        public List<ModelInfo> GetDeviceSpecificPluginPowerSupplies(TransformerType transformerType)
        {
            if (!deviceSpecificPluginPowerSupplies.ContainsKey(transformerType))
            {
                // The full mapping query runs once for each new transformer type; the filter is
                // applied to the fresh result each time.
                List<ModelInfo> specificPowerSupplies = GetModelInfoSpecificPowerSupplies().Where(modelInfo => modelInfo.PlugTypeInfo.TransformerPlugType == transformerType).ToList();

                deviceSpecificPluginPowerSupplies.Add(transformerType, specificPowerSupplies);
            }

            return deviceSpecificPluginPowerSupplies[transformerType];
        }

        /// <summary>
        /// Same lookup without forcing every gangable device to ignore the opening type.
        /// </summary>
        public ModelInfo GetModelForFaceplateAndOpeningType(FaceplateSystem faceplateSystem, OpeningType openingType)
        {
            return GetModelForFaceplateAndOpeningType(faceplateSystem, openingType, false);
        }
        /// <summary>
        /// Returns the model that takes this model's place in the given faceplate system and
        /// opening type. The result is this model, a stored faceplate-style or opening-style
        /// counterpart, a counterpart of a counterpart, or null when no branch applies or a
        /// counterpart is missing.
        /// </summary>
        public ModelInfo GetModelForFaceplateAndOpeningType(FaceplateSystem faceplateSystem, OpeningType openingType, bool IsAllGangableDevicesIrrespectiveOfOpeningType)
        {
            ModelInfo returnModelInfo = null;

            if (faceplateSystem == FaceplateSystem.Palladiom || faceplateSystem == FaceplateSystem.PalladiomInternational)
            {
                // The Palladiom systems have no counterparts in this lookup: only a model that is
                // already in the same system is returned, and any other model gives null.
                returnModelInfo = (faceplateSystem == ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem) ? this : null;
            }
            else if ((ControlStationDeviceInfo.ControlStationDeviceType.IsGangableIrrespectiveOfOpeningType()) || (IsAllGangableDevicesIrrespectiveOfOpeningType))
            {
                // For gangable devices the opening type is ignored: a different faceplate system
                // maps to the faceplate-style counterpart, and the same system maps to this model.
                returnModelInfo = (faceplateSystem != ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem) ? ControlStationDeviceInfo.FaceplateStyleCounterPartInfo : this;
            }
            else
            {
                switch (ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem)
                {
                    case FaceplateSystem.NovaTStar:
                    case FaceplateSystem.Nova:
                    case FaceplateSystem.Euro:
                        {
                            if (faceplateSystem.IsArchitecturalFaceplateSystem())
                            {
                                // Both systems are architectural, so only the opening can differ:
                                // a matching opening keeps this model, and a different one maps to
                                // the opening-style counterpart.
                                returnModelInfo = ((ControlStationDeviceInfo.OpeningType == openingType) ? this : ControlStationDeviceInfo.OpeningStyleCounterPartInfo);
                            }
                            else if (faceplateSystem == FaceplateSystem.Designer)
                            {
                                if (ControlStationDeviceInfo.OpeningType == openingType)
                                {
                                    // Moving to Designer with the same opening needs only the
                                    // faceplate-style counterpart.
                                    returnModelInfo = (ControlStationDeviceInfo.FaceplateStyleCounterPartInfo);
                                }
                                else if (ControlStationDeviceInfo.OpeningStyleCounterPartInfo != null)
                                {
                                    // With a different opening the lookup takes two steps: first
                                    // the opening-style counterpart, then its faceplate-style
                                    // counterpart. It is guarded so that a missing first step
                                    // gives null.
                                    returnModelInfo = (ControlStationDeviceInfo.OpeningStyleCounterPartInfo.ControlStationDeviceInfo.FaceplateStyleCounterPartInfo);
                                }
                            }
                        }
                        break;
                    case FaceplateSystem.Designer:
                    case FaceplateSystem.LSIDesigner:
                        {
                            if (faceplateSystem.IsArchitecturalFaceplateSystem())
                            {
                                if (ControlStationDeviceInfo.OpeningType == openingType)
                                {
                                    returnModelInfo = (ControlStationDeviceInfo.FaceplateStyleCounterPartInfo);
                                }
                                else if (ControlStationDeviceInfo.FaceplateStyleCounterPartInfo != null)
                                {
                                    // The reverse two-step path: the faceplate-style counterpart
                                    // first, then its opening-style counterpart, guarded against a
                                    // missing first step.
                                    returnModelInfo = (ControlStationDeviceInfo.FaceplateStyleCounterPartInfo.ControlStationDeviceInfo.OpeningStyleCounterPartInfo);
                                }
                            }
                            else if (faceplateSystem == FaceplateSystem.Designer || faceplateSystem == FaceplateSystem.LSIDesigner)
                            {
                                // Staying in the Designer family, only the opening can differ, so
                                // this model or its opening-style counterpart is returned.
                                returnModelInfo = ((ControlStationDeviceInfo.OpeningType == openingType) ? this : ControlStationDeviceInfo.OpeningStyleCounterPartInfo);
                            }
                        }
                        break;
                    case FaceplateSystem.SeeTouchBangOlufsen:
                        {
                            // From this system only itself or NovaTStar are accepted as targets;
                            // any other target system leaves the result null.
                            if (faceplateSystem == FaceplateSystem.SeeTouchBangOlufsen || faceplateSystem == FaceplateSystem.NovaTStar)
                            {
                                returnModelInfo = ((ControlStationDeviceInfo.OpeningType == openingType) ? this : ControlStationDeviceInfo.OpeningStyleCounterPartInfo);
                            }
                        }
                        break;
                    default:
                        // Models in any other faceplate system are returned unchanged for every
                        // target.
                        returnModelInfo = this;
                        break;
                }
            }
            return returnModelInfo;
        }

        /// <summary>
        /// Returns the localized model number base when a string key is set. It falls back to the
        /// stored text when there is no key or when the lookup throws BelridorException, and a
        /// failed lookup is reported as a warning.
        /// </summary>
        public string GetModelInfoBelridorModelNumberBase(System.Globalization.CultureInfo culture = null)
        {
            if (belridorModelNumberBaseStringKey != null)
            {
                try
                {
                    return I18N.BelridorI18NReader.GetReader().GetInstance().GetString(belridorModelNumberBaseStringKey, culture);
                }
                catch (BelridorException exception)
                {
                    ExceptionProcessor.ProcessException($"Unable to find belridor model number base string with StringId = {belridorModelNumberBaseStringKey}", exception, ExceptionSeverity.Warning);
                    return belridorModelNumberBase;
                }
            }
            else
            {
                return belridorModelNumberBase;
            }
        }

        /// <summary>
        /// Builds the localized description. When parameter keys exist, each one is resolved in the
        /// same culture first, and the results are passed as format arguments to the main
        /// description string.
        /// </summary>
        public string GetModelInfoDescription(System.Globalization.CultureInfo culture = null)
        {
            try
            {
                IBelridorI18NReaderInstance i18nReader = I18N.BelridorI18NReader.GetReader().GetInstance();
                if (DescriptionParamStringKeyList.Any())
                {
                    // The parameter strings are resolved in the order of
                    // DescriptionParamStringKeyList, and that order sets their argument positions
                    // in the description string.
                    string[] descriptionParamStrings = DescriptionParamStringKeyList.Select((stringKey) => i18nReader.GetString(stringKey, culture)).ToArray();
                    return i18nReader.GetString(descriptionStringKey, culture, descriptionParamStrings);
                }
                else
                {
                    return i18nReader.GetString(descriptionStringKey, culture);
                }
            }
            catch (BelridorException exception)
            {
                ExceptionProcessor.ProcessException($"Unable to find description string with StringId = {descriptionStringKey}", exception, ExceptionSeverity.Warning);
                // On a lookup failure the stored model number base text is returned in place of a
                // description, so callers always get a string back.
                return belridorModelNumberBase;
            }
        }

        /// <summary>
        /// Keeps the full, unfiltered list of mapped non-obsolete power supplies on the first call;
        /// later calls return the same list instance.
        /// </summary>
        public IList<ModelInfo> GetSensorSpecificPlugInPowerSupplies()
        {
            if (sensorSpecificPowerSupplies == null)
            {
                sensorSpecificPowerSupplies = GetModelInfoSpecificPowerSupplies();
            }

            return sensorSpecificPowerSupplies;
        }

        public ModelInfo GetCounterpartForFaceplateStyle(FaceplateStyle faceplateStyle, bool IsAllGangableDevicesIrrespectiveOfOpeningType)
        {
            // Takes the faceplate system and opening type out of the style and uses the same
            // counterpart lookup.
            return GetModelForFaceplateAndOpeningType(faceplateStyle.FaceplateSystem, faceplateStyle.OpeningType, IsAllGangableDevicesIrrespectiveOfOpeningType);
        }

        public bool IsModelValidForFaceplateStyle(FaceplateStyle selectedFaceplateStyle)
        {
            // The selected style is corrected first, so a non-insert architectural selection can
            // still match devices that only come in the insert style.
            FaceplateStyle currentFaceplateStyle = GetCorrectedFaceplateStyle(selectedFaceplateStyle);

            return ControlStationDeviceInfo.FaceplateStyle == currentFaceplateStyle;
        }

        public ModelInfo GetValidFaceplateStyleCounterpartModel(FaceplateStyle selectedFaceplateStyle)
        {
            FaceplateStyle counterPartFaceplateStyle = GetCorrectedFaceplateStyle(selectedFaceplateStyle);
            // The corrected style is used so the counterpart matches the style this device would
            // actually be shown in; gangable devices are not forced to ignore the opening here.
            return GetModelForFaceplateAndOpeningType(counterPartFaceplateStyle.FaceplateSystem, counterPartFaceplateStyle.OpeningType);
        }

        /// <summary>
        /// Get the Available Option model Info Id of Optional model type
        /// </summary>
        /// <param name="availableOptionalModelType"></param>
        /// <returns></returns>
        public uint? GetAvailableOptionModelInfoId(AvailableOptionalModelType availableOptionalModelType)
        {
            uint? modelInfoId = null;
            // The first option entry of the requested type wins; null means the model offers no
            // such option.
            var availableOptionalModelInfo = AvailableOptionalModelInfoList.FirstOrDefault(availableOptionModelInfo => availableOptionModelInfo.AvailableOptionalModelType == availableOptionalModelType);
            if (availableOptionalModelInfo != null)
            {
                modelInfoId = availableOptionalModelInfo.AvailableOptionalModelInfoId;
            }

            return modelInfoId;
        }

        /// <summary>
        /// Get the Available Model Info with Optional model type
        /// </summary>
        /// <param name="availableOptionalModelType"></param>
        /// <returns></returns>
        public ModelInfo GetAvailableOptionModelInfo(AvailableOptionalModelType availableOptionalModelType)
        {
            ModelInfo modelInfo = null;
            uint? modelInfoId = GetAvailableOptionModelInfoId(availableOptionalModelType);
            if (modelInfoId!=null)
            {
               // The id is resolved through the model controller, not through Fetch; the result is
               // null when no option of this type exists.
               modelInfo = ModelInfoController.GetController().GetModelInfo((uint)modelInfoId);
            }


            return modelInfo;
        }

        /// <summary>
        /// Finds the color finish of a color for this model's faceplate system, returning Unknown
        /// when it cannot be found.
        /// </summary>
        public ColorFinish GetColorFinish(ColorInfo colorInfo)
        {
            ColorFinish colorFinish = ColorFinish.Unknown;

            if (ProductGroupMembersList.Count > 0)
            {
                // For a product group, only the first member that has control station info is
                // asked, because the loop breaks right after it; members without that info are
                // skipped.
                foreach (ModelInfo otherModelInfo in ProductGroupMembersList)
                {
                    if (colorFinish == ColorFinish.Unknown && otherModelInfo.ControlStationDeviceInfo != null)
                    {
                        colorFinish = otherModelInfo.ControlStationDeviceInfo.GetColorFinishForFaceplateSystem(colorInfo);
                        break;
                    }
                }
            }
            else if (ControlStationDeviceInfo != null)
            {
                // A model outside any product group asks its own control station info; a model
                // that has neither stays Unknown.
                colorFinish = ControlStationDeviceInfo.GetColorFinishForFaceplateSystem(colorInfo);
            }

            return colorFinish;
        }

        /// <summary>
        /// Returns true if Selected Model Info is a Ecosystem or Dali device.
        /// </summary>
        /// <returns></returns>
        public bool IsEcosystemDaliDevice()
        {
            // The predicate is true when the model owns a link node carrying a digital ballast
            // link, a HomeWorks digital link, or any link that IsDaliLink reports as a DALI link.
            return this.IsModelValidFor(modelInfo => modelInfo.LinkNodeInfoList.Any(linkNodeInfo => linkNodeInfo.IsLinkOwner && linkNodeInfo.LinkInfoList.Any(linkInfo =>
                linkInfo.LinkType == LinkType.DigitalBallast || linkInfo.LinkType == LinkType.HomeWorksDigitalLink || linkInfo.LinkType.IsDaliLink())));
        }

        public bool IsJanusProcessorCommercial
        {
            get
            {
                // True when any of the model's family categories is the JanusProcessorCommercial
                // category.
                return FamilyCategoryInfoList.Any(familyCategoryInfo => familyCategoryInfo.FamilyCategoryType == FamilyCategoryType.JanusProcessorCommercial);
            }
        }

        /// <summary>
        /// Decides whether a color suffix belongs in the model number. The checks run in a fixed
        /// order and the first one that applies decides: control station rules, then ceiling models
        /// (never), sensor groups (always), the cable check (always), and last, whether any colors
        /// are listed.
        /// </summary>
        private bool CanAppendColorInModelNumberPrivate()
        {
            //Control station ucate check
            if (ControlStationDeviceInfo != null)
            {
                // Control station devices follow their own rules, so the later checks never apply
                // to them, even when colors are listed.
                return CanAppendColorForControlStationDevice();
            }

            //Ceiling model ucate check
            if (CeilingDeviceInfo != null)
            {
                return false;
            }

            //sensor ucate check
            if (SensorGroupInfo != null)
            {
                return true;
            }

            //keycable ucate check
            if (this.IsOblaniaCable())
            {
                return true;
            }

            //Remaining model ucate check
            if (ColorInfoList.Count > 0)
            {
                return true;
            }

            return false;
        }

        private bool CanAppendColorForControlStationDevice()
        {
            // The listed device types never take a color suffix. Every other type takes one unless
            // it is a standard-engraving Palladiom keypad or has no colors listed.
            switch (ControlStationDeviceInfo.ControlStationDeviceType)
            {
                case ControlStationDeviceType.GrafikEyeQS:
                case ControlStationDeviceType.SivoiaQSShade:
                case ControlStationDeviceType.BlankDevice:
                case ControlStationDeviceType.PowerPack:
                case ControlStationDeviceType.GrafikTDimmer:
                case ControlStationDeviceType.GrafikTSwitch:
                case ControlStationDeviceType.GrafikTRemoteDimmerSwitch:
                case ControlStationDeviceType.GrafikTSlider:
                case ControlStationDeviceType.GrafikTHybridKeypad:
                case ControlStationDeviceType.AlisseKeypad:
                case ControlStationDeviceType.InLineFanControl:
                    return false;
                default:
                    if (this.IsStandardEngravingPalladiomKeypad())
                    {
                        return false;
                    }
                    if ((ColorInfoList.Count == 0))
                    {
                        return false;
                    }
                    return true;
            }
        }

        /// <summary>
        /// Creates the shared image cache, the resource manager and the lock, each only if it is
        /// missing. It then preloads the "image not found" images that GetImage's fallback reads
        /// straight from the cache.
        /// </summary>
        private static void CreateImageCacheAndResourceManager()
        {
            #region Initialize lock object

            // The lock object has to exist before the lock statement below can use it, so it is
            // created outside any lock.
            if (ModelInfoResourceManager.GetManager().ImageCacheLock == null)
            {
                ModelInfoResourceManager.GetManager().ImageCacheLock = new object();
            }

            #endregion

            lock (ModelInfoResourceManager.GetManager().ImageCacheLock)
            {
                #region Create Image Cache

                if (ModelInfoResourceManager.GetManager().ImageCache == null)
                {
                    ModelInfoResourceManager.GetManager().ImageCache = new Dictionary<string, global::System.Drawing.Image>();
                }

                #endregion

                #region Create Resource Manager

                if (ModelInfoResourceManager.GetManager().ResourceManager == null)
                {
                    // The resource base name is ModelInfo's namespace plus "." plus
                    // ResourceTypeName, and it is looked up in the assembly that defines
                    // ModelInfo.
                    ModelInfoResourceManager.GetManager().ResourceManager = new global::System.Resources.ResourceManager(typeof(global::Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo).Namespace + "." + ResourceTypeName, Assembly.GetAssembly(typeof(global::Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo)));
                }

                #endregion

                #region Add all the default  "Image Not Found" image into cache

                // Several image types share one placeholder name, so the ContainsKey check stops
                // Dictionary.Add from throwing on the second one.
                foreach (ImageType imageType in Enum.GetValues(typeof(ImageType)))
                {
                    string imageNotFoundName = GetImageNotFoundName(imageType);
                    if (!String.IsNullOrEmpty(imageNotFoundName) && !ModelInfoResourceManager.GetManager().ImageCache.ContainsKey(imageNotFoundName))
                    {
                        ModelInfoResourceManager.GetManager().ImageCache.Add(imageNotFoundName, (Image)ModelInfoResourceManager.GetManager().ResourceManager.GetObject(imageNotFoundName));
                    }
                }

                #endregion
            }
        }

        /// <summary>
        /// Maps an image type to its placeholder resource name. Any type not listed uses the
        /// Toolbox placeholder.
        /// </summary>
        private static string GetImageNotFoundName(ImageType typeOfImage)
        {
            switch (typeOfImage)
            {
                case ImageType.Toolbox:
                    return "ImageNotFound_Toolbox";
                case ImageType.Viewer:
                    return "ImageNotFound_Viewer";
                case ImageType.CanvasToolbox:
                    return "ImageNotFound_Canvas";
                default:
                    return "ImageNotFound_Toolbox";
            }
        }

        private FaceplateStyle GetCorrectedFaceplateStyle(FaceplateStyle faceplateStyle)
        {
            FaceplateStyle currentFaceplateStyle = faceplateStyle;

            // Only NonInsertArchitectural is ever changed; every other style is returned as given.
            if (faceplateStyle == FaceplateStyle.NonInsertArchitectural)
            {
                // Gangable devices, and SeeTouch devices with the Wireless flag set in
                // SystemTypes, are treated as insert architectural. The flag test masks
                // SystemTypes so that other set flags do not matter.
                if ((ControlStationDeviceInfo.ControlStationDeviceType.IsGangableIrrespectiveOfOpeningType()) || ((
                    ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.SeeTouch) && ((SystemTypes & global::Belridor.Gulliver.InfoObjects.ModelInfo.SystemTypes.Wireless)
                    == global::Belridor.Gulliver.InfoObjects.ModelInfo.SystemTypes.Wireless)))
                {
                    currentFaceplateStyle = FaceplateStyle.InsertArchitectural;
                }
            }

            return currentFaceplateStyle;
        }

        /// <summary>
        /// Returns the resource name of this model's image of the given type. All names are loaded
        /// from the database the first time, and then filled in so that every ImageType has an
        /// entry.
        /// </summary>
        public string GetImageName(ImageType typeOfImage)
        {
            #region Initialize image names Dictionary

            if (imageNames == null)
            {
                imageNames = new Dictionary<ImageType, string>();
                using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_ImageNames", true))
                {
                    dbProvider.Add("@ModelInfoID", Id);
                    IBelridorDataReader dataReader = dbProvider.ExecuteReader();

                    while (dataReader.Read())
                    {
                        // Names are trimmed because the stored resource names may carry padding.
                        // Two rows for one ImageTypeID would make Dictionary.Add throw.
                        imageNames.Add((ImageType)dataReader.GetNotNullUInt32("ImageTypeID"), dataReader.GetNotNullString("ResourceName").Trim());
                    }
                }
                // Without this step, the indexer below would throw for any image type that has no
                // row in the database.
                SetFallbackImageResource();
            }

            #endregion

            // Cannot throw KeyNotFoundException, because SetFallbackImageResource has filled in
            // every ImageType value.
            return imageNames[typeOfImage];
        }

        /// <summary>
        /// Fills in each missing image type by copying the name of its fallback type, or else with
        /// the placeholder name.
        /// </summary>
        private void SetFallbackImageResource()
        {
            foreach (ImageType imageType in Enum.GetValues(typeof(ImageType)).OfType<ImageType>())
            {
                // Only one fallback step is taken, and the enum is walked in declared order. A
                // fallback type that was itself filled earlier in the walk, even with a
                // placeholder, counts as present and its name is copied.
                if (!imageNames.ContainsKey(imageType) && imageNames.ContainsKey(imageType.GetFallbackImageType()))
                {
                    imageNames.Add(imageType, imageNames[imageType.GetFallbackImageType()]);
                }
                else if (!imageNames.ContainsKey(imageType))
                {
                    imageNames.Add(imageType, GetImageNotFoundName(imageType));
                }
            }
        }
        #region IsModelConfigurable check

        /// <summary>
        /// Reads at most one row. With no row the result is (false, Unknown), and a ProductFamilyID
        /// that is not a defined ConfigurableProductFamily value also maps to Unknown rather than
        /// to an undefined enum value.
        /// </summary>
        private (bool isConfigurable, ConfigurableProductFamily configurableProductFamily) GetConfigurableProductInfo()
        {
            bool isConfigurable = false;
            var productFamily = ConfigurableProductFamily.Unknown;
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_ConfigurableProductByModelInfoId", true))
            {
                dbProvider.Add("@ModelInfoID", Id);
                IBelridorDataReader dataReader = dbProvider.ExecuteReader();

                if (dataReader.Read())
                {
                    isConfigurable = dataReader.GetBool("IsConfigurable");
                    var productFamilyValue = dataReader.GetNotNullInt32("ProductFamilyID");

                    productFamily = Enum.IsDefined(typeof(ConfigurableProductFamily), productFamilyValue) ? (ConfigurableProductFamily)productFamilyValue : ConfigurableProductFamily.Unknown;
                }
            }
            return (isConfigurable, productFamily);
        }

        #endregion
        #endregion

        #region Public Static Member functions
        /// <summary>
        /// Returns the cached instance for the id, or loads and caches a new one. Null means the
        /// database had no model with that id, and such ids are not cached, so a later call queries
        /// again.
        /// </summary>
        public static ModelInfo Fetch(uint id)
        {
            var modelInfo = (ModelInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ModelInfo, id);

            if (modelInfo == null)
            {
                #region Fetch ModelInfo from the database

                modelInfo = new ModelInfo();
                // DBFetch leaves the object uninitialized when no row is found, and HasValidId
                // below is what tells the two cases apart.
                modelInfo.DBFetch(id);

                if (!modelInfo.HasValidId)
                {
                    modelInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(modelInfo);
                }

                #endregion
            }

            return modelInfo;
        }
        #endregion

        #region Protected member functions
        /// <param name="id">ModelInfoID</param>
        protected void DBFetch(uint id)
        {
            // Only the first row is read; with no row the instance is left as constructed.
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_ModelInfo", true))
            {
                dbProvider.Add("@ModelInfoID", id);
                IBelridorDataReader dataReader = dbProvider.ExecuteReader();

                if (dataReader.Read())
                {
                    this.InitializeFromDatabase(dataReader);
                }
            }
        }

        /// <summary>
        /// Checks whether the model is offered in the given color. It returns true only when a row
        /// comes back with a non-zero ModelInfoID, and it never changes this instance.
        /// </summary>
        protected bool DBFetch(uint id, uint colorInfoId)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_ModelInfo_By_Color", true))
            {
                dbProvider.Add("@ModelInfoID", id);
                dbProvider.Add("@ColorID", colorInfoId);
                IBelridorDataReader dataReader = dbProvider.ExecuteReader();

                if (dataReader.Read())
                {
                    if (dataReader.GetNotNullUInt32("ModelInfoID") != 0)
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
        }

        #endregion

        #region Static Internal Member functions
        /// <summary>
        /// Builds a ModelInfo from a reader row that the caller has already read, for loading many
        /// models in bulk. An id already in the cache is skipped, so the existing shared instance
        /// stays and the row is ignored.
        /// </summary>
        public static void CreateNew(IBelridorDataReader reader)
        {
            var modelInfo = (ModelInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ModelInfo, reader.GetNotNullUInt32("ModelInfoID"));

            if (modelInfo == null)
            {
                #region Initialize ModelInfo Obect

                modelInfo = new ModelInfo();

                // The object is filled before it is added, because the cache is keyed by the
                // object's own id.
                modelInfo.InitializeFromDatabase(reader);

                ModelInfoController.GetController().ModelInfoObjectCache.Add(modelInfo);

                #endregion
            }
        }
        #endregion
    }
}
