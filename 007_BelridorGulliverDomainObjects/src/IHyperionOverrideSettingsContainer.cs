/*
 * Groups the override settings into a container. The light level threshold, time until override,
 * hysteresis, visor position and ramp slope are all settable. It also offers visor position checks
 * and a link to an associated container. The generic form adds change notification and the owning
 * IHyperionOverrideSettingsOwner.
 */
using System.ComponentModel;
using Belridor.Gulliver.DomainObjects.BusinessRules;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// The base container for all Hyperion Override Settings types
    /// provides access to properties shared by all the types
    /// </summary>
    public interface IHyperionOverrideSettingsContainer
    {
        int LightLevelThresholdValue { get; set; }
        int TimeUntilOverride { get; set; }
        int Hysteresis { get; set; }
        int VisorPosition { get; set; }
        RampSlopeParameters RampSlopeParameter { get; set; }
        /// <summary>
        /// The dark and bright checks take a uint while VisorPosition is an int, so callers convert
        /// before checking.
        /// </summary>
        ValidateOverrideVisorPositionsResult CheckDarkVisorPosition (uint value);
        ValidateOverrideVisorPositionsResult CheckBrightVisorPosition (uint value);
        IHyperionOverrideSettingsContainer AssociatedContainer { get; set; }
        /// <summary>
        /// recursiveUpdate defaults to true when omitted.
        /// </summary>
        void SetAllProperties(HyperionOverrideParameters overrideParameters, bool recursiveUpdate = true);

    }

    public interface IHyperionOverrideSettingsContainer<HOS> : INotifyPropertyChanged, IHyperionOverrideSettingsContainer
        where HOS : HyperionOverrideSettings
    {
        IHyperionOverrideSettingsOwner<HOS> Owner { get; }
    }
}
