/*
 * Written from its callers (declared nowhere in the first commit): 018's module pictures write
 * {i18ns:I18NResourceManager Key=23663} or Key=CCO in their xaml. The key is a string id or a key
 * name, as I18NStringKey takes them; the value is the localized text from the reader.
 */
using System;
using System.Windows.Markup;

namespace Belridor.Gulliver.Infrastructure.I18N
{
    [MarkupExtensionReturnType(typeof(string))]
    public class I18NResourceManager : MarkupExtension
    {
        public string Key { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FromObject(Key));
        }
    }
}
