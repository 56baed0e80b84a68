/*
 * Links the activation top view to its view model by passing the model to the generic composite
 * composer base.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public class ActivateOblaniaDevicesTopViewComposer : CompositeViewComposer<ActivateOblaniaDevicesTopView>
    {
        public ActivateOblaniaDevicesTopViewComposer(ActivateOblaniaDevicesTopViewModel activateOblaniaDevicesTopViewModel) : base(activateOblaniaDevicesTopViewModel)
        {
        }
    }
}
