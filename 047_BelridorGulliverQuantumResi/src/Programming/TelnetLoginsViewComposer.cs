/*
 * Composes the login list view for the listed product types and shares one view model between the
 * list and the change-passphrase popup. The popup is registered by name and destroyed by that same
 * name when the project closes.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    [ValidProductTypes(ProductTypes = new[] { ProductType.Quantum, ProductType.QsUniversal, ProductType.QsStandalone })]
    public class TelnetLoginsViewComposer : CompositeViewComposer<TelnetLoginsView>
    {
        public TelnetLoginsViewComposer(TelnetLoginsViewModel telnetLoginsViewModel, ChangePassphrasePopupView changePassphrasePopupView)
            : base(telnetLoginsViewModel)
        {
            // The popup binds to the same view model instance as the list, so both show the same
            // state.
            changePassphrasePopupView.DataContext = telnetLoginsViewModel;
            RegisterUserControlAsPopUp("ChangePassphrasePopupView", changePassphrasePopupView);
        }

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(TelnetLoginsView));
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The subscription is added after the base subscriptions, so closing a project also
            // tears down the popup.
            EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, OnCloseProject, UICommunicationType.CloseProject);
        }        

        private void OnCloseProject(UICommunicationEventArgs args)
        {
            DestroyUserControlInPopup("ChangePassphrasePopupView");
        }
    }
}
