/*
 * Two values; Other is 0, so an unset value means Other.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    internal enum SupportedLanguageCountry
    {
        Other = 0,

        China = 1,
    }
}
