/*
 * Classifies SmartLampFixtureType values into overlapping families such as linear, smart lamp,
 * legacy lamp and zoning-capable, and uses those families to decide feature support, model codes
 * and which trim, lens and form-factor choices are offered. Several predicates build on one
 * another: IsLinear combines IsG2Linear and IsOfficeLinear, IsSmartLamp starts from
 * IsLegacyOblaniaLamp, and IsAestheticSupported gates both trims and form factors. Separately,
 * TryGetEnabledVoltageTypeList reads the first feature flag attached to a fixture type and turns
 * its string value into a list of VoltageTypes, logging entries it cannot parse.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Utilities;
using Microsoft.Extensions.Logging;

/// <summary>
/// Used to write all the inplace helper methods for <see cref="SmartLampFixtureType"/>
/// </summary>
[BelridorLogging]
public static class SmartLampFixtureTypeExtenstionMethods
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }

    /// <summary>
    /// Gets the fixture type description.
    /// </summary>
    /// <param name="fixtureType">The fixture type under consideration.</param>
    /// <returns>return he fixture type description.</returns>
    public static string GetDescription(this SmartLampFixtureType fixtureType)
    {
        return fixtureType.Description;
    }

    /// <summary>
    /// Check for the fixture type is OfficeLinear.
    /// </summary>
    /// <param name="fixtureType">The fixture type under consideration.</param>
    /// <returns>Return true or false.</returns>
    public static bool IsOfficeLinear(this SmartLampFixtureType fixtureType)
    {
        bool isOfficeLinear = false;

        // Only these three count as office linear; GTwo is handled on its own in IsG2Linear, so
        // IsLinear needs both checks.
        if (fixtureType == SmartLampFixtureType.LFourR ||
            fixtureType == SmartLampFixtureType.LThreeI ||
            fixtureType == SmartLampFixtureType.PFour)
        {
            isOfficeLinear = true;
        }

        return isOfficeLinear;
    }

    /// <summary>
    /// Check for the fixture type is G2Linear.
    /// </summary>
    /// <param name="fixtureType">The fixture type under consideration.</param>
    /// <returns>Return true or false.</returns>
    public static bool IsG2Linear(this SmartLampFixtureType fixtureType)
    {
        bool isG2Linear = false;

        if (fixtureType == SmartLampFixtureType.GTwo)
        {
            isG2Linear = true;
        }

        return isG2Linear;
    }

    /// <summary>
    /// Check for the fixture type is Linear.
    /// </summary>
    /// <param name="fixtureType">The fixture type under consideration.</param>
    /// <returns>Return true or false.</returns>
    public static bool IsLinear(this SmartLampFixtureType fixtureType)
    {
        return fixtureType.IsG2Linear() || fixtureType.IsOfficeLinear();
    }

    /// <summary>
    /// Check for the fixture type is smart lamp.
    /// </summary>
    /// <param name="fixtureType">The fixture type under consideration.</param>
    /// <returns>Return true or false.</returns>
    public static bool IsSmartLamp(this SmartLampFixtureType fixtureType)
    {
        // Every legacy type counts as a smart lamp, so the list below only adds types beyond that
        // set. N3Linear is included here even though IsLinear does not treat it as linear.
        bool isSmartLamp = fixtureType.IsLegacyOblaniaLamp();

        if (fixtureType == SmartLampFixtureType.CustomPointSource ||
            fixtureType == SmartLampFixtureType.N3Linear ||
            fixtureType == SmartLampFixtureType.KitKat ||
            fixtureType == SmartLampFixtureType.HerculesSensor ||
            fixtureType == SmartLampFixtureType.RobinBulb ||
            fixtureType == SmartLampFixtureType.OrlunaFixture ||
            fixtureType == SmartLampFixtureType.LumarisWhiteTunable ||
            fixtureType == SmartLampFixtureType.Tupperware ||
            fixtureType == SmartLampFixtureType.OmnikeetRGBWW ||
            fixtureType == SmartLampFixtureType.DTwoRemodeler ||
            fixtureType == SmartLampFixtureType.CoastalSourcesOutdoorFixture)
        {
            isSmartLamp = true;
        }

        return isSmartLamp;
    }

    /// <summary>
    /// Check for the fixture type is lumaris lamp.
    /// </summary>
    /// <param name="fixtureType">The fixture type under consideration.</param>
    /// <returns>Return true or false.</returns>
    public static bool IsLumarisLamp(this SmartLampFixtureType fixtureType)
    {
        // A20 is both a legacy lamp and in this group, so a type can fall into several families at
        // once.
        return fixtureType.IsAny(
            SmartLampFixtureType.LumarisWhiteTunable,
            SmartLampFixtureType.Lorikeet,
            SmartLampFixtureType.OmnikeetRGBWW,
            SmartLampFixtureType.RobinBulb,
            SmartLampFixtureType.A20,
            SmartLampFixtureType.OrlunaFixture);
    }

    /// <summary>
    /// Check for the fixture type supports zoning with lumaris.
    /// </summary>
    /// <param name="fixtureType">The fixture type under consideration.</param>
    /// <returns>Return true or false.</returns>
    public static bool SupportsZoningWithLumaris(this SmartLampFixtureType fixtureType)
    {
        // Returns a superset of IsLumarisLamp: the six types listed there plus Tupperware, S30,
        // S38 and DTwoRemodeler.
        return fixtureType.IsLumarisLamp() || fixtureType.IsAny(
            SmartLampFixtureType.Tupperware,
            SmartLampFixtureType.S30,
            SmartLampFixtureType.S38,
            SmartLampFixtureType.DTwoRemodeler);
    }

    /// <summary>
    /// Check for the fixture type is legacy oblania lamp.
    /// </summary>
    /// <param name="fixtureType">The fixture type under consideration.</param>
    /// <returns>Return true or false.</returns>
    public static bool IsLegacyOblaniaLamp(this SmartLampFixtureType fixtureType)
    {
        bool isLegacyOblaniaLamp = false;

        if (fixtureType == SmartLampFixtureType.LightSource ||
            fixtureType == SmartLampFixtureType.DFourR ||
            fixtureType == SmartLampFixtureType.TAS30 ||
            fixtureType == SmartLampFixtureType.TAS38 ||
            fixtureType == SmartLampFixtureType.S30 ||
            fixtureType == SmartLampFixtureType.S38 ||
            fixtureType == SmartLampFixtureType.A20)
        {
            isLegacyOblaniaLamp = true;
        }

        return isLegacyOblaniaLamp;
    }

    /// <summary>
    /// Check for the fixture type is smart or oblania linear lamp.
    /// </summary>
    /// <param name="fixtureType">The fixture type under consideration.</param>
    /// <returns>Return true or false.</returns>
    public static bool IsSmartOrOblaniaLinearLamp(this SmartLampFixtureType fixtureType)
    {
        return fixtureType.IsLinear() || fixtureType.IsSmartLamp();
    }

    /// <summary>
    /// Check for the fixture type is Legacy oblania lamp or Linear or Light Bar Slim lamp.
    /// </summary>
    /// <param name="fixtureType">The fixture type under consideration.</param>
    /// <returns>Return true or false.</returns>
    public static bool IsLegacyLampOrLinearOrLightBarSlim(this SmartLampFixtureType fixtureType)
    {
        // Unlike IsSmartOrOblaniaLinearLamp, this leaves out the newer smart lamp types that
        // IsSmartLamp adds on top of the legacy set, and it adds LightBarSlim.
        return fixtureType.IsLinear() || fixtureType.IsLegacyOblaniaLamp() || fixtureType == SmartLampFixtureType.LightBarSlim;
    }

    /// <summary>
    /// Check for the fixture type is wattage not applicable.
    /// </summary>
    /// <param name="fixtureType">The fixture type under consideration.</param>
    /// <returns>Return true or false.</returns>
    public static bool IsWattageNotApplicable(this SmartLampFixtureType fixtureType)
    {
        bool isWattageNotApplicable = false;

        // None is included, so an unset fixture type also reports wattage as not applicable.
        if (fixtureType == SmartLampFixtureType.N3Linear ||
            fixtureType == SmartLampFixtureType.KitKat ||
                 fixtureType == SmartLampFixtureType.HerculesSensor ||
                 fixtureType == SmartLampFixtureType.None)
        {
            isWattageNotApplicable = true;
        }

        return isWattageNotApplicable;
    }

    /// <summary>
    /// Gets the manufactured model code by fixture type.
    /// </summary>
    /// <param name="fixtureType">The fixture type under consideration.</param>
    /// <returns>Return the manufactured model code.</returns>
    public static string GetManufacturerModelCode(this SmartLampFixtureType fixtureType)
    {
        // Checked in order, and the first match returns. Any type not listed, including RobinBulb
        // and OrlunaFixture, which DoesSupportCalculatedMfgModelNumber accepts, falls through to
        // an empty string, so callers must handle that case.
        if (fixtureType == SmartLampFixtureType.GTwo)
        {
            return "CM-G212XXXXXXXXXXX";
        }

        if (fixtureType == SmartLampFixtureType.LThreeI)
        {
            return "CM-L3IXXXXXXXXXXXXXXXXXXXX";
        }

        if (fixtureType == SmartLampFixtureType.LFourR)
        {
            return "CM-L4RXXXXXXXXXXXXXXXXXXXXX";
        }

        if (fixtureType == SmartLampFixtureType.PFour)
        {
            return "CM-P4XXXXXXXXXXXXXXXXXXXXX";
        }

        if (fixtureType == SmartLampFixtureType.LightSource)
        {
            return "CM-D3XXXXXXXXXXXXXXXXXXXX";
        }

        if (fixtureType == SmartLampFixtureType.DFourR)
        {
            return "CM-D4XXXXXXXXXXXXXXXXXXXXXXXXX";
        }

        if (fixtureType == SmartLampFixtureType.TAS30)
        {
            return "CM-TAS30XXXXXXXXXXXXXXXXXXX";
        }

        if (fixtureType == SmartLampFixtureType.TAS38)
        {
            return "CM-TAS38XXXXXXXXXXXXXXXXXXX";
        }

        if (fixtureType == SmartLampFixtureType.S30)
        {
            return "CM-S30XXXXXXXXXXXXXX";
        }

        if (fixtureType == SmartLampFixtureType.S38)
        {
            return "CM-S38XXXXXXXXXXXXXX";
        }

        if (fixtureType == SmartLampFixtureType.A20)
        {
            return "CM-A20XXXXXXXXXXXXX";
        }

        if (fixtureType == SmartLampFixtureType.LightBarSlim)
        {
            return "CM-LS0XXXXXXXXX";
        }

        if (fixtureType == SmartLampFixtureType.OmnikeetRGBWW)
        {
            return "CM-MWCL-WH";
        }

        return string.Empty;
    }

    /// <summary>
    /// Set if the fixture supports fixture replace.
    /// </summary>
    /// <param name="fixtureType">The fixture type under consideration.</param>
    /// <returns>Return true or false.</returns>
    public static bool DoesSupportFixtureReplace(this SmartLampFixtureType fixtureType)
    {
        // Every type except these two returns true, including None and types outside every family
        // above. DoesSupportProductTypeUpdates uses the same two exclusions.
        return fixtureType != SmartLampFixtureType.LightBarSlim && fixtureType != SmartLampFixtureType.OrlunaFloorWash;
    }

    /// <summary>
    /// Set if the fixture supports calculated manufacturer model number.
    /// </summary>
    /// <param name="fixtureType">The fixture type under consideration.</param>
    /// <returns>Return true or false.</returns>
    public static bool DoesSupportCalculatedMfgModelNumber(this SmartLampFixtureType fixtureType)
    {
        // Adds OmnikeetRGBWW to the configured-product set. That type also has a fixed code in
        // GetManufacturerModelCode.
        return fixtureType.IsConfiguredProductThatSupportsCalculatedMfgModelNumber() || fixtureType == SmartLampFixtureType.OmnikeetRGBWW;
    }

    /// <summary>
    /// Check for if the fixture type is configured product type that supports calculated manufacturer model number.
    /// </summary>
    /// <param name="fixtureType">The fixture type under consideration.</param>
    /// <returns>Return true or false.</returns>
    public static bool IsConfiguredProductThatSupportsCalculatedMfgModelNumber(this SmartLampFixtureType fixtureType)
    {
        return fixtureType == SmartLampFixtureType.LightBarSlim ||
            fixtureType == SmartLampFixtureType.LFourR ||
            fixtureType == SmartLampFixtureType.LThreeI ||
            fixtureType == SmartLampFixtureType.RobinBulb ||
            fixtureType == SmartLampFixtureType.OrlunaFixture ||
            fixtureType == SmartLampFixtureType.OrlunaFloorWash;
    }

    /// <summary>
    /// Check if the fixture supports cables.
    /// </summary>
    /// <param name="fixtureType">The fixture type under consideration.</param>
    /// <returns>Return true or false.</returns>
    public static bool DoesSupportCables(this SmartLampFixtureType fixtureType)
    {
        // Cable support follows IsLinear exactly, so only GTwo, LFourR, LThreeI and PFour qualify.
        return fixtureType.IsLinear();
    }

    /// <summary>
    /// Check if the fixture supports changes to fixture type.
    /// </summary>
    /// <param name="fixtureType">The fixture type under consideration.</param>
    /// <returns>Return true or false.</returns>
    public static bool DoesSupportProductTypeUpdates(this SmartLampFixtureType fixtureType)
    {
        return fixtureType != SmartLampFixtureType.LightBarSlim && fixtureType != SmartLampFixtureType.OrlunaFloorWash;
    }

    /// <summary>
    /// Gets the trim values for the fixture type.
    /// </summary>
    /// <param name="fixtureType">The fixture type under consideration.</param>
    /// <returns>Returns the trim values for the fixture type.</returns>
    public static IEnumerable<OblaniaLightBarTrim>? GetTrimValues(this SmartLampFixtureType fixtureType)
    {
        // Returns null rather than an empty sequence for unsupported types. GetFormFactors returns
        // an empty list in the same situation, so callers must handle both cases.
        IEnumerable<OblaniaLightBarTrim>? trimTypes = null;
        if (fixtureType.IsAestheticSupported())
        {
            // The sequence is a deferred query that is evaluated again on each enumeration. Every
            // trim except None is offered, so a trim added to the enum appears here without
            // further change.
            trimTypes = Enum.GetValues(typeof(OblaniaLightBarTrim)).Cast<OblaniaLightBarTrim>().Where(trim => trim != OblaniaLightBarTrim.None);
        }

        return trimTypes;
    }

    /// <summary>
    /// Gets the Lens styles for the fixture type.
    /// </summary>
    /// <param name="fixtureType">The fixture type under consideration.</param>
    /// <returns>Returns the Lens styles for the fixture type.</returns>
    public static IEnumerable<OblaniaLightBarLensStyle>? GetLensStyles(this SmartLampFixtureType fixtureType)
    {
        IEnumerable<OblaniaLightBarLensStyle>? lensStyles = null;
        // Only LightBarSlim gets lens styles. RobinBulb passes IsAestheticSupported but still gets
        // null here.
        if (fixtureType == SmartLampFixtureType.LightBarSlim)
        {
            lensStyles = Enum.GetValues(typeof(OblaniaLightBarLensStyle)).Cast<OblaniaLightBarLensStyle>().Where(lensStyle => lensStyle != OblaniaLightBarLensStyle.None);
        }

        return lensStyles;
    }

    /// <summary>
    /// Gets the form factor values.
    /// </summary>
    /// <param name="fixtureType">The fixture type under consideration.</param>
    /// <returns>Return the gets form factor values.</returns>
    public static IEnumerable<SmartLampFormFactor>? GetFormFactors(this SmartLampFixtureType fixtureType)
    {
        // Starts as an empty list, so unsupported types get an empty sequence, never null, even
        // though the return type allows null.
        IEnumerable<SmartLampFormFactor>? formFactors = new List<SmartLampFormFactor>();
        if (fixtureType.IsAestheticSupported())
        {
            formFactors = Enum.GetValues(typeof(SmartLampFormFactor)).Cast<SmartLampFormFactor>().Where(formFactor => formFactor != SmartLampFormFactor.UnDefined);
        }

        return formFactors;
    }

    /// <summary>
    /// Check's if the aesthetic fixture is supported.
    /// </summary>
    /// <param name="fixtureType">The fixture type under consideration.</param>
    /// <returns>Return true or false.</returns>
    public static bool IsAestheticSupported(this SmartLampFixtureType fixtureType)
    {
        // This check gates both GetTrimValues and GetFormFactors.
        return fixtureType == SmartLampFixtureType.RobinBulb ||
            fixtureType == SmartLampFixtureType.LightBarSlim;
    }

    /// <summary>
    /// Only the first attribute returned by GetFeatureFlags is used, and a type with none maps to
    /// FeatureFlagType.NotDefined, which TryGetEnabledVoltageTypeList treats as having no voltage
    /// configuration.
    /// </summary>
    private static FeatureFlagType GetFeatureFlagForSupportedVoltage(this SmartLampFixtureType fixtureType)
    {
        FeatureFlagTypeAttribute? featureFlags = fixtureType.GetFeatureFlags().FirstOrDefault();
        if (featureFlags is null)
        {
            return FeatureFlagType.NotDefined;
        }
        return featureFlags.FeatureFlagType;
    }

    /// <summary>
    /// Try to find the Enabled Voltage Type from feature flag on fixtureType.
    /// </summary>
    /// <param name="fixtureType">The fixture type under consideration.</param>
    /// <param name="enabledVoltageTypes">The enabled voltage types out parameter.</param>
    /// <returns>Return true if found at least one supported voltage else return false.</returns>
    public static bool TryGetEnabledVoltageTypeList(this SmartLampFixtureType fixtureType, out IEnumerable<VoltageTypes> enabledVoltageTypes)
    {
        FeatureFlagType featureFlagType = fixtureType.GetFeatureFlagForSupportedVoltage();
        List<VoltageTypes> enabledVoltageTypesList = new List<VoltageTypes>();
        // Assigned before any early return, so every false result leaves the caller with an empty
        // sequence, never null.
        enabledVoltageTypes = [];
        // Fails when the flag has no DefaultValueForProductTypeAttribute or its Value is not a
        // string, because the null-conditional yields null and null is not string.
        if (featureFlagType == FeatureFlagType.NotDefined || featureFlagType.GetCustomAttributes<DefaultValueForProductTypeAttribute>().FirstOrDefault()?.Value is not string)
        {
            return false;
        }

        IEnumerable<string>? voltageTypeStrings = FeatureFlagUtilities.GetFeatureFlagValueAsVoltageTypeString(featureFlagType);
        if (voltageTypeStrings is null)
        {
            return false;
        }

        // A single "All" entry, matched case-insensitively (for example "all"), short-circuits to
        // a list holding only VoltageTypes.All. When "All" appears alongside other entries, it is
        // parsed below like any other name.
        if (voltageTypeStrings.Count() == 1)
        {
            if (string.Equals(VoltageTypes.All.ToString(), voltageTypeStrings.First(), StringComparison.OrdinalIgnoreCase))
            {
                enabledVoltageTypes = [VoltageTypes.All];
                return true;
            }
        }

        List<string> invalidVoltageTypeStrings = new List<string>();
        foreach (string voltageTypeString in voltageTypeStrings)
        {
            // The name check comes first because Enum.TryParse alone also accepts numeric strings
            // and comma-joined names. For example, "7" would parse but is rejected here and
            // counted as invalid. Duplicate entries are kept as repeated values.
            if (Enum.GetNames(typeof(VoltageTypes)).Contains(voltageTypeString, StringComparer.OrdinalIgnoreCase) && Enum.TryParse(voltageTypeString, true, out VoltageTypes parsedVoltageType))
            {
                enabledVoltageTypesList.Add(parsedVoltageType);
            }
            else
            {
                invalidVoltageTypeStrings.Add(voltageTypeString);
            }
        }

        // Invalid entries are only logged; they cause a false result only when no entry is valid.
        if (invalidVoltageTypeStrings.Any())
        {
            Log.LogWarning("Feature flag {FeatureFlagType} has some invalid voltage strings: {InvalidVoltageList}", featureFlagType, string.Join(',', invalidVoltageTypeStrings));
        }

        // Returns false when every entry was invalid. In that case the caller receives an
        // empty list together with false.
        enabledVoltageTypes = enabledVoltageTypesList;
        return enabledVoltageTypesList.Count > 0;
    }
}
