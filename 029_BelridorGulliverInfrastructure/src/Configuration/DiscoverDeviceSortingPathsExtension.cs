/*
 * Converts DiscoverDeviceSortingPaths values to and from the text names used for them, with
 * SerialNumber as the fallback in both directions.
 */
namespace Belridor.Gulliver.Infrastructure.Configuration
{
    /// <summary>
    /// Extentions methods for DiscoverDeviceSortingPaths
    /// </summary>
    public static class DiscoverDeviceSortingPathsExtension
    {
        /// <summary>
        /// Gets the enum value from string
        /// </summary>
        /// <param name="stringValue">String value of DiscoverDeviceSortingPaths</param>
        /// <returns>DiscoverDeviceSortingPaths</returns>
        public static DiscoverDeviceSortingPaths GetEnumValue(string stringValue)
        {
            // Matching ignores case through ToLower, so "IPAddress" as written by GetStringValue
            // maps back to IpAddress. A null string throws NullReferenceException.
            switch (stringValue.ToLower())
            {
                case "serialnumber":
                    return DiscoverDeviceSortingPaths.SerialNumber;
                case "ipaddress":
                    return DiscoverDeviceSortingPaths.IpAddress;
                case "macaddress":
                    return DiscoverDeviceSortingPaths.MacAddress;
                // Any unknown text, including an empty string, gives SerialNumber rather than an
                // error.
                default:
                    return DiscoverDeviceSortingPaths.SerialNumber;
            }
        }

        /// <summary>
        /// Gets the string value for DiscoverDeviceSortingPaths
        /// </summary>
        /// <param name="enumValue">DiscoverDeviceSortingPaths</param>
        /// <returns>String for DiscoverDeviceSortingPaths</returns>
        public static string GetStringValue(this DiscoverDeviceSortingPaths enumValue)
        {
            var returnString = string.Empty;
            switch (enumValue)
            {
                case DiscoverDeviceSortingPaths.IpAddress:
                    // Written as "IPAddress", unlike the enum member IpAddress. GetEnumValue still
                    // reads it back because it compares in lower case.
                    returnString = "IPAddress";
                    break;
                case DiscoverDeviceSortingPaths.MacAddress:
                    returnString = "MacAddress";
                    break;
                case DiscoverDeviceSortingPaths.SerialNumber:
                    returnString = "SerialNumber";
                    break;
                // Values outside the three members, such as a cast integer, fall back to
                // "SerialNumber".
                default:
                    returnString = "SerialNumber";
                    break;
            }

            return returnString;
        }
    }
}
