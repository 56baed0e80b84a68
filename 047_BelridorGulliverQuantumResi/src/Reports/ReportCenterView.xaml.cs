/*
 * Hosts the report center, with keyboard zoom for the report preview and a dimming adorner while
 * modal dialogs are open. The constructor stores the UIContext as a resource before loading the
 * XAML, creates the adorner, subscribes to modal-dialog show and clear messages, and hooks
 * PreviewKeyDown. With left Ctrl held, the digit keys 1 to 4 and plus or minus map to an internal
 * command. That command finds a DocumentViewer in the visual tree and sets 100 percent zoom, fits
 * the page width, fits one or two pages across, or steps the zoom.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// Interaction logic for ReportCenterView.xaml
/// </summary>
public partial class ReportCenterView : System.Windows.Controls.UserControl, IView
{
    /// <summary>
    /// A single adorner instance is created in the constructor and reused for every show and clear.
    /// </summary>
    private Adorner modalDialogAdorner;

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="ReportCenterView"/> class.
    /// </summary>
    public ReportCenterView(UIContext uiContext)
    {
        UIContext = uiContext;
        InitializeComponent();

        modalDialogAdorner = new ModalDialogAdorner(this);

        ConfigureEventSubscriptions();
        PreviewKeyDown += ReportCenterView_PreviewKeyDown;
    }

    private void ReportCenterView_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Only the left Ctrl key is tested, so right Ctrl combinations are not handled. D1 to D4
        // are the top-row digit keys, and any other key leaves e.Handled untouched.
        if (Keyboard.IsKeyDown(Key.LeftCtrl))
        {
            switch (e.Key)
            {
                case Key.D1:
                    // The key is marked handled only when ExecuteCommand found a viewer, so
                    // without a preview the keystroke passes on.
                    e.Handled = ExecuteCommand(DocumentViewerCommand.ctrl1);
                    break;
                case Key.D2:
                    e.Handled = ExecuteCommand(DocumentViewerCommand.ctrl2);
                    break;
                case Key.D3:
                    e.Handled = ExecuteCommand(DocumentViewerCommand.ctrl3);
                    break;
                case Key.D4:
                    e.Handled = ExecuteCommand(DocumentViewerCommand.ctrl4);
                    break;
                case Key.OemPlus:
                    e.Handled = ExecuteCommand(DocumentViewerCommand.ctrlPlus);
                    break;
                case Key.OemMinus:
                    e.Handled = ExecuteCommand(DocumentViewerCommand.ctrlMinus);
                    break;
            }
        }
    }

    /// <summary>
    /// Internal names for the six shortcuts, which keep the key mapping separate from the viewer
    /// actions.
    /// </summary>
    enum DocumentViewerCommand
    {
        ctrl1, ctrl2, ctrl3, ctrl4, ctrlPlus, ctrlMinus
    }

    private bool ExecuteCommand(DocumentViewerCommand documentViewerCommand)
    {
        bool handled = false;
        try
        {
            // The viewer is looked up on each keystroke rather than kept, so a preview created
            // after construction is still found.
            DocumentViewer documentViewer = UtilityFunctions.FindVisualChild<DocumentViewer>(this, false);
            if (documentViewer != null)
            {
                switch (documentViewerCommand)
                {
                    case DocumentViewerCommand.ctrl1:
                        // Zoom is a percentage, so 100 shows the document at actual size.
                        documentViewer.Zoom = 100;
                        break;
                    case DocumentViewerCommand.ctrl2:
                        documentViewer.FitToWidth();
                        break;
                    case DocumentViewerCommand.ctrl3:
                        documentViewer.FitToMaxPagesAcross(1);
                        break;
                    case DocumentViewerCommand.ctrl4:
                        documentViewer.FitToMaxPagesAcross(2);
                        break;
                    case DocumentViewerCommand.ctrlMinus:
                        // The CanDecreaseZoom and CanIncreaseZoom checks stop the steps at the
                        // viewer's zoom limits.
                        if (documentViewer.CanDecreaseZoom)
                        {
                            documentViewer.DecreaseZoom();
                        }
                        break;
                    case DocumentViewerCommand.ctrlPlus:
                        if (documentViewer.CanIncreaseZoom)
                        {
                            documentViewer.IncreaseZoom();
                        }
                        break;
                }

                // Set whenever a viewer exists, including plus or minus at a zoom limit where
                // nothing changed.
                handled = true;
            }
        }
        catch (Exception)
        {
            // Intentionally left Empty // Don't throw exceptions at the cost of performance!
        }

        // An exception during the lookup or the zoom returns false, which leaves the key
        // unhandled.
        return handled;
    }

    #endregion

    /// <summary>
    /// Gets the UIContext.
    /// </summary>
    /// <value>
    /// The UIContext.
    /// </value>
    public UIContext UIContext
    {
        // Kept in Resources, as in the parameters view, so the XAML can reach it.
        get => Resources["UIContext"] as UIContext;
        private set => Resources["UIContext"] = value;
    }

    /// <summary>
    /// Configures the event subscriptions.
    /// </summary>
    private void ConfigureEventSubscriptions()
    {
        IUIEventMessenger eventMessenger = ServiceLocator.Instance.GetEventMessenger();
        // Both messages carry ModalDialogOpenClose and are told apart by their communication type.
        eventMessenger.SubscribeToUICommunicationEvent<ModalDialogOpenClose>(this, ShowingModalDialog, UICommunicationType.ShowingModalDialog);
        eventMessenger.SubscribeToUICommunicationEvent<ModalDialogOpenClose>(this, ClearModalDialog, UICommunicationType.ClearModalDialog);
    }

    /// <summary>
    /// Event subscription method to show the ModalDialogAdorner.
    /// </summary>
    /// <param name="eventArgs"></param>
    private void ShowingModalDialog(UICommunicationEventArgs eventArgs)
    {
        // let dialogs in ReportCenter & Quote show over the left hand nav panel (see LGS-29354)
        if (eventArgs.UIContext != QuantumResiUIContext.ReportCenter && eventArgs.UIContext != QuantumResiUIContext.Quote)
        {
            // A dialog shown from any context other than the report center or quote dims this view
            // with a Base2-opacity adorner.
            UtilityFunctions.ShowingModalDialog(this, modalDialogAdorner, AdornerOpacity.Base2);
        }
    }

    /// <summary>
    /// Event subscription method to clear the ModalDialogAdorner.
    /// </summary>
    /// <param name="eventArgs"></param>
    private void ClearModalDialog(UICommunicationEventArgs eventArgs)
    {
        // The clear is skipped for the report-center and quote contexts, matching the contexts
        // that show skips.
        if (eventArgs.UIContext != QuantumResiUIContext.ReportCenter && eventArgs.UIContext != QuantumResiUIContext.Quote)
        {
            UtilityFunctions.ClearingModalDialog(this, modalDialogAdorner);
        }
    }
}
