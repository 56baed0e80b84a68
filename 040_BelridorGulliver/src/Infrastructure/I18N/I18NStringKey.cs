/*
 * Immutable localization key, compared ordinally, that accepts either a string key or a numeric
 * id. Numeric ids map to keys with a migrated. prefix, and zero or null map to no key. Parsing,
 * the type converter and the implicit conversions all go through the same Get methods.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Belridor.Gulliver.Infrastructure.I18N
{
    [TypeConverter(typeof(I18NStringKeyTypeConverter))]
    public sealed partial class I18NStringKey : IEquatable<I18NStringKey>
    {
        public string Key { get; }

        private I18NStringKey(string key)
        {
            // Null, empty and whitespace-only keys are rejected, so every instance holds usable
            // text.
            ArgumentException.ThrowIfNullOrWhiteSpace(key);

            Key = key;
        }

        [return: NotNullIfNotNull(nameof(key))]
        public static I18NStringKey? Get(string? key)
        {
            return key is null ? null : new I18NStringKey(key);
        }

        public static I18NStringKey? Get(int stringId)
        {
            if (stringId == 0)
            {
                return null;
            }

            // Example: id 42 becomes the key migrated.42.
            return new I18NStringKey($"migrated.{stringId}");
        }

        // named by 033 (KeypadButtonModelView passes its numbered ids as uint)
        public static I18NStringKey? Get(uint stringId)
        {
            return Get((int)stringId);
        }

        public static I18NStringKey? Get(int? stringId)
        {
            return stringId is null ? null : Get(stringId.GetValueOrDefault());
        }

        public static I18NStringKey Parse(string value)
        {
            if (!TryParse(value, out I18NStringKey? result))
            {
                throw new FormatException($"'{value}' is not a valid {nameof(I18NStringKey)} (it is entirely whitespace).");
            }

            return result;
        }

        /// <summary>
        /// Written here for 007's callers that name a key as a member of a string-id enum
        /// (IDString): the key is the member's name.
        /// </summary>
        public static I18NStringKey Parse(Enum value)
        {
            return Parse(value.ToString());
        }

        public static bool TryParse(string value, out I18NStringKey? stringKey)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                stringKey = null;
                // Whitespace-only input fails, but null or empty input succeeds with a null key,
                // so Parse returns null for an empty string.
                return string.IsNullOrEmpty(value);
            }

            // Numeric text is treated as an id, so "42" and 42 give the same key and "0" gives
            // null; anything else, including "1.5", becomes a literal key.
            stringKey = int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int stringId) ? Get(stringId) : Get(value);
            return true;
        }

        [return: NotNullIfNotNull(nameof(value))]
        public static I18NStringKey? FromObject(object? value)
        {
            // Null formats as an empty string, so a null object yields a null key, while
            // whitespace-only text throws a FormatException.
            return Parse($"{value}");
        }

        public static bool TryFromObject(object? value, out I18NStringKey? stringKey)
        {
            return TryParse($"{value}", out stringKey);
        }

        public override string ToString()
        {
            return Key;
        }

        public bool Equals(I18NStringKey? other)
        {
            // Keys are explicitly NOT case-normalized
            return other is not null && Key.Equals(other.Key, StringComparison.Ordinal);
        }

        public override bool Equals(object? obj)
        {
            return Equals(obj as I18NStringKey);
        }

        public override int GetHashCode()
        {
            // Hashing uses the same ordinal comparison as Equals, so keys that are equal also hash
            // alike, and Abc and abc stay distinct.
            return Key.GetHashCode(StringComparison.Ordinal);
        }

        public static bool operator ==(I18NStringKey? left, I18NStringKey? right)
        {
            // The reference check comes first, which lets two nulls compare equal.
            return ReferenceEquals(left, right) || left is not null && left.Equals(right);
        }

        public static bool operator !=(I18NStringKey? left, I18NStringKey? right) => !(left == right);

        [return:NotNullIfNotNull(nameof(key))]
        public static implicit operator I18NStringKey?(string? key) => Get(key);

        public static implicit operator I18NStringKey?(int stringId) => Get(stringId);
    }
}
