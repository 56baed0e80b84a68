/*
 * Translates AreaItemType values to and from narrower enums: additional functions, quantum
 * functions, light types, manual control function flags and software licenses. It also groups area
 * item types into families such as base types, single-instance types, and types excluded from
 * warnings or auto generation. Every mapping is a plain switch whose default yields the None
 * member of the target enum, so an unmapped value never throws. GetAreaItemBaseTypes and
 * IsAreaItemBaseTypeDependsOn together describe how specific items feed base types and which base
 * types need another item first. GetDependentAreaItemTypes turns the latter into a lookup over the
 * whole enum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Additional methods required for AreaItemType
    /// </summary>
    public static partial class AreaItemTypeHelperMethods
    {
        /// <summary>
        /// Returns AreaItemType for AdditionalFunctionType
        /// </summary>
        /// <param name="additionFunctionType"></param>
        /// <returns></returns>
        public static AreaItemType GetAreaItemTypeForAdditionalFunctionType(AdditionalFunctionType additionFunctionType)
        {
            // Each additional function maps to the area item of the same name, except
            // SecuredAccessOption, which becomes the plural SecuredAccessOptions. Values not
            // listed, None included, fall to AreaItemType.None, so a caller can test for None
            // instead of catching an error.
            switch (additionFunctionType)
            {
                case AdditionalFunctionType.CCI:
                    return AreaItemType.CCI;
                case AdditionalFunctionType.CCO:
                    return AreaItemType.CCO;
                case AdditionalFunctionType.Ethernet:
                    return AreaItemType.Ethernet;
                case AdditionalFunctionType.LockOut:
                    return AreaItemType.LockOut;
                case AdditionalFunctionType.PanicMode:
                    return AreaItemType.PanicMode;
                case AdditionalFunctionType.Partitioning:
                    return AreaItemType.Partitioning;
                case AdditionalFunctionType.Sequences:
                    return AreaItemType.Sequences;
                case AdditionalFunctionType.TimeClockEnableDisable:
                    return AreaItemType.TimeClockEnableDisable;
                case AdditionalFunctionType.SecuredAccessOption:
                    return AreaItemType.SecuredAccessOptions;
                case AdditionalFunctionType.OutdoorDaylightHarvesting:
                    return AreaItemType.OutdoorDaylightHarvesting;
                case AdditionalFunctionType.PersonnaPC:
                    return AreaItemType.PersonnaPC;
                case AdditionalFunctionType.Receptacles:
                    return AreaItemType.Receptacles;
                case AdditionalFunctionType.EmergencyLights:
                    return AreaItemType.EmergencyLights;
                case AdditionalFunctionType.NaturalShow:
                    return AreaItemType.NaturalShow;
                default:
                    return AreaItemType.None;
            }
        }

        /// <summary>
        /// Returns AdditionalFunctionType for areaItemType
        /// </summary>
        /// <param name="areaItemType"></param>
        /// <returns></returns>
        public static AdditionalFunctionType GetAdditionalFunctionTypeForAreaItemType(AreaItemType areaItemType)
        {
            // Inverse of GetAreaItemTypeForAdditionalFunctionType over the same fourteen pairs, so
            // a round trip through both returns the starting value for each of them. Any other
            // area item, for example FloorPlan or DimmedLoads, yields AdditionalFunctionType.None.
            switch (areaItemType)
            {
                case AreaItemType.CCI:
                    return AdditionalFunctionType.CCI;
                case AreaItemType.CCO:
                    return AdditionalFunctionType.CCO;
                case AreaItemType.Ethernet:
                    return AdditionalFunctionType.Ethernet;
                case AreaItemType.LockOut:
                    return AdditionalFunctionType.LockOut;
                case AreaItemType.PanicMode:
                    return AdditionalFunctionType.PanicMode;
                case AreaItemType.Partitioning:
                    return AdditionalFunctionType.Partitioning;
                case AreaItemType.Sequences:
                    return AdditionalFunctionType.Sequences;
                case AreaItemType.TimeClockEnableDisable:
                    return AdditionalFunctionType.TimeClockEnableDisable;
                case AreaItemType.SecuredAccessOptions:
                    return AdditionalFunctionType.SecuredAccessOption;
                case AreaItemType.OutdoorDaylightHarvesting:
                    return AdditionalFunctionType.OutdoorDaylightHarvesting;
                case AreaItemType.PersonnaPC:
                    return AdditionalFunctionType.PersonnaPC;
                case AreaItemType.Receptacles:
                    return AdditionalFunctionType.Receptacles;
                case AreaItemType.EmergencyLights:
                    return AdditionalFunctionType.EmergencyLights;
                case AreaItemType.NaturalShow:
                    return AdditionalFunctionType.NaturalShow;
                default:
                    return AdditionalFunctionType.None;
            }
        }

        /// <summary>
        /// Returns AreaItemType for QuantumFunctionType
        /// </summary>
        /// <param name="quantumFunctionType"></param>
        /// <returns></returns>
        public static AreaItemType GetAreaItemTypeForQuantumFunctionType(QuantumFunctionType quantumFunctionType)
        {
            // Covers six quantum functions, each mapped to the area item of the same name;
            // anything else gives AreaItemType.None.
            switch (quantumFunctionType)
            {
                case QuantumFunctionType.AdvancedSequencing:
                    return AreaItemType.AdvancedSequencing;
                case QuantumFunctionType.BACnetIntegration:
                    return AreaItemType.BACnetIntegration;
                case QuantumFunctionType.FloorPlan:
                    return AreaItemType.FloorPlan;
                case QuantumFunctionType.GreenGlance:
                    return AreaItemType.GreenGlance;
                case QuantumFunctionType.MobileControl:
                    return AreaItemType.MobileControl;
                case QuantumFunctionType.HotSOSIntegration:
                    return AreaItemType.HotSOSIntegration;
                default:
                    return AreaItemType.None;
            }
        }

        /// <summary>
        /// Returns QuantumFunctionType for areaItemType
        /// </summary>
        /// <param name="areaItemType"></param>
        /// <returns></returns>
        public static QuantumFunctionType GetQuantumFunctionTypeForAreaItemType(AreaItemType areaItemType)
        {
            // Inverse of GetAreaItemTypeForQuantumFunctionType over the same six pairs. An area
            // item outside them, such as PersonnaPC, gives QuantumFunctionType.None.
            switch (areaItemType)
            {
                case AreaItemType.AdvancedSequencing:
                    return QuantumFunctionType.AdvancedSequencing;
                case AreaItemType.BACnetIntegration:
                    return QuantumFunctionType.BACnetIntegration;
                case AreaItemType.FloorPlan:
                    return QuantumFunctionType.FloorPlan;
                case AreaItemType.GreenGlance:
                    return QuantumFunctionType.GreenGlance;
                case AreaItemType.MobileControl:
                    return QuantumFunctionType.MobileControl;
                case AreaItemType.HotSOSIntegration:
                    return QuantumFunctionType.HotSOSIntegration;
                default:
                    return QuantumFunctionType.None;
            }
        }

        /// <summary>
        /// Return LightsType for AreaItemType
        /// </summary>
        /// <param name="areaItemType"></param>
        /// <returns></returns>
        public static LightsType GetLightTypeForAreaItemType(AreaItemType areaItemType)
        {
            // Only the five specific load items map to a light type. The generic Loads item and
            // every non-load item give LightsType.None; OblaniaLoads, for example, gives
            // LightsType.Oblania.
            switch (areaItemType)
            {
                case AreaItemType.DimmedLoads:
                    return LightsType.Dimmed;
                case AreaItemType.SwitchedLoads:
                    return LightsType.Switched;
                case AreaItemType.WhiteTuningLoads:
                    return LightsType.WhiteTune;
                case AreaItemType.OblaniaLoads:
                    return LightsType.Oblania;
                case AreaItemType.ColorTuningLoads:
                    return LightsType.ColorTune;
                default:
                    return LightsType.None;
            }
        }

        /// <summary>
        /// Return AreaItemType for manual control function type
        /// </summary>
        /// <param name="manualControlFunctionType"></param>
        /// <returns></returns>
        public static AreaItemType GetAreaItemTypeForManualControlFunctionType(
            AreaControlFunctionType manualControlFunctionType)
        {
            // The value is treated as a flag set, so the test needs every bit of Lighting present
            // rather than equality. Lighting is checked first, so a value carrying both the
            // Lighting and Shade bits returns LightFunctions and never ShadeFunctions.
            if ((manualControlFunctionType & AreaControlFunctionType.ManualLightFunction) == AreaControlFunctionType.ManualLightFunction)
            {
                return AreaItemType.LightFunctions;
            }

            // Reached only when the Lighting bits are not all set. A value with neither set of
            // bits falls through to AreaItemType.None.
            if ((manualControlFunctionType & AreaControlFunctionType.ManualShadeFunction) == AreaControlFunctionType.ManualShadeFunction)
            {
                return AreaItemType.ShadeFunctions;
            }

            return AreaItemType.None;
        }

        /// <summary>
        /// Return AreaItemType for RentaTiawareLicenseType
        /// </summary>
        /// <param name="rentaTiawareLicenseType"></param>
        /// <returns></returns>
        public static AreaItemType GetAreaItemTypeForRentaTiawareLicenseType(
            RentaTiawareLicenseType rentaTiawareLicenseType)
        {
            // All four GPD license variants collapse to the single GPDPropertyManagement item, and
            // PersonnaPC maps to PersonnaPC. Unlisted licenses give AreaItemType.None.
            switch (rentaTiawareLicenseType)
            {
                case RentaTiawareLicenseType.GraphicalFloorPlan:
                    return AreaItemType.FloorPlan;
                case RentaTiawareLicenseType.GreenGlance:
                    return AreaItemType.GreenGlance;
                case RentaTiawareLicenseType.PersonnaPC:
                    return AreaItemType.PersonnaPC;
                case RentaTiawareLicenseType.MobileControl:
                    return AreaItemType.MobileControl;
                case RentaTiawareLicenseType.HotSOS :
                    return AreaItemType.HotSOSIntegration;
                case RentaTiawareLicenseType.GPD:
                case RentaTiawareLicenseType.GPDWithAmazonAlexa:
                case RentaTiawareLicenseType.GPDWithGoogleMatter:
                case RentaTiawareLicenseType.GPDWithGoogleMatterAndAmazonAlexa:
                    return AreaItemType.GPDPropertyManagement;
                default:
                    return AreaItemType.None;
            }
        }

        /// <summary>
        /// Return RentaTiawareLicenseType for AreaItemType.
        /// </summary>
        /// <param name="areaItemType"></param>
        /// <returns></returns>
        public static RentaTiawareLicenseType GetRentaTiawareLicenseTypeForAreaItemType(AreaItemType areaItemType)
        {
            // Covers only five of the licenses handled by
            // GetAreaItemTypeForRentaTiawareLicenseType. GPDPropertyManagement has no case, so
            // a GPD license taken to an area item and back ends as RentaTiawareLicenseType.None
            // rather than one of the four GPD variants.
            switch (areaItemType)
            {
                case AreaItemType.FloorPlan:
                    return RentaTiawareLicenseType.GraphicalFloorPlan;
                case AreaItemType.GreenGlance:
                    return RentaTiawareLicenseType.GreenGlance;
                case AreaItemType.PersonnaPC:
                    return RentaTiawareLicenseType.PersonnaPC;
                case AreaItemType.MobileControl:
                    return RentaTiawareLicenseType.MobileControl;
                case AreaItemType.HotSOSIntegration:
                    return RentaTiawareLicenseType.HotSOS;
                default:
                    return RentaTiawareLicenseType.None;
            }
        }

        /// <summary>
        /// Is quantum function
        /// </summary>
        /// <param name="areaItemType"></param>
        /// <returns></returns>
        public static bool IsQuantumFunction(this AreaItemType areaItemType)
        {
            // True for exactly these five items. The result also drives the default branch of
            // IsAreaItemBaseType and IsAreaItemSingleChildType.
            return areaItemType == AreaItemType.FloorPlan ||
                areaItemType == AreaItemType.GreenGlance ||
                areaItemType == AreaItemType.MobileControl ||
                areaItemType == AreaItemType.AdvancedSequencing ||
                areaItemType == AreaItemType.BACnetIntegration;
        }

        /// <summary>
        /// Is additional functions
        /// </summary>
        /// <param name="areaItemType"></param>
        /// <returns></returns>
        public static bool IsAdditionalFunctions(this AreaItemType areaItemType)
        {
            // These fourteen items are the same set that GetAreaItemTypeForAdditionalFunctionType
            // produces and GetAllAdditionalFunctionAreaItemtypes lists, so adding an additional
            // function means keeping all three in step.
            return areaItemType == AreaItemType.Partitioning ||
                   areaItemType == AreaItemType.PanicMode ||
                   areaItemType == AreaItemType.LockOut ||
                   areaItemType == AreaItemType.Ethernet ||
                   areaItemType == AreaItemType.CCI ||
                   areaItemType == AreaItemType.CCO ||
                   areaItemType == AreaItemType.OutdoorDaylightHarvesting ||
                   areaItemType == AreaItemType.PersonnaPC ||
                   areaItemType == AreaItemType.Sequences ||
                   areaItemType == AreaItemType.TimeClockEnableDisable ||
                   areaItemType == AreaItemType.SecuredAccessOptions ||
                   areaItemType == AreaItemType.Receptacles ||
                   areaItemType == AreaItemType.EmergencyLights ||
                   areaItemType == AreaItemType.NaturalShow;
        }

        /// <summary>
        /// Is light type?
        /// </summary>
        /// <param name="areaItemType"></param>
        /// <returns></returns>
        public static bool IsLightsType(this AreaItemType areaItemType)
        {
            // These are the same five load items as in GetAllAreaItemTypeForLightType and the
            // cases of GetLightTypeForAreaItemType; the generic Loads item is not a lights type.
            return areaItemType == AreaItemType.DimmedLoads ||
                   areaItemType == AreaItemType.SwitchedLoads ||
                   areaItemType == AreaItemType.WhiteTuningLoads ||
                   areaItemType == AreaItemType.OblaniaLoads ||
                   areaItemType == AreaItemType.ColorTuningLoads;
        }

        /// <summary>
        /// Is area item type is base type or not
        /// </summary>
        /// <param name="areaItemType"></param>
        /// <returns></returns>
        public static bool IsAreaItemBaseType(this AreaItemType areaItemType)
        {
            // Besides the listed cases, every additional or quantum function is its own base type
            // through the default branch. Specific loads such as DimmedLoads return false here;
            // GetAreaItemBaseTypes maps them to Loads.
            switch (areaItemType)
            {
                case AreaItemType.Loads:
                case AreaItemType.Shades:
                case AreaItemType.LightFunctions:
                case AreaItemType.ShadeFunctions:
                case AreaItemType.LightsAutoOn:
                case AreaItemType.LightsAutoOff:
                case AreaItemType.HyperionOverride:
                case AreaItemType.Daylight:
                case AreaItemType.OccVacAdvancedSettings:
                case AreaItemType.Temperature:
                case AreaItemType.AutoControlTemperature:
                case AreaItemType.AutoControlShade:
                case AreaItemType.GPDPropertyManagement:
                case AreaItemType.GPDDayNightWelcomScene:
                case AreaItemType.ManualShades:
                case AreaItemType.AlenaDrapery:
                case AreaItemType.NLOShade:
                    return true;
                default:
                    // Checking IsAdditionalFunctions and IsQuantumFunction here means a new
                    // function item becomes a base type as soon as it is added to either
                    // predicate.
                    return IsAdditionalFunctions(areaItemType) || IsQuantumFunction(areaItemType);
            }
        }

        /// <summary>
        /// Is area item type is allowed only one instance to AreaSpace
        /// </summary>
        /// <param name="areaItemType"></param>
        /// <returns></returns>
        public static bool IsAreaItemSingleChildType(this AreaItemType areaItemType)
        {
            // DimmedLoads and Shades are listed but the generic Loads is not, and Loads is neither
            // an additional nor a quantum function, so IsAreaItemSingleChildType(Loads) returns
            // false.
            switch (areaItemType)
            {
                case AreaItemType.DimmedLoads:
                case AreaItemType.SwitchedLoads:
                case AreaItemType.LightFunctions:
                case AreaItemType.Shades:
                case AreaItemType.ShadeFunctions:
                case AreaItemType.Occupancy:
                case AreaItemType.Vacancy:
                case AreaItemType.TimeClock:
                case AreaItemType.Hyperion:
                case AreaItemType.NaturalLightOptimizer:
                case AreaItemType.HyperionOverride:
                case AreaItemType.Daylight:
                case AreaItemType.OccVacAdvancedSettings:
                case AreaItemType.Temperature:
                case AreaItemType.GuestPresenceDetection:
                case AreaItemType.GPDPropertyManagement:
                case AreaItemType.GPDDayNightWelcomScene:
                case AreaItemType.AfterHours:
                case AreaItemType.WhiteTuningLoads:
                case AreaItemType.OblaniaLoads:
                case AreaItemType.ColorTuningLoads:
                case AreaItemType.ManualShades:
                case AreaItemType.AlenaDrapery:
                case AreaItemType.NLOShade:
                    return true;
                default:
                    // As in IsAreaItemBaseType, additional and quantum functions fall through to
                    // these predicates, so each of them counts as single as well.
                    return IsAdditionalFunctions(areaItemType) || IsQuantumFunction(areaItemType);
            }
        }

        /// <summary>
        /// GetAreaItemBaseTypes
        /// </summary>
        /// <param name="areaItemType"></param>
        /// <returns></returns>
        internal static IList<AreaItemType> GetAreaItemBaseTypes(this AreaItemType areaItemType)
        {
            // Maps a specific item to the base items it feeds. TimeClock, for example, returns
            // LightsAutoOn and LightsAutoOff, and GuestPresenceDetection adds
            // AutoControlTemperature to those two. Any unlisted item, base types included, returns
            // a list holding only itself, so the result is never empty. A new list is built on
            // each call.
            switch (areaItemType)
            {
                case AreaItemType.SwitchedLoads:
                case AreaItemType.DimmedLoads:
                case AreaItemType.WhiteTuningLoads:
                case AreaItemType.OblaniaLoads:
                case AreaItemType.ColorTuningLoads:
                    // All five specific loads share the single base Loads, the item that
                    // LightFunctions, LightsAutoOn, LightsAutoOff and Daylight require in
                    // IsAreaItemBaseTypeDependsOn.
                    return new List<AreaItemType>() { AreaItemType.Loads };
                case AreaItemType.GuestPresenceDetection:
                    return new List<AreaItemType>()
                        { AreaItemType.LightsAutoOn, AreaItemType.LightsAutoOff, AreaItemType.AutoControlTemperature };
                case AreaItemType.Occupancy:
                    return new List<AreaItemType>() { AreaItemType.LightsAutoOn };
                case AreaItemType.TimeClock:
                    return new List<AreaItemType>() { AreaItemType.LightsAutoOn, AreaItemType.LightsAutoOff };
                case AreaItemType.AfterHours:
                    return new List<AreaItemType>() { AreaItemType.LightsAutoOff };
                case AreaItemType.Vacancy:
                    return new List<AreaItemType>() { AreaItemType.LightsAutoOff };
                // Both items feed AutoControlShade, which in turn requires Shades in
                // IsAreaItemBaseTypeDependsOn.
                case AreaItemType.Hyperion:
                case AreaItemType.NaturalLightOptimizer:
                    return new List<AreaItemType>() { AreaItemType.AutoControlShade };
                // Gives the same result as the default branch.
                case AreaItemType.NaturalShow:
                    return new List<AreaItemType>() { AreaItemType.NaturalShow };
                default:
                    return new List<AreaItemType>() { areaItemType };
            }
        }

        internal static bool IsAreaItemTypeHavingCustomSettings(this AreaItemType areaItemType)
        {
            // True for exactly three items; every other value, None included, gives false.
            return areaItemType == AreaItemType.SecuredAccessOptions || areaItemType == AreaItemType.GPDPropertyManagement || areaItemType == AreaItemType.GPDDayNightWelcomScene;
        }

        internal static bool IsAreaItemTypeExcludesWarningMessage(this AreaItemType areaItemType)
        {
            // Fourteen items return true. This is a superset of the IsExcludedFromAutoGeneration
            // list that adds EmergencyLights, NaturalShow, FloorPlan and BACnetIntegration, so
            // those four are excluded from the warning but not from auto generation.
            if (areaItemType == AreaItemType.Sequences ||
                areaItemType == AreaItemType.TimeClockEnableDisable ||
                areaItemType == AreaItemType.PanicMode ||
                areaItemType == AreaItemType.LockOut ||
                areaItemType == AreaItemType.CCI ||
                areaItemType == AreaItemType.CCO ||
                areaItemType == AreaItemType.EmergencyLights ||
                areaItemType == AreaItemType.NaturalShow ||
                areaItemType == AreaItemType.FloorPlan ||
                areaItemType == AreaItemType.BACnetIntegration ||
                areaItemType == AreaItemType.GreenGlance ||
                areaItemType == AreaItemType.PersonnaPC ||
                areaItemType == AreaItemType.MobileControl ||
                areaItemType == AreaItemType.OccVacAdvancedSettings)
            {
                return true;
            }

            return false;
        }

        internal static bool IsExcludedFromAutoGeneration(this AreaItemType areaItemType)
        {
            // Ten items, each also in the IsAreaItemTypeExcludesWarningMessage list; anything
            // else, None included, returns false.
            if (areaItemType == AreaItemType.Sequences ||
                areaItemType == AreaItemType.TimeClockEnableDisable ||
                areaItemType == AreaItemType.PanicMode ||
                areaItemType == AreaItemType.LockOut ||
                areaItemType == AreaItemType.CCO ||
                areaItemType == AreaItemType.CCI
                || areaItemType == AreaItemType.GreenGlance
                || areaItemType == AreaItemType.PersonnaPC
                || areaItemType == AreaItemType.MobileControl
                || areaItemType == AreaItemType.OccVacAdvancedSettings
                )

            {
                return true;
            }


            return false;
        }

        internal static AreaControlFunctionType GetManualControlFunctionTypeForAreaItemType(AreaItemType areaItemType)
        {
            // Inverse of GetAreaItemTypeForManualControlFunctionType for the two function items.
            // It returns the single Lighting or Shade value, never a combined one, and None for
            // every other item.
            switch (areaItemType)
            {
                case AreaItemType.LightFunctions:
                    return AreaControlFunctionType.ManualLightFunction;
                case AreaItemType.ShadeFunctions:
                    return AreaControlFunctionType.ManualShadeFunction;
                default:
                    return AreaControlFunctionType.Unknown;
            }
        }

        /// <summary>
        /// GetAllAdditionalFunctionAreaItemtypes
        /// </summary>
        /// <returns></returns>
        public static List<AreaItemType> GetAllAdditionalFunctionAreaItemtypes()
        {
            // Builds a new list on each call holding the same fourteen items that
            // IsAdditionalFunctions accepts, in this fixed order.
            return new List<AreaItemType>()
            {
                AreaItemType.OutdoorDaylightHarvesting,
                AreaItemType.Sequences,
                AreaItemType.TimeClockEnableDisable,
                AreaItemType.PanicMode,
                AreaItemType.LockOut,
                AreaItemType.Partitioning,
                AreaItemType.Ethernet,
                AreaItemType.CCI,
                AreaItemType.CCO,
                AreaItemType.PersonnaPC,
                AreaItemType.SecuredAccessOptions,
                AreaItemType.Receptacles,
                AreaItemType.EmergencyLights,
                AreaItemType.NaturalShow
            };
        }

        /// <summary>
        /// GetAllQuantumFunctionAreaItemTypes
        /// </summary>
        /// <returns></returns>
        public static List<AreaItemType> GetAllQuantumFunctionAreaItemTypes()
        {
            // Six items in fixed order, the same set that GetAreaItemTypeForQuantumFunctionType
            // can produce; a new list is built on each call.
            return new List<AreaItemType>()
            {
                AreaItemType.FloorPlan,
                AreaItemType.BACnetIntegration,
                AreaItemType.GreenGlance,
                AreaItemType.AdvancedSequencing,
                AreaItemType.MobileControl,
                AreaItemType.HotSOSIntegration
            };
        }

        /// <summary>
        /// GetAllAreaItemTypeForLightType
        /// </summary>
        /// <returns></returns>
        public static List<AreaItemType> GetAllAreaItemTypeForLightType()
        {
            // Built anew on each call in this order, holding the same five items that IsLightsType
            // accepts.
            return new List<AreaItemType>()
            {
                AreaItemType.DimmedLoads,
                AreaItemType.SwitchedLoads,
                AreaItemType.WhiteTuningLoads,
                AreaItemType.OblaniaLoads,
                AreaItemType.ColorTuningLoads
            };
        }

        /// <summary>
        /// GetAreaItemTypesForWarningInLightsAutoOn
        /// </summary>
        /// <returns></returns>
        internal static IList<AreaItemType> GetAreaItemTypesForWarningInLightsAutoOn()
        {
            // Both items list LightsAutoOn among their base types in GetAreaItemBaseTypes.
            // TimeClock feeds LightsAutoOn there as well but is not in this list.
            return new List<AreaItemType>() { AreaItemType.GuestPresenceDetection, AreaItemType.Occupancy };
        }

        /// <summary>
        /// GetAreaItemTypesForWarningInLightsAutoOff
        /// </summary>
        /// <returns></returns>
        internal static IList<AreaItemType> GetAreaItemTypesForWarningInLightsAutoOff()
        {
            // Both items list LightsAutoOff among their base types in GetAreaItemBaseTypes.
            // TimeClock and AfterHours also feed LightsAutoOff but are not included.
            return new List<AreaItemType>() { AreaItemType.GuestPresenceDetection, AreaItemType.Vacancy };
        }

        /// <summary>
        /// Is Project dependent
        /// </summary>
        /// <param name="areaItemType"></param>
        /// <returns></returns>
        internal static bool IsAreaItemTypeProjectDependent(this AreaItemType areaItemType)
        {
            // True for these six items, which mix quantum functions with PersonnaPC, an additional
            // function; every other value returns false.
            return areaItemType == AreaItemType.FloorPlan ||
               areaItemType == AreaItemType.GreenGlance ||
               areaItemType == AreaItemType.PersonnaPC ||
               areaItemType == AreaItemType.MobileControl ||
               areaItemType == AreaItemType.AdvancedSequencing ||
               areaItemType == AreaItemType.BACnetIntegration;
        }

        /// <summary>
        /// IsAreaItemBaseTypeDependsOn
        /// </summary>
        /// <param name="areaItemBaseType"></param>
        /// <param name="areaItemType"></param>
        /// <returns></returns>
        internal static bool IsAreaItemBaseTypeDependsOn(this AreaItemType areaItemBaseType, AreaItemType areaItemType)
        {
            // The first argument is the dependent base type and the second is the item it needs.
            // Daylight depends only on Loads, and OccVacAdvancedSettings on either Occupancy or
            // Vacancy, so IsAreaItemBaseTypeDependsOn(OccVacAdvancedSettings, Vacancy) is true.
            // The comparison is exact, so DimmedLoads as the second argument gives false even for
            // LightFunctions.
            switch (areaItemBaseType)
            {
                case AreaItemType.LightFunctions:
                case AreaItemType.LightsAutoOn:
                case AreaItemType.LightsAutoOff:
                case AreaItemType.Daylight:
                    // The generic Loads, not a specific load such as DimmedLoads, is the required
                    // item, so a specific load has to be turned into Loads through
                    // GetAreaItemBaseTypes first.
                    return AreaItemType.Loads == areaItemType;
                case AreaItemType.AutoControlShade:
                case AreaItemType.ShadeFunctions:
                case AreaItemType.AlenaDrapery:
                case AreaItemType.NLOShade:
                    return AreaItemType.Shades == areaItemType;
                case AreaItemType.AutoControlTemperature:
                    return AreaItemType.Temperature == areaItemType;
                case AreaItemType.GPDPropertyManagement:
                case AreaItemType.GPDDayNightWelcomScene:
                    return AreaItemType.GuestPresenceDetection == areaItemType;
                case AreaItemType.HyperionOverride:
                    return AreaItemType.Hyperion == areaItemType;
                case AreaItemType.OccVacAdvancedSettings:
                    return AreaItemType.Occupancy == areaItemType || AreaItemType.Vacancy == areaItemType;
                // These explicit cases give the same false as the default branch.
                case AreaItemType.RemoteFunctions:
                case AreaItemType.WallControlFunctions:
                case AreaItemType.Shadow:
                case AreaItemType.Receptacles:
                case AreaItemType.Temperature:
                case AreaItemType.GuestPresenceDetection:
                    return false;
                default:
                    return false;  // Returning false unless required AreaItemType
            }
        }

        /// <summary>
        /// Returns area item types which are valid for selected area item base type
        /// </summary>
        /// <param name="areaItemBaseType"></param>
        /// <returns></returns>
        internal static IEnumerable<AreaItemType> GetDependentAreaItemTypes(this AreaItemType areaItemBaseType)
        {
            // Reverses IsAreaItemBaseTypeDependsOn: every enum value is tried as the dependent,
            // and the argument is passed as the item needed. GetDependentAreaItemTypes(Shades)
            // yields AutoControlShade, ShadeFunctions, AlenaDrapery and NLOShade, in the order
            // Enum.GetValues returns them. The query is deferred and scans the whole enum each
            // time it is enumerated.
            return Enum.GetValues(typeof(AreaItemType)).Cast<AreaItemType>().Where(item =>
                IsAreaItemBaseTypeDependsOn(item, areaItemBaseType));
        }
    }
}
