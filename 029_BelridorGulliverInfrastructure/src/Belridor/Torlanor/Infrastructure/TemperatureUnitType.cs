/*
 * Temperature units, each carrying an I18NInformation key; Unknown is the zero default.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure
{
    public enum TemperatureUnitType
    {
        [I18NInformation(13151)]Unknown,
        [I18NInformation(13146)]Fahrenheit,
        [I18NInformation(13147)]Celsius
    }
}
