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
        MuleSoftRLMOnly,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        False = 5
    }
}
