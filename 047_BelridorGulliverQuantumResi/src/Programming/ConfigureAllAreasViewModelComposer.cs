/*
 * Declared nowhere in the first commit; written from its caller: the programming composer registers it as the
 * composer of the ConfigureAllAreasView pop-up that the occupancy screen opens ("Configure all Areas"). It creates
 * that view through the service locator, as the other pop-up composers do. No view model of that pop-up is in the
 * first commit, so it composes none (the base composer runs without one).
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class ConfigureAllAreasViewModelComposer : ViewComposer
    {
        protected override IView CreateView()
        {
            return this.ServiceLocator.GetView(typeof(ConfigureAllAreasView));
        }
    }
}
