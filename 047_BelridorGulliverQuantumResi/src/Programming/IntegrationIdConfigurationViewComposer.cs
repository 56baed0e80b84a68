/*
 * Builds the integration ID configuration screen: the base composer receives the view model, and
 * CreateView gets the view from ServiceLocator rather than constructing it.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class IntegrationIdConfigurationViewComposer : ViewComposer
    {
        public IntegrationIdConfigurationViewComposer(IntegrationIdConfigurationViewModel integrationIdConfigurationViewModel)
            : base(integrationIdConfigurationViewModel)
        {
        }

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(IntegrationIdConfigurationView));
        }
    }
}
