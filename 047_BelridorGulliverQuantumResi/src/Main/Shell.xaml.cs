/*
 * Shows and removes full-window blocking overlays in response to messenger events, and routes
 * close and restart requests. A show event sets isModalDialogVisible so that OnPreviewKeyDown
 * swallows keys, disables LayoutRoot, and lays an adorner over mainPanel. The event's UIContext
 * picks that adorner: a quote message, a report or processor-connection message, or the general
 * modal adorner. A clear event removes the adorner picked by its own UIContext and turns input
 * back on, so a show event and its clear must carry matching contexts. Close and restart requests
 * both go through Close, where the Closing handler asks ShellViewModel.ExitApplication whether to
 * go on, and Closed relaunches if a restart was requested.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Quotes;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.ActionParsing;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Main
{
    public partial class Shell : WindowBase, IShell
    {
        #region Data
        /// <summary>
        /// General overlay, used for view transitions and for any context that has no message
        /// adorner of its own.
        /// </summary>
        private Adorner modalDialogAdorner;
        /// <summary>
        /// Shared by the ReportCenter and EditLiveProcessorConnection contexts and rebuilt each
        /// time either is shown, so ClearModalDialog removes whichever one was built last.
        /// </summary>
        private MainWindowBlockMessageAdorner mainWindowBlockMessageAdorner;
        /// <summary>
        /// Rebuilt on every quote show event around the message chosen by GetUIElementForQuote.
        /// </summary>
        private MainWindowBlockMessageAdorner mainWindowBlockQuoteMessageAdorner;
        /// <summary>
        /// Set only by OnRestartApplication; MainWindow_OnClosed reads it to decide whether to
        /// relaunch.
        /// </summary>
        private bool restartApplication;
        /// <summary>
        /// True from a show event until a clear event that is not skipped; OnPreviewKeyDown reads
        /// it to swallow keys.
        /// </summary>
        private bool isModalDialogVisible;
        /// <summary>
        /// Stops a second Close call when close or restart requests overlap; volatile so a write on
        /// one thread is seen by handlers running on another.
        /// </summary>
        private volatile bool isClosing = false;
        private ResourceDictionary QuoteResourceDictionary;
        private ResourceDictionary reportResourceDictionary;
        private ResourceDictionary liveEditResourceDictionary;
        #endregion

        #region EventMessenger
        /// <summary>
        /// Resolved from the service locator on every access rather than cached.
        /// </summary>
        private IUIEventMessenger EventMessenger
        {
            get { return ServiceLocator.Instance.GetEventMessenger(); }
        }
        #endregion 
        #region Constructor

        public Shell()
        {
            // Must run first, because mainPanel and LayoutRoot, which the adorners and handlers
            // below use, come from the markup.
            InitializeComponent();

            // Set the application icon programmatically
            var iconUri = CoreInfrastructureUtilities.IsRunningAsWindowsPackage
        ? new Uri($"file:///{Path.Combine(Directory.GetParent(GulliverCoreConfiguration.Instance.ApplicationFolderPath).FullName, "Images", "Designer_logo.ico")}")
        : UtilityFunctions.GetEntryAssemblyResourceUri("Resources/Images/logo.ico");
            // Under a Windows package, the URI points to Images\Designer_logo.ico in the parent of
            // the application folder (for an application folder .../a/b, that is .../a/Images).
            // Otherwise it points to an icon embedded in the entry assembly.
            Icon = new BitmapImage(iconUri);

            // The three dictionaries are loaded once and kept for the window's lifetime; as yields
            // null if a file does not hold a ResourceDictionary.
            reportResourceDictionary = Application.LoadComponent(new Uri("Resources/ReportResources.xaml", UriKind.Relative)) as ResourceDictionary;
            QuoteResourceDictionary = Application.LoadComponent(new Uri("Resources/QuoteResources.xaml", UriKind.Relative)) as ResourceDictionary;
            liveEditResourceDictionary = Application.LoadComponent(new Uri("Resources/LiveEditResources.xaml", UriKind.Relative)) as ResourceDictionary;
            // The report adorner is built up front; GetAdornerForModelDialog replaces it whenever
            // a report or processor overlay is shown.
            UIElement refreshReportAdornerUiElement = reportResourceDictionary?["RefreshingReportAdorner"] as UIElement;
            mainWindowBlockMessageAdorner = new MainWindowBlockMessageAdorner(mainPanel, refreshReportAdornerUiElement);
            modalDialogAdorner = new ModalDialogAdorner(mainPanel);            
            // Working-area sizing waits for SourceInitialized, which is raised once the native
            // window handle exists.
            SourceInitialized += WinSourceInitialized;
            // Subscriptions are made once, here, with this window as the subscriber.
            ConfigureEventSubscriptions();
            ContentRendered += ShellContentRendered;
        }

        /// <summary>
        /// The PreviewKeyDown event of the window, sets the Event as Handled to true if the Modal Dialog is displayed.
        /// </summary>
        /// <param name="e">Infra param</param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (isModalDialogVisible)  //if the data input dialog is active
            {
                //Block all keys, so that the user cannot press enter.
                e.Handled = true;
            }

            // Keys are only marked handled here; base.OnPreviewKeyDown still runs, so WindowBase's
            // own handling still sees the event.
            base.OnPreviewKeyDown(e);
        }

        #endregion     
        /// <summary>
        /// Register the event subscriptions.
        /// </summary>
        private void ConfigureEventSubscriptions()
        {
            // Show and clear requests whose UIContext selects the message adorner to use.
            EventMessenger.SubscribeToUICommunicationEvent<ModalDialogOpenClose>(
                this,
                ShowingModalDialog,
                UICommunicationType.ShowingModalDialog, null, true);

            EventMessenger.SubscribeToUICommunicationEvent<ModalDialogOpenClose>(
                this,
                ClearModalDialog,
                UICommunicationType.ClearModalDialog, null, true);


            EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(
                this,
                OnCloseApplication,
                UICommunicationType.CloseApplication);

            EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(
              this,
              OnRestartApplication,
              UICommunicationType.RestartApplicationRequested);

            // Screen transitions reuse the overlay. A transition start shows the general adorner,
            // and the transition end goes through ClearModalDialog, whose last branch removes that
            // adorner unless the event carries a Quote, ReportCenter or
            // EditLiveProcessorConnection context.
            EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(
            this,
            OnTransitionStarted,
            (UICommunicationType)QuantumResiUICommunicationType.ViewTransitionStarted);

            EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(
            this,
            ClearModalDialog,
            (UICommunicationType)QuantumResiUICommunicationType.ViewTransitionComplete);
        }

        private void ShellContentRendered(object sender, EventArgs e)
        {
            // Published after the window first renders its content, so listeners can start work
            // that needs the visible shell.
            var eventArgs = new UICommunicationEventArgs(UICommunicationType.ShellContentRendered);
            EventMessenger.PublishUICommunicationEvent(eventArgs);
        }
        /// <summary>
        /// Opens the modal dialog window.
        /// </summary>
        /// <param name="eventArgs">Infra param</param>
        private void OnTransitionStarted(UICommunicationEventArgs eventArgs)
        {
            // Touches LayoutRoot directly without RunOnUIThread, so the transition-start event
            // must arrive on the UI thread. This path always uses the general modalDialogAdorner.
            isModalDialogVisible = true;
            LayoutRoot.IsEnabled = false;
            UtilityFunctions.ShowingModalDialog(mainPanel, modalDialogAdorner, AdornerOpacity.Transparent);
        }

        /// <summary>
        /// Opens the modal dialog window with custom text.
        /// </summary>
        /// <param name="eventArgs">Infra param</param>
        private void ShowingModalDialog(UICommunicationEventArgs eventArgs)
        {
            // The flag is set on the calling thread before the UI work is queued, so keys are
            // already swallowed before the overlay appears.
            isModalDialogVisible = true;
            UtilityFunctions.RunOnUIThread(Application.Current?.Dispatcher, () =>
            {
                LayoutRoot.IsEnabled = false;
                UtilityFunctions.ShowingModalDialog(mainPanel, GetAdornerForModelDialog(eventArgs), AdornerOpacity.Opaque);
            });
            
        }

        /// <summary>
        /// For Quote, ReportCenter and EditLiveProcessorConnection, clears the previous adorner's
        /// child and builds a fresh adorner around the message element. The field then always holds
        /// the adorner that ClearModalDialog will remove for that context. Any other context gets
        /// the shared general adorner.
        /// </summary>
        private Adorner GetAdornerForModelDialog(UICommunicationEventArgs eventArgs)
        {
            if (eventArgs.UIContext == QuantumResiUIContext.Quote)
            {
                mainWindowBlockQuoteMessageAdorner?.ClearChild();
                mainWindowBlockQuoteMessageAdorner = new MainWindowBlockMessageAdorner(mainPanel, GetUIElementForQuote(eventArgs));
                return mainWindowBlockQuoteMessageAdorner;
            }
            else if (eventArgs.UIContext == QuantumResiUIContext.ReportCenter)
            {
                mainWindowBlockMessageAdorner?.ClearChild();
                mainWindowBlockMessageAdorner = new MainWindowBlockMessageAdorner(mainPanel, reportResourceDictionary?["RefreshingReportAdorner"] as UIElement);
                return mainWindowBlockMessageAdorner;
            }
            else if (eventArgs.UIContext == QuantumResiUIContext.EditLiveProcessorConnection)
            {
                mainWindowBlockMessageAdorner?.ClearChild();
                mainWindowBlockMessageAdorner = new MainWindowBlockMessageAdorner(mainPanel, liveEditResourceDictionary?["ConnectingToProcessor"] as UIElement);
                return mainWindowBlockMessageAdorner;
            }
            return modalDialogAdorner;
        }

        /// <summary>
        /// Example: Data = DiffView returns GenerateQuote, and Data = GenerateChangeOrderView
        /// returns GenerateChangeOrder. Null, any other mode, or a payload that is not a
        /// QuoteOrDiffModeType falls through to RefreshingQuote.
        /// </summary>
        private UIElement GetUIElementForQuote(UICommunicationEventArgs eventArgs)
        {            
            if(eventArgs.Data is QuoteOrDiffModeType)
            {
                QuoteOrDiffModeType data = (QuoteOrDiffModeType)eventArgs.Data;
                if (data == QuoteOrDiffModeType.DiffView)
                {
                    return QuoteResourceDictionary["GenerateQuote"] as UIElement;
                }
            }

            if (eventArgs.Data is QuoteOrDiffModeType)
            {
                QuoteOrDiffModeType data = (QuoteOrDiffModeType)eventArgs.Data;
                if (data == QuoteOrDiffModeType.GenerateChangeOrderView)
                {
                    return QuoteResourceDictionary["GenerateChangeOrder"] as UIElement;
                }
            }

            return QuoteResourceDictionary["RefreshingQuote"] as UIElement;
        }

        /// <summary>
        /// Closes the modal dialog window.
        /// </summary>
        /// <param name="eventArgs">Infra param</param>
        private void ClearModalDialog(UICommunicationEventArgs eventArgs)
        {
            // Marshalled to the UI thread, so clear events may be raised from any thread.
            UtilityFunctions.RunOnUIThread(Application.Current.Dispatcher, () =>
            {
                //We need to make sure that there are no popups open,(e.g. the Wink Lights progress display.. but there may be more)
                //that are parented to this window. UpdateCanceled occurs this way as well, as well as other intentional closures
                //that will also trigger their corresponding progress shell being closed via the ClosePopupWindow func on the outgoing transitioner.
                //if we close this without closing the dependent popup first, we'll get a weird crash with a null ref at the user interaction
                //level...
                if (eventArgs.Data == null || !(from Popup popup in Application.Current.Windows.OfType<Popup>() where popup.Key == eventArgs.Data.ToString() select popup).Any())
                {
                    // Reached only when no Data was sent, or when no open Popup window has a Key
                    // equal to Data.ToString(). If such a popup is open, the whole clear is
                    // skipped and the overlay, the disabled LayoutRoot and the key block stay
                    // until a later clear event. The UIContext here must match the one in the show
                    // event, because it selects which adorner is removed.
                    if (eventArgs.UIContext == QuantumResiUIContext.Quote)
                    {
                        UtilityFunctions.ClearingModalDialog(mainPanel, mainWindowBlockQuoteMessageAdorner);
                    }
                    else if (eventArgs.UIContext == QuantumResiUIContext.ReportCenter || eventArgs.UIContext == QuantumResiUIContext.EditLiveProcessorConnection)
                    {                        
                        UtilityFunctions.ClearingModalDialog(mainPanel, mainWindowBlockMessageAdorner);
                    }
                    else
                    {
                        UtilityFunctions.ClearingModalDialog(mainPanel, modalDialogAdorner);
                    }
                    // Input is turned back on only after the adorner has been removed.
                    isModalDialogVisible = false;
                    LayoutRoot.IsEnabled = true;
                }
            });
        }

        #region Events
        /// <summary>
        /// A request that arrives while a close is already under way is ignored; Close raises
        /// Closing, where the view model can still cancel.
        /// </summary>
        private void OnCloseApplication(UICommunicationEventArgs eventArgs)
        {
            if (!isClosing)
            {
                isClosing = true;
                Close();
            }
        }

        private void OnRestartApplication(UICommunicationEventArgs eventArgs)
        {
            if (!isClosing)
            {
                isClosing = true;

                // Set before Close so that MainWindow_OnClosed sees it.
                restartApplication = true;
                Close();
            }
        }

        /// <summary>
        /// Runs for every close, including the window's own close button, not just messenger
        /// requests. isClosing takes the view model's answer, so a refused exit clears the guard
        /// and later close or restart requests are accepted again.
        /// </summary>
        private void MainWindow_OnClosing(object sender, CancelEventArgs e)
        {
            bool exitingApplication = ((ShellViewModel)DataContext).ExitApplication();
            isClosing = exitingApplication;
            e.Cancel = !exitingApplication;
        }

        private void MainWindow_OnClosed(object sender, EventArgs e)
        {
            isClosing = false;// after close reset the flag,in case user is selecting NO on save pop up to exit
            // The relaunch happens only after the window has fully closed.
            if (restartApplication)
            {
                QuantumResiUtilities.RestartApplication(false);
            }
        }

        #endregion

        /// <summary>
        /// When the shell is maximized, any other maximized window that is not a Popup goes back to
        /// Normal. For example, a maximized secondary window is restored, while a maximized Popup
        /// stays maximized.
        /// </summary>
        private void MainWindow_StateChanged(object sender, EventArgs e)
        {
            if (Application.Current.MainWindow.WindowState == WindowState.Maximized)
            {
                foreach (Window window in Application.Current.Windows.OfType<Window>().Where(
                    window => window.WindowState == WindowState.Maximized && window != Application.Current.MainWindow))
                {
                    if (!(window is Popup))
                    {
                        window.WindowState = WindowState.Normal;
                    }
                }
            }
        }

        protected void WinSourceInitialized(Object sender, EventArgs e)
        {
            // MinWidth and MinHeight are cast to int, which drops any fraction (799.6 becomes
            // 799).
            WindowWorkingAreaManager.ManageWindowWorkingArea(this, (int)MinWidth, (int)MinHeight);
        }

        /// <summary>
        /// Hooked in markup to LayoutRoot's PreviewMouseLeftButtonDown, so every left click in the
        /// window reaches the shared behavior before child elements handle it.
        /// </summary>
        private void PreviewLeftMouseButtonDown(object sender, MouseEventArgs e)
        {
            PreviewMouseDownBehavior.Instance.OnMouseEvent(sender, e);
        }

        /// <summary>
        /// Explicit IView implementation that forwards to the window's own DataContext, which
        /// MainWindow_OnClosing casts to ShellViewModel.
        /// </summary>
        object IView.DataContext
        {
            get { return base.DataContext; }
            set { base.DataContext = value; }
        }
    }
}
