/*
 * Warranty terms for a device, each with its display text.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Warranty Duration Type
    /// </summary>
    public enum WarrantyDurationType
    {
        /// <summary>
        /// Unknown takes the database default number from TypeHelpers and, unlike the two terms
        /// below, has no display text.
        /// </summary>
        Unknown = TypeHelpers.SQLDBDefaultNumericValue,

        [I18NInformation((int)GeneralLanguageResourceIdServices.Device_OneYearPartsOnlyWarranty_Text)]
        OneYearPartsOnlyWarranty = 1,

        [I18NInformation((int)GeneralLanguageResourceIdServices.Device_EightYearsLimitedWarranty_Text)]
        EightYearsLimitedWarranty = 2
    }
}
