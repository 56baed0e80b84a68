/*
 * Maps a temperature unit to its localized label through the I18N reader, fetching the string on
 * every call; units other than Fahrenheit and Celsius give null.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure
{
    public static class TemperatureUnitTypeExtensions
    {
        public static string Notation( this TemperatureUnitType unitType )
        {
            switch( unitType )
            {
                case TemperatureUnitType.Fahrenheit:
                    return BelridorI18NReader.GetReader().GetInstance().GetString( I18NStringKey.TemperatureUnitFahrenheit );
                case TemperatureUnitType.Celsius:
                    return BelridorI18NReader.GetReader().GetInstance().GetString( I18NStringKey.TemperatureUnitCelsius );
                default:
                    return null;
            }
        }
    }
}
