/*
 * Turns enumeration values into localized display text without the caller touching configuration.
 * Every public GetValueString overload turns a null value into empty text and funnels into one
 * internal routine. That routine gets a single value's string key from a cached attribute lookup,
 * then asks the shared reader instance for the text in the requested culture. A value of a [Flags]
 * type with two or more bits set is split into single bits; each bit is translated by the same
 * routine and the parts are joined with a separator. The key cache is static and concurrent, so
 * all callers share it for the life of the process.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Globalization;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.Infrastructure.I18N
{
    /// <summary>
    /// Utility class for getting information about enums without causing configuration dependencies
    /// </summary>
    public static class BelridorEnum
    {
        /// <summary>
        /// char used to seperate string values for enums with multiple values
        /// </summary>
        private const char enumValueDescriptionSeperator = '/';

        /// <summary>
        /// Keyed by the boxed enum value, the attribute type and the flavor. Enum equality compares
        /// both type and numeric value, so equal numbers from different enum types get separate
        /// entries. A member without the attribute is stored as a null key and is not looked up
        /// again.
        /// </summary>
        private static readonly ConcurrentDictionary<(Enum AtomValue, Type AttributeType, TextFlavor Flavor), I18NStringKey> stringKeyCache = new();

        public static bool DoesEnumValueHaveMultipleValuesInIt(Enum enumValue)
        {
            // A null value counts as not combined.
            if (enumValue == null)
            {
                return false;
            }

            ulong value = GetUnsignedBits(enumValue);
            // Subtracting one clears the lowest set bit, so the AND is nonzero exactly when a
            // second bit remains. For 6 (110), 6 & 5 = 4 gives true; for 4 (100), 4 & 3 = 0 gives
            // false. Zero is excluded first and gives false.
            return value != 0 && (value & (value - 1)) != 0;
        }

        private static ulong GetUnsignedBits(Enum enumValue)
        {
            Type underlyingType = Enum.GetUnderlyingType(enumValue.GetType());
            if (underlyingType == typeof(ulong))
            {
                return Convert.ToUInt64(enumValue, CultureInfo.InvariantCulture);
            }
            // Sign-extended to 64 bits, then cut back to the width of the underlying type.
            ulong bits = unchecked((ulong)Convert.ToInt64(enumValue, CultureInfo.InvariantCulture));
            return bits & (ulong.MaxValue >> (64 - 8 * Marshal.SizeOf(underlyingType)));
        }


        /// <summary>
        /// The tokens that are required to fuflfill this i18n string
        /// </summary>
        /// <param name="enumValue"></param>
        /// <param name="locale">the locale that the value should be retrieved for.  Will default to CurrentUICulture if null is passed in.</param>
        /// <returns>the specified value of a standard MES enum (i.e.  "cat" or "dog" instead of "enterprise.cat" or consumer.dog)</returns>
        [System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        public static string GetValueString(this Enum enumValue, CultureInfo locale = null)
        {
            return GetValueString(enumValue, typeof(I18NInformationAttribute), locale);
        }


        /// <summary>
        /// The tokens that are required to fuflfill this i18n string
        /// </summary>
        /// <param name="enumValue"></param>
        /// <param name="i18nInformationAttributeType">the type of attribute to get the path from</param>
        /// <param name="locale">the locale that the value should be retrieved for.  Will default to CurrentUICulture if null is passed in.</param>
        /// <returns>the specified value of a standard MES enum (i.e.  "cat" or "dog" instead of "enterprise.cat" or consumer.dog)</returns>
        public static string GetValueString(this Enum enumValue, Type i18nInformationAttributeType, CultureInfo locale = null)
        {
            if (enumValue == null)
            {
                return string.Empty;
            }

            // Only this overload replaces a null culture here. The others pass null through, and
            // the reader instance substitutes the current UI culture at lookup time, so both paths
            // end in the same culture.
            locale = (locale == null) ? I18NConfiguration.CurrentUICulture : locale;

            return GetValueStringInternal(enumValue, TextFlavor.Default, i18nInformationAttributeType, locale);
        }

        /// <summary>
        /// The tokens that are required to fuflfill this i18n string
        /// </summary>
        /// <param name="enumValue"></param>
        /// <param name="i18nInformationAttributeType">the type of attribute to get the path from</param>
        /// <param name="enumValueDescriptionSeperator">used to seperate string values for enums with multiple values</param>
        /// <param name="locale">the locale that the value should be retrieved for.  Will default to CurrentUICulture if null is passed in.</param>
        /// <returns>the specified value of a standard MES enum (i.e.  "cat" or "dog" instead of "enterprise.cat" or consumer.dog)</returns>
        public static string GetValueString(Enum enumValue, Type i18nInformationAttributeType, char enumValueDescriptionSeperator, CultureInfo locale = null)
        {
            if (enumValue == null)
            {
                return string.Empty;
            }
            return GetValueStringInternal(enumValue, TextFlavor.Default, i18nInformationAttributeType, enumValueDescriptionSeperator, locale);
        }


        /// <summary>
        /// Reads the text in the current UI culture and fills its numbered tokens. ReplaceTokens
        /// throws unless the number of distinct token indices equals the number of values, so text
        /// without tokens needs an empty value list.
        /// </summary>
        public static string GetValueString(Enum enumValue, params object[] tokenReplacementValues)
        {
            string baseString = GetValueString(enumValue, typeof(I18NInformationAttribute), null);
            return BelridorI18NReader.GetReader().ReplaceTokens(baseString, tokenReplacementValues);
        }


        /// <summary>
        /// Gets the string key associated with this enum value
        /// </summary>
        /// <param name="enumValue"></param>
        /// <returns></returns>
        public static I18NStringKey GetValueStringKey(Enum enumValue)
        {
            if (enumValue == null)
            {
                return null;
            }

            // Any [Flags] type is refused, even for a single-bit value, because a combined value
            // has no single key. The exception is built from a numeric string key cast.
            if (IsEnumTypeBitwise(enumValue.GetType()))
            {
                throw new BelridorInvalidArgumentException((I18NStringKey)10482);
            }

            // Uses the Default flavor and the standard attribute type. Returns null when the
            // member carries no such attribute.
            return GetSelectedStringKey(enumValue, TextFlavor.Default, typeof(I18NInformationAttribute));
        }


        /// <summary>
        /// The tokens that are required to fuflfill this i18n string
        /// </summary>
        /// <param name="enumValue"></param>
        /// <param name="textFlavor">which flavor of the enum message to use</param>
        /// <param name="locale">the locale that the value should be retrieved for.  Will default to CurrentUICulture if null is passed in.</param>
        /// <returns>the specified value of a standard MES enum (i.e.  "cat" or "dog" instead of "enterprise.cat" or consumer.dog)</returns>
        public static string GetValueString(this Enum enumValue, TextFlavor textFlavor, CultureInfo locale = null)
        {
            return GetValueString(enumValue, textFlavor, typeof(I18NInformationAttribute), locale);
        }


        /// <summary>
        /// The tokens that are required to fuflfill this i18n string
        /// </summary>
        /// <param name="enumValue"></param>
        /// <param name="textFlavor">which flavor of the enum message to use</param>
        /// <param name="i18nInformationAttributeType">the type of attribute to get the path from</param>
        /// <param name="locale">the locale that the value should be retrieved for.  Will default to CurrentUICulture if null is passed in.</param>
        /// <returns>the specified value of a standard MES enum (i.e.  "cat" or "dog" instead of "enterprise.cat" or consumer.dog)</returns>
        public static string GetValueString(this Enum enumValue, TextFlavor textFlavor, Type i18nInformationAttributeType, CultureInfo locale = null)
        {
            if (enumValue == null)
            {
                return string.Empty;
            }

            return GetValueStringInternal(enumValue, textFlavor, i18nInformationAttributeType, locale);
        }

        /// <summary>
        /// The tokens that are required to fuflfill this i18n string
        /// </summary>
        /// <param name="enumValue"></param>
        /// <param name="textFlavor">which flavor of the enum message to use</param>
        /// <param name="enumValueDescriptionSeperator">used to seperate string values for enums with multiple values</param>
        /// <param name="locale">the locale that the value should be retrieved for.  Will default to CurrentUICulture if null is passed in.</param>
        /// <returns>the specified value of a standard MES enum (i.e.  "cat" or "dog" instead of "enterprise.cat" or consumer.dog)</returns>
        public static string GetValueString(Enum enumValue, TextFlavor textFlavor, char enumValueDescriptionSeperator, CultureInfo locale = null)
        {
            return GetValueString(enumValue, textFlavor, typeof(I18NInformationAttribute), enumValueDescriptionSeperator, locale);
        }

        /// <summary>
        /// The tokens that are required to fuflfill this i18n string
        /// </summary>
        /// <param name="enumValue"></param>
        /// <param name="textFlavor">which flavor of the enum message to use</param>
        /// <param name="i18nInformationAttributeType">the type of attribute to get the path from</param>
        /// <param name="enumValueDescriptionSeperator">used to seperate string values for enums with multiple values</param>
        /// <param name="locale">the locale that the value should be retrieved for.  Will default to CurrentUICulture if null is passed in.</param>
        /// <returns>the specified value of a standard MES enum (i.e.  "cat" or "dog" instead of "enterprise.cat" or consumer.dog)</returns>
        public static string GetValueString(Enum enumValue, TextFlavor textFlavor, Type i18nInformationAttributeType, char enumValueDescriptionSeperator, CultureInfo locale = null)
        {
            if (enumValue == null)
            {
                return string.Empty;
            }

            return GetValueStringInternal(enumValue, textFlavor, i18nInformationAttributeType, enumValueDescriptionSeperator, locale);
        }

        /// <summary>
        /// The tokens that are required to fuflfill this i18n string
        /// </summary>
        /// <param name="enumValue"></param>
        /// <param name="useEmptyForUnspecified">if the enum value is unspecified (i.e.  DatabaseStateOption 'MUST_BE_TrUE_OR_FALSE'), use an empty string instead of the enum value name</param>
        /// <param name="locale">the locale that the value should be retrieved for.  Will default to CurrentUICulture if null is passed in.</param>
        /// <returns>the specified value of a standard MES enum (i.e.  "cat" or "dog" instead of "enterprise.cat" or consumer.dog)</returns>
        public static string GetValueString(Enum enumValue, bool useEmptyForUnspecified, CultureInfo locale = null)
        {
            if (enumValue == null)
            {
                return string.Empty;
            }

            // This overload takes no separator, so the class-level '/' is used. It is the only
            // path that can ask for empty text in place of the enum name.
            return GetValueStringInternal(enumValue, TextFlavor.Default, typeof(I18NInformationAttribute), enumValueDescriptionSeperator, locale, useEmptyForUnspecified);
        }

        /// <summary>
        /// A null type gives false; otherwise only the presence of [Flags] on the enum type
        /// decides.
        /// </summary>
        public static bool IsEnumTypeBitwise(Type enumType)
        {
            if (enumType == null)
            {
                return false;
            }

            return Attribute.IsDefined(enumType, typeof(FlagsAttribute));
        }


        private static string GetValueStringInternal(Enum enumValue, TextFlavor textFlavor, Type i18nInformationAttributeType, CultureInfo locale)
        {
            // Falls back to the class-level '/' separator.
            return GetValueStringInternal(enumValue, textFlavor, i18nInformationAttributeType, enumValueDescriptionSeperator, locale);
        }

        private static string GetValueStringInternal(Enum enumValue, TextFlavor textFlavor, Type i18nInformationAttributeType, char enumValueDescriptionSeperator, CultureInfo locale)
        {
            // Every value reached through this path shows its enum name rather than empty text
            // when no key exists, including each single bit split out of a combination.
            return GetValueStringInternal(enumValue, textFlavor, i18nInformationAttributeType, enumValueDescriptionSeperator, locale, false);
        }

        private static string GetValueStringInternal(Enum enumValue, TextFlavor textFlavor, Type i18nInformationAttributeType, char enumValueDescriptionSeperator, CultureInfo locale, bool useEmptyForUnspecified)
        {
            Type enumType = enumValue.GetType();

            // A [Flags] value takes the splitting branch only when two or more bits are set. Zero
            // and single flags go through the normal key lookup like any other enum value.
            bool isBitwise = false;
            if (IsEnumTypeBitwise(enumType))
            {
                isBitwise = DoesEnumValueHaveMultipleValuesInIt(enumValue);
            }

            if (!isBitwise)
            {
                I18NStringKey stringKey = GetSelectedStringKey(enumValue, textFlavor, i18nInformationAttributeType);
                if (stringKey == null)
                {
                    // Without a key attribute the result is the member name from Enum.ToString(),
                    // or empty text when the caller asked for that.
                    return useEmptyForUnspecified ? string.Empty : enumValue.ToString();
                }

                // The culture may still be null here; the reader instance then uses the current UI
                // culture.
                return BelridorI18NReader.GetReader().GetInstance().GetString(stringKey, locale);
            }
            else
            {
                // this enum value is a bitwise combination value
                ulong enumValueLong = GetUnsignedBits(enumValue);
                // For example, 5 has bits 1 and 4 set, so the result is the text for 1, the
                // separator, then the text for 4, such as 'A/C'. Bits are visited from lowest to
                // highest, which fixes the order of the parts. A combination that has its own
                // named member is still split, so its own key is never used.
                StringBuilder enumValueStringBuilder = new StringBuilder();

                for (int power = 0; power < 64; power++) // the underlying value cannot be long, so at max we only need to check up to 64 bits
                {
                    ulong currentPowerOfTwo = (ulong)Math.Pow(2, power);

                    // No higher bit can be set once the power exceeds the value, so the loop ends
                    // early; for 5 it stops at 8.
                    if (currentPowerOfTwo > enumValueLong)
                    {
                        break;
                    }

                    if ((enumValueLong & currentPowerOfTwo) > 0)
                    {
                        if (enumValueStringBuilder.Length > 0)
                        {
                            enumValueStringBuilder.Append(enumValueDescriptionSeperator);
                        }
                        // Enum.ToObject returns that single bit as a value of the same enum
                        // type. The recursion then looks it up as an ordinary single value.
                        enumValueStringBuilder.Append(GetValueStringInternal((Enum)Enum.ToObject(enumType, currentPowerOfTwo), textFlavor, i18nInformationAttributeType, enumValueDescriptionSeperator, locale));
                    }
                }  // end for

                return enumValueStringBuilder.ToString();
            }   // end if bitwise

        }  // end func GetValueStringInternal



        /// <summary>
        /// Gets the selected string out of an enum type that may have 
        /// message value, a collection of message values, 
        /// a flavored message value or a collection of flavored message values
        /// </summary>
        /// <param name="enumValue"></param>
        /// <param name="textFlavor"></param>
        /// <param name="i18nInformationAttributeType"></param>
        /// <returns></returns>
        private static I18NStringKey GetSelectedStringKey(Enum enumValue, TextFlavor textFlavor, Type i18nInformationAttributeType)
        {
            // When threads race on a new key, GetOrAdd may run the factory more than once, but
            // every run computes the same string key and only one result is stored. The static
            // lambda reads only its tuple argument, so it captures nothing from the call.
            return stringKeyCache.GetOrAdd(
                (enumValue, i18nInformationAttributeType, textFlavor),
                static key =>
                {
                    var (enumValue, i18nInformationAttributeType, textFlavor) = key;

                    // Takes the first member named by the value's ToString() text, which for a
                    // defined single value is its field name.
                    MemberInfo[] members = enumValue.GetType().GetMember(enumValue.ToString());
                    if (members.Length == 0)
                    {
                        return null;
                    }
                    MemberInfo member = members[0];

                    // The standard attribute type, or any type derived from it, is served by the
                    // flavor-aware lookup on the standard attribute; the derived type itself is
                    // not passed. Any other attribute type uses the base lookup, which takes no
                    // flavor, although the flavor still separates cache entries.
                    var i18nInformationAttribute = typeof(I18NInformationAttribute).IsAssignableFrom(i18nInformationAttributeType)
                    ? I18NInformationAttribute.GetI18NAttribute(member, textFlavor)
                    : I18NInformationAttributeBase.GetI18NAttribute(member, i18nInformationAttributeType);

                    // A missing attribute gives null, and the caller then shows the enum name or
                    // empty text.
                    return i18nInformationAttribute?.StringKey;
                });
        }

    }  // end class BelridorEnum


}
