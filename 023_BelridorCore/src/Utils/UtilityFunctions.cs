/*
 * Small host and string helpers: resolve the local IPv4 address, parse key=value tokens, truncate
 * text, read a dictionary with a default, split flag enums and count seconds into a day.
 */
namespace Belridor.Core.Utils {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;

    public static class UtilityFunctions {
        public const int RECONNECT_INTERVAL = 500;

        public static string GetIPAddress() {
            // Returns the first IPv4 entry in this host's DNS address list.
            foreach (IPAddress ip in Dns.GetHostEntry(GetHostName()).AddressList) {
                if (ip.AddressFamily == AddressFamily.InterNetwork) {
                    return ip.ToString();
                }
            }
            return "?";
        }

        public static string GetHostName() {
            return Dns.GetHostName();
        }

        public static IDictionary<string, string> ParseParameters(this string xmlString) {
            IDictionary<string, string> returnValue = new Dictionary<string, string>();
            // For example, a="1" b="2" c gives {a:1, b:2}. Tokens without exactly one '=' are
            // skipped, and a repeated key makes Dictionary.Add throw.
            string filteredString = xmlString.Replace("\"", "");
            foreach (var token in filteredString.Split(' ')) {
                var keyValuePair = token.Split('=');
                if (keyValuePair.Length == 2) {
                    returnValue.Add(keyValuePair[0], keyValuePair[1]);
                }
            }
            return returnValue;
        }

        public static string Truncate(this string value, short maxLength) {
            // For example, "abcdef" with 3 gives "abc...". Null, empty or short strings are
            // returned unchanged.
            if (!string.IsNullOrEmpty(value) && value.Length > maxLength) {
                return $"{value.Substring(0, maxLength)}...";
            }
            return value;
        }

        public static V GetValue<K, V>(IDictionary<K, V> values, K key, V defaultValue) {
            if (!values.ContainsKey(key)) {
                return defaultValue;
            }
            return values[key];
        }

        /// <summary>
        /// A combined flags value prints as "A, B", which splits into names that Enum.Parse
        /// converts back one at a time.
        /// </summary>
        public static IEnumerable<T> GetIndividualEnumFlags<T>(this T value) => $"{value}".Split(',').Select(v => (T)Enum.Parse(typeof(T), v));

        /// <summary>
        /// For example, 01:02:03 gives 3600 + 120 + 3 = 3723.
        /// </summary>
        public static int DaySeconds(this DateTime dateTime) => dateTime.Hour * 60 * 60 + dateTime.Minute * 60 + dateTime.Second;
    }
}
