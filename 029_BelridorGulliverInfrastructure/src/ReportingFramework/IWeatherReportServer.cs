/*
 * Fetches weather data for a key from a remote server as a DataTable.
 */
using System.Data;

namespace Belridor.Gulliver.Infrastructure.ReportingFramework
{
    public interface IWeatherReportServer
    {
        DataTable FetchWeatherInformationFromRemoteServer(WeatherInformationKey dictionaryKey);
    }
}
