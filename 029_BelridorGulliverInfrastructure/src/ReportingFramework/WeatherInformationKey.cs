/*
 * Pairs integer latitude and longitude and compares keys on both, so they can act as dictionary
 * keys.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.ReportingFramework
{
    public class WeatherInformationKey
    {
        public int Latitude
        {
            get;
            set;
        }
        public int Longitude
        {
            get;
            set;
        }

        public override bool Equals(object obj)
        {
            // An argument of another type throws InvalidCastException, and null throws when its
            // properties are read.
            WeatherInformationKey compareKey = (WeatherInformationKey)obj;
            if (Latitude.Equals(compareKey.Latitude))
            {
                if (Longitude.Equals(compareKey.Longitude))
                {
                    return true;
                }
            }
            return false;
        }
        public override int GetHashCode()
        {
            // Swapped pairs such as (1, 2) and (2, 1) share a hash but are not equal.
            return Latitude.GetHashCode() + Longitude.GetHashCode();
        }
    }
}
