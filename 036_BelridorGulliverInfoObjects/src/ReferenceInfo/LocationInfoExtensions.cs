/*
 * Extension methods on LocationCountryInfo that answer country-specific feature questions by
 * comparing the country's Id with fixed country ids. None of them touches the database, and each
 * gives the same answer every time for a given Id.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public static class LocationInfoExtensions
    {
        /// <summary>
        /// These ids are compared with LocationCountryInfo.Id, so they must equal the ids stored
        /// for these countries in the reference data, or every check below answers false.
        /// </summary>
        public const uint CountryIdOfUnitedStates = 1;
        public const uint CountryIdOfCanada = 3;
        public const uint CountryIdOfPuertoRico = 16;
        public const uint CountryIdOfMarshallIslands = 126;
        public const uint CountryIdOfAmericanSamoa = 203;
        public const uint CountryIdOfGuam = 218;
        public const uint CountryIdOfNorthernMarianaIslands = 226;
        public const uint CountryIdOfVirginIslands_U_S = 235;

		/// <summary>
		/// OQT support follows IsUSAOrCanada exactly, so changing that method changes this answer
		/// too.
		/// </summary>
		public static bool IsOQTSupported( this LocationCountryInfo countryInfo )
		{
			return countryInfo.IsUSAOrCanada();
		}

        public static bool IsDefaultLoadTypeLEDZeroToTenVSupported(this LocationCountryInfo countryInfo)
        {
            return (countryInfo.Id == CountryIdOfUnitedStates); // USA is the only country that supports LED 0 to 10V load type
        }

        public static bool IsShadeDrawingModeSupported(this LocationCountryInfo countryInfo)
        {
            // True for the United States, Canada and the six territory ids listed; any other id
            // gives false.
            return countryInfo.Id switch
            {
				CountryIdOfUnitedStates or CountryIdOfCanada or CountryIdOfMarshallIslands or CountryIdOfPuertoRico or CountryIdOfAmericanSamoa or CountryIdOfGuam or CountryIdOfNorthernMarianaIslands or CountryIdOfVirginIslands_U_S => true,
				_ => false,
			};
        }

        public static bool IsUSAOrCanada( this LocationCountryInfo countryInfo )
        {
            return countryInfo.Id == CountryIdOfUnitedStates || countryInfo.Id == CountryIdOfCanada;
		}
    }
}
