/*
 * Turns a CountryCode value into its wire text by reading the EnumMember attribute on the enum
 * member, using reflection.
 */
using System.Runtime.Serialization;

namespace Belridor.Gulliver.TelsaTra
{
    /// <summary>
    /// Extension method class for countrycode
    /// </summary>
    public static class CountryCodeExtensionMethods
    {
        /// <summary>
        /// Get the actual value of countrycode
        /// </summary>
        public static string GetEnumValue(this CountryCode countryCode)
        {
            // Finds the member by its name. A value with no named member, such as a number cast to
            // CountryCode, makes GetMember return an empty array, so indexing [0] throws.
            var attribute = typeof(CountryCode)
                .GetMember(countryCode.ToString())[0]
                .GetCustomAttributes(false)
                .OfType<EnumMemberAttribute>()
                .FirstOrDefault();
            // A member with [EnumMember(Value = "x")] yields "x", and a member without the
            // attribute yields its own name.
            return (attribute != null) ? attribute.Value! : countryCode.ToString();
        }
    }
}
