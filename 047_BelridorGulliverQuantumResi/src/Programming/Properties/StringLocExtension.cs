/*
 * Written from its caller (declared nowhere in the first commit): the DALI emergency test view writes
 * {ResJP:StringLoc Key} for its labels, with ResJP the xml namespace of this CLR namespace. The value is the
 * localized text of the key, as 029's I18NResourceManager gives it.
 */
using System;
using System.Windows.Markup;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Programming.Properties
{
    [MarkupExtensionReturnType(typeof(string))]
    public class StringLocExtension : MarkupExtension
    {
        public StringLocExtension(string key)
        {
            Key = key;
        }

        public string Key { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FromObject(Key));
        }
    }
}
