/*
 * Written from its callers (declared nowhere in the first commit): 047's xaml writes
 * {util:I18NExtension {x:Static util:I18NStringKey.String26446}}. The key is an I18NStringKey (or a
 * string id or key name, as I18NStringKey takes them); the value is the localized text from the
 * reader, as I18NResourceManager gives it.
 */
using System;
using System.Windows.Markup;

namespace Belridor.Gulliver.Infrastructure.I18N
{
    [MarkupExtensionReturnType(typeof(string))]
    public class I18NExtension : MarkupExtension
    {
        public I18NExtension()
        {
        }

        public I18NExtension(object key)
        {
            Key = key;
        }

        [ConstructorArgument("key")]
        public object Key { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FromObject(Key));
        }
    }
}
