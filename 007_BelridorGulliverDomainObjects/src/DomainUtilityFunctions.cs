/*
 * Gathers static helpers used across the domain layer: pricing and currency selection, culture and
 * preference lookups, device classification, colour and number conversions, file access and
 * permission checks, zone sorting, CSV export and import of integration commands, and
 * display-string formatting. Most methods are independent and read their inputs from the
 * PreferenceManager, UserManager and configuration singletons at call time. The one piece of
 * shared state is the static domestic-price flag set through
 * SetIsDomesticNonFactoredPriceRequired. While that flag is set, GetFactoredPrice, GetCurrencyType
 * and GetCultureInfo ignore the stored preferences, so it must be set before any prices or
 * cultures are computed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Microsoft.Extensions.Logging;
using CurrencyInfo = Belridor.Gulliver.InfoObjects.ModelInfo.CurrencyInfo;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    public static partial class DomainUtilityFunctions
    {
        /// <summary>
        /// Resolved on every access from the logging framework, using the private LogT class below
        /// as the logger's category type.
        /// </summary>
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Shared by every caller in the process. While true, prices skip the pricing factor, the
        /// currency is forced to USD and the culture to en-US.
        /// </summary>
        private static bool isDomesticNonFactoredPriceRequired;
        /// <summary>
        /// Default number of decimal places used by the GetDouble and GetInteger scaling
        /// extensions, which multiply or divide by 10 to this power.
        /// </summary>
        private const int DecimalDigitsForDoubleValues = 3;
        /// <summary>
        /// Search pattern passed to Directory.GetFiles when looking for a database's companion log
        /// files.
        /// </summary>
        private const string SQLDatabaseLogFileExtension = "*.ldf";

        public static PowerOnStateLevel GetDefaultPowerOnState()
        {
            return PowerOnStateLevel.LastLevel;
        }

        /// <summary>
        /// Sets the process-wide flag read by GetFactoredPrice, GetCurrencyType and GetCultureInfo.
        /// Prices or cultures computed earlier are not recalculated.
        /// </summary>
        public static void SetIsDomesticNonFactoredPriceRequired(bool useDomesticCurrency)
        {
            isDomesticNonFactoredPriceRequired = useDomesticCurrency;
        }

        /// <summary>
        /// The factor is a percentage. For example, a price of 200 with a factor of 80 gives 200 *
        /// 0.8 = 160, and a factor of 100 leaves the price unchanged.
        /// </summary>
        public static double GetFactoredPrice(double price, double pricingFactor)
        {
            if (isDomesticNonFactoredPriceRequired) return price;
            return price * (pricingFactor / 100);
        }

        /// <summary>
        /// Read from the current culture on each access, so it follows any culture change on the
        /// calling thread. SetTimeDesignator matches user input against it.
        /// </summary>
        public static String PMDesignator => CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator;

        public static String AMDesignator => CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator;

        /// <summary>
        /// Looks up the list price by the model's base model number, with no colour suffix, in the
        /// currency chosen by GetCurrencyType.
        /// </summary>
        public static double PriceFetcher(ModelInfo modelInfo)
        {
            return CatalogInfo.GetListPrice(
                modelInfo.GetModelInfoBelridorModelNumberBase(), DomainUtilityFunctions.GetCurrencyType(), modelInfo);
        }

        /// <summary>
        /// Unlike the ModelInfo overload, this prices the full model number built by
        /// GetModelNumber, including any colour or faceplate suffix.
        /// </summary>
        public static double PriceFetcher(LineItem lineItem)
        {
            return CatalogInfo.GetListPrice(
                DomainUtilityFunctions.GetModelNumber(lineItem), DomainUtilityFunctions.GetCurrencyType(), lineItem.ModelInfo);
        }

        /// <summary>
        /// Builds the orderable model number for a line item. Only one line-item properties type
        /// produces a number; any other type returns an empty string.
        /// </summary>
        public static String GetModelNumber(LineItem lineItem)
        {
            string s = string.Empty;

            if (lineItem.LineItemPropertiesType == LineItemPropertiesType.BelridorModel)
            {
                // Models that have a filter entry for their id take the faceplate-based branches.
                // All other models fall through to the receptacle, plug, cable and default checks
                // below.
                if (PicoFilterInfo.Fetch(lineItem.ModelInfo.Id) != null)
                {
                    // For the listed faceplate systems (Con3 to Con7), the number carries both the
                    // colour group derived from the faceplate's colour finish and the colour
                    // abbreviation.
                    if (lineItem.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo != null && ((lineItem.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.Con5
                         || lineItem.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.Con3) || lineItem.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.Con7 ||
                        lineItem.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.Con4 || lineItem.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.Con6))
                    {
                        s = lineItem.ModelInfo.GetBelridorModelNumberWithColorGroupAndColor(lineItem.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetColorFinish(lineItem.BelridorColorInfo), lineItem.BelridorColorInfo.Abbreviation);
                    }
                    else if (lineItem.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo?.FaceplateSystem == FaceplateSystem.CON_PICO_ONLY_2_60)
                    {
                        // A null FaceplateSystemInfo makes the null-conditional comparison false,
                        // so such models fall to the colour-only branch below.
                        s = lineItem.ModelInfo.GetFullBelridorModelNumber(lineItem.BelridorColorInfo);
                    }
                    else
                    {
                        s = lineItem.ModelInfo.GetBelridorModelNumberWithColor(lineItem.BelridorColorInfo.Abbreviation);
                    }
                }
                else if (lineItem.ModelInfo.ControlStationDeviceInfo != null &&
                         lineItem.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.Viertii5RARCS)

                {
                    // Receptacle-type control stations have their own number format that is built
                    // from the colour info.
                    s = lineItem.ModelInfo.GetViveReceptacleModelNumber(lineItem.BelridorColorInfo);
                }
                else if (lineItem.ModelInfo.PlugTypeInfo != null && lineItem.ModelInfo.ControlStationDeviceInfo == null && lineItem.ModelInfo.EnclosureDeviceInfo == null)
                {
                    // Used only for plug-only models with neither a control station nor an
                    // enclosure. The result is the base number, a hyphen, then the colour
                    // abbreviation.
                    s = lineItem.ModelInfo.BelridorModelNumberBase + "-" + lineItem.BelridorColorInfo.Abbreviation;
                }
                else if (lineItem.ModelInfo.IsOblaniaCable())
                {
                    s = lineItem.ModelInfo.GetBelridorModelNumberWithColor(lineItem.BelridorColorInfo.Abbreviation);
                }
                else
                {
                    // Default for every other model: the full model number built from the colour
                    // info.
                    s = lineItem.ModelInfo.GetFullBelridorModelNumber(lineItem.BelridorColorInfo);
                }
            }          
           
            return s;
        }

        /// <summary>
        /// Reads the project-level currency code. GetCurrencyType checks it against the
        /// controller's known currency codes.
        /// </summary>
        public static String GetMostRecentlyUsedCurrencyCode()
        {
            return (string)PreferenceManager.Instance.GetPreferenceValue("ProjectOptions", "CurrencyCode", PreferenceTypes.Project);
        }

        public static void SetMostRecentlyUsedCurrencyCode(String currencyCode)
        {
            PreferenceManager.Instance.SetPreferenceValue("ProjectOptions", "CurrencyCode", currencyCode, PreferenceTypes.Project);
        }

        /// <summary>
        /// Decides which currency prices are shown in. It returns USD when the domestic flag is
        /// set, otherwise the stored product preference, downgraded to None when that preference
        /// cannot be honoured.
        /// </summary>
        public static CurrencyType GetCurrencyType()
        {
            if (isDomesticNonFactoredPriceRequired)
                return CurrencyType.USD;

            // SetCurrencyType stores this value as an int, so it is parsed back from its string
            // form. A missing or non-numeric value throws here.
            CurrencyType currencyType = (CurrencyType)int.Parse(
                PreferenceManager.Instance.GetPreferenceValue("Product", "CurrencyType").ToString());

            // Pricing is suppressed (None) when the product type takes its currency from the
            // preference but the last-used code is unknown to the model controller, or when the
            // user has no pricing channel at all.
            if ((GulliverConfiguration.Instance.ProductType.UsesPreferenceForCurrency() && !ModelInfoController.GetController().Instance.CurrencyCodes.ContainsKey(DomainUtilityFunctions.GetMostRecentlyUsedCurrencyCode())) || !DomainUtilityFunctions.DoesUserHasCurrencyChannels())
            {
                currencyType = CurrencyType.None;
            }

            return currencyType;
        }

        public static bool DoesUserHasCurrencyChannels()
        {
            // True when the user's channel flags include at least one of the four pricing
            // channels. For example, a user with only Pricing_CAN set passes.
            return (UserManager.Instance.GetCurrentUser().ChannelTypes & (ChannelTypes.Pricing_Custom | ChannelTypes.Pricing_CAN | ChannelTypes.Pricing_INT | ChannelTypes.Pricing_USD)) == 0 ? false : true;
        }

        /// <summary>
        /// Decides membership by the email suffix, compared case-insensitively. When Email is null,
        /// the Username is tested instead, and the result is false when both are null.
        /// </summary>
        public static bool IsBelridorUser()
        {
            string belridorEmailDomain = "@company.example";
            Belridor.Gulliver.Infrastructure.myBelridorService.User user = UserManager.Instance.GetCurrentUser();
            if(user.Email == null)
            {
                return user.Username?.EndsWith(belridorEmailDomain, StringComparison.OrdinalIgnoreCase) ?? false;
            }
            return user.Email.EndsWith(belridorEmailDomain, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Writes the currency to two preference entries: a keyed entry stored as an int, which
        /// GetCurrencyType reads, and a typed entry stored as the enum value.
        /// </summary>
        public static void SetCurrencyType(CurrencyType currentCurrency)
        {
            PreferenceManager.Instance.SetPreferenceValue("Product", "CurrencyType", (int)currentCurrency, PreferenceTypes.Product);
            PreferenceManager.Instance.SetPreferenceValue(PreferenceInfoType.PreferenceEntityCurrencyType, PreferenceTypes.Product, currentCurrency);
        }

        /// <summary>
        /// Stores the currency first and then the culture. The two are independent preference
        /// writes.
        /// </summary>
        public static void SetCurrencyTypeAndCulture(CurrencyType currentCurrency, CultureInfo currentCultureInfo)
        {
            SetCurrencyType(currentCurrency);
            SetCultureInfo(currentCultureInfo);
        }

        /// <summary>
        /// The domestic flag forces en-US. Otherwise a culture is built from the stored name, and a
        /// missing preference throws at ToString.
        /// </summary>
        public static CultureInfo GetCultureInfo()
        {
            return isDomesticNonFactoredPriceRequired ? new CultureInfo("en-US") : new CultureInfo(PreferenceManager.Instance.GetPreferenceValue("Product", "CultureInfo").ToString());
        }

        public static void SetCultureInfo(CultureInfo currentCulture)
        {
            // Stores the culture by its name, which GetCultureInfo passes back to the CultureInfo
            // constructor.
            PreferenceManager.Instance.SetPreferenceValue("Product", "CultureInfo", currentCulture.ToString(), PreferenceTypes.Product);
        }

        /// <summary>
        /// Display HWI Legacy Device based on Preferences
        /// </summary>
        public static bool DisplayHWILegacyDevices
        {
            get
            {
                // Defaults to hiding legacy devices when the preference does not exist. A stored
                // value that is not a bool makes the cast throw.
                var showLegacyDevices = false;
                var showLegacyDevicesOptions = PreferenceManager.Instance.GetPreference("Reports", "ShowHWILegacyDevicesOptions", PreferenceTypes.Product);
                if (showLegacyDevicesOptions != null)
                {
                    showLegacyDevices = (bool)showLegacyDevicesOptions.PreferenceValue;
                }
                return showLegacyDevices;
            }
        }

        /// <summary>
        /// Returns false for a null model. When control station info is present, only the MSCNS002
        /// type counts as legacy and the enclosure info is not consulted.
        /// </summary>
        public static bool IsHWILegacyDevice(ModelInfo modelInfo)
        {
            var isLegacyDevice = false;
            if (modelInfo != null)
            {
                if (modelInfo.ControlStationDeviceInfo != null)
                {
                    isLegacyDevice = modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.MSCNS002;
                }
                else if (modelInfo.EnclosureDeviceInfo != null)
                {
                    var enclosureDeviceType = modelInfo.EnclosureDeviceInfo.EnclosureDeviceType;
                    // Only the four listed enclosure types are legacy. Any other enclosure type
                    // keeps the false default.
                    switch (enclosureDeviceType)
                    {
                        case EnclosureDeviceType.HWILITS:
                        case EnclosureDeviceType.HWQSTKIT:
                        case EnclosureDeviceType.HWQTAKEONE:
                        case EnclosureDeviceType.HWQTAKETWO:
                            isLegacyDevice = true;
                            break;
                    }
                }
            }

            return isLegacyDevice;
        }

        /// <summary>
        /// True only for HWILITS enclosures, which is also one of the legacy types in
        /// IsHWILegacyDevice. Returns false for a null model or one without enclosure info.
        /// </summary>
        public static bool IsQedShadeDevice(ModelInfo modelInfo)
        {
            var isQedShadeDevice = false;
            if (modelInfo != null && modelInfo.EnclosureDeviceInfo != null)
            {
                isQedShadeDevice = modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.HWILITS;
            }

            return isQedShadeDevice;
        }

        /// <summary>
        /// Returns null, not a default culture, when no report culture has been stored for the
        /// project, so callers must handle null.
        /// </summary>
        public static CultureInfo GetReportCultureInfo()
        {
            CultureInfo cultureInfo = null;
            object reportCultureInfo = PreferenceManager.Instance.GetPreferenceValue(PreferenceInfoType.ReportCultureInfo, PreferenceTypes.Project);
            if (reportCultureInfo != null)
            {
                cultureInfo = new CultureInfo(reportCultureInfo.ToString());
            }
            return cultureInfo;
        }

        /// <summary>
        /// Defaults to true when the preference or its value is missing. Otherwise it is true only
        /// when the stored value equals RaiseLowerDirection.Up.
        /// </summary>
        public static bool GetRaiseFromOffSettings()
        {
            var raiseLowerSetting = PreferenceManager.Instance.GetPreference(PreferenceInfoType.RaiseLowerSettings, PreferenceTypes.Product);
            bool isRaiseFromOff = true;
            if (raiseLowerSetting != null && raiseLowerSetting.PreferenceValue != null)
            {
                isRaiseFromOff = raiseLowerSetting.PreferenceValue.Equals(RaiseLowerDirection.Up);
            }
            return isRaiseFromOff;
        }

        /// <summary>
        /// Same pattern as GetRaiseFromOffSettings, but for a different preference. It is true when
        /// the value is RaiseLowerDirection.Down and also true when nothing is stored.
        /// </summary>
        public static bool GetLowerToLowEndSettings()
        {
            var raiseLowerSetting = PreferenceManager.Instance.GetPreference(PreferenceInfoType.LowerToLowEndSetting, PreferenceTypes.Product);
            bool isRaiseFromOff = true;
            if (raiseLowerSetting != null && raiseLowerSetting.PreferenceValue != null)
            {
                isRaiseFromOff = raiseLowerSetting.PreferenceValue.Equals(RaiseLowerDirection.Down);
            }
            return isRaiseFromOff;
        }

        /// <summary>
        /// Stores the culture name, which GetReportCultureInfo turns back into a CultureInfo.
        /// </summary>
        public static void SetReportCultureInfo(CultureInfo currentCulture)
        {
            PreferenceManager.Instance.SetPreferenceValue(PreferenceInfoType.ReportCultureInfo, PreferenceTypes.Project, currentCulture.ToString());
        }

        //   Cyan: 255 - RED
        //   Magenta: 255 - GREEN
        //   Yellow: 255 - BLUE
        //   BLACKNESS: MINIMUM(CYAN,MAGENTA,YELLOW)
        //   
        //       CY =(C - K)/(1-K)
        //   MY =(M - K)/(1-K)
        //   YY =(Y - K)/(1-K)
        //   KY = 0
        // 
        // These methods support the key colour as well.
        public static byte GetRedFromCK(byte cyan, byte key)
        {
            // Computed as (255 - C) * (255 - K) / 255 with integer division, so the result always
            // fits in a byte. For example, cyan 55 with key 0 gives 200, and with key 51 gives 200
            // * 204 / 255 = 160.
            return (byte)(((255 - cyan) * (255 - key)) / 255);
        }
        public static byte GetGreenFromMK(byte magenta, byte key)
        {
            return (byte)(((255 - magenta) * (255 - key)) / 255);
        }
        public static byte GetBlueFromYK(byte yellow, byte key)
        {
            return (byte)(((255 - yellow) * (255 - key)) / 255);
        }
        /// <summary>
        /// Plain inverse of the red channel. For example, red 200 gives cyan 55, which GetRedFromCK
        /// maps back to 200 when the key is 0.
        /// </summary>
        public static byte GetCyanFromRed(byte red)
        {
            return (byte)(255 - red);
        }
        public static byte GetMagentaFromGreen(byte green)
        {
            return (byte)(255 - green);
        }
        public static byte GetYellowFromBlue(byte blue)
        {
            return (byte)(255 - blue);
        }
        public static byte GetKeyColor()
        {
            //As we are not using key throughout the application so 0
            return 0;
        }

        /// <summary>
        /// Each channel is converted independently with the shared key. With the key of 0 from
        /// GetKeyColor, each output is simply 255 minus the input.
        /// </summary>
        public static void ConvertCMYKColorsIntoRGB(byte cyan, byte magenta, byte yellow, byte key, out byte red, out byte green, out byte blue)
        {
            red = GetRedFromCK(cyan, key);
            green = GetGreenFromMK(magenta, key);
            blue = GetBlueFromYK(yellow, key);
        }
        public static int ConvertColorToARGB(Color color)
        {
            // Packs the channels as 0xAARRGGBB. An alpha of 255 sets the sign bit, so opaque
            // colours become negative ints; for example, opaque red is 0xFFFF0000.
            return color.A << 24 | color.R << 16 | color.G << 8 | color.B;
        }

        public static Color ConvertARGBToColor(int argbofColor)
        {
            // Reverses ConvertColorToARGB: each shift moves a channel into the low byte and the
            // byte cast keeps only those 8 bits.
            return Color.FromArgb((byte)(argbofColor >> 24), (byte)(argbofColor >> 16), (byte)(argbofColor >> 8), (byte)(argbofColor));
        }

        //Get the currencies that are supported by user channels. This would be used to populate the preferences and other currency dropdowns.
        public static Dictionary<CurrencyType, CultureInfo> GetCurrenciesForUserChannels()
        {
            // Builds a map from each currency the user may price in to its display culture, for
            // filling currency pickers.
            var dictionaryCurrenciesForUser = new Dictionary<CurrencyType, CultureInfo>();
            var userChannels = UserManager.Instance.GetCurrentUser().ChannelTypes;
            ChannelTypes supportedChannelType;

            foreach (CurrencyType currencyType in Enum.GetValues(typeof(CurrencyType)))
            {
                supportedChannelType = currencyType.GetSupportedChannelTypes();
                // Currencies that need no channel are skipped, and a currency is offered only when
                // the user holds every channel bit it requires, not just one of them.
                if (supportedChannelType != 0 && (userChannels & supportedChannelType) == supportedChannelType)
                {
                    // First throws if CurrencyInfoList has no entry for a currency that passed the
                    // channel check.
                    var CultureInfo = CurrencyInfo.CurrencyInfoList.First(ci => ci.CurrencyType == currencyType).CultureInfo;
                    dictionaryCurrenciesForUser.Add(currencyType, CultureInfo);
                }
            }

            return dictionaryCurrenciesForUser;

        }

        /// <summary>
        /// All three must hold: the SPECSHADE type, Ethernet communication, and a power type from
        /// GetGodwitSupportedPowerTypes.
        /// </summary>
        public static bool IsGodwitShade(ShadeFixture shadeFixture)
        {
            return (shadeFixture.ShadeType == ShadeType.SPECSHADE)
             && (shadeFixture.ShadeCommunicationType == ShadeCommunicationType.ETHERNET)
            && GetGodwitSupportedPowerTypes().Contains(shadeFixture.PowerType);
        }

        public static List<PowerType> GetGodwitSupportedPowerTypes()

        {
            // A new list is created on each call, so callers may modify it without affecting later
            // calls.
            return new List<PowerType> { PowerType.AClineVoltage, PowerType.DCvoltage };
        }

        /// <summary>
        /// PoE communication overrides the shade type and always yields LED power. Without PoE,
        /// MAGRASCREEN needs no power, both GREATWALL types use AC line voltage, and every other
        /// type needs a decoder.
        /// </summary>
        public static PowerType GetDefaultPowerType(ShadeType shadeType, ShadeCommunicationType shadeCommunicationType)
        {
            if (shadeCommunicationType == ShadeCommunicationType.POE)
            {
                return PowerType.LED;
            }

            switch (shadeType)
            {
                case ShadeType.MAGRASCREEN:
                    return PowerType.None;

                case ShadeType.GREATWALL:
                case ShadeType.GREATWALLXT:
                    return PowerType.AClineVoltage;
            }
            return PowerType.DecoderRequired;
        }


        public static System.Net.IPAddress RecalculateSubnetMask(IPAddress defaultGateway, ProcessorSystem source)
        {
            // The mask is derived only from the gateway address through SubnetMaskUtilities.
            return SubnetMaskUtilities.DefaultSubnetMaskBasedOnGatewayAddress(defaultGateway);
        }

        public static uint GetDefaultColorInfoId()
        {
            // Convert.ToUInt32 returns 0 for a null preference value and throws for a value that
            // cannot be converted.
            return System.Convert.ToUInt32(PreferenceManager.Instance.GetPreferenceValue("Aesthetic", "DeviceColor"));
        }

        /// <summary>
        /// Classifies a model in a fixed priority order: enclosure first, then control station,
        /// then sensor. A model with none of these stays Unknown.
        /// </summary>
        public static GraphicalItemType GetGraphicalItemType(this ModelInfo modelInfo)
        {
            GraphicalItemType graphicalItemType = GraphicalItemType.Unknown;
            if (modelInfo.EnclosureInfo != null || modelInfo.EnclosureDeviceInfo != null)
            {
                graphicalItemType = GraphicalItemType.Enclosure;
            }
            else if (modelInfo.ControlStationDeviceInfo != null)
            {
                graphicalItemType = GraphicalItemType.ControlStation;
            }
            else if (modelInfo.SensorInfoList.Count > 0 || modelInfo.SensorGroupInfo != null)
            {
                graphicalItemType = GraphicalItemType.Sensor;
            }
            return graphicalItemType;
        }

        /// <summary>
        /// Tests access by opening the file for read and write with FileShare.None. It fails if
        /// another handle is open or access is denied, and the stream is closed at once in the
        /// finally block.
        /// </summary>
        public static bool CanReadAndWrite(string path)
        {
            var file = new FileInfo(path);

            FileStream fileStream = null;

            try
            {
                fileStream = file.Open(FileMode.Open, FileAccess.ReadWrite,
                   FileShare.None);
            }
            catch (IOException)
            {
                // Missing files also end up here, because FileNotFoundException derives from
                // IOException. Other exceptions, such as those for a null or malformed path,
                // propagate to the caller.
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            finally
            {
                fileStream?.Close();
            }

            return true;
        }

        private static bool DeleteFileAsyncInternal(string filePath)
        {
            bool result = false;
            // The file is deleted only if it exists and can currently be opened exclusively. In
            // every other case the method returns false without throwing.
            if (DoesFileExists(filePath) && CanReadAndWrite(filePath))
            {
                File.Delete(filePath);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Fire-and-forget: the method cannot be awaited and discards the delete result. The
        /// one-second delay gives other handles on the file time to close before the delete is
        /// attempted.
        /// </summary>
        public static async void DeleteFileAsync(string filePath)
        {
            await Task.Delay(1000);
            DeleteFileAsyncInternal(filePath);
        }

        public static bool DoesFileExists(string filePath)
        {
            // Null or empty paths return false before File.Exists is called.
            return !string.IsNullOrEmpty(filePath) && File.Exists(filePath);
        }

        /// <summary>
        /// Wraps the items in a FilteredCollection. A null sort action selects the constructor
        /// without sorting, so the items keep their source order.
        /// </summary>
        public static FilteredCollection<T> GetSortedCollection<T>(
            IEnumerable<T> childCollection, Action<List<T>> sortCriteria)
        {
            FilteredCollection<T> filteredCollection;
            if (sortCriteria == null)
            {
                filteredCollection = new FilteredCollection<T>(null, childCollection);
            }
            else
            {
                filteredCollection = new FilteredCollection<T>(null, sortCriteria, childCollection);
            }
            return filteredCollection;
        }

        private static void SortZoneByName(List<Zone> zones)
        {
            // string.Compare uses the current culture and is case-sensitive. List.Sort is not
            // stable, so zones with equal names may change their relative order.
            zones.Sort(delegate (Zone first, Zone second)
            {
                return string.Compare(first.Name, second.Name);
            });
        }

        private static void SortZoneByZoneNumber(List<Zone> zones)
        {
            zones.Sort(delegate (Zone first, Zone second)
            {
                return first.ZoneNumber.CompareTo(second.ZoneNumber);
            });
        }

        /// <summary>
        /// Maps a sorting path to the sort action for GetSortedCollection. ReverseMapping returns
        /// null, which GetSortedCollection treats as "leave unsorted", and any other value throws
        /// NotImplementedException.
        /// </summary>
        public static Action<List<Zone>> GetZoneSortingCriteria(ZoneSortingPaths zoneSortingPath)
        {
            Action<List<Zone>> zoneSortingFunction;
            switch (zoneSortingPath)
            {
                case ZoneSortingPaths.Name:
                    {
                        zoneSortingFunction = SortZoneByName;
                    }

                    break;
                case ZoneSortingPaths.ZoneNumber:
                    {
                        zoneSortingFunction = SortZoneByZoneNumber;
                    }

                    break;
                case ZoneSortingPaths.ReverseMapping:
                    {
                        zoneSortingFunction = null;
                    }

                    break;
                default:
                    {
                        throw new NotImplementedException();
                    }
            }

            return zoneSortingFunction;

        }

        public static void ExportIntegrationCommandSets(IRootAreaParent parent, string filePath)
        {
            // The first CSV block holds the command sets themselves.
            var projecRemotesetDomainObjectDataAsCsv = ImportExportCsvUtility.GetDomianObjectDataAsCSVData(parent.ObservableIntegrationCommandSets.Cast<ProjectDomainObjectBase>());

            // The second block flattens the commands of all sets into one sequence, in set order.
            // The export writes the blocks in this array order.
            var zoneDomainObjectDataAsCsv = ImportExportCsvUtility.GetDomianObjectDataAsCSVData(
                parent.ObservableIntegrationCommandSets.SelectMany(commandSet => commandSet.ObservableIntegrationCommands).Cast<ProjectDomainObjectBase>());

            ImportExportCsvManager.ExportCSVFile(filePath, new[]
            {
                projecRemotesetDomainObjectDataAsCsv,
                zoneDomainObjectDataAsCsv
            }, false);
        }

        public static ImportErrorCodeType ImportIntegrationCommandSets(string filePath, ProjectDomainObjectBase parent)
        {
            // The import is asked to accept only these two object types, matching the two blocks
            // that ExportIntegrationCommandSets writes.
            var requireObjectTypes = new List<ObjectType>
            {
                ObjectType.IntegrationCommandSet,
                ObjectType.IntegrationCommand
            };

            return ImportExportCsvManager.ImportCsvFile(filePath, requireObjectTypes, parent);
        }

        public static bool IsMyRoomTransferEnabled
        {
            get
            {
                var myRoomTransferEnablePreference = PreferenceManager.Instance.GetPreferenceValue(PreferenceInfoType.MyRoomPrimeTransfer, PreferenceTypes.Product);
                // A missing preference means disabled. A stored non-bool value makes the cast
                // throw.
                return myRoomTransferEnablePreference != null && (bool)myRoomTransferEnablePreference;
            }
        }
        /// <summary>
        /// To Set the Full Permission on database file to access it.
        /// In .Net core we need one more call to delete for Log File (.ldf) which is not be used in .Net Framework Projects
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string SetFullPermissionOfDatabaseToEveryone(string? fileName)
        {
            // Returns an empty string on success. A localized message is returned only when
            // setting permissions on a file throws UnauthorizedAccessException; any other failure
            // is logged and still returns an empty string.
            string permissionError = string.Empty;
            try
            {
                permissionError = SetFullPermissionToEveryone(fileName);
                if (string.IsNullOrEmpty(permissionError))
                {
                    // Finds the companion log files, for example proj_log.ldf next to proj.mdf:
                    // files matching *.ldf in the same directory whose path contains the database
                    // file name without its extension.
                    var allFiles = Directory.GetFiles(Path.GetDirectoryName(fileName), SQLDatabaseLogFileExtension, SearchOption.TopDirectoryOnly).Where(s => s.Contains(Path.GetFileNameWithoutExtension(Path.GetFileName(fileName)))).ToList();
                    if (allFiles.Any())
                    {
                        // Only the first matching log file is given the permission, and its result
                        // replaces the database file's result. Further matches are only counted in
                        // the log message below.
                        permissionError = SetFullPermissionToEveryone(allFiles.First());
                    }

                    if (allFiles.Count > 1)
                    {
                        Log.LogInformation("Multiple Log files (count: {Count}) created for database:{Database}.",
                            allFiles.Count, fileName);
                    }
                }
            }
            catch (Exception exception)
            {
                // A null file name reaches this point: the inner call logs its own failure and
                // returns an empty string, and the directory lookup with a null path then throws
                // here.
                Log.LogError(exception);
            }

            return permissionError;
        }

        /// <summary>
        /// GetControlStationDevice Intensity Based on On Level Brightness
        /// </summary>
        /// <param name="controlStationDevice"></param>
        /// <param name="brightnessLevel"></param>
        /// <returns></returns>
        public static int? GetOnLevelBrightnessIntensity(ControlStationDevice controlStationDevice, int brightnessLevel)
        {
            // Returns null when there is no device or the model has no control station info.
            // Otherwise the lookup uses the device type as an int, the requested level and the
            // device's colour id.
            int? intensityValue = null;
            if(controlStationDevice == null || controlStationDevice.ModelInfo.ControlStationDeviceInfo == null)
            {
                return intensityValue;
            }
            var controlStationDeviceTypeValue = controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType;
            var colorId = controlStationDevice.ColorInfo.Id;

            intensityValue = DynamicIntensityProvider.GetOnLevelBrightnessIntensity((int)controlStationDeviceTypeValue, brightnessLevel, colorId);
            return intensityValue;
        }

        /// <summary>
        /// GetControlStationDevice Intensity Based on Off Level Brightness
        /// </summary>
        /// <param name="controlStationDevice"></param>
        /// <param name="brightnessLevel"></param>
        /// <returns></returns>
        public static int? GetOffLevelBrightnessIntensity(ControlStationDevice controlStationDevice, int brightnessLevel)
        {
            // Mirror of GetOnLevelBrightnessIntensity that uses the off-level lookup, with the
            // same null handling.
            int? intensityValue = null;

            if (controlStationDevice == null || controlStationDevice.ModelInfo.ControlStationDeviceInfo == null)
            {
                return intensityValue;
            }
            var controlStationDeviceTypeValue = controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType;
            var colorId = controlStationDevice.ColorInfo.Id;

            intensityValue = DynamicIntensityProvider.GetOffLevelBrightnessIntensity((int)controlStationDeviceTypeValue, brightnessLevel, colorId);
            return intensityValue;
        }

        public static RingActiveIntensityLevel GetRingActiveIntensityLevel(int statusOnIntensity, int keypadBackLightLevel)
        {
            // Finds the named ring level whose on and off intensities both match the given values.
            // It falls back to CustomLevel when no pair matches.
            RingActiveIntensityLevel intensityLevelForDevice = RingActiveIntensityLevel.CustomLevel;

            var intensityForDevices = IntensityHelperMethods.GetIntensityEnumValuesForDarter();
            foreach (var ringOnIntensity in intensityForDevices)
            {
                // Pairs each active level with the inactive level that has the same member name.
                // If no such member exists, TryParse leaves the default enum value, which is then
                // compared instead.
                Enum.TryParse(ringOnIntensity.ToString(), out RingInactiveIntensityLevel ringOffIntensity);

                // Both values come from the CCXDeviceRingIntensityLevelAttribute on each enum
                // member. The first pair where both values match wins.
                if (ringOnIntensity.GetAttribute<CCXDeviceRingIntensityLevelAttribute>().IntensityValue == statusOnIntensity && ringOffIntensity.GetAttribute<CCXDeviceRingIntensityLevelAttribute>().IntensityValue == keypadBackLightLevel)
                {
                    intensityLevelForDevice = ringOnIntensity;
                    break;
                }
            }

            return intensityLevelForDevice;
        }

        #region private methods
        private static string SetFullPermissionToEveryone(string? fileName)
        {
            string error = string.Empty;
            try
            {
                // A null file name makes the FileInfo constructor throw. That is caught below,
                // logged, and returns an empty string.
                var fileInfo = new System.IO.FileInfo(fileName);
#pragma warning disable CA1416
                var fileSecurity = fileInfo.GetAccessControl();
                // The world SID is translated to its account name so it can be compared with rules
                // read in the same NTAccount form in CheckFullControlToEveryone.
                var sid = new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.WorldSid, null);
                var everyoneIdentityReference = sid.Translate(typeof(System.Security.Principal.NTAccount));

                // The rule is added only when no matching rule exists, so repeated calls do not
                // pile up duplicate entries.
                if (!CheckFullControlToEveryone(fileSecurity, everyoneIdentityReference))
                {
                    fileSecurity.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(everyoneIdentityReference, System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow));
                    fileInfo.SetAccessControl(fileSecurity);
                }
#pragma warning restore CA1416
            }
            catch (Exception exception)
            {
                Log.LogError(exception);
                // Only UnauthorizedAccessException produces a user-facing message. Other
                // exceptions are logged and leave the error empty.
                if (exception is UnauthorizedAccessException)
                {
                    error = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UnauthorizedAccessError);
                }
            }
            return error;
        }

        private static bool CheckFullControlToEveryone(System.Security.AccessControl.FileSecurity fileSecurity, System.Security.Principal.IdentityReference everyoneIdentityReference)
        {
            bool everyoneHasAccess = false;
            
            try
            {
                // Reads both explicit and inherited rules, with identities resolved as NTAccount
                // names.
                foreach (System.Security.AccessControl.FileSystemAccessRule rule in fileSecurity.GetAccessRules(true, true, typeof(System.Security.Principal.NTAccount)))
                {
                    // The rights must equal FullControl exactly, so a rule with only some rights
                    // does not count. The rule's allow or deny type is not checked.
                    if (rule.IdentityReference.Equals(everyoneIdentityReference) && rule.FileSystemRights == System.Security.AccessControl.FileSystemRights.FullControl)
                    {
                        everyoneHasAccess = true;
                        break;
                    }
                }
            }
            catch (Exception exception)
            {
                // On failure the method reports no access, which makes the caller try to add the
                // rule.
                Log.LogError(exception);
            }

            return everyoneHasAccess;
        }
        #endregion

        #region Extension methods for DomainUtilityFunctions

        /// <summary>
        /// Turns a scaled integer back into a double. For example, 1234 with the default 3 digits
        /// gives 1234 / 10^3 = 1.234.
        /// </summary>
        public static double GetDouble(this int value, int decimalDigitsForDoubleValues = DecimalDigitsForDoubleValues)
        {
            return (double)value / Math.Pow(10, decimalDigitsForDoubleValues);
        }

        public static int GetInteger(this double value, int decimalDigitsForDoubleValues = DecimalDigitsForDoubleValues)
        {
            // Inverse of GetDouble, rounded to the nearest integer. For example, 2.5 gives 2500.
            // Math.Round defaults to rounding ties to even, and values above int range overflow
            // the cast.
            return (int)Math.Round(value * Math.Pow(10, decimalDigitsForDoubleValues));
        }

        public static double GetAngleFrom(this System.Windows.Point value, System.Windows.Point angleCenterPoint, System.Windows.Point basePoint)
        {
            // Both vectors point from a point towards the centre, which gives the same angle as
            // vectors pointing out of the centre.
            System.Windows.Vector x = System.Windows.Point.Subtract(angleCenterPoint, basePoint);
            System.Windows.Vector Y = System.Windows.Point.Subtract(angleCenterPoint, value);
            // Vector.AngleBetween returns a signed angle in degrees, measured from the base
            // direction to the value's direction.
            return System.Windows.Vector.AngleBetween(x, Y);
        }

        #endregion

        /// <summary>
        /// Device class type UI should be 16 bit that contains processor hardware Info - DB Value is 32 bit. as per request from CCX team UI send only 16bit.
        /// 0x0003 0000   
        /// For Airshield(0x9), we want to set it as airshield, So UI will send 9994   
        /// For OH3 (0xB) we want to set it as 0003b994   
        /// Although Mux8 also has HW rev, m not accounting for it as of 24-05-18. need to change later
        /// </summary>
        /// <param name="deviceClassType"></param>
        /// <param name="hardwareRevision"></param>
        /// <returns></returns>
        public static uint GetDeviceClassForProcessor(uint deviceClassType, byte hardwareRevision)
        {
            // A revision of 0 leaves the class unchanged. Otherwise bits 8 to 15 are cleared and
            // replaced with the revision; for example, 0x00030000 with revision 0xB becomes
            // 0x00030B00.
            if (hardwareRevision > 0)
            {
                //We are not allowed to change database but we need device class 32 bit for device class id msg so we need to get 32 bit here
                deviceClassType = (deviceClassType & 0xFFFF00FF) | ((uint)(hardwareRevision << 8));
            }
            return deviceClassType;
        }

        /// <summary>
        /// Conversion of Intensity As Per the Requirement from CCX - SPEC-CCX-2025
        /// </summary>
        /// <param name="domainObjectBase"></param>
        /// <param name="intensityLevel"></param>
        /// <returns></returns>
        public static int GetIntensityForProcessor(DomainObjectBase domainObjectBase, int intensityLevel)
        {
            // Other devices and non-device objects pass through unchanged. The listed keypad,
            // dimmer and switch models are rescaled from a 0 to 100 range to 0 to 255.
            var ccxIntensityLevel = intensityLevel;

            if (domainObjectBase is ControlStationDevice controlStationDevice)
            {
                if (controlStationDevice.ModelInfo.IsAlisseKeypad() || controlStationDevice.ModelInfo.IsRFDartKeypad() || controlStationDevice.ModelInfo.IsDartDimmer() || controlStationDevice.ModelInfo.IsDartSwitch() || controlStationDevice.IsViertiKeypad)
                {
                    // Integer arithmetic truncates. For example, 50 gives 255 * 50 / 100 = 12750 /
                    // 100 = 127, and 100 gives 255.
                    ccxIntensityLevel = 255 * intensityLevel / 100;
                }
            }

            return ccxIntensityLevel;
        }

        public static SortedList<string, VoltageTypes> GetCompatibleVoltageTypesForOblaniaFixtures(Fixture fixture)
        {
            // Keyed by the localized display string, so entries come out sorted by their displayed
            // text. Two voltage types with the same display string would make Add throw.
            var voltageTypesInternationalisedMap = new SortedList<string, VoltageTypes>();
            var compatibleVoltageTypes = ProductInfoHelper.GetProjectVoltagesCompatibleWithSmartLamp(fixture.FixtureProductType);

            foreach (var voltageType in compatibleVoltageTypes)
            {
                voltageTypesInternationalisedMap.Add(BelridorEnum.GetValueString(voltageType), voltageType);
            }

            return voltageTypesInternationalisedMap;
        }

        public static bool CanShowEsnReplacementMessage
        {
            get
            {
                // The message is shown only when a legacy ESN is present in the project database
                // and the product type supports DALI emergency tests.
                return ProjectDatabaseHelper.IsLegacyESNPresentInDatabase && FeatureFlagValidatorForProductType.IsDaliEmergencyTestSupported();
            }
        }
        
        public static string GetFormattedStringUsingSeparatorAndConjunction(List<string> lst , string prefix, string suffix, string separator, string conjunction)
        {
            // Null prefixes and suffixes are normalized to empty strings so the concatenation
            // below adds nothing for them.
            prefix = (String.IsNullOrEmpty(prefix)) ? string.Empty : prefix;
            suffix = (String.IsNullOrEmpty(suffix)) ? string.Empty : suffix;

            string result = String.Join(separator, lst);
            // Searches for the trimmed separator, so with ", " the last comma is found. For
            // example, a, b, c with " and" as the conjunction becomes "a, b and c".
            int index = result.LastIndexOf(separator.Trim());

            if (index != -1)
            {
                // Only one character is removed, which covers separators whose trimmed form is a
                // single character. A one-item list has no separator, so it is left as is.
                result = result.Remove(index, 1);
                result = result.Insert(index, conjunction);
            }
            // An empty result returns an empty string without the prefix and suffix.
            return String.IsNullOrWhiteSpace(result) ? string.Empty : (prefix + result + suffix);
        }

        /// <summary>
        /// modify the first two character of timeDesignator based on pm/am designator that should be used for conversion of 12hour time format to 24 hour. 
        /// if the first two character is already same as  Designator-(PM/AM), no changes will be done
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static String SetTimeDesignator(string value)
            {
            // The comparison is case-insensitive prefix matching against the culture's
            // designators, so with PM as the designator an input of "p" or "pm" becomes "PM". PM
            // is tested before AM.
            if (!String.IsNullOrEmpty(value) && PMDesignator.ToLower().StartsWith(value.ToLower()))
                {
                value = PMDesignator;
                }
            else if (!String.IsNullOrEmpty(value) && AMDesignator.ToLower().StartsWith(value.ToLower()))
                {
                value = AMDesignator;
                }
            else
                {
                // Null, empty or unmatched input throws instead of returning a default designator.
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidTextEntryHour);
                }
            return value;
            }

        /// <summary>
        /// if astro offset is less than 0: the sign is already appended with number(-10), if (0) or gretaer then we have append '+' sign
        /// astro event should always start with @ char
        /// </summary>
        /// <param name="timeOfDayInMinutes"></param>
        /// <param name="offSet"></param>
        /// <returns></returns>
        public static string GetTiming(uint timeOfDayInMinutes, int offSet)
            {
            StringBuilder sb = new StringBuilder();
            // The two astronomic event values are reserved inside the minutes range and are
            // written as named events instead of clock times.
            if (timeOfDayInMinutes == (uint)Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.AstronomicEventType.Sunrise || timeOfDayInMinutes == (uint)Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.AstronomicEventType.Sunset)
                {
                // The offset always carries a sign. For example, an offset of 15 gives
                // "@sunrise+15" and an offset of -10 gives "@sunrise-10".
                sb.AppendFormat("@{0}{1}", Convert.ToString((Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.AstronomicEventType)timeOfDayInMinutes).ToLower(), (offSet >= 0) ? String.Format("+{0}", Convert.ToString(offSet)) : Convert.ToString(offSet));
                }
            else
                {
                // Hours are not zero-padded but minutes are. For example, with 60 minutes per
                // hour, 450 gives "7:30" and 65 gives "1:05".
                uint hours = timeOfDayInMinutes / (uint)SchedulingConstants.MinutesPerHours;
                uint minutes = timeOfDayInMinutes % (uint)SchedulingConstants.MinutesPerHours;
                sb.AppendFormat("{0}:{1}", Convert.ToString(hours), Convert.ToString(minutes).PadLeft(2, '0'));
                }
            return sb.ToString();
            }

        /// <summary>
        /// Get a concatenated string with area names and areas commaseperated values w.r.t. RemoteAreaControllable object
        /// </summary>
        /// <param name="remoteAreaControllable"></param>
        /// <returns></returns>
        public static string GetControlAreas(IRemoteAreaControllable remoteAreaControllable)
            {
            // Returns an empty string when the object controls no areas.
            var controlAreas = string.Empty;
            //Logic to make string with AreaName + AreaNumber for Used In ToolTip
            if (remoteAreaControllable.GetControlAreas().Any())
                {
                var floor = (remoteAreaControllable as ProjectDomainObjectBase).DefaultParentFloor;
                // Groups the controlled areas by the name of their parent floor.
                var areaGroup = remoteAreaControllable.GetControlAreas().GroupBy(area => area.DefaultParentFloor.Name);
                // Floor names are shown when the areas span more than one floor, or lie on a
                // single floor other than the object's own.
                if (areaGroup.Count() > 1 || (areaGroup.Count() == 1 && areaGroup.First().Key != floor.Name))
                    {
                    // Each floor is written as "Floor: a, b" and floors are joined by a comma and
                    // newline. controlAreas is still empty inside the lambda, so it adds nothing.
                    controlAreas = string.Join(",\n", areaGroup.Select(group => controlAreas + group.Key + ": " + string.Join(", ", group.Select(area => area.Name))));
                    }
                else if (remoteAreaControllable.GetRemoteAreas().Any())
                    {
                    // On the object's own floor with remote areas present, the result is a plain
                    // comma-separated list of area names.
                    controlAreas = string.Join(", ", remoteAreaControllable.GetControlAreas().Select(area => area.Name));
                    }
                else
                    {
                    // Otherwise a localized template is filled with the area-control label and
                    // only the first area's name.
                    controlAreas = VisualIdManager.GetManager().GetString(I18NStringKey.Areasgreaterthanareaname, VisualIdManager.GetManager().GetString(I18NStringKey.AreaKeyControlled), remoteAreaControllable.GetControlAreas().First().Name);
                    }
                }
            return controlAreas;
            }

        public static string GetPropertyDisplayName(this Type declaringType, string propertyName)
        {
            // Type.GetProperty finds only public properties.
            PropertyInfo prop = declaringType.GetProperty(propertyName);

            if (prop != null)
            {
                // The display text is read from the property's I18N attribute, with the property
                // name passed as the fallback.
                return I18NInformationAttributeBase.GetI18NString<I18NInformationAttribute>(prop, propertyName);
            }
            else
            {
                // Unknown properties return the raw name, so the caller always gets a non-null
                // label for a non-null name.
                return propertyName;
            }
        }
    }
}
