/*
 * Holds the lift and tilt levels and direct-sun timing adjustments of a shade show, starting with
 * every level set to a marker value and offering the lift defaults on request.
 */
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects;

public class NLOShowParameters
{
    public const int NLOLevelMultiply = 100;
    public bool NLOShowSupportsTilt { get; init; }
    public const int DefaultFadeFighterLiftLevel = 2500;
    public const int DefaultViewLiftLevel = 10000;
    public const int DefaultPrivacyLiftLevel = 0;
    public const int DefaultFadeFighterTiltLevel = 7500;
    public const int DefaultViewTiltLevel = 5000;
    public const int DefaultPrivacyTiltLevel = 0;
    /// <summary>
    /// Marker the constructor puts in all six level fields until real levels are assigned.
    /// </summary>
    public const int UnaffectedValue = 65280;

    public int FadefighterLiftLevel;
    public int FadefighterTiltLevel;
    public int ViewLiftLevel;
    public int ViewTiltLevel;
    public int PrivacyLiftLevel;
    public int PrivacyTiltLevel;
    public const bool DefaultNLOShowSupportsTilt = true;
    public const NaturalLightOptimizerStartWedgeOffset DefaultDirectSunStartAdjustment = NaturalLightOptimizerStartWedgeOffset.OnTime;
    public const NaturalLightOptimizerEndWedgeOffset DefaultDirectSunEndAdjustment = NaturalLightOptimizerEndWedgeOffset.OnTime;
    public NaturalLightOptimizerStartWedgeOffset DirectSunStartAdjustment;
    public NaturalLightOptimizerEndWedgeOffset DirectSunEndAdjustment;

    public NLOShowParameters()
    {
        FadefighterLiftLevel = FadefighterTiltLevel = UnaffectedValue;
        ViewLiftLevel = ViewTiltLevel = UnaffectedValue;
        PrivacyLiftLevel = PrivacyTiltLevel = UnaffectedValue;
        NLOShowSupportsTilt = DefaultNLOShowSupportsTilt;
        DirectSunStartAdjustment = DefaultDirectSunStartAdjustment;
        DirectSunEndAdjustment = DefaultDirectSunEndAdjustment;
    }

    /// <summary>
    /// Changes this instance in place and returns it for chaining; only the three lift levels are
    /// set, so the tilt levels keep whatever they held, the marker value right after construction.
    /// </summary>
    public NLOShowParameters GetDefaultLiftValues()
    {
        this.FadefighterLiftLevel = DefaultFadeFighterLiftLevel;
        this.ViewLiftLevel = DefaultViewLiftLevel;
        this.PrivacyLiftLevel = DefaultPrivacyLiftLevel;
        return this;
    }
}
