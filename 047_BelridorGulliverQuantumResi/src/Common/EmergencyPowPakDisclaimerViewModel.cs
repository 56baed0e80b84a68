/*
 * Fills the popup named EmergencyPowPakDisclaimerView: an application-context
 * InitializeEmergencyPowPakDisclaimer message supplies a model number, which is inserted into the
 * localised agreement text. Accepting records the user's agreement on ApplicationViewModel and
 * closes the popup; closing only closes it, recording nothing.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class EmergencyPowPakDisclaimerViewModel : DisclaimerViewModelBase
    {
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            SubscribeToUICommunicationEvent<UICommunicationEvent>(InitializeDisclaimerView, QuantumResiUICommunicationType.InitializeEmergencyPowPakDisclaimer, (args) =>
            {
                return args.UIContext == UIContext.Application;
            });
        }

        private void InitializeDisclaimerView(UICommunicationEventArgs obj)
        {
            // Data that is not a string leaves modelNumber null; raising the change makes the view
            // re-read Disclaimer with the new number.
            modelNumber = obj.Data as string;
            RaisePropertyChangedEvent(nameof(Disclaimer));
        }

        /// <summary>
        /// Empty until the first initialise message arrives.
        /// </summary>
        private string modelNumber = string.Empty;

        public override string Disclaimer
        {
            get
            {
                return languageManager.GetString(I18NStringKey.EMERGENCY_POWPAK_AGREEMENT_TEXT, modelNumber);
            }
        }

        protected override void AcceptAgreement(object paramters)
        {
            ApplicationViewModel.Instance.HasUserAgreedToEmergencyPowPakAgreement = true;

            this.ClosePopupView("EmergencyPowPakDisclaimerView");
        }

        protected override void CloseDisclaimerView(object paramters)
        {
            this.ClosePopupView("EmergencyPowPakDisclaimerView");
        }
    }
}
