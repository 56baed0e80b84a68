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
        False = 5,
        // named by 047 (the application's quote menu items), written here; numbers not in the first commit
        Level2Or4 = 6,
        SFPushPullFT = 7,
        SpencerPack = 8,
        ManageQuote = 9,
        // named by 047 (the application), written here; numbers not in the first commit
        OQT = 10,
        QttTagModifications = 15
    }
}
