/*
 * Transformer regions, each labelled with the matching region group heading text.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Transformer Types
    /// </summary>
    public enum TransformerType
    {
        /// <summary>
        /// Unknown, value 0, shows the select-option prompt, so the default value appears as a
        /// request to choose a region.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.SelectOption)]
        Unknown = 0,
        [I18NInformation((int)GeneralLanguageResourceIdApps.GroupHeadingUnitedKingdom)]
        UnitedKingdom = 1,
        [I18NInformation((int)GeneralLanguageResourceIdApps.GroupHeadingEuropeanUnion)]
        EuropeanUnion = 2,
        [I18NInformation((int)GeneralLanguageResourceIdApps.GroupHeadingNorthAmerica)]
        NorthAmerica = 3,
        [I18NInformation((int)GeneralLanguageResourceIdApps.GroupHeadingAustralia)]
        Australia = 4,
        // members named by 007, written here; numbers not in the first commit
        NotApplicable = 5,
        MagneticLowVoltage = 6
    }
}
