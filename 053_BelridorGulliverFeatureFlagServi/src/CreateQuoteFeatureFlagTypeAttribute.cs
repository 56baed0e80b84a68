/*
 * Binds the CreateQuote flag to one CreateQuoteValue and passes both to the generic enum flag
 * attribute base.
 */
namespace Belridor.Gulliver.FeatureFlagServiceProvider
{
    public class CreateQuoteFeatureFlagTypeAttribute : EnumFeatureFlagTypeAttribute<CreateQuoteValue>
    {
        public CreateQuoteFeatureFlagTypeAttribute(CreateQuoteValue createQuoteValue)
            : base(FeatureFlagType.CreateQuote, createQuoteValue)
        {
        }
    }
}
