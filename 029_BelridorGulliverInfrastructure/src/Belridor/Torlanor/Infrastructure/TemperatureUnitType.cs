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
        [I18NInformation(13147)]Celsius,
        // members named by 007, written here; numbers not in the first commit
        DegreesCelsius,
        NotSpecified,
        HalfCelsius,
        // members named by 007, written here; numbers not in the first commit
        // named by 033 (ModelViews), written here; numbers not in the first commit
        Metric = 6,
        // members named by 047, written here; numbers not in the first commit
        C = 7
    }
}
