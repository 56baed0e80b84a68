/*
 * Empty view model that serves as the data context for the weather-programming main view.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class WeatherProgrammingMainViewModel : Gulliver.UIFramework.WpfCore.ViewModelBase
    {
    }
}
