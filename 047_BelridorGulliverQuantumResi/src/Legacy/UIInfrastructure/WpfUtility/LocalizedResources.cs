/*
 * Written here (not in the first commit): the text of a LocalizedResourceID key or a string id, with its
 * tokens replaced, written from its caller (ActivationViewModelBase). It hands on to the I18N reader.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Legacy.UIInfrastructure.WpfUtility
{
    public static class LocalizedResources
    {
        public static string Get(I18NStringKey key, params object[] tokenReplacementValues)
        {
            return VisualIdManager.GetManager().GetI18NManager().GetString(key, tokenReplacementValues);
        }
    }
}
