/*
 * View model for the outer screen, whose event subscription override does nothing.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class VacationModeViewModel : ViewModelBase
    {
        protected override void ConfigureEventSubscriptions()
        {

        }
    }
}
