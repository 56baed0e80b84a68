/*
 * Changes a wireless link's radio channel after the user confirms. It first checks that no other
 * RF link in the selected root area parent already uses that channel without being allowed to
 * share it. A confirmed change stores the new channel and puts every device assigned to the link
 * back into the not-activated state. A refusal or a failed check leaves the link as it was.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Represents a manager for handling CCA channel changes.
    /// </summary>
    public class CcaChannelChangeManager
    {
        private readonly IMessageDialogService messageDialogService;
        private readonly ApplicationViewModel applicationViewModel;
        /// <summary>
        /// Either dependency may be passed in; null falls back to the locator's message dialog
        /// service and the shared application view model.
        /// </summary>
        public CcaChannelChangeManager(IMessageDialogService? messageDialogService = null, ApplicationViewModel applicationViewModel = null)
        {
            this.messageDialogService = messageDialogService ?? ServiceLocator.Instance.GetMessageDialogService();
            this.applicationViewModel = applicationViewModel ?? ApplicationViewModel.Instance;
        }
        /// <summary>
        /// Attempts to update the system RF channel for the selected link model view.
        /// </summary>
        /// <param name="selectedLinkModelView">The selected link model view.</param>
        /// <param name="value">The new value for the system RF channel.</param>
        /// <returns>True if the update is successful, otherwise false.</returns>
        public bool TryUpdatingSystemRFChannel(LinkModelView selectedLinkModelView, byte? value)
        {
            // Stays false for an unavailable channel, a No answer or a PreValidationException;
            // only a completed change returns true.
            bool returnValue = false;
            if(IsRfFrequencyAvailable(selectedLinkModelView, value))
            {
                // The confirmation text is chosen by IsMyRoomRFLink.
                string message = LinkTypeExtensionMethods.IsMyRoomRFLink(selectedLinkModelView.LinkType) ? VisualIdManager.GetManager().GetString(I18NStringKey.R2WRF1Warningtext) : VisualIdManager.GetManager().GetString(I18NStringKey.CCAChannelChanges);
                if (messageDialogService.ShowYesNo(message, CustomDialogIcons.Question) == CustomDialogResults.Yes)
                {
                    try
                    {
                        selectedLinkModelView.SystemRFChannel = value;

                        // Runs only after the channel is set. A PreValidationException from the
                        // setter or from this loop is shown as an error and false is returned,
                        // while other exceptions propagate.
                        foreach (ILinkAssignableModelView assignableObject in selectedLinkModelView.AssignedDeviceNodes.Select(deviceNode => deviceNode.DeviceModelView))
                        {
                            assignableObject.DeactivateDevice(null);
                            assignableObject.DeviceStatus = DeviceActivationStates.NotActivated;
                        }
                        returnValue = true;
                    }
                    catch (PreValidationException ex)
                    {
                        messageDialogService.ShowError(ex.Message);
                    }
                }
            }
            else
            {
                messageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.R2WRF1Warningerrormessage));
            }
            return returnValue;
        }
        /// <summary>
        /// A link for which IsMyRoomRFLink is true is always available. Otherwise a channel is taken
        /// when some other RF link has the same value and CanHaveSameRFFrequency false. Example:
        /// link A on 15 that cannot share makes 15 unavailable for link B, and a null value matches
        /// any link whose channel is also null.
        /// </summary>
        private bool IsRfFrequencyAvailable(LinkModelView selectedLinkModelView, byte? value)
        {
            return LinkTypeExtensionMethods.IsMyRoomRFLink(selectedLinkModelView.LinkType) || !applicationViewModel.SelectedRootAreaParentModelView.LinkModelViewCollection.Any(link =>
                        LinkTypeExtensionMethods.IsRFLink(link.LinkType) && link.SystemRFChannel == value && !link.Equals(selectedLinkModelView) && !link.CanHaveSameRFFrequency);
        }
    }
}
