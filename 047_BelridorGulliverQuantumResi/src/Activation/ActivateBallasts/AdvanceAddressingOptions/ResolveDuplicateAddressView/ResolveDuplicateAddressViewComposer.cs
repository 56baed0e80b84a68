/*
 * Composes the duplicate-address resolution screen. The constructor hands the injected
 * ResolveDuplicateAddressViewModel to the ViewComposer base, and CreateView asks the
 * ServiceLocator for a ResolveDuplicateAddressView to pair with it.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.AdvanceAddressingOptions.ResolveDuplicateAddressView
{
    public class ResolveDuplicateAddressViewComposer : ViewComposer
    {
        public ResolveDuplicateAddressViewComposer(ResolveDuplicateAddressViewModel resolveDuplicateAddressViewModel)
            : base(resolveDuplicateAddressViewModel)
        {
        }

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(ResolveDuplicateAddressView));
        }
    }
}
