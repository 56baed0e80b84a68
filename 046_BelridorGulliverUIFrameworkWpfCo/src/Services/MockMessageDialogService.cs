/*
 * Stands in for the app's message dialog service in automated tests. No window is ever shown; each
 * Show call records its message, and for some calls its caption or width, in fields that tests
 * read back through Message, Caption and DialogWidth. A call that returns an answer takes the next
 * scripted delegate from a first-in, first-out queue and returns what that delegate produces, so a
 * test enqueues one delegate per expected call before running the code under test. Several methods
 * share one queue, so their responders must be enqueued in the order those calls will happen. An
 * answering call with an empty queue throws InvalidOperationException.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Collections.Generic;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
    public class MockMessageDialogService : IMessageDialogService, IDialogBoxStylable
    {
        /// <summary>
        /// Text of the most recent dialog call. Nearly every Show method overwrites it, and
        /// ClearAllMessageDialogResponder sets it to null.
        /// </summary>
        private string message;
        /// <summary>
        /// Starts true and changes only through Enable; no dialog method reads it.
        /// </summary>
        private bool isEnabled = true;
        /// <summary>
        /// Written only by ShowInformation, ShowInformationWithClickableText, ShowYesNo and
        /// ShowMessageBox; other calls leave the previous caption in place.
        /// </summary>
        private string caption;
        /// <summary>
        /// Starts at 0 and changes only in ShowError, when a width is passed, and in
        /// ShowContinueCancel, which always sets it.
        /// </summary>
        private int dialogWidth;
        private bool hideCloseButton;

        /// <summary>
        /// Set to true by most answering methods before they check their queue, so even a call that
        /// throws leaves it true. Nothing here resets it, so a test that checks it across calls
        /// must reset it itself.
        /// </summary>
        public bool IsDialogOpened { get; set; }

        public bool IsEnabled { get => isEnabled; private set => isEnabled = value; }

        /// <summary>
        /// Only stored; no method of the mock reads it.
        /// </summary>
        public DialogBoxStyle DialogBoxStyle { get; set; }

        public string Message { get { return message; } }
        public string Caption => caption;
        public int DialogWidth => dialogWidth;

        /// <summary>
        /// False at construction and set only by ShowError; it stays true until a test clears it.
        /// </summary>
        public bool ErrorRaised { get; set; }

        /// <summary>
        /// success callbacks for ShowYesNo
        /// test app enqueues a callback for each ShowYesNo call
        /// </summary>
        public Queue<Func<CustomDialogResults>> ShowYesNoResponders { get; set; }

        /// <summary>
        /// success callbacks for ShowRetryCancel
        /// test app enqueues a callback for each ShowRetryCancel call
        /// </summary>
        public Queue<Func<CustomDialogResults>> ShowRetryCancelResponders { get; set; }

        /// <summary>
        /// success callbacks for ShowContinueCancel
        /// test app enqueues a callback for each ShowContinueCancel call
        /// </summary>
        public Queue<Func<CustomDialogResults>> ShowContinueCancelResponders { get; set; }

        /// <summary>
        /// success callbacks for ShowDeleteCancel
        /// test app enqueues a callback for each ShowDeleteCancel call
        /// </summary>
        public Queue<Func<CustomDialogResults>> ShowDeleteCancelResponders { get; set; }

        /// <summary>
        /// success callbacks for ShowAlternateDualStateMessageBox
        /// test app enqueues a callback for each ShowAlternateDualStateMessageBox call
        /// </summary>
        public Queue<Func<DualStateDialogResult>> ShowAlternateDualStateMessageBoxResponders { get; set; }

        /// <summary>
        /// success callbacks for ShowDeleteAllCancel
        /// test app enqueues a callback for each ShowDeleteAllCancel call
        /// </summary>
        public Queue<Func<CustomDialogResults>> ShowDeleteAllCancelResponders { get; set; }

        /// <summary>
        /// success callbacks for ShowChangeAllCancel
        /// test app enqueues a callback for each ShowChangeAllCancel call
        /// </summary>
        public Queue<Func<CustomDialogResults>> ShowChangeAllCancelResponders { get; set; }

        /// <summary>
        /// success callbacks for ShowYesNoCancel
        /// test app enqueues a callback for each ShowYesNoCancel call
        /// </summary>
        public Queue<Func<CustomDialogResults>> ShowYesNoCancelResponders { get; set; }

        /// <summary>
        /// success callbacks for ShowOkCancel
        /// test app enqueues a callback for each ShowOkCancel call
        /// </summary>
        public Queue<Func<CustomDialogResults>> ShowOkCancelResponders { get; set; }

        /// <summary>
        /// success callbacks for ShowTriStateMessageBox
        /// test app enqueues a callback for each Show call
        /// </summary>
        public Queue<Func<TriStateDialogResult>> ShowTriStateDialogResponders { get; set; }

        /// <summary>
        /// success callbacks for ShowDualStateMessageBox
        /// test app enqueues a callback for each Show call
        /// </summary>
        public Queue<Func<DualStateDialogResult>> ShowDualStateDialogResponders { get; set; }

        /// <summary>
        /// success callbacks for LogMessageDialogBox
        /// test app enqueues a callback for each LogMessageDialogBox call
        /// </summary>
        public Queue<Func<DualStateDialogResult>> CopyDualStateDialogResponders { get; set; }

        /// <summary>
        /// Success callback for ShowCustomContinueCancelShowAgainMessageBox
        /// Test app enqueues callback for each ShowCustomContinueCancelShowAgainMessageBox call
        /// </summary>
        public Queue<Func<ContinueCancelShowAgainResult>> ShowCustomContinueCancelShowAgainResponders { get; set; }

        /// <summary>
        /// Success callback for ShowDialogBoxOnActiveWindow
        /// Test app enqueues the call back for each ShowDialogBoxOnActiveWindow call.
        /// </summary>
        public Queue<Func<CustomDialogResults>> ShowDialogBoxOnActiveWindowResponders { get; set;}

        /// <summary>
        /// success callbacks for ShowInformation
        /// test app enqueues a callback for each Show call
        /// </summary>
        public Queue<Func<CustomDialogResults>> ShowInformationResponsder { get; set; }

        /// <summary>
        /// success callbacks for ShowWarning method
        /// Test app enqueues a callback for each ShowWarning call.
        /// </summary>
        public Queue<Func<CustomDialogResults>> ShowWarningResponder { get; set; }

        /// <summary>
        /// success callbacks for ShowMessageBox method
        /// Test app enqueues a callback for each ShowMessageBox call.
        /// </summary>
        public Queue<Func<MessageBoxResult>> ShowMessageBoxResponder { get; set; }

        /// <summary>
        /// Every queue starts empty, so any answering call made before the test enqueues a
        /// responder throws. The queue setters are public, so a test may swap in its own queue
        /// instead.
        /// </summary>
        public MockMessageDialogService()
        {
            message = string.Empty;
            ErrorRaised = false;
            ShowYesNoResponders = new Queue<Func<CustomDialogResults>>();
            ShowYesNoCancelResponders = new Queue<Func<CustomDialogResults>>();
            ShowOkCancelResponders = new Queue<Func<CustomDialogResults>>();
            ShowTriStateDialogResponders = new Queue<Func<TriStateDialogResult>>();
            ShowDualStateDialogResponders = new Queue<Func<DualStateDialogResult>>();
            ShowRetryCancelResponders = new Queue<Func<CustomDialogResults>>();
            ShowContinueCancelResponders = new Queue<Func<CustomDialogResults>>();
            ShowDeleteCancelResponders = new Queue<Func<CustomDialogResults>>();
            ShowDeleteAllCancelResponders = new Queue<Func<CustomDialogResults>>();
            ShowDialogBoxOnActiveWindowResponders = new Queue<Func<CustomDialogResults>>();
            ShowChangeAllCancelResponders = new Queue<Func<CustomDialogResults>>();
            ShowCustomContinueCancelShowAgainResponders = new Queue<Func<ContinueCancelShowAgainResult>>();
            ShowAlternateDualStateMessageBoxResponders = new Queue<Func<DualStateDialogResult>>();
            CopyDualStateDialogResponders = new Queue<Func<DualStateDialogResult>>();
            ShowInformationResponsder = new Queue<Func<CustomDialogResults>>();
            ShowWarningResponder = new Queue<Func<CustomDialogResults>>();
            ShowMessageBoxResponder = new Queue<Func<MessageBoxResult>>();
        }

        /// <summary>
        /// Only flips IsEnabled; dialogs still record and answer while disabled.
        /// </summary>
        public void Enable(bool enable)
        {
            IsEnabled = enable;
        }

        /// <summary>
        /// Takes no responder and never throws, so a test checks ErrorRaised and Message
        /// afterwards. When dialogWidth is null, DialogWidth keeps whatever an earlier call stored.
        /// </summary>
        public void ShowError(string message, bool topmost = false, int? dialogWidth = null)
        {
            this.message = message;
            if (dialogWidth.HasValue)
            {
                this.dialogWidth = dialogWidth.Value;
            }

            // set our global flag to indicate that we've been notified.
            ErrorRaised = true;
        }

        /// <summary>
        /// Shows the pattern most methods below follow: record the message, mark a dialog as
        /// opened, then dequeue and invoke exactly one responder. For example, enqueueing a
        /// delegate returning Yes and then one returning No makes the first call answer Yes, the
        /// second No, and a third throw. Caption, buttons and icon are ignored.
        /// </summary>
        public CustomDialogResults ShowDialogBoxOnActiveWindow(string message, string caption, CustomDialogButtons customDialogButtons, CustomDialogIcons icon)
        {
            this.message = message;
            IsDialogOpened = true;
            if (ShowDialogBoxOnActiveWindowResponders.Count == 0)
            {
                throw new InvalidOperationException("MockMessageDialogService ShowDialogBox method expects a Func<CustomDialogResults> callback \r\ndelegate to be enqueued for each Show call");
            }

            return ShowDialogBoxOnActiveWindowResponders.Dequeue()();
        }
        /// <summary>
        /// Same pattern, with its own queue.
        /// </summary>
        public CustomDialogResults ShowRetryCancel(string message)
        {
            this.message = message;
            IsDialogOpened = true;
            if (ShowRetryCancelResponders.Count == 0)
            {
                throw new InvalidOperationException("MockMessageDialogService ShowRetryCancel method expects a Func<CustomDialogResults> callback \r\ndelegate to be enqueued for each Show call");
            }

            return ShowRetryCancelResponders.Dequeue()();
        }

        /// <summary>
        /// The caption default only affects the local parameter and is not stored. Width defaults
        /// to 420, so ShowContinueCancel("x") leaves DialogWidth at 420, while passing 300 stores
        /// 300.
        /// </summary>
        public CustomDialogResults ShowContinueCancel(string message, string caption =null, CustomDialogProminentButton prominentButton = CustomDialogProminentButton.Continue, CustomDialogIcons dialogIcon = CustomDialogIcons.Warning, int? dialogWidth = null)
        {
            if (caption== null)
                caption = string.Empty;

            if (!dialogWidth.HasValue)
                dialogWidth = 420;

            this.message = message;
            this.dialogWidth = dialogWidth.Value;
            IsDialogOpened = true;
            if (ShowContinueCancelResponders.Count == 0)
            {
                throw new InvalidOperationException("MockMessageDialogService ShowContinueCancel method expects a Func<CustomDialogResults> callback \r\ndelegate to be enqueued for each Show call");
            }

            return ShowContinueCancelResponders.Dequeue()();
        }

        /// <summary>
        /// Same pattern with its own queue; the prominent button is ignored.
        /// </summary>
        public CustomDialogResults ShowDeleteCancel(string message, CustomDialogProminentButton prominentButton)
        {
            this.message = message;
            IsDialogOpened = true;
            if (ShowDeleteCancelResponders.Count == 0)
            {
                throw new InvalidOperationException("MockMessageDialogService ShowDeleteCancel method expects a Func<CustomDialogResults> callback \r\ndelegate to be enqueued for each Show call");
            }

            return ShowDeleteCancelResponders.Dequeue()();
        }

        /// <summary>
        /// Same pattern with its own queue.
        /// </summary>
        public CustomDialogResults ShowDeleteAllCancel(string message, CustomDialogProminentButton prominentButton)
        {
            this.message = message;
            IsDialogOpened = true;
            if (ShowDeleteAllCancelResponders.Count == 0)
            {
                throw new InvalidOperationException("MockMessageDialogService ShowDeleteAllCancel method expects a Func<CustomDialogResults> callback \r\ndelegate to be enqueued for each Show call");
            }

            return ShowDeleteAllCancelResponders.Dequeue()();
        }

        /// <summary>
        /// Caption and prominent button are ignored and Caption is not updated.
        /// </summary>
        public CustomDialogResults ShowChangeAllCancel(string message, string caption, CustomDialogProminentButton prominentButton)
        {
            this.message = message;
            IsDialogOpened = true;
            if (ShowChangeAllCancelResponders.Count == 0)
            {
                throw new InvalidOperationException("MockMessageDialogService ShowChangeAllCancel method expects a Func<CustomDialogResults> callback \r\ndelegate to be enqueued for each Show call");
            }

            return ShowChangeAllCancelResponders.Dequeue()();
        }

        /// <summary>
        /// Takes no answer from the test: a queued responder is removed without being invoked, so
        /// its code never runs, and an empty queue is tolerated. The queue is shared with
        /// ShowInformationWithClickableText, so calling this first with one responder queued leaves
        /// none for a later clickable-text call, which then throws.
        /// </summary>
        public void ShowInformation(string message, string caption=null, bool hideCloseButton = false)
        {
            this.caption = caption;
            this.hideCloseButton = hideCloseButton;
            this.message = message;
            if (ShowInformationResponsder.Count > 0)
            {
                ShowInformationResponsder.Dequeue();
            }
        }

        /// <summary>
        /// Unlike ShowInformation, this one requires a queued responder and returns its result. It
        /// does not set IsDialogOpened, and the click command is never invoked.
        /// </summary>
        public CustomDialogResults ShowInformationWithClickableText(string message, MoreInformationDelegate commandOnClick, string caption = null, CustomDialogIcons icon = CustomDialogIcons.Information)
        {
            this.caption = caption;
            this.message = message;
            if (ShowInformationResponsder.Count == 0)
            {
                throw new InvalidOperationException("MockMessageDialogService ShowInformationWithClickableText method expects a Func<CustomDialogResults> callback \r\ndelegate to be enqueued for each Show call");
            }

            return ShowInformationResponsder.Dequeue()();
        }

        /// <summary>
        /// Always shows default message and caption. use other method for custom message display.
        /// </summary>
        public void ShowInformation(InformationDialogArguments args)
        {
            // Passes the field that already holds the last message, so Message stays unchanged,
            // and one ShowInformation responder is dropped if any is queued. Caption and
            // hideCloseButton are assigned after the call because the call first sets the caption
            // to null.
            ShowInformation(message, null, false);
            caption = args.Caption;
            hideCloseButton = args.HideCloseButton;
        }

        /// <summary>
        /// Behaves like ShowInformation: a queued warning responder is removed without being run,
        /// and an empty queue is fine. The width and owner window are ignored, so DialogWidth is
        /// unchanged.
        /// </summary>
        public void ShowWarning(string message, int? dialogWidth = null, bool hideCloseButton = false, Window window = null)
        {
            this.message = message;
            this.hideCloseButton = hideCloseButton;
            if (ShowWarningResponder.Count > 0)
            {
                ShowWarningResponder.Dequeue();
            }
        }

        /// <summary>
        /// Stores the caption as given, so omitting it sets Caption to null.
        /// </summary>
        public CustomDialogResults ShowYesNo(string message, CustomDialogIcons icon, string caption=null, bool hideCloseButton = true)
        {
            this.message = message;
            this.caption = caption;

            IsDialogOpened = true;
            if (ShowYesNoResponders.Count == 0)
            {
                throw new InvalidOperationException("MockMessageDialogService ShowYesNo method expects a Func<CustomDialogResults> callback \r\ndelegate to be enqueued for each Show call");
            }

            return ShowYesNoResponders.Dequeue()();
        }

        /// <summary>
        /// Same pattern with its own queue; the icon is ignored.
        /// </summary>
        public CustomDialogResults ShowYesNoCancel(string message, CustomDialogIcons icon)
        {
            this.message = message;
            IsDialogOpened = true;
            if (ShowYesNoCancelResponders.Count == 0)
            {
                throw new InvalidOperationException("MockMessageDialogService ShowYesNoCancel method expects a Func<CustomDialogResults> callback \r\ndelegate to be enqueued for each Show call");
            }

            return ShowYesNoCancelResponders.Dequeue()();
        }

        /// <summary>
        /// The caption is ignored here and Caption keeps its previous value.
        /// </summary>
        public CustomDialogResults ShowOkCancel(string message, CustomDialogIcons icon, string caption=null)
        {
            this.message = message;
            IsDialogOpened = true;
            if (ShowOkCancelResponders.Count == 0)
            {
                throw new InvalidOperationException("MockMessageDialogService ShowOkCancel method expects a Func<CustomDialogResults> callback \r\ndelegate to be enqueued for each Show call");
            }

            return ShowOkCancelResponders.Dequeue()();
        }

        /// <summary>
        /// ShowTriStateDialogResponders is shared by this method, ShowTriStateMessageBox and
        /// ShowQuadStateMessageBox, so the test enqueues one responder for each call across all
        /// three, in the order the calls happen.
        /// </summary>
        public TriStateDialogResult ShowTriStateMessageBoxWithGrayButton(string message, string caption, string button1Text, string button2Text, string button3Text, CustomDialogIcons icon, int? dialogWidth = null, Window owner = null, GrayButtonPosition positionOfGrayButton = GrayButtonPosition.Default)
        {
            this.message = message;
            IsDialogOpened = true;

            if (ShowTriStateDialogResponders.Count == 0)
            {
                throw new InvalidOperationException("MockMessageDialogService ShowTriStateMessageBox method expects a Func<TriStateDialogResult> callback \r\ndelegate to be enqueued for each Show call");
            }

            return ShowTriStateDialogResponders.Dequeue()();
        }

        /// <summary>
        /// Takes its answer from the shared tri-state queue; button texts, owner, width and the
        /// button3 delegate are ignored.
        /// </summary>
        public TriStateDialogResult ShowTriStateMessageBox(string message, string caption, string button1Text, string button2Text, string button3Text, CustomDialogIcons icon, CustomDialogProminentButton? prominentButton = null, int? dialogWidth = null, Window owner = null, MoreInformationDelegate button3Method = null,  bool? enableCancelButton = null)
        {
            this.message = message;
            IsDialogOpened = true;

            if (ShowTriStateDialogResponders.Count == 0)
            {
                throw new InvalidOperationException("MockMessageDialogService ShowTriStateMessageBox method expects a Func<TriStateDialogResult> callback \r\ndelegate to be enqueued for each Show call");
            }

            return ShowTriStateDialogResponders.Dequeue()();
        }

        /// <summary>
        /// Answers from the tri-state queue and returns a TriStateDialogResult even though four
        /// buttons are described; the button4 delegate is never invoked.
        /// </summary>
        public TriStateDialogResult ShowQuadStateMessageBox(string message, string caption, string button1Text, string button2Text, string button3Text, string button4Text, MoreInformationDelegate button4Method, CustomDialogIcons icon, bool enableCancelButton = false)
        {
            this.message = message;
            IsDialogOpened = true;
            if (ShowTriStateDialogResponders.Count == 0)
            {
                throw new InvalidOperationException("MockMessageDialogService ShowTriStateMessageBox method expects a Func<CustomDialogResults> callback \r\ndelegate to be enqueued for each Show call");
            }
            return ShowTriStateDialogResponders.Dequeue()();
        }

        /// <summary>
        /// ShowDualStateDialogResponders is shared by this method and the three that follow, so
        /// responders are consumed across all four in call order.
        /// </summary>
        public DualStateDialogResult ShowDualStateMessageBox(string message, string caption, string button1Text, string button2Text, CustomDialogIcons icon, bool enabledCancelButton = false, MoreInformationDelegate button2Method = null)
        {
            this.message = message;
            IsDialogOpened = true;
            if (ShowDualStateDialogResponders.Count == 0)
            {
                throw new InvalidOperationException("MockMessageDialogService ShowDualStateMessageBox method expects a Func<DualStateDialogResult> callback \r\ndelegate to be enqueued for each Show call");
            }

            return ShowDualStateDialogResponders.Dequeue()();
        }

        /// <summary>
        /// Confirmation text and the clickable-text delegate are ignored; answers come from the
        /// shared dual-state queue.
        /// </summary>
        public DualStateDialogResult ShowNeedsConfirmationDualStateMessageBox(string message, string caption, string button1Text, string button2Text, CustomDialogIcons icon, string confirmationText, MoreInformationDelegate clickableTextDelegate = null)
        {
            this.message = message;
            IsDialogOpened = true;
            if (ShowDualStateDialogResponders.Count == 0)
            {
                throw new InvalidOperationException("MockMessageDialogService ShowDualStateMessageBox method expects a Func<DualStateDialogResult> callback \r\ndelegate to be enqueued for each Show call");
            }

            return ShowDualStateDialogResponders.Dequeue()();
        }

        /// <summary>
        /// Reads the message from args and answers from the shared dual-state queue.
        /// </summary>
        public DualStateDialogResult ShowNeedsConfirmationDualStateMessageBoxWithList(DualStateDialogArguments args)
        {
            message = args.Message;
            IsDialogOpened = true;
            if (ShowDualStateDialogResponders.Count == 0)
            {
                throw new InvalidOperationException("MockMessageDialogService ShowDualStateMessageBox method expects a Func<DualStateDialogResult> callback \r\ndelegate to be enqueued for each Show call");
            }

            return ShowDualStateDialogResponders.Dequeue()();
        }

        /// <summary>
        /// Button styles are ignored; answers come from the shared dual-state queue.
        /// </summary>
        public DualStateDialogResult ShowUserDualStateMessageBox(string message, string caption, ButtonStyleForMessageDialog button1, ButtonStyleForMessageDialog button2, CustomDialogIcons icon, bool enabledCancelButton = false)
        {
            this.message = message;
            IsDialogOpened = true;
            if (ShowDualStateDialogResponders.Count == 0)
            {
                throw new InvalidOperationException("MockMessageDialogService ShowUserDualStateMessageBox method expects a Func<DualStateDialogResult> callback \r\ndelegate to be enqueued for each Show call");
            }

            return ShowDualStateDialogResponders.Dequeue()();
        }

        /// <summary>
        /// Records only the body as the message; header and caption are ignored. It answers from
        /// CopyDualStateDialogResponders and does not set IsDialogOpened.
        /// </summary>
        public DualStateDialogResult LogMessageDialogBox(string header, string body, string caption, string button1Text, string button2Text, CustomDialogIcons icon, bool enabledCancelButton = false, bool showInformationTextblock = true)
        {
            message = body;
            if (CopyDualStateDialogResponders.Count == 0)
            {
                throw new InvalidOperationException("MockMessageDialogService ShowDualStateMessageBox method expects a Func<DualStateDialogResult> callback \r\ndelegate to be enqueued for each Show call");
            }
            return CopyDualStateDialogResponders.Dequeue()();
        }
        /// <summary>
        /// Has its own queue, does not set IsDialogOpened, and returns whatever
        /// ContinueCancelShowAgainResult the test scripts, including any show-again choice.
        /// </summary>
        public ContinueCancelShowAgainResult ShowCustomContinueCancelShowAgainMessageBox(string message, string title, string button1Text, string button2Text, CustomDialogIcons icon, CustomDialogProminentButton prominentButton, int? dialogWidth = null, bool enableCancelButton = false, string checkBoxText = null)
        {
            this.message = message;
            if (ShowCustomContinueCancelShowAgainResponders.Count == 0)
            {
                throw new InvalidOperationException("MockMessageDialogService ShowCustomContinueCancelShowAgainMessageBox method expects a Func<ContinueCancelShowAgainResult> callback \r\ndelegate to be enqueued for each Show call");
            }
            return ShowCustomContinueCancelShowAgainResponders.Dequeue()();
        }

        /// <summary>
        /// Records the message only. It needs no responder and never throws.
        /// </summary>
        public void ShowMessageBoxOfType(Type viewType, string message, Point referencePoint)
        {
            this.message = message;
        }

        /// <summary>
        /// Does nothing, so tests can call it freely.
        /// </summary>
        public void CloseMessageBoxOfType(Type viewType)
        {
        }

        /// <summary>
        /// Always answers true without consulting any queue.
        /// </summary>
        public bool ShowConfirmationDialogBoxOnActiveWindow(string confimationMessage)
        {
            return true;
        }

        /// <summary>
        /// Works on the instance registered with the ServiceLocator singleton, not on the instance
        /// it is called through, and that registered service must be this mock for the calls below
        /// to work. Only the YesNoCancel, YesNo and OkCancel queues are emptied; responders left in
        /// every other queue carry over into the next test.
        /// </summary>
        public static void ClearAllMessageDialogResponder()
        {
            MockMessageDialogService mockMessageDialogService = Singleton<ServiceLocator>.Instance.GetMessageDialogService() as MockMessageDialogService;
            while (mockMessageDialogService.ShowYesNoCancelResponders.Count > 0)
            {
                mockMessageDialogService.ShowYesNoCancelResponders.Dequeue();
            }

            while (mockMessageDialogService.ShowYesNoResponders.Count > 0)
            {
                mockMessageDialogService.ShowYesNoResponders.Dequeue();
            }

            while (mockMessageDialogService.ShowOkCancelResponders.Count > 0)
            {
                mockMessageDialogService.ShowOkCancelResponders.Dequeue();
            }
            
            mockMessageDialogService.message = null;
        }

        /// <summary>
        /// Has its own queue and is independent of the other dual-state methods. The
        /// hideCloseButton and dialogWidth arguments are not recorded.
        /// </summary>
        public DualStateDialogResult ShowAlternateDualStateMessageBox(string message, string caption, string button1text, string button2text, bool hideCloseButton, int dialogWidth)
        {
            this.message = message;
            IsDialogOpened = true;
            if (ShowAlternateDualStateMessageBoxResponders.Count == 0)
            {
                throw new InvalidOperationException("MockMessageDialogService ShowCustomDeleteCancel method expects a Func<CustomDialogResults> callback \r\ndelegate to be enqueued for each Show call");
            }

            return ShowAlternateDualStateMessageBoxResponders.Dequeue()();
        }

        /// <summary>
        /// Records both message and caption and returns a standard MessageBoxResult from its own
        /// queue. It does not set IsDialogOpened.
        /// </summary>
        public MessageBoxResult ShowMessageBox(string message, string caption)
        {
            this.message = message;
            this.caption = caption;

            if (ShowMessageBoxResponder.Count == 0)
            {
                throw new InvalidOperationException("MockMessageDialogService ShowMessageBox method expects a Func<MessageBoxResult> callback \r\ndelegate to be enqueued for each Show call");
            }

            return ShowMessageBoxResponder.Dequeue()();
        }
    }
}
