/*
 * Pairs a language ID with its CultureInfo and a string key. DisplayName is looked up through
 * VisualIdManager on every read rather than stored, so it follows the current string table; the
 * manager gives ID 0 to its Auto entry.
 */
using System.Globalization;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi
{
    public class CustomCultureInfo
    {
        public int ID { get; private set; }
        public CultureInfo CultureInfo { get; private set; }
        public string DisplayName { get => VisualIdManager.GetManager().GetString(displayNameStringKey); }

        private I18NStringKey displayNameStringKey;

        public CustomCultureInfo(int id, CultureInfo cultureInfo, I18NStringKey displayNameStringKey)
        {
            ID = id;
            CultureInfo = cultureInfo;
            this.displayNameStringKey = displayNameStringKey;
        }
    }
}
