/*
 * String resources LanguageStrings: the generated resource class is absent from the first commit, so it is written here in
 * its plainest working form: each member is the text of the string key equal to its own name, read in the current
 * culture. Only the members that the callers name are listed.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi
{
    public static class LanguageStrings
    {
        public static string TOOLTIP_SMARTLAMP_TYPE_CHANGE => BelridorI18NReader.GetReader().GetInstance().GetString(nameof(TOOLTIP_SMARTLAMP_TYPE_CHANGE));
    }
}
