/*
 * Code-behind for the quote screen. The constructor stores the UI context in the control's
 * resources, loads the XAML, builds one modal-dialog adorner, and subscribes to dialog show and
 * clear messages. Dialogs raised from other contexts grey the screen out and later restore it. Two
 * small handlers keep floor checkboxes two-state and close the hosting popup from a Continue
 * button.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Belridor.Gulliver.QuantumResi.Quotes;
/// <summary>
/// Interaction logic for QuoteView.xaml
/// </summary>
public partial class QuoteView : UserControl, IView, IUIContextAware
{
    /// <summary>
    /// Created once in the constructor and reused by both handlers, so clearing removes the same
    /// adorner that showing applied.
    /// </summary>
    private Adorner? modalDialogAdorner;

    public QuoteView(UIContext uiContext) : base()
    {
        // Set before InitializeComponent so the "UIContext" resource already exists when the XAML
        // is loaded.
        UIContext = uiContext;
        InitializeComponent();
        modalDialogAdorner = new ModalDialogAdorner(this);
        ConfigureEventSubscriptions();
    }

    #region Properties

    public UIContext UIContext
    {
        get
        {
            return ((UIContext)(Resources["UIContext"]));
        }
        private set
        {
            Resources["UIContext"] = value;
        }
    }
    #endregion

    #region Event Handling

    private void FloorItemCheckBox_Clicked(object sender, System.Windows.RoutedEventArgs e)
    {
        var senderControl = e.Source as CheckBox;
        if (senderControl != null)
        {
            // A three-state click can land on indeterminate (null). Forcing it to unchecked makes
            // a checked box go straight to unchecked.
            if (senderControl.IsChecked.HasValue == false)
            {
                senderControl.IsChecked = false;
            }
        }
    }


    private void ConfigureEventSubscriptions()
    {
        var uiEventMessenger = Singleton<ServiceLocator>.Instance.GetEventMessenger();

        uiEventMessenger.SubscribeToUICommunicationEvent<ModalDialogOpenClose>(
            this,
            ShowingModalDialog,
            UICommunicationType.ShowingModalDialog
        );
        uiEventMessenger.SubscribeToUICommunicationEvent<ModalDialogOpenClose>(
            this, 
            ClearModalDialog,
            UICommunicationType.ClearModalDialog
        );
    }

    private void ShowingModalDialog(UICommunicationEventArgs eventArgs)
    {
        // Quote and ReportCenter dialogs do not grey this screen. Clearing excludes only Quote, so
        // a ReportCenter clear message still runs the clearing call.
        if (eventArgs.UIContext != QuantumResiUIContext.Quote && eventArgs.UIContext != QuantumResiUIContext.ReportCenter)
        {
            UtilityFunctions.ShowingModalDialog(this, modalDialogAdorner, AdornerOpacity.Big);
        }
    }

    private void ClearModalDialog(UICommunicationEventArgs eventArgs)
    {
        if (eventArgs.UIContext != QuantumResiUIContext.Quote)
        {
            UtilityFunctions.ClearingModalDialog(this, modalDialogAdorner);
        }
    }
    private void ContinueButton_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        // Closes whichever Popup logically contains the clicked button, such as the quote-info
        // popup.
        UIHelper.FindLogicalParent<System.Windows.Controls.Primitives.Popup>(sender as System.Windows.FrameworkElement).IsOpen = false;
    }
    #endregion
}
