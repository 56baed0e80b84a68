/*
 * Shade top treatments, each with a Sorting number and a display text; the unset value takes its
 * number from TypeHelpers.SQLDBDefaultNumericValue.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Top Treatment Type
    /// </summary>
    public enum TopTreatment
    {
        [Sorting(-1), I18NInformation((int)GeneralLanguageResourceIdInfoObject.TopTreatmentMixed)]
        Mixed = -1, // For Welle model read only, when engine returns mix top treatment type
        /// <summary>
        /// Unspecified's number comes from TypeHelpers.SQLDBDefaultNumericValue, not from a
        /// literal, so it follows whatever that constant holds.
        /// </summary>
        [Sorting(0), I18NInformation((int)GeneralLanguageResourceIdInfoObject.TopTreatmentUnspecified)]
        Unspecified = TypeHelpers.SQLDBDefaultNumericValue,
        /// <summary>
        /// Brackets reuses Unspecified's text resource and shares Sorting -1 with Mixed and
        /// PocketAndFlap.
        /// </summary>
        [Sorting(-1), I18NInformation((int)GeneralLanguageResourceIdInfoObject.TopTreatmentUnspecified)]
        Brackets = 1,
        [Sorting(2), I18NInformation((int)GeneralLanguageResourceIdInfoObject.TopTreatmentFascia)]
        Fascia = 2,
        [Sorting(3), I18NInformation((int)GeneralLanguageResourceIdInfoObject.TopTreatmentFasciaWithTopBack)]
        FasciaWithTopBack = 3,
        /// <summary>
        /// Pocket's Sorting of 1 puts it before Fascia (2) and FasciaWithTopBack (3).
        /// </summary>
        [Sorting(1), I18NInformation((int)GeneralLanguageResourceIdInfoObjectWelle.TopTreatmentPocket)]
        Pocket = 4,
        /// <summary>
        /// PocketAndFlap shows the same text as Pocket.
        /// </summary>
        [Sorting(-1), I18NInformation((int)GeneralLanguageResourceIdInfoObjectWelle.TopTreatmentPocket)]
        PocketAndFlap = 5,
        [Sorting(4), I18NInformation((int)GeneralLanguageResourceIdInfoObject.TopTreatmentTopBackCover)]
        TopBackCover = 6,
        // members named by 007, written here; numbers not in the first commit
        None = 7,
        NotApplicable = 8,
        Headrail = 9,
        FasciaRoundedBrackets = 10,
        PocketRoundedAluminiumBracket = 11,
        TubularRoundedBrackets = 12,
        Standard = 13
    }
}
