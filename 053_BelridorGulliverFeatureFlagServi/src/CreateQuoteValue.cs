/*
 * Lists quote-creation modes; None comes first and so is the default value zero.
 */
namespace Belridor.Gulliver.FeatureFlagServiceProvider
{
    public enum CreateQuoteValue
    {
        None,
        DTDTOnly,
        MuleSoftOnly,
        DTDTAndMuleSoftShowDTDT,
        MuleSoftRLMOnly
    }
}
