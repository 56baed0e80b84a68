/*
 * Builds the button properties view for its view model, fetching it from the service locator by
 * view type and name.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class ButtonPropertiesViewComposer : ViewComposer
    {
        public ButtonPropertiesViewComposer(HWQSButtonPropertiesViewModel buttonPropertiesViewModel) : base(buttonPropertiesViewModel)
        {
        }

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(ButtonPropertiesView), ViewName);
        }
    }
}
