/*
 * The numbered string keys that the exception classes look up by index: entry n is the key of
 * string id n, the same key that I18NStringKey.Get(n) gives.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class StaticTranslations
    {
        public static TranslationIndex TranslationList { get; } = new TranslationIndex();

        public sealed class TranslationIndex
        {
            public I18NStringKey this[int stringId] => I18NStringKey.Get(stringId);
        }
    }
}
