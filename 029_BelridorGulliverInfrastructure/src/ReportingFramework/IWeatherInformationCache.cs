/*
 * Returns weather data as a DataTable looked up by WeatherInformationKey.
 */
using System.Data;

namespace Belridor.Gulliver.Infrastructure.ReportingFramework
{
    public interface IWeatherInformationCache
    {
        DataTable GetWeatherInformation(WeatherInformationKey dictionaryKey);
    }
}
