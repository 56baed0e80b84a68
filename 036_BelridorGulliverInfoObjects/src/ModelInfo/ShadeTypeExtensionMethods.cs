/*
 * Maps shade types to display names, hardware types, control and load types, and a set of
 * capability flags that decide what a shade may do. Most methods are plain switches or comparisons
 * over the enum. A few reach further: names come from a ShadeNameAttribute resolved through the
 * I18N reader, group and location checks fetch ShadeTypeInfo by the shade type's byte value, and
 * NLO support depends on the configured product type. Several capabilities are built from others,
 * such as tilt from the Venetian set, and drawing and validation from the roller and Alena drapery
 * sets.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.Shade;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class ShadeTypeExtensionMethods
    {
        /// <summary>
        /// Reads the string key from the ShadeNameAttribute on the enum member and looks it up
        /// through the I18N reader. The returned text therefore comes from the I18N strings, not
        /// from the enum name.
        /// </summary>
        public static string GetShadeName(this ShadeType shadeType)
        {
            var shadeNameInfoClassAttribute = shadeType.GetAttribute<Shade.ShadeNameAttribute>();
            return BelridorI18NReader.GetReader().GetInstance().GetString(shadeNameInfoClassAttribute.StringKey);
        }

        /// <summary>
        /// Roller shades are narrowed by fabric, the listed types become Unknown, and any other
        /// type maps to itself. For example, RollerShade with a sheer fabric gives Sunscreen, and
        /// with a fabric that is neither sheer nor blackout gives Unknown. Drape stays Drape.
        /// </summary>
        public static ShadeType HardwareShadeType(this ShadeType shadeType, FabricType fabric)
        {
            var hardwareType = shadeType;
            switch (shadeType)
            {
                case ShadeType.RollerShade:
                    // Sheer is tested before blackout, so a fabric that reports both becomes
                    // Sunscreen.
                    if (fabric.IsSheer())
                    {
                        hardwareType = ShadeType.Sunscreen;
                    }
                    else if (fabric.IsBlackOut())
                    {
                        hardwareType = ShadeType.Blackout;
                    }
                    else
                    {
                        hardwareType = ShadeType.Unknown;
                    }
                    break;
                case ShadeType.SkylightShade:
                case ShadeType.BottomUpShade:
                case ShadeType.KirbeVerticalDrapery:
                case ShadeType.RomanShade:
                case ShadeType.VenetianBlinds:
                case ShadeType.CellularShade:
                case ShadeType.CoulisseHoneyComb:
                case ShadeType.CoulisseXLPleat:
                case ShadeType.SoftSheer:
                case ShadeType.FashionHoneycombShade:
                case ShadeType.SkylightHoneycombShade:
                case ShadeType.TriathlonSoftSheer:
                    {
                        hardwareType = ShadeType.Unknown;
                    }
                    break;
            }
            return hardwareType;
        }

        /// <summary>
        /// Returns true for the ineligible types, so callers checking eligibility must negate it.
        /// </summary>
        public static bool IsHyperionInEligibleShade(this ShadeType shadeType)
        {
            return (shadeType == ShadeType.Drape) || (shadeType == ShadeType.ProjectionScreen);
        }
        public static bool IsSoftSheerShade(this ShadeType shadeType)
        {
            bool isSoftSheer = false;
            if (shadeType == ShadeType.SoftSheer || shadeType == ShadeType.TriathlonSoftSheer)
            {
                isSoftSheer = true;
            }
            return isSoftSheer;
        }
        
        /// <summary>
        /// VenetianBlinds and both soft-sheer types form one set. That set shares the Venetian
        /// control type, the tilt capability and, apart from VenetianBlinds, its load type.
        /// </summary>
        public static bool IsShadeSameAsVenetian(this ShadeType shadeType)
        {
            bool isShadeSameAsVenetian = false;
            if (shadeType == ShadeType.VenetianBlinds || shadeType == ShadeType.SoftSheer || shadeType == ShadeType.TriathlonSoftSheer)
            {
                isShadeSameAsVenetian = true;
            }
            return isShadeSameAsVenetian;
        }

        /// <summary>
        /// The Venetian set maps to the Venetian control and SawDust to its own control. Every
        /// other type, Unknown included, gets the standard control.
        /// </summary>
        public static ControlType GetControlTypeFromShadeType(this ShadeType shadeType)
        {
            switch (shadeType)
            {
                case ShadeType.VenetianBlinds:
                case ShadeType.SoftSheer:
                case ShadeType.TriathlonSoftSheer:
                    return ControlType.ShadeControlVenetian;
                case ShadeType.SawDust:
                    return ControlType.ShadeControlSawDust;
                default:
                    return ControlType.ShadeControlStandard;
            }
        }

        /// <summary>
        /// Keeps the GUI group's control type, except for SawDust, which always switches to the
        /// processor variant whatever was passed in.
        /// </summary>
        public static ControlType GetControlTypeForProcessor(this ShadeType shadeType, ControlType controlTypeOfGuiShadeGroup)
        {
            var controlType = controlTypeOfGuiShadeGroup;
            if (shadeType == ShadeType.SawDust)
            {
                controlType = ControlType.ShadeControlSawDustForProcessor;
            }
            return controlType;
        }

        /// <summary>
        /// Tilt uses the same set as IsShadeSameAsVenetian, so changing that set changes tilt too.
        /// </summary>
        public static bool IsShadeTiltable(this ShadeType shadeType)
        {
            return IsShadeSameAsVenetian(shadeType);
        }
        public static bool IsDrapery(this ShadeType shadeType)
        {
            if (shadeType == ShadeType.Drape || shadeType == ShadeType.KirbeVerticalDrapery)
                return true;
            return false;
        }

        /// <summary>
        /// Defaults to Wired, so any type not named in the switch always gets LoadTypeClassicMotor
        /// from this overload.
        /// </summary>
        public static LoadType GetCorrespondingLoadType(this ShadeType shadeType)
        {
            return shadeType.GetCorrespondingLoadType(ShadeCommunicationType.Wired);
        }

        public static LoadType GetCorrespondingLoadType(this ShadeType shadeType, ShadeCommunicationType shadeCommunicationType)
        {
            // Named types take their load type whatever the communication type; for example,
            // VenetianBlinds is step-and-tilt even over Qed.
            switch (shadeType)
            {
                case ShadeType.VenetianBlinds:
                    return LoadType.LoadTypeStepAndTilt;
                case ShadeType.SoftSheer:
                case ShadeType.TriathlonSoftSheer:
                    return LoadType.LoadTypeStepAndRaiseAndLower;
                case ShadeType.SawDust:
                    return LoadType.LoadTypeHiPerformanceShades;
                default:
                    {
                        // Only Qed selects the Qed load type; QedLv, RF, Wired and Manual fall
                        // through. For example, RomanShade with Qed gives LoadTypeQedShade, but
                        // with QedLv gives LoadTypeClassicMotor.
                        if (shadeCommunicationType == ShadeCommunicationType.Qed)
                        {
                            return LoadType.LoadTypeQedShade; //SR shades and Drape share the same Load Type.
                        }
                        else
                        {
                            return LoadType.LoadTypeClassicMotor;
                        }
                    }
            }
        }

        public static bool IsRollerShade(this ShadeType shadeType)
        {
            bool isRollerShade = false;
            // Both roller and contract roller count. This same pair drives drawing and validation,
            // and IsFabricModelNumberSupported repeats the test on its own.
            if (shadeType == ShadeType.RollerShade || shadeType == ShadeType.ContractRollerShade)
            {
                isRollerShade = true;
            }
            return isRollerShade;
        }

        public static bool IsFabricModelNumberSupported(this ShadeType shadeType)
        {
            bool fabricModelNumberSupported = false;
            if (shadeType == ShadeType.RollerShade || shadeType == ShadeType.ContractRollerShade)
            {
                fabricModelNumberSupported = true;
            }
            return fabricModelNumberSupported;
        }


        /// <summary>
        /// Only ChevaliSilkDrape and Crisscross count. Drape and KirbeVerticalDrapery, which
        /// IsDrapery accepts, do not.
        /// </summary>
        public static bool IsAlenaDraperyShade(this ShadeType shadeType)
        {
            bool isAlenaDrapery = false;
            if (shadeType == ShadeType.ChevaliSilkDrape || shadeType == ShadeType.Crisscross)
            {
                isAlenaDrapery = true;
            }
            return isAlenaDrapery;
        }
        
        /// <summary>
        /// Drawing and validation share one rule: the roller types plus the two Alena drapery
        /// types.
        /// </summary>
        public static bool IsDrawingSupported(this ShadeType shadeType)
        {
            return shadeType.IsRollerShade() || shadeType.IsAlenaDraperyShade();
        }
        public static bool IsShadeValidationSupported(this ShadeType shadeType)
        {
            return shadeType.IsRollerShade() || shadeType.IsAlenaDraperyShade();
        }

        /// <summary>
        /// Only shades whose group is ContractRoller are restricted by location; every other shade
        /// is supported for any location id.
        /// </summary>
        public static bool IsShadeTypeSupportedForLocation(this ShadeType shadeType, uint locationId)
        {
            bool isSupportedForLocation = true;
            // The lookup key is the shade type's value cast to byte.
            if(shadeType.GetShadeGroupTypeForShadeType() == ShadeGroupType.ContractRoller)
            {
                if (!IsContractSeriesShadesSupportedForGivenLocation(locationId))
                {
                    isSupportedForLocation = false;
                }
            }
            return isSupportedForLocation;
        }

        /// <summary>
        /// Returns Unknown when no ShadeTypeInfo is found for the type's byte value.
        /// </summary>
        public static ShadeGroupType GetShadeGroupTypeForShadeType(this ShadeType shadeType)
        {
            var shadeTypeInfo = ShadeTypeInfo.Fetch((byte)shadeType);
            if (shadeTypeInfo != null)
            {
                return shadeTypeInfo.ShadeGroupType;
            }
            return ShadeGroupType.Unknown;
        }

        /// <summary>
        /// Returns true only for the eight listed location ids; any other id, 0 included, returns
        /// false.
        /// </summary>
        public static bool IsContractSeriesShadesSupportedForGivenLocation(uint locationId)
        {
            switch (locationId)
            { 
                case 1:
                case 3:
                case 16:
                case 126:
                case 203:
                case 218:
                case 226:
                case 235:
                    {
                    return true;
                    }
            }
            return false;
        }

        /// <summary>
        /// Only the roller and contract roller pair is refused, in either order. Any type mixes
        /// with itself and with every other type.
        /// </summary>
        public static bool CanShadeTypeBeMixed(this ShadeType shadeType, ShadeType otherShadeType)
        {
            return !((shadeType == ShadeType.RollerShade && otherShadeType == ShadeType.ContractRollerShade) ||
                     (shadeType == ShadeType.ContractRollerShade && otherShadeType == ShadeType.RollerShade));
        }

        /// <summary>
        /// Covers RollerShade and SnowyOwlShade only. ContractRollerShade is left out here, though
        /// it counts as a roller elsewhere.
        /// </summary>
        public static bool IsOperatorSizeSupported(this ShadeType shadeType)
        {
            bool isOperatorSizeSupported = false;
            if (shadeType == ShadeType.RollerShade
                || shadeType == ShadeType.SnowyOwlShade)
            {
                isOperatorSizeSupported = true;
            }
            return isOperatorSizeSupported;
        }

        /// <summary>
        /// Covers BatteryRoller, PalladiomWireFreeShade and AvisShade; every other type is reported
        /// as not battery powered.
        /// </summary>
        public static bool IsBatteryPoweredShade(this ShadeType shadeType)
        {
            switch (shadeType)
            {
                case ShadeType.BatteryRoller:
                case ShadeType.PalladiomWireFreeShade:
                case ShadeType.AvisShade:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Builds and searches the list on every call, so the answer follows the current product
        /// type.
        /// </summary>
        public static bool IsNLOProgrammingSupported(this ShadeType shadeType) => ShadeTypesSupportingNLO().Contains(shadeType);

        /// <summary>
        /// Quantum or stand-alone QS is checked first, so a product that matches both tests gets
        /// the three-type list. A product that matches neither supports NLO for no shade type.
        /// </summary>
        private static IEnumerable<ShadeType> ShadeTypesSupportingNLO()
        {
            if (Infrastructure.Configuration.GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneQS())
            {
                return new[]
                {
                    ShadeType.RollerShade,
                    ShadeType.SnowyOwlShade,
                    ShadeType.ContractRollerShade,
                };
            }
            if(Infrastructure.Configuration.GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3()) 
            {
                return new[]
                {
                    ShadeType.SawDust,
                    ShadeType.VenetianBlinds,
                    ShadeType.RollerShade,
                    ShadeType.PalladiomWireFreeShade,
                    ShadeType.TriathlonSoftSheer,
                    ShadeType.Blackout,
                    ShadeType.BatteryRoller,
                    ShadeType.SnowyOwlShade,
                    ShadeType.CellularShade,
                    ShadeType.RomanShade,
                    ShadeType.AvisShade,
                    ShadeType.BasenjiShade
                };
            }

            return Enumerable.Empty<ShadeType>();
        }
    }
}
