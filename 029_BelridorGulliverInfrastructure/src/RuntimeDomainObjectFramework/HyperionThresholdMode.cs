/*
 * Implicit int modes numbered 0 to 7 in declaration order, each tied to a localized text id. The
 * two unreliable modes share one text id, and the modulated, normal, sun-below-horizon and
 * ThresholdModeMax modes share another, so localized text alone cannot tell those modes apart.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    using Belridor.Gulliver.Infrastructure.I18N;

    public enum HyperionThresholdMode
    {
        /// <summary>Unknown (7884)</summary>
        [I18NInformation(7884)]
        Unknown,

        [I18NInformation(23962)]
        UnreliableAM,

        [I18NInformation(23961)]
        ModulatedAM,

        [I18NInformation(23961)]
        Normal,

        [I18NInformation(23961)]
        ModulatedPM,

        [I18NInformation(23962)]
        UnreliablePM,

        [I18NInformation(23961)]
        SunBelowHorizon,

        [I18NInformation(23961)]
        ThresholdModeMax
    }
}
