/*
 * Written for the build: 007's InvalidValueRule<T> turns a property's new value into T through
 * Converter.General.Convert<T> before comparing it with the forbidden value, but the first commit
 * declares the class nowhere. A value already of type T is returned as it is; an enum takes a
 * name or a number; anything else goes through the value's IConvertible in the culture given.
 */
using System.Globalization;

namespace Belridor.Gulliver.Infrastructure.Converter
{
    public static class General
    {
        public static T Convert<T>(object value, CultureInfo culture)
        {
            if (value is T typedValue)
            {
                return typedValue;
            }
            if (value == null)
            {
                return default;
            }
            Type targetType = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (targetType.IsEnum)
            {
                return (T)(value is string name ? Enum.Parse(targetType, name, true) : Enum.ToObject(targetType, value));
            }
            return (T)System.Convert.ChangeType(value, targetType, culture);
        }
    }
}
