/*
 * Composes the integration ID tree view with its view model and registers two popups:
 * IntegrationIdConfigurationViewComposer under "IntegrationProtocolPDFKey", and the ID offset
 * popup. The offset popup is given the tree's view model as its DataContext, so both work on the
 * same state. On project close the offset popup is destroyed by its registered key.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.QS, ProductType.QuantumResi, ProductType.HQXRWS, ProductType.VentiSoloAux })]
    public class IntegrationIdsTreeViewComposer : CompositeViewComposer<IntegrationIdsTreeView>
    {
        public IntegrationIdsTreeViewComposer(IntegrationIdsTreeViewModel integrationIdsTreeViewModel, IntegrationIdOffsetPopupView integrationIdOffsetPopupView) : base(integrationIdsTreeViewModel)
        {
            RegisterViewAsPopUp<IntegrationIdConfigurationViewComposer>("IntegrationProtocolPDFKey");
            integrationIdOffsetPopupView.DataContext = integrationIdsTreeViewModel;
            RegisterUserControlAsPopUp("IntegrationIdOffsetPopUpView", integrationIdOffsetPopupView);
        }
        protected override void ConfigureEventSubscriptions()
        {
            // The base subscriptions are set up first and kept, with the close-project one added
            // on top.
            base.ConfigureEventSubscriptions();
            EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, OnCloseProject, UICommunicationType.CloseProject);
        }
        private void OnCloseProject(UICommunicationEventArgs args)
        {
            DestroyUserControlInPopup("IntegrationIdOffsetPopUpView");
        }
    }
}
