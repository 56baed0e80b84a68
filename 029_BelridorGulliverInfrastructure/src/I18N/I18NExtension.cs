/*
 * Written from its callers (declared nowhere in the first commit): 047's xaml writes
 * {util:I18NExtension {x:Static util:I18NStringKey.String26446}}. The key is an I18NStringKey (or a
 * string id or key name, as I18NStringKey takes them); the value is the localized text from the
 * reader, as I18NResourceManager gives it.
 */
using System.Windows.Markup;

namespace Belridor.Gulliver.Infrastructure.I18N
{
    /// <summary>The reader's text for the key, as I18NResourceManager gives it, under the name the xaml writes; the key
    /// comes as an I18NStringKey or a string, whose text is the key.</summary>
    [MarkupExtensionReturnType(typeof(string))]
    public class I18NExtension : I18NResourceManager
    {
        public I18NExtension()
        {
        }

        public I18NExtension(object key)
        {
            Key = key?.ToString();
        }
    }
}
