/*
 * Supplies the static rules that report and bill-of-materials builders call to decide what appears
 * and how it is labelled: which faceplates, devices, panels and links are listed, which model
 * number and description each line carries, and how costs, dates and fixture lists are formatted.
 * Decisions read shared state through Project.Fetch(), the product type in GulliverConfiguration,
 * the preference manager and QuantumLicenseManager, so results follow the open project and the
 * current settings. Localized text is read through ReportCultureInfo, whose value is stored in
 * DomainUtilityFunctions, so that culture should be set before descriptions are built. The
 * remaining helpers derive quantities for processors, ballasts, shades, maintenance visits and
 * power supply modules, and pick the service, start-up, network and license line items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Text;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Belridor.PCDesigner.DatabaseAccessServices;
using ColorFinish = Belridor.Gulliver.InfoObjects.ModelInfo.ColorFinish;
namespace Belridor.Gulliver.DomainObjects.Reports
{
    public static class ReportUtilities
    {
        /// <summary>
        /// String keys for the two messages shown in place of a price; GetUnavailableDataStringKey
        /// chooses between them.
        /// </summary>
        public const int ContactFactoryTextId = 12214;
        public const int ItemNotAvailableTextId = 28586;
        /// <summary>
        /// Keypad base unit model info IDs exposed for callers; nothing in this class reads them.
        /// </summary>
        public const int BaseUnitWithoutIRID = 2469;
        public const int BaseUnitWithIRID = 2470;
        public const int BaseUnitHWIWithoutIRID = 3322;
        public const int BaseUnitHWIWithIRID = 3323;

        /// <summary>
        /// Model info IDs that IsSoftwareLicenseOrService treats as services or licenses; the
        /// private start-up IDs below are also what the standalone and ViveStartup lookups return.
        /// </summary>
        public const uint SoftwareMaintenanceModelInfoId = 2638;
        public const uint PreventiveMaintenanceVisitModelInfoId = 5181;
        public const uint BMSLicenseModelInfoId = 4109;
        public const uint LimelightStartUpModelInfoId = 4859;
        private const uint StandaloneRemoteStartUpModelInfoId = 4352;
        private const uint StandaloneOnSiteStartUpModelInfoId = 4353;
        private const uint ViveRemoteStartUpModelInfoId = 4349;
        private const uint ViveOnSiteStartUpModelInfoId = 4350;
        public const int DMXInputLicense = 4399;
        /// <summary>
        /// Line item returned by GetWarrantyModelInfoForPhoneOrRemoteStartup for start-up that is
        /// not on site; it is also counted as a service.
        /// </summary>
        private const int WarrantyModelNumberForPhoneOrRemoteStartup = 4348;
        /// <summary>
        /// Network line items: GetQSNetworkModelInfo picks between the first two by
        /// Project.IsNetworkByBelridor, and GetMyRoomNetworkModelInfo returns the third.
        /// </summary>
        private const int QSEONetworkModelInfoId = 2676;
        private const int QSLONetworkModelInfoId = 3572;
        private const int myRoomNetworkModelInfoId = 4110;

        /// <summary>
        /// Number of power supply outputs served by one module; GetPowerSupplyModuleCount groups
        /// output numbers into blocks of this size.
        /// </summary>
        public const int ShadesPerPowerSupplyModule = 5;
        /// <summary>
        /// Count info IDs exposed for callers; none of them is read in this class.
        /// </summary>
        public const uint LSCBallastCountInfoId = 3385;
        public const uint LSCDaliCountInfoId = 5245;
        public const uint LSCIntegratedFixtureInfoId = 4837;
        public const uint LSCAWNIntegratedFixtureInfoId = 5203;
        public const uint LSCShadeCountInfoId = 3386;
        public const uint LSC_LL_CountInfoId = 4858;
        public const uint LSCTSeriesCountInfoId = 4853;

        public const int BaseUnitGreenLedForSignatureKeypad = 2870;
        public const int BaseUnitBlueLedForSignatureKeypad = 2869;
        public const uint OnSitePrewireCrossoverModelInfoId = 5189;
        public const uint AthenaDashboardLicense = 5204;
        public const uint SSOService = 5652;
        public const int AvienaKeypadModelNumberId = 37019;
        public const int AvienaKeypadDescriptionId = 37219;

        /// <summary>
        /// Base unit IDs returned by GetBaseUnitModelInfoIDForKeypad, chosen by button kit family
        /// group and by product type.
        /// </summary>
        private const uint baseUnitForseeTouchCustomKeyapdHWQS = 3459;
        private const uint baseUnitForseeTouchCustomKeyapdStandAloneQS = 3460;
        private const uint baseUnitForEuroseeTouchCustomKeyapdHWQS = 3461;
        private const uint baseUnitForEuroseeTouchCustomKeyapdStandAloneQS = 3462;
        /// <summary>
        /// Separator shared by ConcatItemNames and both fixture formatters, so every joined list
        /// uses the same form.
        /// </summary>
        private const string commaSeperator = ", ";
        /// <summary>
        /// Appends newItemName to a comma-separated list. A null or blank new name leaves the list
        /// unchanged, and a blank current list is replaced rather than prefixed. Example: ("A",
        /// "B") gives "A, B", (null, "B") gives "B", and ("A", " ") gives "A".
        /// </summary>
        public static string ConcatItemNames(string currentItemName, string newItemName)
        {
            if (!string.IsNullOrWhiteSpace(newItemName))
            {
                currentItemName = string.IsNullOrWhiteSpace(currentItemName) ? newItemName : currentItemName + commaSeperator + newItemName;
            }
            return currentItemName;

        }
        public static bool IsOblaniaLayerPresentInBlock(string modelNumber)
        {
            // The list is rebuilt on every call; matching is exact and case-sensitive.
            var OblaniaLayerPresentDevices = new List<string>()
            {
                "RMJS-5T-347",
                "FCJ-010",
                "RMJS-8T-DV-B",
                "RMJS-8TN-DV-B",
                "FCJS-010",
                "RMJS-5RCCO1-DV-B",
                "RMJ-5RCCO1-DV-B",
                "RMJ-5T-DV-B",
                "RMK-5T-DV-B",
                "RMM-5T-DV-B",
                "RMN-5T-DV-B",
                "RMP-5T-DV-B",
                "RMQ-5T-DV-B",
                "URMJ-5T-DV-B","RMM-5T-DV-B","RMP-5PWM-DV-B",
                "RMKS-8T-DV-B",
                "RMNS-8T-DV-B"
            };
            // A null model number returns false before the lookup.
            return modelNumber != null && OblaniaLayerPresentDevices.Contains(modelNumber);
        }


        internal static bool ShowOblaniaWiring(string modelNumber,ProjectDomainObjectBase domainObject)
        {
            // Both conditions must hold: the model number is in the list, and the project has at
            // least one device template of that kind that is actually used by something.
            bool show = IsOblaniaLayerPresentInBlock(modelNumber) 
                        && Project.Fetch().ObservableDeviceTemplates.Any(dt => dt.ModelInfo.IsOblaniaDevice() && dt.GetTemplateUsers().Any());

            // Once the model and project qualify, the object type decides the result, and any type
            // other than the two below is refused.
            if (show)
            {
                switch (domainObject.ObjectType)
                {
                    case ObjectType.Enclosure:
                        // An enclosure passes only if every enclosure device passes the per-device
                        // check, so an enclosure with no devices passes.
                        show = ((Enclosure)domainObject).ObservableEnclosureDevices.All(ed => ShowOblaniaWiring(ed));
                        break;
                    case ObjectType.EnclosureDevice:
                        show = ShowOblaniaWiring(domainObject as EnclosureDevice);
                        break;
                    default:
                        show = false;
                        break;
                }
            }
            return show;
        }

        /// <summary>
        /// Passes only a device that has no communications master link and no switch leg controller
        /// with an assigned switch leg; a device with no controllers passes.
        /// </summary>
        private static bool ShowOblaniaWiring(EnclosureDevice enclosureDevice)
        {
            return enclosureDevice.LinkToCommunicationsMasterDevice == null && enclosureDevice.ObservableSwitchLegControllers.All(slc => slc.AssignedSwitchLeg == null);
        }

        /// <summary>
        /// BOMCIR and DWGS reports stamp the date and time to the second; every other mode prints
        /// only the date.
        /// </summary>
        public static string GetDateTimeFormat(ReportingMode mode)
        {
            return mode == ReportingMode.BOMCIR || mode == ReportingMode.DWGS ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd";
        }

        /// <summary>
        /// Only en-US and de-DE are mapped; any other culture name returns the enum's default
        /// value.
        /// </summary>
        public static CurrencyType GetCurrencyType(CultureInfo culture)
        {
            CurrencyType currencyType = default;

            switch (culture.Name)
            {
                case "en-US":
                    currencyType = CurrencyType.USD;
                    break;
                case "de-DE":
                    currencyType = CurrencyType.Euro;
                    break;
            }
            return currencyType;
        }

        /// <summary>
        /// Zero and negative costs are replaced by the localized text for nullCostStringKey, read
        /// in ReportCultureInfo rather than in the culture passed in. Positive costs use that
        /// culture's currency format; for example 12.5 under en-US with two decimal digits prints
        /// $12.50.
        /// </summary>
        public static string GetCostAsString(double cost, I18NStringKey nullCostStringKey, CultureInfo culture)
        {
            if (cost <= 0)
            {
                return BelridorI18NReader.GetReader().GetInstance().GetString(nullCostStringKey, ReportCultureInfo);
            }
            return cost.ToString("C", culture);
        }

        /// <summary>
        /// Only exactly -2 maps to the item-not-available text; every other value, including -1 and
        /// 0, maps to the contact-factory text.
        /// </summary>
        public static I18NStringKey GetUnavailableDataStringKey(double data)
        {
            return data == -2d ? (I18NStringKey)ItemNotAvailableTextId : (I18NStringKey)ContactFactoryTextId;
        }

        /// <summary>
        /// Product types for which IsQuantumOrStandAloneOrMyRoomProduct is true take their culture
        /// from DomainUtilityFunctions; all others use I18NManager.CurrentCulture.
        /// </summary>
        public static string GetCostAsString(double cost, I18NStringKey nullCostStringKey)
        {
            CultureInfo _curlang = null;
            if(GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {
                _curlang = DomainUtilityFunctions.GetCultureInfo(); 
            }
            else
            {
                _curlang =I18NManager.CurrentCulture;
            }
            // Forces two currency decimals on the chosen culture object itself, so later users of
            // that same instance also see the setting.
            _curlang.NumberFormat.CurrencyDecimalDigits = 2;
            return GetCostAsString(cost, nullCostStringKey, _curlang);
        }

        /// <summary>
        /// Shared culture for all report text. The value is held by DomainUtilityFunctions, so
        /// setting it here changes every later description and label that this class builds.
        /// </summary>
        public static CultureInfo ReportCultureInfo
        {
            get
            {
                return DomainUtilityFunctions.GetReportCultureInfo();
            }
            set
            {
                DomainUtilityFunctions.SetReportCultureInfo(value);
            }
        }

        /// <summary>
        /// Process-wide flag held in a static property; it keeps its value across reports until it
        /// is set again.
        /// </summary>
        public static bool ShouldSplitEngravingOrder { get; set; }

        public static bool ShowMaxLoadPerCircuitInformation(EnclosureDeviceSecondaryType enclosureDeviceSecondaryType)
        {
            bool isShow = false;
            if ((enclosureDeviceSecondaryType == EnclosureDeviceSecondaryType.RelayPanel ||
                 enclosureDeviceSecondaryType == EnclosureDeviceSecondaryType.ModularPowerRelayPanel ||
                 enclosureDeviceSecondaryType == EnclosureDeviceSecondaryType.QSRelayPanel ||
                 enclosureDeviceSecondaryType == EnclosureDeviceSecondaryType.QSDinRailRelayPanel ||
                 enclosureDeviceSecondaryType == EnclosureDeviceSecondaryType.SoftSwitchRelayPanel))
            {
                isShow = true;
            }
            return isShow;
        }

        /// <summary>
        /// Non-empty text wraps at availableWidth and is cut off after three lines. Null or empty
        /// text yields an empty block with no width or line limit. Text is always black, shaped
        /// with CultureInfo.CurrentCulture, and uses a pixels-per-dip value of 1.
        /// </summary>
        public static FormattedText GetFormattedText(string text, double availableWidth, Typeface textTypeFace, double textSize, FlowDirection flowDirection)
        {
            FormattedText newFormattedText;
            if (string.IsNullOrEmpty(text))
            {
                newFormattedText = new FormattedText("", CultureInfo.CurrentCulture, flowDirection, textTypeFace, textSize, Brushes.Black, 1);
            }
            else
            {
                newFormattedText = new FormattedText(text, CultureInfo.CurrentCulture, flowDirection, textTypeFace, textSize, Brushes.Black, 1);
                newFormattedText.MaxTextWidth = availableWidth;
                newFormattedText.MaxLineCount = 3;
            }
            return newFormattedText;
        }

        //This Method check whether the given font is installed on the system or not.
        public static bool CheckSpecificFontIfExists(string fontFamilyName)
        {
            using (InstalledFontCollection Fonts = new InstalledFontCollection())
            {
                // Family names are compared with ordinal, case-sensitive equality, so the name must
                // match exactly.
                return Fonts.Families.Any(fontFamily => fontFamily.Name.Equals(fontFamilyName));
            }
        }

        /// <summary>
        /// Rules run in order, and each one can overwrite the result before it. Sliders, downstream
        /// receptacles, some single devices, hideable family types and plain unengraved single-gang
        /// stations hide the faceplate. A custom finish turns it back on, the modular audio system
        /// and full-unit stations turn it off again, and any custom QS keypad finally forces it on.
        /// The first device is read unconditionally, so the station needs at least one device.
        /// </summary>
        private static bool IsFacePlateShowInBOMAndCIR(ControlStation controlStation)
        {
            bool isFacePlateShownInReport = true;
            ControlStationDevice firstCSDinControlStation = controlStation.GetControlStationDevices()[0];
            if (firstCSDinControlStation.ModelInfo.ControlStationDeviceInfo.IsQSSlider || firstCSDinControlStation.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsThirdPartyDownStreamReceptacle())
            {
                isFacePlateShownInReport = false;
            }
            // A one-device station on the FaceplateSystem.PICO system whose device is not itself
            // IsPico lists no faceplate.
            if (controlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.PICO && !firstCSDinControlStation.ModelInfo.ControlStationDeviceInfo.IsPico && (controlStation.ObservableControlStationDevices.Count == 1))
            {
                isFacePlateShownInReport = false;
            }
            // Colours are matched by their Description text, not as objects.
            if (controlStation.ObservableControlStationDevices.Count == 1 && (firstCSDinControlStation.ModelInfo.ControlStationDeviceInfo.IsGrafikTslider) && (controlStation.ColorInfo.Description == ColorInfo.Fetch(1).Description))
            {
                isFacePlateShownInReport = false;
            }
            if (firstCSDinControlStation.ModelInfo.FamilyCategoryInfoList.Count > 0)
            {
                // Either the first family type allows hiding, or the model is the hybrid custom
                // keypad case tested by the private overload.
                if (firstCSDinControlStation.ModelInfo.FamilyCategoryInfoList[0].FamilyType.CanHideFaceplateForHWIDevice() || CanHideFaceplateForHWIDevice(firstCSDinControlStation.ModelInfo))
                {
                    isFacePlateShownInReport = false;
                }
            }
            if (controlStation.ObservableControlStationDevices.Count == 1 && controlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.AienaControlInterface && controlStation.ColorInfo == ColorInfo.Fetch(49))
            {
                isFacePlateShownInReport = false;
            }
            if (controlStation.ObservableControlStationDevices.Count == 1 && CanAddSingleGangFaceplate(firstCSDinControlStation))
            {
                if (controlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.GrafikEye ||
                    controlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.ArchitecturalSingleGang ||
                    controlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.RadioRAIO ||
                    controlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.RadioRAFiveButton ||
                    controlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.RadioRATenButton ||
                    controlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.RadioRATwelveButton)
                {
                    if (!controlStation.IsFaceplateEngraved)
                    {
                        // Only these standard finishes, or no finish, let the plain faceplate be
                        // left off; any other colour keeps it.
                        if (controlStation.ColorFinish == ColorFinish.Almond || controlStation.ColorFinish == ColorFinish.Ivory || controlStation.ColorFinish == ColorFinish.White || controlStation.ColorFinish == ColorFinish.None)
                        {
                            isFacePlateShownInReport = false;
                        }
                    }
                }
            }
            // A custom finish always needs the faceplate listed, which undoes every hide rule
            // above; the rules after it can still hide it.
            if (controlStation.ColorFinish == ColorFinish.CustomFinish)
            {
                isFacePlateShownInReport = true;
            }
            if (controlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.ModularAudioInterface)
            {
                isFacePlateShownInReport = false;
            }
            if (CanAddPalladiomAsFullUnit(controlStation))
            {
                isFacePlateShownInReport = false;
            }
            // Last override: a station containing any custom QS keypad always shows its faceplate,
            // even when an earlier rule hid it.
            if (!isFacePlateShownInReport)
            {
                isFacePlateShownInReport = controlStation.GetControlStationDevices().Any(device => device.IsCustomQSKeypad);
            }
            return isFacePlateShownInReport;
        }

        /// <summary>
        /// True only when the first family category is the custom keypad family type within the
        /// hybrid button kit group; an empty category list returns false.
        /// </summary>
        private static bool CanHideFaceplateForHWIDevice(ModelInfo csdmodelInfo)
        {
            return csdmodelInfo.FamilyCategoryInfoList.Count > 0 && csdmodelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.SeeTouchQSTsliderCustomKeypad &&
                   csdmodelInfo.FamilyCategoryInfoList[0].FamilyGroupType == FamilyGroupType.SeeTouchCustomButtonKitHybridQS;
        }

        /// <summary>
        /// The null-conditional reads make a null station return false. Only a one-device station
        /// on the horizontal or vertical system checked here qualifies, and then only when its
        /// device is not an architectural receptacle or carries associated line items. Multi-device
        /// stations always return false.
        /// </summary>
        public static bool CanAddPalladiomAsFullUnit(ControlStation controlStation)
        {
            if (controlStation?.FaceplateSystem == FaceplateSystem.PalladiomHorizontal || controlStation?.FaceplateSystem == FaceplateSystem.PalladiomVertical)
            {
                if(controlStation.ObservableControlStationDevices.Count == 1)
                {
                    ControlStationDevice firstDevice = controlStation.ObservableControlStationDevices[0];
                    return !firstDevice.IsArchitecturalReceptacle || firstDevice.ModelInfo.AssociatedLineItems.Any();
                }                
            }
            return false;
        }

        /// <summary>
        /// Devices of type ControlStationDeviceType.Pico never get one. Under
        /// IsQuantumResiOrRadioRa3 product types more types are excluded, and exterior switches,
        /// hybrid keypads and GrafikEyeQs devices are allowed only when their opening is not
        /// horizontal. Other product types accept every remaining device.
        /// </summary>
        private static bool CanAddSingleGangFaceplate(ControlStationDevice firstCSDinControlStation)
        {
            ControlStationDeviceType deviceType = firstCSDinControlStation.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType;
            bool addAFaceplate = deviceType != ControlStationDeviceType.Pico;
            if (addAFaceplate && GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                addAFaceplate = deviceType != ControlStationDeviceType.SolivaTslider && deviceType != ControlStationDeviceType.Nitoo &&
                                !deviceType.IsMaestroDevice() &&
                                (!(deviceType == ControlStationDeviceType.QsExteriorWeatherproofSwitch || deviceType.IsHybridSeeTouchKeypad() || deviceType == ControlStationDeviceType.GrafikEyeQS)
                                 || firstCSDinControlStation.ModelInfo.ControlStationDeviceInfo.OpeningType != OpeningType.Horizontal);
            }
            return addAFaceplate;
        }

        /// <summary>
        /// Returns string with Disclaimer appended to input
        /// </summary>
        /// <param name="description">A string to which disclaimer is appended.</param>
        /// <returns>Part Description with Disclaimer</returns>
        public static string AddDisclaimerToDescription(string description)
        {
            // The disclaimer is read in ReportCultureInfo, so it follows the report language.
            string disclaimer = VisualIdManager.GetManager().GetString((I18NStringKey)22924, ReportCultureInfo);
            return AddDisclaimerToDescription(description, disclaimer);
        }
        public static string AddDisclaimerToDescription(string description, string disclaimer)
        {
            // Puts a blank line between the description and the disclaimer.
            return description + Environment.NewLine + Environment.NewLine + disclaimer;
        }

        /// <summary>
        /// Returns two empty strings unless the BOMProductTypes preference has the
        /// ProductTypes.Quantum bit set. When the faceplate is shown and a standard faceplate model
        /// exists, the first block decides and returns at once. Otherwise, if a model number was
        /// chosen, the second block picks the custom-faceplate, architectural or plain faceplate
        /// description.
        /// </summary>
        public static (string BelridorModelNumber, string Description) FillModelNumberAndDescriptionForControlStation(ControlStation controlStation, bool addDisclaimer)
        {
            string belridorModelNumber = string.Empty;
            string description = string.Empty;
            ProductTypes productTypes = (ProductTypes)Singleton<PreferenceManager>.Instance.GetPreferenceValue("Reports", "BOMProductTypes");

            if ((ProductTypes.Quantum & productTypes) == ProductTypes.Quantum)
            {
                if (IsFacePlateShowInBOMAndCIR(controlStation))
                {
                    // Under IsQuantumResiOrRadioRa3 the station's number is withheld when its
                    // first device uses the glass-faceplate system or the station uses the
                    // secondary system; other product types always take it.
                    if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() || controlStation.ObservableControlStationDevices.Count == 0 || !(controlStation.ObservableControlStationDevices[0].ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.VueWithGlassFaceplat || controlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.LiftonSeconadaryFaceplateSystem))
                    {
                        belridorModelNumber = controlStation.BelridorModelNumber;
                    }

                    // Stations with a custom faceplate, no faceplate model, or a custom finish on
                    // an international keypad skip this block and go on to the description step
                    // below.
                    if (!controlStation.IsControlStationHavingCustomFaceplate && controlStation.FaceplateModelInfo != null
                        && !(controlStation.ColorFinish == ColorFinish.CustomFinish && controlStation.ObservableControlStationDevices[0].DeviceClassType.IsInternationalKeypad()))
                    {
                        if (!controlStation.FaceplateModelInfo.ModelInfo.IsModelVirtual)
                        {
                            // These systems list the faceplate only when a pedestal or a cord
                            // mount is used; otherwise the number chosen above is kept with an
                            // empty description.
                            if (controlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.HorizontalTouchtenButton
                                || controlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.HorizontalTouchtenButtonWithIR
                                || controlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.HomeTheaterBasic)
                            {
                                if (controlStation.UsePicoPedestal || controlStation.UsePicoCordMount)
                                {
                                    belridorModelNumber = controlStation.BelridorModelNumber;
                                    description = controlStation.GetDescriptionForFaceplate(ReportCultureInfo);
                                }
                            }
                            else if (!(controlStation.FaceplateModelInfo != null && controlStation.IsPicoInternationalWallPlates)
                                && controlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.LiftonSeconadaryFaceplateSystem)
                            {
                                //Do nothing.
                            }
                            else
                            {
                                belridorModelNumber = controlStation.BelridorModelNumber;
                                description = controlStation.GetDescriptionForFaceplate(ReportCultureInfo);
                            }
                        }
                        // Early return: a virtual faceplate model also ends here, keeping any
                        // model number chosen above with an empty description.
                        return (belridorModelNumber, description);
                    }
                }

                // Reached only for custom faceplates, a missing faceplate model or a custom-finish
                // international keypad, and only when the earlier step chose a model number.
                if (!string.IsNullOrEmpty(belridorModelNumber))
                {
                    if (controlStation.IsControlStationHavingCustomFaceplate)
                    {
                        description = controlStation.GetDescriptionForCustomFaceplate(ReportCultureInfo);
                        if (addDisclaimer)
                            description = AddDisclaimerToDescription(description);
                    }
                    else if (controlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.ArchitecturalSingleGang
                             || controlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.GrafikEye
                            || controlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.AienaControlInterface
                            || controlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.RadioRAFiveButton)
                    {
                        description = controlStation.GetDescriptionForArchitectureDevices(ReportCultureInfo);
                    }
                    else
                    { description = controlStation.GetDescriptionForFaceplate(ReportCultureInfo); }
                }
            }
            return (belridorModelNumber, description);
        }

        /// <summary>
        /// Starts from the device's own number and model description, which QS GrafikEye devices,
        /// custom-finish devices on the Pico system and IsPalladiomKeypad devices keep. Custom QS
        /// keypads take the button kit number, with comments and an optional disclaimer appended.
        /// Custom devices take both values from their associated template. Every other device takes
        /// its device description, and an architectural receptacle without a faceplate takes its
        /// first associated line item's description.
        /// </summary>
        public static (string BelridorModelNumber, string Description) FillModelNumberAndDescriptionForControlStationDevice(ControlStationDevice controlStationDevice, bool addDisclaimer)
        {
            string belridorModelNumber = controlStationDevice.BelridorModelNumber;
            string description = controlStationDevice.ModelInfo.GetModelInfoDescription(ReportCultureInfo);
            if (!controlStationDevice.ModelInfo.ControlStationDeviceInfo.IsQSGrafikEye &&
            !(controlStationDevice.ColorFinish == ColorFinish.CustomFinish && controlStationDevice.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.PICO))
            {
                if (!controlStationDevice.IsPalladiomKeypad)
                {
                    if (controlStationDevice.IsCustomQSKeypad)
                    {
                        belridorModelNumber = controlStationDevice.CustomButtonKitModelNumber;
                        description = controlStationDevice.GetDeviceDescription(ReportCultureInfo);
                        if (!string.IsNullOrEmpty(controlStationDevice.Comments))
                        {
                            description = description + Environment.NewLine + controlStationDevice.Comments;
                        }
                        if (addDisclaimer)
                            description = AddDisclaimerToDescription(description);
                    }
                    else if (controlStationDevice.IsCustomDevice)
                    {
                        belridorModelNumber = FullBelridorModelNumber.GetFullBelridorModelNumber(controlStationDevice.AssociatedTemplate);
                        description = FullBelridorModelNumber.GetFullBelridorDescription(controlStationDevice.AssociatedTemplate);
                    }
                    else
                    {
                        description = controlStationDevice.GetDeviceDescription(ReportCultureInfo);
                        if (controlStationDevice.IsArchitecuralReceptacleWithoutFaceplate && controlStationDevice.ModelInfo.AssociatedLineItems.Any())
                        {
                            // Only the description of the first associated line item is used; the
                            // device's model number is kept.
                            description = ModelInfo.Fetch(controlStationDevice.ModelInfo.AssociatedLineItems.First()).GetModelInfoDescription(ReportCultureInfo);
                        }
                    }
                }
            }
            return (belridorModelNumber, description);
        }
        /// <summary>
        /// For LTE modems, while the project's EnableWarningForLTEModem flag is on, a localized
        /// note in parentheses is added on a new line; that note is read without passing
        /// ReportCultureInfo.
        /// </summary>
        public static string GetModelDescription(ModelInfo modelInfo)
        {
            StringBuilder description = new StringBuilder((modelInfo.GetModelInfoDescription(ReportCultureInfo)));
            if (modelInfo.IsLTEModem() && Project.Fetch().EnableWarningForLTEModem)
            {
                description.Append(Environment.NewLine);
                description.Append(string.Format("({0})", VisualIdManager.GetManager().GetString((I18NStringKey)34191)));
            }
            return description.ToString();
        }

        /// <summary>
        /// Each user-defined fixture is listed once per assignment with its own count, and all
        /// other assignments are summed into one localized label at the end. Example: user fixture
        /// A with 2 plus stock assignments of 3 and 4 gives "A (2), &lt;label&gt; (7)". An empty
        /// list gives an empty string.
        /// </summary>
        public static string GetFormattedFixtures(this ReadOnlyCollection<FixtureAssignment> fixtureAssignmentList)
        {
            List<string> fixtureCollection = new List<string>();
            uint generalFixtureCount = 0;
            for (int i = 0; i < fixtureAssignmentList.Count; i++)
            {
                if (fixtureAssignmentList[i].AssignedFixture.IsUserDefined)
                {
                    fixtureCollection.Add($"{fixtureAssignmentList[i].AssignedFixture.Name} ({fixtureAssignmentList[i].NumberOfFixtures.ToString()})");
                }
                else
                {
                    generalFixtureCount += fixtureAssignmentList[i].NumberOfFixtures;
                }
            }
            if (generalFixtureCount > 0)
            {
                fixtureCollection.Add($"{VisualIdManager.GetManager().GetString((I18NStringKey)20046, ReportCultureInfo)} ({generalFixtureCount.ToString()})");
            }
            return String.Join(commaSeperator, fixtureCollection);
        }

        /// <summary>
        /// Gives the same output as GetFormattedFixtures, except that each user-defined name is
        /// followed by its position in its fixture group when the fixture is white-tunable.
        /// </summary>
        public static string GetFormattedFixturesForWhiteTuning(ReadOnlyCollection<FixtureAssignment> fixtureAssignmentList)
        {
            List<string> fixtureCollection = new List<string>();
            uint generalFixtureCount = 0;
            for (int i = 0; i < fixtureAssignmentList.Count; i++)
            {
                FixtureAssignment fixtureAssignment = fixtureAssignmentList[i];
                Fixture fixture = fixtureAssignment.AssignedFixture;
                if (fixture.IsUserDefined)
                {
                    fixtureCollection.Add($"{fixture.Name}{GetFixtureRelationWithFixtureGroupInfo(fixture)} ({fixtureAssignment.NumberOfFixtures.ToString()})");
                }
                else
                {
                    generalFixtureCount += fixtureAssignment.NumberOfFixtures;
                }
            }
            if (generalFixtureCount > 0)
            {
                fixtureCollection.Add($"{VisualIdManager.GetManager().GetString((I18NStringKey)20046, ReportCultureInfo)} ({generalFixtureCount.ToString()})");
            }
            return String.Join(commaSeperator, fixtureCollection);
        }

        /// <summary>
        /// A white-tunable fixture whose load type is not itself a colour-temperature type gets a
        /// localized suffix after its reporting name.
        /// </summary>
        public static string GetFixtureLoadTypeName(Fixture fixture)
        {
            string name = fixture.LoadType.GetValueString(TextFlavor.ReportingName, typeof(I18NInformationAttribute), ReportCultureInfo);

            if (fixture.IsWhiteTunableFixture && !fixture.LoadType.IsColorTempLoad())
            {
                name = name + " " + VisualIdManager.GetManager().GetString((I18NStringKey)28594, ReportCultureInfo, VisualIdManager.GetManager().GetString((I18NStringKey)738, ReportCultureInfo));
            }
            return name;
        }

        /// <summary>
        /// Gathers fixtures from switch legs and emitters only, then removes duplicate names, so
        /// fixtures that share a load type name appear once.
        /// </summary>
        public static List<string> GetLoadTypesNameList(IEnumerable<IZonable> assignedZonables)
        {
            var fixtureList = assignedZonables.OfType<SwitchLeg>().SelectMany(swl => swl.GetFixtureAssignments().Select(fa => fa.AssignedFixture)).ToList();
            fixtureList.AddRange(assignedZonables.OfType<Emitter>().SelectMany(emitter => emitter.GetAssociatedFixtures()));

            List<string> loadTypeList = fixtureList.Select(fixture => GetFixtureLoadTypeName(fixture)).Distinct().ToList();

            return loadTypeList;
        }

        /// <summary>
        /// Returns empty for fixtures that are not white-tunable. Otherwise it formats the
        /// one-based position and the group size, prefixed by the separator so the result can
        /// follow the name directly. Example: the second of three fixtures passes 2 and 3.
        /// </summary>
        public static string GetFixtureRelationWithFixtureGroupInfo(Fixture fixture)
        {
            string fixtureRelationWithFG = string.Empty;
            if (fixture.IsWhiteTunableFixture)
            {
                // IndexOf is zero-based, hence the pre-increment below; a fixture not found in the
                // group gives -1, which becomes 0.
                int indexOfFixture = fixture.AssociatedFixtureGroup.ObservableAssignedFixtures.IndexOf(fixture);
                fixtureRelationWithFG = commaSeperator + VisualIdManager.GetManager().GetString((I18NStringKey)23304, ReportCultureInfo, ++indexOfFixture, fixture.AssociatedFixtureGroup.ObservableAssignedFixtures.Count);
            }
            return fixtureRelationWithFG;
        }

        public static bool IsFixtureControllerVisibleInReport(ModelInfo modelInfo)
        {
            return !modelInfo.IsOblaniaFixtureController();
        }

        /// <summary>
        /// Power panels always qualify. QS DIN-rail panels need an ESN module, and home-run
        /// DIN-rail panels need a PowModulePw39 or PowSupplyModulePw38 device among their enclosure
        /// devices.
        /// </summary>
        public static bool IsValidPanelForReport(Enclosure enclosure)
        {
            return ((enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsAPowerPanel() ||
                     (enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsQSDinRailPanel() &&
                      enclosure.GetEnclosureDevices().Any(device => device.EnclosureDeviceType.IsESNModuleForQSPanel())) ||
                     (enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.DinRailHomeRunPanel &&
                      enclosure.GetEnclosureDevices().Any(
                          device => device.EnclosureDeviceType.Equals(EnclosureDeviceType.PowModulePw39)
                                    ||
                                    device.EnclosureDeviceType.Equals(EnclosureDeviceType.PowSupplyModulePw38))))
                   );
        }

        /// <summary>
        /// Only ballast links that carry at least one assigned switch leg or emitter are
        /// considered, and then the link's own colour-association rule decides.
        /// </summary>
        public static bool IsValidForLoopScheduleReport(Link link)
        {
            if (link.LinkInfo.LinkType.IsLinkTypeBallast() &&
                (link.GetAssignedSwitchLegsOnLink(true).Any() || link.GetAssignedEmittersOnLink().Any()))
            {
                return link.IsGraphicalLinkColorAssociationRequired();
            }
            return false;
        }

        /// <summary>
        /// Requires a DMX link owned by a node whose parent is a Processor, inside an area that is
        /// not an instance area. The ancestor is cast straight to Area, so the node must sit under
        /// one.
        /// </summary>
        public static bool IsValidForDMXReport(Link link)
        {
            return link.LinkInfo.LinkType.IsDMXLink()
                && link.GetOwnerLinkNode() != null
                && link.GetOwnerLinkNode().BelridorParent is Processor
                && !((Area)link.GetOwnerLinkNode().GetAncestorObject(ObjectType.Area)).IsInstanceArea;
        }

        /// <summary>
        /// Rejects HWI legacy devices while DisplayHWILegacyDevices is off, as well as GRX legacy
        /// devices and QED shade devices; every other model is accepted.
        /// </summary>
        public static bool CanAddLegacyDevice(ModelInfo modelInfo)
        {
            return !(!DomainUtilityFunctions.DisplayHWILegacyDevices && DomainUtilityFunctions.IsHWILegacyDevice(modelInfo)) && 
                !modelInfo.IsGRXLegacyDevice() &&
                !DomainUtilityFunctions.IsQedShadeDevice(modelInfo);
        }

        /// <summary>
        /// The second case admits modular interfaces inside an enclosure flagged
        /// ContainsQSInterfaceForLegacyPanel; the device's parent must be an Enclosure.
        /// </summary>
        public static bool CanAddLegacyDeviceInBOMReport(EnclosureDevice enclosureDevice)
        {
            return !CanAddLegacyDevice(enclosureDevice.ModelInfo) || // Any Non Legacy Devices
                ( enclosureDevice.EnclosureDeviceType.IsModularInterface() &&
                  ((Enclosure)enclosureDevice.BelridorParent).ContainsQSInterfaceForLegacyPanel); // In a Legacy Panel with a Modular Interface
        }

        /// <summary>
        /// Reads the first family category, so the model needs at least one. Hybrid custom button
        /// kits, devices of type ControlStationDeviceType.Pico and LCD displays are kept out of the
        /// BOM.
        /// </summary>
        public static bool IsDeviceValidForBOM(ControlStationDevice device)
        {
            if (device.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.SeeTouchCustomButtonKitHybridQS)
            {
                return false;
            }
            return ((device.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.Pico) &&
                (device.ObjectType != ObjectType.LCDDisplay));
        }
        /// <summary>
        /// Only QsSonosPaddles are reported under another category, matching the fixed
        /// Controls mapping in IsControlStationDeviceNeedsToHandleExclusivelyOnBOM.
        /// </summary>
        public static bool IsDeviceAddedInDifferentCategory(ModelInfo csdmodelInfo)
        {
            if (csdmodelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.QsSonosPaddles)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns 0 for devices that are not custom QS keypads, or whose family group is neither
        /// button kit group. Otherwise IsQuantumResiOrRadioRa3 selects the HW base unit and other
        /// product types the standalone one.
        /// </summary>
        public static uint GetBaseUnitModelInfoIDForKeypad(ControlStationDevice csd)
        {
            uint modelInfoId = 0;
            if (csd.IsCustomQSKeypad)
            {
                switch ((FamilyGroupType)csd.ModelInfo.FamilyCategoryInfoList[0].FamilyGroupType)
                {
                    case FamilyGroupType.SeeTouchCustomButtonKitQS:
                        modelInfoId = GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() ? baseUnitForseeTouchCustomKeyapdHWQS : baseUnitForseeTouchCustomKeyapdStandAloneQS;
                        break;
                    case FamilyGroupType.EuroseeTouchCustomButtonKitQS:
                        modelInfoId = GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() ? baseUnitForEuroseeTouchCustomKeyapdHWQS : baseUnitForEuroseeTouchCustomKeyapdStandAloneQS;
                        break;
                }
            }
            return modelInfoId;
        }

        /// <summary>
        /// True when the fixture's ballast is the default ballast for its load type and is marked
        /// unspecified; a load type with no default ballast returns false.
        /// </summary>
        public static bool IsDefaultBallastForLoadType(FixtureAssignment fixtureAssignment)
        {
            bool isDefault = false;
            ModelInterfaceInfoPair balastModelInfoPair = BallastCalculator.GetDefaultBallastForLoadType(fixtureAssignment.AssignedFixture.LoadType);
            if (balastModelInfoPair != null)
            {
                isDefault = balastModelInfoPair.ModelInfo.Id == fixtureAssignment.AssignedFixture.BallastInfo.Id &&
                 fixtureAssignment.AssignedFixture.BallastInfo.BallastInfo.IsUnspecifiedBallast;
            }
            return isDefault;
        }

        /// <summary>
        /// A device gets its own line only when its model number differs from its parent
        /// enclosure's and neither the device type (PowPak racks and FC types) nor the parent (GP,
        /// generic, shade relay, QS DIN-rail or the DIN-rail panel type) is excluded. The parent
        /// must be an Enclosure. The ModelInfo null check runs after the model number comparison.
        /// </summary>
        public static bool ShouldEnclosureDeviceBeAddedSeparately(EnclosureDevice enclosureDevice)
        {
            bool result = false;
            if (enclosureDevice.BelridorModelNumber != ((Enclosure)enclosureDevice.BelridorParent).BelridorModelNumber && enclosureDevice.ModelInfo != null &&
                enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType != EnclosureDeviceType.PowPakRack && enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType != EnclosureDeviceType.PowPakRackPw42 &&
                !enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsPowPakFC() && !((Enclosure)enclosureDevice.BelridorParent).IsGPPanel &&
                !((Enclosure)enclosureDevice.BelridorParent).IsGenericPanel && ((Enclosure)enclosureDevice.BelridorParent).ModelInfo.EnclosureInfo.EnclosureType != EnclosureType.ShadeRelayPanel &&
                !((Enclosure)enclosureDevice.BelridorParent).ModelInfo.EnclosureInfo.EnclosureType.IsQSDinRailPanel() &&
                ((Enclosure)enclosureDevice.BelridorParent).ModelInfo.EnclosureInfo.EnclosureType != EnclosureType.OblaniaDinRailPanel)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Under IsQuantumResiOrRadioRa3 product types every device is accepted. Otherwise
        /// enclosure devices are judged by their parent enclosure's model, and all other devices by
        /// their own model.
        /// </summary>
        public static bool CanAddDevice(DomainDeviceBase device, ReportControlCategoryTypeOptions selectedReportControlCategoryTypeOption, Dictionary<ReportControlCategoryTypeOptions, List<FamilyType>> controlCategoryToFamilyType)
        {
            bool canAdd = true;
            if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                if (device is EnclosureDevice)
                {
                    canAdd = CanAddDevice(((Enclosure)device.BelridorParent).ModelInfo, selectedReportControlCategoryTypeOption, controlCategoryToFamilyType);
                }
                else
                {
                    canAdd = CanAddDevice(device.ModelInfo, selectedReportControlCategoryTypeOption, controlCategoryToFamilyType);
                }
            }
            return canAdd;
        }

        /// <summary>
        /// Uses All as the selection, so any device with a mapped category passes. It
        /// builds a fresh dictionary copy of the shared category map on each call.
        /// </summary>
        public static bool CanAddDevice(DomainDeviceBase device)
        {
            var controlCategoryToFamilyType = BomControlCategoryFamilyTypesMapInfo.ControlCategoryToFamilyTypesMap
                    .ToDictionary(x => x.Key, x => x.Value);

            return CanAddDevice(device, ReportControlCategoryTypeOptions.All, controlCategoryToFamilyType);
        }

        /// <summary>
        /// Checks run in priority order. Control station types that have a fixed category are
        /// matched against the selected flags; DMX output devices are always excluded; enclosure
        /// device types with a fixed category come next. Anything else passes when its category is
        /// a key in the map and that flag is selected, and a null map rejects these remaining
        /// models. Under IsQuantumResiOrRadioRa3 every model is accepted.
        /// </summary>
        public static bool CanAddDevice(ModelInfo modelInfo, ReportControlCategoryTypeOptions selectedReportControlCategoryTypeOption, Dictionary<ReportControlCategoryTypeOptions, List<FamilyType>> controlCategoryToFamilyType)
        {
            bool canAdd = false;
            if(!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            { 
                if (modelInfo.ControlStationDeviceInfo != null && IsControlStationDeviceNeedsToHandleExclusivelyOnBOM(modelInfo.ControlStationDeviceInfo.ControlStationDeviceType) != ReportControlCategoryTypeOptions.None)
                {
                    canAdd = CanAddControlStationDevice(modelInfo, selectedReportControlCategoryTypeOption);
                }
                else if (modelInfo.EnclosureDeviceInfo != null && modelInfo.EnclosureDeviceInfo.IsDMXOutputDevice)
                {
                    canAdd = false;
                }
                else if (modelInfo.EnclosureDeviceInfo != null && IsEnclosureDeviceNeedsToHandleExclusivelyOnBOM(modelInfo.EnclosureDeviceInfo.EnclosureDeviceType) != ReportControlCategoryTypeOptions.None)
                {
                    canAdd = CanAddEnclosureDevice(modelInfo, selectedReportControlCategoryTypeOption);
                }
                else if (controlCategoryToFamilyType != null)
                {
                    ReportControlCategoryTypeOptions controlCategory = GetControlCategory(modelInfo, controlCategoryToFamilyType);

                    if ((selectedReportControlCategoryTypeOption & controlCategory) != ReportControlCategoryTypeOptions.None)
                    {
                        canAdd = true;
                    }
                }
            }
            else
            {
                canAdd = true;
            }
            return canAdd;
        }

        /// <summary>
        /// Maps the three enclosure device types that are reported under a fixed category; every
        /// other type returns None, which makes CanAddDevice fall back to the category map.
        /// </summary>
        public static ReportControlCategoryTypeOptions IsEnclosureDeviceNeedsToHandleExclusivelyOnBOM(EnclosureDeviceType enclosureDeviceType)
        {
            var reportCategoryOption = ReportControlCategoryTypeOptions.None;
            switch (enclosureDeviceType)
            {
                case EnclosureDeviceType.NubusPowerPakIR:
                    reportCategoryOption = ReportControlCategoryTypeOptions.UniversalIRDevices;
                    break;
                case EnclosureDeviceType.NubusPowerPakQS:
                    reportCategoryOption = ReportControlCategoryTypeOptions.MultipleFixtureGroup;
                    break;
                case EnclosureDeviceType.GraphicalInterfaceSVGA:
                    reportCategoryOption = ReportControlCategoryTypeOptions.OtherEquipment;
                    break;
            }
            return reportCategoryOption;
        }

        /// <summary>
        /// Enclosures that CanAddLegacyDevice rejects are never valid. Otherwise the first
        /// enclosure device decides, or the enclosure's own model when it has no devices.
        /// OblaniaPowerPanel enclosures and the graphical interface family category are always
        /// included.
        /// </summary>
        public static bool IsEnclosureValidForBOM(Enclosure enclosure, ReportControlCategoryTypeOptions selectedReportControlCategoryTypeOption, Dictionary<ReportControlCategoryTypeOptions, List<FamilyType>> controlCategoryToFamilyType)
        {
            if (CanAddLegacyDevice(enclosure.ModelInfo))
            {
                if ((enclosure.GetEnclosureDevices().Count > 0 && CanAddDevice(enclosure.GetEnclosureDevices()[0], selectedReportControlCategoryTypeOption, controlCategoryToFamilyType)) ||
                    (enclosure.GetEnclosureDevices().Count == 0 && CanAddDevice(enclosure.ModelInfo, selectedReportControlCategoryTypeOption, controlCategoryToFamilyType)) || enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.OblaniaPowerPanel ||
                    (int)enclosure.ModelInfo.FamilyCategoryInfoList[0].FamilyCategoryType == (int)FamilyCategoryType.GraphicalInterface)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// OblaniaPanel enclosures list their base model number; all others use the full model
        /// number.
        /// </summary>
        public static string GetBOMModelNumberOfEnclosure(Enclosure enclosure)
        {
            string modelNumber = enclosure.BelridorModelNumber;
            if (enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.OblaniaPanel)
            {
                modelNumber = enclosure.ModelInfo.BelridorModelNumberBase;
            }
            return modelNumber;
        }

        /// <summary>
        /// Plug-type options that are neither control station nor enclosure devices get a colour
        /// suffix. By default it is "base-" plus the first colour's abbreviation, and it is
        /// replaced by the first colour whose equivalent colours include the owning control station
        /// device's colour. Options not under a control station device keep the first colour.
        /// </summary>
        public static string GetBelridorModelNumberBaseForAvailableOption(this AvailableOption availableOption)
        {
            var optionalModelInfo = availableOption.AvailableOptionalModelInfo;
            var belridorModelNumberBase = optionalModelInfo.GetModelInfoBelridorModelNumberBase(ReportCultureInfo);
            if (optionalModelInfo.PlugTypeInfo != null && optionalModelInfo.ControlStationDeviceInfo == null &&
                optionalModelInfo.EnclosureDeviceInfo == null && optionalModelInfo.PlugTypeInfo.ColorInfoList.Count > 0)
            {
                belridorModelNumberBase = (optionalModelInfo.GetModelInfoBelridorModelNumberBase(ReportCultureInfo) + "-" +
                    optionalModelInfo.PlugTypeInfo.ColorInfoList.FirstOrDefault().Abbreviation);
                if (availableOption.GetAncestorObject(ObjectType.ControlStationDevice) is ControlStationDevice device)
                {
                    foreach (var color in optionalModelInfo.PlugTypeInfo.ColorInfoList)
                    {
                        if (color.EquivalentColors.FirstOrDefault(e => e.Id == device.ColorInfo.Id) != null)
                        {
                            belridorModelNumberBase = optionalModelInfo.GetModelInfoBelridorModelNumberBase(ReportCultureInfo) + "-" + color.Abbreviation;
                            break;
                        }
                    }
                }
            }
            return belridorModelNumberBase;
        }
        /// <summary>
        /// QsSonosPaddles is the only control station type with a fixed BOM category; all others
        /// return None.
        /// </summary>
        private static ReportControlCategoryTypeOptions IsControlStationDeviceNeedsToHandleExclusivelyOnBOM(ControlStationDeviceType deviceType)
        {
            var reportCategoryOption = ReportControlCategoryTypeOptions.None;
            if (deviceType == ControlStationDeviceType.QsSonosPaddles)
            {
                reportCategoryOption = ReportControlCategoryTypeOptions.Controls;
            }
            return reportCategoryOption;
        }

        /// <summary>
        /// Returns the model's category only when it is a key in the supplied map; the family type
        /// lists held as values are not consulted.
        /// </summary>
        private static ReportControlCategoryTypeOptions GetControlCategory(ModelInfo modelInfo, Dictionary<ReportControlCategoryTypeOptions, List<FamilyType>> controlCategoryToFamilyType)
        {
            ReportControlCategoryTypeOptions controlCategory = BomControlCategoryFamilyTypesMapInfo.GetControlCategory(modelInfo);

            if (controlCategoryToFamilyType.ContainsKey(controlCategory))
            {
                return controlCategory;
            }
            else
            {
                return ReportControlCategoryTypeOptions.None;
            }
        }

        /// <summary>
        /// True only when the device type's fixed category flag is among the selected flags.
        /// </summary>
        private static bool CanAddEnclosureDevice(ModelInfo modelInfo, ReportControlCategoryTypeOptions selectedReportControlCategoryTypeOption)
        {
            bool canAdd = false;
            if ((IsEnclosureDeviceNeedsToHandleExclusivelyOnBOM(modelInfo.EnclosureDeviceInfo.EnclosureDeviceType) &
                 selectedReportControlCategoryTypeOption) != ReportControlCategoryTypeOptions.None)
            {
                canAdd = true;
            }
            return canAdd;
        }

        /// <summary>
        /// True only when the device type's fixed category flag is among the selected flags.
        /// </summary>
        private static bool CanAddControlStationDevice(ModelInfo modelInfo, ReportControlCategoryTypeOptions selectedReportControlCategoryTypeOption)
        {
            bool canAdd = false;
            if ((IsControlStationDeviceNeedsToHandleExclusivelyOnBOM(modelInfo.ControlStationDeviceInfo.ControlStationDeviceType) &
                 selectedReportControlCategoryTypeOption) != ReportControlCategoryTypeOptions.None)
            {
                canAdd = true;
            }
            return canAdd;
        }

        /// <summary>
        /// Lazily yields the assignments, from every zone's assigned switch legs, whose fixture is
        /// one of the listed custom, non-catalogue or group types. The area is read again each time
        /// the result is enumerated.
        /// </summary>
        public static IEnumerable<FixtureAssignment> GetValidCustomFixtureAssignmentsForBOM(Area area)
        {
            return area.ObservableZones.SelectMany(p => p.GetAssignedSwitchLegs()).SelectMany(p1 => p1.ObservableFixtureAssignments).Where(p =>
                        p.AssignedFixture.ObjectType == ObjectType.CustomFixture ||
                        p.AssignedFixture.ObjectType == ObjectType.CustomFixtureGroup ||
                        p.AssignedFixture.ObjectType == ObjectType.NonBelridorFixture ||
                        p.AssignedFixture.ObjectType == ObjectType.NonBelridorLimelightFixture ||
                        p.AssignedFixture.ObjectType == ObjectType.SystemFixtureGroup ||
                        p.AssignedFixture.ObjectType == ObjectType.SeeTouchCustomButtonKitQSFixture);
        }

        /// <summary>
        /// Only these two enclosure types show options, and only when they have at least one
        /// optional model.
        /// </summary>
        public static bool AvailableOptionsNeedToBeShown(ModelInfo modelInfo)
        {
            if (modelInfo.EnclosureInfo != null)
            {
                if (modelInfo.EnclosureInfo.EnclosureType == EnclosureType.RPSPanel64All ||
                    modelInfo.EnclosureInfo.EnclosureType == EnclosureType.EnclosureEqAndPanel)
                {
                    return modelInfo.AllAvailableOptionalModelInfoList.Count > 0;
                }
            }
            return false;
        }

        /// <summary>
        /// A null device returns null. Custom-manufacturer devices use their own model info. Other
        /// devices are looked up in the database by their HVAC model number, taking the first
        /// returned row, or null when nothing matches.
        /// </summary>
        public static uint? GetThirdPartyHVACDeviceModelInfoId(ThirdPartyDevice thirdPartyDevice)
        {
            if (thirdPartyDevice != null)
            {
                if (thirdPartyDevice.ManufacturerType == ThirdPartyHVACControllerManufacturerType.Custom)
                {
                    return thirdPartyDevice.ModelInfo.Id;
                }
                using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("GET_MODELINFOIDFROMMODELNUMBER", true))
                {
                    provider.Add("@PARAMLUTRONMODELNUMBERBASE", thirdPartyDevice.ThirdPartyHVACProperties.ModelNumber);
                    IBelridorDataReader dataReader = provider.ExecuteReader();
                    if (dataReader.Read())
                    {
                        return dataReader.GetUInt32("MODELINFOID");
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Custom devices return the model number typed on the device; others return the full
        /// number of the looked-up model, or null if the lookup finds nothing. The device is read
        /// before any null check, so it must not be null.
        /// </summary>
        public static string GetThirdPartyHVACFullModelNumber(ThirdPartyDevice thirdPartyDevice)
        {
            if (thirdPartyDevice.ManufacturerType == ThirdPartyHVACControllerManufacturerType.Custom)
            {
                return thirdPartyDevice.ThirdPartyHVACProperties.ModelNumber;
            }
            uint? modelInfoId = GetThirdPartyHVACDeviceModelInfoId(thirdPartyDevice);
            return modelInfoId != null ? ModelInfoController.GetController().GetModelInfo(modelInfoId.Value).GetFullBelridorModelNumber() : null;
        }
        /// <summary>
        /// The lookup runs first, so a null result returns null even for custom devices. Custom
        /// devices then take their description from the HVAC device manager entry for their model
        /// ID, and others from the model info in ReportCultureInfo.
        /// </summary>
        public static string GetThirdPartyHVACModelInfoDescription(ThirdPartyDevice thirdPartyDevice)
        {
            uint? modelInfoId = GetThirdPartyHVACDeviceModelInfoId(thirdPartyDevice);
            if (modelInfoId == null) return null;
            ModelInfo modelInfo = ModelInfoController.GetController().GetModelInfo(modelInfoId.Value);
            if (thirdPartyDevice.ManufacturerType == ThirdPartyHVACControllerManufacturerType.Custom)
            {
                return ThirdPartyHvacDeviceManager.GetManager().ThirdPartyHvacDeviceInfos[thirdPartyDevice.ThirdPartyHVACProperties.ThirdPartyHVACModelProperties.ModelId].Description;
            }
            return modelInfo.GetModelInfoDescription(ReportCultureInfo);
        }

        /// <summary>
        /// Adds the mounting plate when the device offers one. The door contact is added only when
        /// a sensor connection of type IOMotionSecurity exists and the option is offered. Otherwise
        /// the list is empty.
        /// </summary>
        public static IEnumerable<ModelInfo> GetAccessoriesOfThirdPartyDevice(ThirdPartyDevice thirdPartyDevice)
        {
            List<ModelInfo> accessories = new List<ModelInfo>();
            // get modelInfo of mounting plate on the third party device
            uint? mountingPlateModelInfoId = thirdPartyDevice.GetAvailableOptionModelInfoId(AvailableOptionalModelType.MountingPlate);
            if (mountingPlateModelInfoId != null)
            {
                accessories.Add(ModelInfoController.GetController().GetModelInfo(mountingPlateModelInfoId.Value));
            }
            // if third party device has a sensor connection added, the add the door contact to the accessory list 
            if(thirdPartyDevice.ChildSensorConnections.Any(sc => sc.AssignedSensorType == SensorTypes.IOMotionSecurity))
            {
                 uint? doorContactSensorModelInfoId = thirdPartyDevice.GetAvailableOptionModelInfoId(AvailableOptionalModelType.DoorContact);
                if (doorContactSensorModelInfoId != null)
                {
                    accessories.Add(ModelInfoController.GetController().GetModelInfo(doorContactSensorModelInfoId.Value));
                }
            }
            return accessories;
        }

        /// <summary>
        /// Only a PowerSupplyModuleOblania family item under a OblaniaPanel parent is left out; every
        /// other associated line item is included. The device's parent must be an Enclosure.
        /// </summary>
        public static bool IncludeAssociatedLineItems(EnclosureDevice enclosureDevice, ModelInfo associatedModelInfo)
        {
            bool result = true;
            if ((enclosureDevice.BelridorParent as Enclosure).ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.OblaniaPanel &&
                associatedModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.PowerSupplyModuleOblania)
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Integrated controllers for the LimelightFixture type go to IntegratedControllers; every
        /// other auto-added device falls into UniversalRadioRa2Devices.
        /// </summary>
        public static ReportControlCategoryTypeOptions GetControlCategoryForAutoAddedDevice(ModelInfo modelInfo)
        {
            if (modelInfo.GetFixtureTypeForIntegratedController() == ObjectType.LimelightFixture && modelInfo.GetFixtureControllerMountType() == FixtureControllerMountType.Integrated)
            {
                return ReportControlCategoryTypeOptions.IntegratedControllers;
            }
            return (ReportControlCategoryTypeOptions.UniversalRadioRa2Devices);
        }

        /// <summary>
        /// The fixed start-up, warranty, BMS and maintenance IDs are checked first. Then come the
        /// service plans and start-up infos available for the project's country and all software
        /// licenses, compared with ==. When nothing matches, the pre-wire visit rule decides.
        /// </summary>
        public static bool IsSoftwareLicenseOrService(ModelInfo lineItemModelInfo)
        {
            bool isLicenseOrService = false;
            Project project = Project.Fetch();
            if (lineItemModelInfo.Id == ViveOnSiteStartUpModelInfoId ||
                    lineItemModelInfo.Id == ViveRemoteStartUpModelInfoId ||
                    lineItemModelInfo.Id == StandaloneOnSiteStartUpModelInfoId ||
                    lineItemModelInfo.Id == StandaloneRemoteStartUpModelInfoId ||
                    lineItemModelInfo.Id == LimelightStartUpModelInfoId ||
                    lineItemModelInfo.Id == WarrantyModelNumberForPhoneOrRemoteStartup ||
                    lineItemModelInfo.Id == BMSLicenseModelInfoId ||
                    lineItemModelInfo.Id == PreventiveMaintenanceVisitModelInfoId ||
                    ServicePlanAndDurationInfo.GetFilteredServicePlanAndDurationInfos(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo).Any(service => service.ModelInfo == lineItemModelInfo) ||
                    QuantumStartupInfo.GetFilteredQuantumStartupInfos(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo).Any(service => service.ModelInfo == lineItemModelInfo) ||
                    SoftwareLicenseInfo.GetAllSoftwareLicenseInfo.Any(service => service.ModelInfo == lineItemModelInfo)
                )
            {
                isLicenseOrService = true;
            }
            else
            {
                isLicenseOrService = IsPreWireVisitServiceRequired(lineItemModelInfo);
            }
            return isLicenseOrService;
        }

        /// <summary>
        /// Remote setup and on-site start-up map to the standalone start-up items. Any other
        /// startup type, or an item not licensed for the project's country, returns null.
        /// </summary>
        public static ModelInfo GetStandaloneStartupServiceModelInfo(Project project)
        {
            ModelInfo warrantyModelInfo = null;
            if (project.StartupWarrantyAndDurationInfo.StartupAndWarrantyType == StartupAndWarrantyType.RemoteSetup)
            {
                warrantyModelInfo = ModelInfoController.GetController().GetModelInfo(StandaloneRemoteStartUpModelInfoId);
            }
            else if (project.StartupWarrantyAndDurationInfo.StartupAndWarrantyType == StartupAndWarrantyType.OnSite)
            {
                warrantyModelInfo = ModelInfoController.GetController().GetModelInfo(StandaloneOnSiteStartUpModelInfoId);
            }
            if (warrantyModelInfo != null && !ProductInfo.Instance.GetListOfAvailableLicensesModelInfoIdsForLocation(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo).Contains(warrantyModelInfo.Id))
            { warrantyModelInfo = null; }
            return warrantyModelInfo;
        }

        /// <summary>
        /// Follows the same rules as the standalone lookup, using the ViveStartup items instead.
        /// </summary>
        public static ModelInfo GetViveStartupServiceModelInfo( Project project)
        {
            ModelInfo warrantyModelInfo = null;
            if (project.StartupWarrantyAndDurationInfo.StartupAndWarrantyType == StartupAndWarrantyType.RemoteSetup)
            {
                warrantyModelInfo = ModelInfoController.GetController().GetModelInfo(ViveRemoteStartUpModelInfoId);
            }
            else if (project.StartupWarrantyAndDurationInfo.StartupAndWarrantyType == StartupAndWarrantyType.OnSite)
            {
                warrantyModelInfo = ModelInfoController.GetController().GetModelInfo(ViveOnSiteStartUpModelInfoId);
            }
            if (warrantyModelInfo != null && !ProductInfo.Instance.GetListOfAvailableLicensesModelInfoIdsForLocation(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo).Contains(warrantyModelInfo.Id))
            { warrantyModelInfo = null; }
            return warrantyModelInfo;
        }

        /// <summary>
        /// Filters the country's service plans by the project's response time and prorated choice,
        /// then returns the first base plan, or null if none matches.
        /// </summary>
        public static ServicePlanAndDurationInfo GetBaseMaintenanceAndServicePlanModelInfo(Project project)
        {
            MaintenanceAndServicePlanType maintenanceAndServicePlanType = (MaintenanceAndServicePlanType)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.TSPWarranty);
            List<ServicePlanAndDurationInfo> list = ServicePlanAndDurationInfo.GetFilteredServicePlanAndDurationInfos(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo).FindAll(servicePlan => servicePlan.ServiceResponseTimeType == project.ServiceResponseTimeType && servicePlan.IsProratedSelected == project.IsProratedYearsSelected);
            return list.Find(servicePlan => servicePlan.IsBasePlan);
        }

        /// <summary>
        /// Normally the full duration. With prorated years or next-business-day response, the
        /// duration of plan One is subtracted because the base plan already covers it.
        /// </summary>
        public static uint GetExtendedMaintenanceAndServicePlanQuantity(Project project)
        {
            uint totalYears = project.MaintenanceAndServiceDuration;
            if (project.IsProratedYearsSelected || project.ServiceResponseTimeType == ServiceResponseTimeType.NextBusinessDay)
            {
                //Since we already added base plan.
                totalYears = project.MaintenanceAndServiceDuration - MaintenanceAndServicePlanType.One.GetMaintenanceAndServiceDuration();
            }
            return totalYears;
        }

        /// <summary>
        /// Up to 10 visits the count is doubled and the divisor is 2; above 10 only the excess
        /// counts and the divisor is 1. Plans One and Two return the count once a visit is set;
        /// Three and Four need two and subtract one divisor for the base plan. Example: 3 visits
        /// gives 6 (4 for Three or Four), 12 visits gives 2 (1). Other plans return 0.
        /// </summary>
        public static uint GetPreventiveMaintenanceVisitQuantity(Project project)
        {
            uint preventiveMaintenanceVisitCount = 0;
            uint divisor;
            uint annualMaintenanceVisitCount = project.AnnualMaintenanceVisit;
            uint tempQuantity = annualMaintenanceVisitCount;
            if (annualMaintenanceVisitCount > 10)
            {
                annualMaintenanceVisitCount = annualMaintenanceVisitCount - 10;
                tempQuantity = annualMaintenanceVisitCount;
                divisor = 1;
            }
            else
            {
                annualMaintenanceVisitCount = annualMaintenanceVisitCount * 2;
                divisor = 2;
            }

            if (project.MaintenanceAndServicePlanType == MaintenanceAndServicePlanType.One || project.MaintenanceAndServicePlanType == MaintenanceAndServicePlanType.Two)
            {
                if (tempQuantity >= 1)
                {
                    preventiveMaintenanceVisitCount = annualMaintenanceVisitCount;
                }

            }
            else if (project.MaintenanceAndServicePlanType == MaintenanceAndServicePlanType.Three || project.MaintenanceAndServicePlanType == MaintenanceAndServicePlanType.Four)
            {
                if (tempQuantity >= 2)
                {
                    //Since we already added base plan.
                    preventiveMaintenanceVisitCount = annualMaintenanceVisitCount - divisor;
                }
            }
            return preventiveMaintenanceVisitCount;
        }

        /// <summary>
        /// Uses the certified-maintenance preferences rather than the project's values. Plan Two
        /// returns years × visits once at least one year is set; Three and Four need two years and
        /// drop the first year's visits. Example: 3 years at 2 visits gives 6 for Two and 4 for
        /// Three or Four. Other plans give 0.
        /// </summary>
        public static uint GetPreventiveMaintenanceVisitQuantityForTSP(Project project)
        {
            uint preventiveMaintenanceVisitCount = 0;
            MaintenanceAndServicePlanType maintenanceAndServicePlanType = (MaintenanceAndServicePlanType)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.TSPWarranty);
            int visitsPerYear = (int)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.TSPAnnualMaintenanceVisit);
            int totalYears = (int)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.TSPNoOfYearsKey);

            if (maintenanceAndServicePlanType == MaintenanceAndServicePlanType.Two && totalYears >= 1)
            {
                preventiveMaintenanceVisitCount = (uint)(totalYears * visitsPerYear);
            }
            else if (maintenanceAndServicePlanType == MaintenanceAndServicePlanType.Three || maintenanceAndServicePlanType == MaintenanceAndServicePlanType.Four)
            {
                if (totalYears >= 2)
                {
                    //Since we already added base plan.
                    preventiveMaintenanceVisitCount = (uint)(totalYears * visitsPerYear - visitsPerYear);
                }
            }
            return preventiveMaintenanceVisitCount;
        }

        /// <summary>
        /// Visits per year from preferences, plus 2 when the project's plan is One; for example 4
        /// visits gives 6 for plan One and 4 otherwise.
        /// </summary>
        public static uint GetTechnologySupportPlanQuantity(Project project)
        {
            int visitsPerYear = (int)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.TSPAnnualMaintenanceVisit);
            return project.MaintenanceAndServicePlanType == MaintenanceAndServicePlanType.One ? (uint)visitsPerYear + 2 : (uint)visitsPerYear;
        }

        /// <summary>
        /// Added only for start-up that is not on site when the item is licensed for the project's
        /// country, and skipped when the project plan is Five while the preference plan is Zero.
        /// </summary>
        public static ModelInfo GetWarrantyModelInfoForPhoneOrRemoteStartup(Project project)
        {
            ModelInfo mobileAppModelInfo = null;
            MaintenanceAndServicePlanType maintenanceAndServicePlanType = (MaintenanceAndServicePlanType)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.TSPWarranty);
            if (project.StartupWarrantyAndDurationInfo.StartupAndWarrantyType != StartupAndWarrantyType.OnSite && ProductInfo.Instance.GetListOfAvailableLicensesModelInfoIdsForLocation(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo).Contains(WarrantyModelNumberForPhoneOrRemoteStartup))
            {
                // For TSP, LiUTHLUTBASE will be added as MAP plan.
                if (!(project.MaintenanceAndServicePlanType == MaintenanceAndServicePlanType.Five && maintenanceAndServicePlanType == MaintenanceAndServicePlanType.Zero))
                    mobileAppModelInfo = ModelInfoController.GetController().GetModelInfo(WarrantyModelNumberForPhoneOrRemoteStartup);
            }
            return mobileAppModelInfo;
        }

        /// <summary>
        /// Defaults to 1 when the service type names no quantity preference; otherwise the
        /// preference value is converted, so it must hold a number that fits in uint.
        /// </summary>
        public static uint GetAddOnServiceQuantity(AddOnServiceInfo serviceInfo)
        {
            uint quantity = 1;
            string preferenceName = serviceInfo.AddOnServiceType.GetPreferenceNameForQuantity();
            if (!string.IsNullOrEmpty(preferenceName))
            {
                quantity = Convert.ToUInt32(Singleton<PreferenceManager>.Instance.GetPreferenceValue(serviceInfo.AddOnServiceType.GetPreferenceGroupNameForQuantity(), preferenceName));
            }
            return quantity;
        }

        /// <summary>
        /// True only for the country's on-site pre-wire service item, when the project requests
        /// PreWire but not OnSitePreWire, and only outside Quantum Select projects.
        /// </summary>
        public static bool IsPreWireVisitServiceRequired(ModelInfo itemModelInfo)
        {
            Project project = Project.Fetch();
            AddOnServiceInfo preWireServiceInfo = AddOnServiceInfo.GetFilteredServiceInfos(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo).FirstOrDefault(service => service.AddOnServiceType == AddOnServiceType.OnSitePreWire);

            return (preWireServiceInfo != null && preWireServiceInfo.ModelInfo == itemModelInfo &&
                (project.AddOnServiceType & AddOnServiceType.PreWire) == AddOnServiceType.PreWire &&
                (project.AddOnServiceType & AddOnServiceType.OnSitePreWire) != AddOnServiceType.OnSitePreWire && !QuantumLicenseManager.Instance.IsQuantumSelectProject);
        }

        /// <summary>
        /// Counts processors whose parent enclosure type passes IsQuantumProcessor, times each
        /// area's multiplier; for example 2 processors in an area repeated 3 times adds 6.
        /// </summary>
        public static uint GetQuantumProcessorsCount(IEnumerable<Area> areaList)
        {
            uint processorCount = 0;
            foreach (Area area in areaList)
            {
                processorCount += (uint)area.GetAllProcessors().Count(processor => processor.ParentEnclosureType.IsQuantumProcessor() ) * (uint)area.MultiplierCount;
            }

            return processorCount;
        }

        /// <summary>
        /// Counts the same way as the Quantum count, but for processors whose enclosure type passes
        /// IsEnergyTriPakHub.
        /// </summary>
        public static uint GetViveProcessorsCount(IEnumerable<Area> areaList)
        {
            uint processorCount = 0;
            foreach (Area area in areaList)
            {
                processorCount += (uint)area.GetAllProcessors().Count(processor => processor.EnclosureType.IsEnergyTriPakHub()) * (uint)area.MultiplierCount;
            }

            return processorCount;
        }

        /// <summary>
        /// Sums the multipliers of areas containing a MyRoom processor, so each repeated area
        /// counts once per copy, however many processors it holds.
        /// </summary>
        public static uint GetNumberOfMyRoomPlusAreas(IEnumerable<Area> areaList)
        {
            uint processorCount = 0;
            foreach (Area area in areaList.Where(area => area.ContainsMyRoomProcessor))
            {
                processorCount += (uint)area.MultiplierCount;
            }
            return processorCount;
        }

        /// <summary>
        /// When Vue licenses exist for the type and no obsolete license is selected, the
        /// non-package Vue entry of that type is preferred; otherwise the first non-package entry
        /// of the type is used. First throws if no entry matches.
        /// </summary>
        public static SoftwareLicenseInfo GetSoftwareLicenseInfo(RentaTiawareLicenseType rentaTiawareLicenseType)
        {
            SoftwareLicenseInfo softwareLicenseInfoList = null;
            if(!QuantumLicenseManager.Instance.SelectedRentaTiawareLicenses.IsObsoleteLicensesSelected() && rentaTiawareLicenseType.QuantumVueLicenseExist())
            {
                softwareLicenseInfoList = SoftwareLicenseInfo.GetAllSoftwareLicenseInfo.First(softwareLicense=>!softwareLicense.IsPackage && softwareLicense.RentaTiawareLicenseType== rentaTiawareLicenseType && softwareLicense.IsQuantumVueLicense);
            }
            else
            {
                softwareLicenseInfoList = SoftwareLicenseInfo.GetAllSoftwareLicenseInfo.First(softwareLicense => !softwareLicense.IsPackage && softwareLicense.RentaTiawareLicenseType == rentaTiawareLicenseType);
            }
            return softwareLicenseInfoList;
        }

        /// <summary>
        /// Selected license flags are checked in priority order: QuantumBase, then ShadeEditing,
        /// QuantumUtility and QuantumClone. The first flag found decides the package, and when none
        /// is set the default value is returned.
        /// </summary>
        public static RentaTiawareLicenseType GetQuantumSelectPackageType()
        {
            RentaTiawareLicenseType quantumSelectPackage = default;
            if((QuantumLicenseManager.Instance.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.QuantumBase)
                    == RentaTiawareLicenseType.QuantumBase)
            {
                quantumSelectPackage = RentaTiawareLicenseType.QuantumBelridorVue;
            }
            else if((QuantumLicenseManager.Instance.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.ShadeEditing)
                    == RentaTiawareLicenseType.ShadeEditing)
            {
                quantumSelectPackage = RentaTiawareLicenseType.QuantumConnect;
            }
            else if ((QuantumLicenseManager.Instance.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.QuantumUtility)
                    == RentaTiawareLicenseType.QuantumUtility)
            {
                quantumSelectPackage = RentaTiawareLicenseType.QuantumUtility;
            }
            else if ((QuantumLicenseManager.Instance.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.QuantumClone)
                    == RentaTiawareLicenseType.QuantumClone)
            {
                quantumSelectPackage = RentaTiawareLicenseType.QuantumClone;
            }
            return quantumSelectPackage;
        }

        /// <summary>
        /// A network item is needed for desktop PCs, servers, more than one processor or a
        /// QuantumConnect license; IsNetworkByBelridor then picks which of the two items.
        /// </summary>
        public static ModelInfo GetQSNetworkModelInfo()
        {
            ModelInfo networkModelInfo = null;
            if(QuantumLicenseManager.Instance.IsProjectContainsPCDesktop || QuantumLicenseManager.Instance.IsProjectContainsServer ||
                    QuantumLicenseManager.Instance.IsProjectContainsMultipleQuantumProcessor ||
                    (QuantumLicenseManager.Instance.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.QuantumConnect)
                    == RentaTiawareLicenseType.QuantumConnect)
            {
                if(Project.Fetch().IsNetworkByBelridor)
                {
                    networkModelInfo = ModelInfoController.GetController().GetModelInfo(QSLONetworkModelInfoId);
                }
                else
                {
                    networkModelInfo = ModelInfoController.GetController().GetModelInfo(QSEONetworkModelInfoId);
                }
            }

            return networkModelInfo;
        }

        /// <summary>
        /// Requires a MyRoom processor plus either the MyRoom connect license or a PMS license;
        /// otherwise returns null.
        /// </summary>
        public static ModelInfo GetMyRoomNetworkModelInfo()
        {
            ModelInfo networkModelInfo = null;
            if (QuantumLicenseManager.Instance.IsProjectContainsMyRoomProcessor)
            {
                if ((QuantumLicenseManager.Instance.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.QuantumMyRoomConnect)
                   == RentaTiawareLicenseType.QuantumMyRoomConnect || QuantumLicenseManager.Instance.IsPMSLicensePresent)
                {
                    networkModelInfo = ModelInfoController.GetController().GetModelInfo(myRoomNetworkModelInfoId);

                }
            }
            return networkModelInfo;
        }



        /// <summary>
        /// The shade count is non-manual shade legs times the area multiplier. Each fixture
        /// assignment on zonables whose load type passes IsBallastValidForBOM is then sorted into a
        /// bucket. Default unspecified ballasts add one multiplier per assignment, whatever the
        /// fixture count; other ballasts add once per fixture. Wired LimelightFixture,
        /// integrated-controller and DALI fixtures get their own counts before ordinary ballasts.
        /// </summary>
        public static LSCLoadAndShadeCount GetLSCLoadAndBallastCounts(Area area)
        {
            LSCLoadAndShadeCount lscCount = new LSCLoadAndShadeCount();
            lscCount.LSC_ShadeCount = Convert.ToUInt32(area.GetSwitchLegs().OfType<ShadeSwitchLeg>().Where(item => !item.ShadeCommunicationType.IsManualShade()).Count() * area.MultiplierCount);
            var zonables = area.GetZonables().Where(z => z.GetLoadType().IsBallastValidForBOM());
            Fixture fixture;
            foreach (IZonable zonable in zonables)
            {
                foreach (FixtureAssignment fixtureAssignment in zonable.GetFixtureAssignments())
                {
                    fixture = fixtureAssignment.AssignedFixture;
                    if (fixture.CurrentLoadTypePropertiesType.IsLighting() && fixture.BallastInfo != null )
                    {
                        if (IsDefaultBallastForLoadType(fixtureAssignment))
                        {
                            if (fixture is LimelightFixture)
                            {
                                if (((LimelightFixture)fixture).RadioMount == FixtureControllerMountType.Wired)
                                {
                                    lscCount.LSC_LL_Count += area.MultiplierCount;
                                }
                            }
                            else if (fixture.FixtureControllerModelInfo != null)
                            {
                                // Controllers passing IsHerculesController get a separate count
                                // from other integrated controllers on this path.
                                if (fixture.FixtureControllerModelInfo.IsHerculesController())
                                {
                                    lscCount.LSC_AWNIntegratedFixtureCount += area.MultiplierCount;
                                }
                                else
                                {
                                    lscCount.LSC_IntegratedFixtureCount += area.MultiplierCount;
                                }
                            }
                            else if (fixture.LoadType.IsLoadTypeForFixtureLSC_DaliCount())
                            {
                                lscCount.LSC_Fixture_DaliCount += area.MultiplierCount;
                            }
                            else if (!fixture.BallastInfo.IsModelVirtual && !Fixture.CanAllowMultipleFixtureQuantity(fixture.LoadType))
                            {
                                lscCount.AddOrUpdateLSCFixtureBallastCountMapping(fixture, area.MultiplierCount);
                            }
                        }
                        else
                        {
                            // Runs once per fixture in the assignment, so these counts scale with
                            // NumberOfFixtures; plug loads are skipped inside the loop.
                            for (int i = 0; i < fixtureAssignment.NumberOfFixtures; i++)
                            {
                                if (fixture.BallastInfo != null && zonable.GetLoadType() != LoadType.PlugLoad)
                                {
                                    if (fixture is LimelightFixture)
                                    {
                                        if (((LimelightFixture)fixture).RadioMount == FixtureControllerMountType.Wired)
                                        {
                                            lscCount.LSC_LL_Count += area.MultiplierCount;
                                        }
                                    }
                                    else if (fixture.FixtureControllerModelInfo != null)
                                    {
                                        // On this path every integrated controller lands in
                                        // LSC_IntegratedFixtureCount.
                                        lscCount.LSC_IntegratedFixtureCount += (uint)area.MultiplierCount;
                                    }
                                    else if (fixture.LoadType.IsLoadTypeForFixtureLSC_DaliCount())
                                    {
                                        lscCount.LSC_Fixture_DaliCount += area.MultiplierCount;
                                    }
                                    else if (!fixture.BallastInfo.IsModelVirtual)
                                    {
                                        // When a ballast drives several switch leg controllers,
                                        // each fixture counts as a fraction. With multiplier 4 and
                                        // 2 controllers, each fixture adds 2.0, so three fixtures
                                        // add 6.0; zero or one controller divides by 1.
                                        long numberOfSwitchLegControllers = fixture.BallastInfo.SwitchLegControllerInfoList.Sum(swlc => swlc.NumberOfSwitchLegControllers);
                                        double totalBallastCount = (uint)area.MultiplierCount / (numberOfSwitchLegControllers > 1 ? numberOfSwitchLegControllers : 1d);
                                        // Check if Fixture is TSeries fixture.
                                        if (fixture.LoadType.IsTSeries())
                                        {
                                            lscCount.LSC_T_SeriesCount += totalBallastCount;
                                        }
                                        else
                                        {
                                            lscCount.AddOrUpdateLSCFixtureBallastCountMapping(fixture, totalBallastCount);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return lscCount;
        }
        /// <summary>
        /// Strings and CIE1931Color values compare with Equals and need the same type on both
        /// sides. Sequences must have equal counts and are compared element by element through this
        /// same method.
        /// </summary>
        public static bool AreEqual(object obj1, object obj2)
        {
            if (obj1 is string)
            {
                string str1 = obj1 as string;
                if (obj2 is string)
                {
                    string str2 = obj2 as string;
                    return str1.Equals(str2);
                }
                return false;
            }
            if (obj1 is CIE1931Color)
            {
                CIE1931Color color1 = (CIE1931Color)obj1;
                if (obj2 is CIE1931Color)
                {
                    CIE1931Color color2 = (CIE1931Color)obj2;
                    return color1.Equals(color2);
                }
                return false;
            }
            if (obj1 is IEnumerable<object>)
            {
                IEnumerable<object> objList1 = obj1 as IEnumerable<object>;
                IEnumerable<object> objList2 = obj2 as IEnumerable<object>;
                if (objList2 == null || objList1.Count() != objList2.Count())
                {
                    return false;
                }
                // Both sequences are enumerated again for each index through Count and ElementAt.
                for (int i = 0; i < objList1.Count(); i++)
                {
                    object obj11 = objList1.ElementAt(i);
                    object obj22 = objList2.ElementAt(i);
                    if (!AreEqual(obj11, obj22))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Sums the modules over all enclosure devices. The model info returned comes from the last
        /// device that needed modules, or is null with a count of 0 when none did.
        /// </summary>
        public static (ModelInfo powerSupplyModuleModelInfo, uint powerSupplyModuleCount) GetPowerSupplyModuleCount(Enclosure enclosure)
        {
            uint powerSupplyModuleCount = 0;
            ModelInfo powerSupplyModuleModelInfo = null;

            foreach (EnclosureDevice enclosureDevice in enclosure.ObservableEnclosureDevices)
            {
                var (modelInfo, count) = GetPowerSupplyModuleCount(enclosureDevice);

                if (modelInfo != null && count > 0)
                {
                    powerSupplyModuleModelInfo = modelInfo;
                    powerSupplyModuleCount += count;
                }
            }
            return (powerSupplyModuleModelInfo, powerSupplyModuleCount);
        }

        /// <summary>
        /// Only shade relay panel devices in an enclosure that offers a PowSupplyModulePw38 option
        /// count. Outputs with assigned power-drawn devices are grouped by the ceiling of output
        /// number over 5, one module per group: outputs 1, 3 and 6 fall into groups 1, 1 and 2,
        /// giving 2 modules.
        /// </summary>
        public static (ModelInfo powerSupplyModuleModelInfo, uint powerSupplyModuleCount) GetPowerSupplyModuleCount(EnclosureDevice enclosureDevice)
        {
            AvailableOptionalModelInfo availableOptionalModuleInfo = ((Enclosure)enclosureDevice.BelridorParent).ModelInfo.AvailableOptionalModelInfoList.FirstOrDefault(availableModelInfo => availableModelInfo.AvailableOptionalModelType == AvailableOptionalModelType.PowSupplyModulePw38);
            if (availableOptionalModuleInfo == null || enclosureDevice.EnclosureDeviceType != EnclosureDeviceType.ShadeRelayPanel)
            {
                return (null, 0);
            }

            uint powerModuleCount = (uint)enclosureDevice.ObservablePowerSupplyOutputs.Where(output => output.ObservableAssignedPowerDrawnDevices.Any())
                                                                                      .Select(output => output.OutputNumber)
                                                                                      .GroupBy(outputNumber => (uint)Math.Ceiling(outputNumber / (double)ShadesPerPowerSupplyModule))
                                                                                      .Count();

            return (ModelInfoController.GetController().GetModelInfo(availableOptionalModuleInfo.AvailableOptionalModelInfoId), powerModuleCount);
        }
    }
}
