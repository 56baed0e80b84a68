/*
 * Reads the machine's user-selected country and its local time zone through Windows and .NET, and
 * gives the current Unix epoch time in seconds. GetMachineCurrentLocation chains the country geo
 * ID with the user's default locale ID, so the country's display name comes back in that locale's
 * language. The methods keep no state and can be called in any order.
 */
#region Using Directives

using System;
using System.Runtime.InteropServices;
#endregion Using Directives

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public static class RegionAndTimeZoneHelper
    {
        #region Private Enums

        private enum GeoClass
        {
            Nation = 16,
            Region = 14,
        }

        #endregion Private Enums

        #region Private Variables

        private const int GEO_FRIENDLYNAME = 8;

        #endregion Private Variables

        #region 'C' library function calls

        [DllImport("kernel32.dll", EntryPoint = "GetUserGeoID",
            ExactSpelling = true,
            SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        private static extern int GetUserGeoID(GeoClass geoClass);

        [DllImport("kernel32.dll")]
        private static extern int GetUserDefaultLCID();

        [DllImport("kernel32.dll")]
        private static extern int GetGeoInfo(int geoid,
                                             int geoType,
                                             System.Text.StringBuilder lpGeoData,
                                             int cchData,
                                             int langid);

        #endregion 'C' library function calls

        #region Methods

        /// <summary>
        /// Fills a 100-character buffer through GetGeoInfo without checking its return code, so a
        /// lookup that writes nothing yields an empty string after Trim.
        /// </summary>
        public static string GetMachineCurrentLocation()
        {
            int locationId = GetMachineCurrentLocationId();
            int langId = GetUserDefaultLCID();

            System.Text.StringBuilder locationString = new System.Text.StringBuilder(100);
            GetGeoInfo(locationId, GEO_FRIENDLYNAME, locationString, locationString.Capacity, langId);

            return locationString.ToString().Trim();
        }

        /// <summary>
        /// Asks only for the nation-level geo class, so the ID is a country rather than a
        /// sub-region.
        /// </summary>
        public static int GetMachineCurrentLocationId()
        {
            int countryId = GetUserGeoID(GeoClass.Nation);
            return countryId;
        }

        /// <summary>
        /// Gets the machine's Time Zone Information from the OS, which includes all the Time Zone display and details
        /// Use the TimeZoneInfo.Offset to get a quick offset value
        /// </summary>
        public static TimeZoneInfo GetMachineTimeZoneInfo()
        {
            return TimeZoneInfo.Local;
        }

        public static int GetEpochTime()
        {
            DateTime epochStartTime = new DateTime(1970, 1, 1);
            DateTime epochNow = DateTime.UtcNow;
            // Subtracting the epoch start from UtcNow counts seconds since the Unix epoch; the int
            // cast drops the fraction, so 12.9 seconds becomes 12.
            int epochSeconds = (int)(epochNow - epochStartTime).TotalSeconds;
            return epochSeconds;
        }
        #endregion Methods
    }
}
