/*
 * Written from its callers (declared nowhere in the first commit): 047's xaml writes
 * {ui:LocalizedString 79107, 'bulkOperation.xc.initializing'} (a string id, then the key name of the
 * same text) and <views:LocalizedStringExtension StringId="LANG_CODE"/>. It hands on to 029's
 * I18NResourceManager: the value is the reader's text for the id.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System.Windows.Markup;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    [MarkupExtensionReturnType(typeof(string))]
    public class LocalizedStringExtension : I18NResourceManager
    {
        public LocalizedStringExtension()
        {
        }

        public LocalizedStringExtension(int stringId, string keyName)
        {
            Key = stringId.ToString(System.Globalization.CultureInfo.InvariantCulture);
            KeyName = keyName;
        }

        public string StringId
        {
            get { return Key; }
            set { Key = value; }
        }

        public string KeyName { get; set; }
    }
}
