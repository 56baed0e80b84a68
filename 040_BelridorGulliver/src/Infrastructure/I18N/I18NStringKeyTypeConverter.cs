/*
 * Lets component-model consumers turn strings or ints into I18NStringKey. Every value is formatted
 * as text and then parsed, so an int id and its digit string give the same key.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Belridor.Gulliver.Infrastructure.I18N
{
    public sealed class I18NStringKeyTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType) =>
            sourceType == typeof(string) || sourceType == typeof(int) || base.CanConvertFrom(context, sourceType);

        public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object? value) =>
            I18NStringKey.FromObject(value);
    }
}
