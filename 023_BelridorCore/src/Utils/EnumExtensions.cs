/*
 * Converts enum values to and from their plain ToString text. Parsing walks every value from
 * Enum<T>.GetValues and returns default(T) when none matches.
 */
namespace Belridor.Core.Utils {

    public static class EnumExtensions {
        public static T ParseIntegrationString<T>(this string value) where T : struct {
            foreach (T enumInstance in Enum<T>.GetValues()) {
                if (value == enumInstance.ToIntegrationString()) {
                    return enumInstance;
                }
            }
            return default;
        }

        public static string ToIntegrationString<T>(this T value) => $"{value}";
    }
}
