/*
 * String table I18nStringkeyGulliverProductConfiguration: the generated table is absent from the first commit, so it is
 * written here in its plainest working form (as 007's VisualId): each member a string key equal to its own name. Only
 * the members that the callers name are listed (the floor plan's connection creator for products without connections).
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class I18nStringkeyGulliverProductConfiguration
    {
        public const string ProductDoesNotSupportConnection = "ProductDoesNotSupportConnection";
    }
}
