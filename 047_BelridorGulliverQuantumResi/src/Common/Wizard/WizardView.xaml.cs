/*
 * Hosts the wizard's page region and its Back, Next and Finish buttons, and dims the wizard under
 * a ModalDialogAdorner while a modal dialog is open. The adorner is created once, after
 * InitializeComponent. Two event-messenger subscriptions, filtered to the ProjectWizard UI
 * context, show the adorner on ShowingModalDialog messages and clear it on ClearModalDialog
 * messages.
 */
using System.Windows.Documents;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Common.Wizard
{
    public partial class WizardView : IView
    {
        private Adorner modalDialogAdorner;

        public WizardView(UIContext uiContext)
        {
            this.UIContext = uiContext;
            InitializeComponent();
            modalDialogAdorner = new ModalDialogAdorner(this);

            ConfigureEventSubscriptions();
        }

        /// <summary>
        /// Backed by the Resources dictionary under the "UIContext" key rather than a field, so the
        /// getter returns null when that entry is missing or is not a UIContext.
        /// </summary>
        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        private void ConfigureEventSubscriptions()
        {
            Singleton<ServiceLocator>.Instance.GetEventMessenger().SubscribeToUICommunicationEvent<ModalDialogOpenClose>(this, ShowingModalDialog, UICommunicationType.ShowingModalDialog, args => args.UIContext == QuantumResiUIContext.ProjectWizard, true);

            Singleton<ServiceLocator>.Instance.GetEventMessenger().SubscribeToUICommunicationEvent<ModalDialogOpenClose>(this, ClearModalDialog, UICommunicationType.ClearModalDialog, args => args.UIContext == QuantumResiUIContext.ProjectWizard, true);
        }

        private void ShowingModalDialog(UICommunicationEventArgs eventArgs)
        {
            UtilityFunctions.ShowingModalDialog(this, modalDialogAdorner, AdornerOpacity.Normal);
        }

        private void ClearModalDialog(UICommunicationEventArgs eventArgs)
        {
            UtilityFunctions.ClearingModalDialog(this, modalDialogAdorner);
        }
    }
}
