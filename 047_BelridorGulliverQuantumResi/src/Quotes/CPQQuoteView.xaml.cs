/*
 * Hosts the quote screen and dims it behind an adorner while modal dialogs from other parts of the
 * program are open. The constructor stores the UI context, loads the XAML, builds the adorner and
 * only then subscribes to the messenger's show and clear events, so the handlers always find an
 * adorner to use. The floor check boxes in both item templates share one click handler that keeps
 * them two-state.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Belridor.Gulliver.QuantumResi.Quotes
{
    /// <summary>
    /// This class is used for creating a quote for a project.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Render Area views will have high coupling according to the Gulliver Coding Standards Document. No other way around this.")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Render Area views with multiple button commands and dependencies will have high complexity. No other way around this.")]
    public partial class CPQQuoteView : UserControl, IView, IUIContextAware
    {
        #region Private Fields
        private Adorner modalDialogAdorner;
        #endregion Private Fields 

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CPQQuoteView" /> class.
        /// </summary>
        /// <param name="uiContext">The UI Context</param>
        public CPQQuoteView(UIContext uiContext)
        {
            // Set before InitializeComponent so that the context is already in Resources under its
            // key while the XAML loads.
            UIContext = uiContext;
            InitializeComponent();
            this.modalDialogAdorner = new ModalDialogAdorner(this);
            ConfigureEventSubscriptions();
        }
        #endregion Constructors
        
        /// <summary>
        /// Gets the 'CQQuoteView' instance of UIContext
        /// </summary>
        public UIContext UIContext
        {
            // Backed by the resource dictionary rather than a field, so anything that looks up the
            // UIContext resource gets the same object.
            get { return (UIContext)this.Resources["UIContext"]; }
            private set { this.Resources["UIContext"] = value; }
        }

        private void FloorItemCheckBox_Clicked(object sender, RoutedEventArgs e)
        {
            var checkbox = e.Source as CheckBox;
            if (checkbox != null)
            {
                // A three-state check box steps from checked to indeterminate on a click, and
                // forcing null back to false makes that click go straight to unchecked. The event
                // source, not the sender, is tested, and clicks from anything other than a check
                // box are ignored.
                if (checkbox.IsChecked == null)
                {
                    checkbox.IsChecked = false;
                }
            }
        }
        private void ConfigureEventSubscriptions()
        {
            IUIEventMessenger messenger = Singleton<ServiceLocator>.Instance.GetEventMessenger();

            messenger.SubscribeToUICommunicationEvent<ModalDialogOpenClose>(this, this.ShowingModalDialog, UICommunicationType.ShowingModalDialog, persistsUntilUnsubscribed: true);
            messenger.SubscribeToUICommunicationEvent<ModalDialogOpenClose>(this, this.ClearModalDialog, UICommunicationType.ClearModalDialog, persistsUntilUnsubscribed: true);
        }

        /// <summary>
        /// Called when event is triggered for showing modal dialog.
        /// </summary>
        /// <param name="eventArgs">The EventArgs for the ShowingModalDialog event</param>
        private void ShowingModalDialog(UICommunicationEventArgs eventArgs)
        {
            // Dialogs raised from the Quote or ReportCenter contexts leave this view undimmed; any
            // other context dims it with the stronger opacity.
            if (eventArgs.UIContext != QuantumResiUIContext.Quote && eventArgs.UIContext != QuantumResiUIContext.ReportCenter)
            {
                UtilityFunctions.ShowingModalDialog(this, modalDialogAdorner, AdornerOpacity.More);
            }
        }

        /// <summary>
        /// Called when event is triggered for clearing modal popup
        /// </summary>
        /// <param name="eventArgs">Event arguments.</param>
        private void ClearModalDialog(UICommunicationEventArgs eventArgs)
        {
            // Only Quote is excluded here, so a clear event from ReportCenter still reaches
            // ClearingModalDialog even though this view's show handler never dims for that
            // context.
            if (eventArgs.UIContext != QuantumResiUIContext.Quote)
            {
                UtilityFunctions.ClearingModalDialog(this, modalDialogAdorner);
            }
        }
    }
}
