/*
 * Backs the advanced addressing options dialog, which either closes itself or opens one of three
 * addressing dialogs. The open command receives a mode name and picks the matching localized title
 * and view. It then prepares that dialog, publishes the chosen mode as an AdvanceBallastAddressing
 * UI event in the ActivateBallasts context, and shows the dialog modally.
 */
using Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.AdvanceAddressingOptions
{
    public class AdvanceAddressingOptionsViewModel : ViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// Numeric I18NStringKey value for the remap dialog's title; it is cast to the key type
        /// when looked up.
        /// </summary>
        private const int addressRemapStringId = 27771;

        #endregion Private Fields

        #region Public Properties

        public ICommand CloseDialogCommand { get; private set; }

        public ICommand OpenBallastAddressingViewCommand { get; private set; }

        #endregion Public Properties

        #region Protected Methods

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            CloseDialogCommand = new DelegateCommand<object>(CloseDialog);
            OpenBallastAddressingViewCommand = new DelegateCommand<object>(OpenBallastAddressingView);
        }

        private void CloseDialog(object obj)
        {
            // Closes the popup registered under the AdvanceAddressingOptionsView name.
            ClosePopupView(nameof(AdvanceAddressingOptionsView));
        }

        private void OpenBallastAddressingView(object commandParameter)
        {
            // A null parameter does nothing.
            if (commandParameter != null)
            {
                // The parameter's text must be a BallastAddressingMode name, or Enum.Parse throws.
                // A valid mode with no case below throws ArgumentException.
                BallastAddressingMode ballastAddressingMode = (BallastAddressingMode)System.Enum.Parse(typeof(BallastAddressingMode), commandParameter.ToString());
                string dialogTitle, view;
                switch (ballastAddressingMode)
                {
                    case BallastAddressingMode.RemapBallastAddress:
                        dialogTitle = languageManager.GetString((Infrastructure.I18N.I18NStringKey)addressRemapStringId);
                        view = nameof(RemapBallastAddressView);
                        break;

                    case BallastAddressingMode.ResolveDuplicateAddress:
                        dialogTitle = languageManager.GetString(Infrastructure.I18N.I18NStringKey.ResolvedupBallastAddressingView_Resolve_Duplicate_Address);
                        view = nameof(ResolveDuplicateAddressView);
                        break;

                    case BallastAddressingMode.UnAddressBallast:
                        dialogTitle = languageManager.GetString(Infrastructure.I18N.I18NStringKey.UnaddressBallastView_UnAddress_Ballast);
                        view = nameof(UnaddressBallastView);
                        break;

                    default:
                        throw new System.ArgumentException(nameof(ballastAddressingMode));
                }
                DialogHandle dialogHandle = PrepareDialog(view);
                // The event is published after the dialog is prepared and before it is shown. It
                // carries the mode so subscribers can set themselves up for it before the dialog
                // appears.
                UICommunicationEventArgs ballastActivationModesUIMessageEventArgs = new UICommunicationEventArgs(QuantumResiUIContext.ActivateBallasts, (UICommunicationType)QuantumResiUICommunicationType.AdvanceBallastAddressing, ballastAddressingMode);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(ballastActivationModesUIMessageEventArgs);
                ShowViewAsModalDialog(dialogHandle, dialogTitle, false);
            }
        }

        #endregion Protected Methods
    }
}
