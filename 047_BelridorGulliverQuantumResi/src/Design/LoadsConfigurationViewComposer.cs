/*
 * Composes the loads configuration view with its view model, with the view type given as a generic
 * argument.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class LoadsConfigurationViewComposer : CompositeViewComposer<LoadsConfigurationView>
    {
        public LoadsConfigurationViewComposer(LoadsConfigurationViewModel loadsConfigurationViewModel)
            : base(loadsConfigurationViewModel)
        {

        }
    }
}
