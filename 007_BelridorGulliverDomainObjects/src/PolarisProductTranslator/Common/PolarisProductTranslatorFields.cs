/*
 * String keys shared by the product translator code; each value equals its constant's name.
 * Because they are const, the strings are compiled into every caller, so a change needs those
 * callers rebuilt.
 */
namespace Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Common
{
	public static class PolarisProductTranslatorFields
	{
        public const string Voltage = "Voltage";
        public const string Draft = "Draft";
        public const string LampWattage = "LampWattage";
        public const string Length = "Length";
        public const string LensStyle = "LensStyle";
        public const string LightBarColor = "LightBarColor";
        public const string LoadType = "LoadType";
        public const string SmartLampProductType = "SmartLampProductType";
    }
}
