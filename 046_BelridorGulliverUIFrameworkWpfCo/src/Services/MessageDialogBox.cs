/*
 * Shows one modal message with a chosen button set and returns the user's choice. Each public Show
 * method sets a mode flag or ButtonsVisible, plus any delegates, then calls
 * ShowRelevantButtonsAndSetMessage. That method collapses every button, fills in message and
 * title, and lets ConfigureButtonsBasedOnType reveal that mode's buttons and preset a fallback
 * result. ShowDialog then blocks until a click handler, the X button or Escape writes the result
 * field belonging to the mode and closes the window; the Show method returns that field. A closed
 * window cannot be shown again, so each instance serves exactly one message.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.Resources;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
    /// <summary>
    /// A message box which will be shown over the application. Can be used for showing both critical errors and friendly messages!
    /// </summary>
    public partial class MessageDialogBox : Window
    {
        /// <summary>
        /// This holds the button clicked value
        /// </summary>
        private CustomDialogResults buttonClickedResult = CustomDialogResults.Yes;

        /// <summary>
        /// This holds the button clicked value
        /// </summary>
        private DualStateDialogResult dualStateClickedResult;

        /// <summary>
        /// This holds the button clicked value
        /// </summary>
        private TriStateDialogResult triStateClickedResult;

        /// <summary>
        /// This holds the button clicked value
        /// </summary>
        private ContinueCancelShowAgainResult continueCancelShowAgainResult =
            ContinueCancelShowAgainResult.CancelShowAgain;

        /// <summary>
        /// This property tells us if it is a yes - no message box type
        /// </summary>
        private bool IsDualStateMessageBox = false;

        /// <summary>
        /// This property tells us if it is a tri state message box type
        /// </summary>
        private bool IsTriStateMessageBox = false;

        /// <summary>
        /// This property tells us if it is a yes - no - ok message box type
        /// </summary>
        private bool IsQuadStateMessageBox = false;

        /// <summary>
        /// This property tells us if it is a custom continue - cancel - show again message box type
        /// </summary>
        private bool IsCustomContinueCancelShowAgainMessageBox = false;

        /// <summary>
        /// This property tells us what button should be colored with GrayishButtonStyle if set to default alternative Recommended will be the case
        /// </summary>
        private GrayButtonPosition buttonNumberToColor = GrayButtonPosition.Default;

        /// <summary>
        /// This property tells us if it is the alternate yes-no type message box.
        /// </summary>
        private bool IsAlternateDualStateMessageBox;

        /// <summary>
        /// The require confirmation
        /// </summary>
        private bool requireConfirmation = false;

        /// <summary>
        /// The confirmation text
        /// </summary>
        private string? confirmationText = null;

        /// <summary>
        /// The information delegate
        /// </summary>
        private MoreInformationDelegate infoDelegate;

        /// <summary>
        /// The clickable text delegate
        /// </summary>
        private MoreInformationDelegate clickableTextDelegate;

        /// <summary>
        /// Registered as a dependency property with a default of None, so it can take part in
        /// bindings, styles and triggers. Only the Show methods that receive a prominent button
        /// assign it, always before ShowDialog; every other path leaves None.
        /// </summary>
        public static readonly DependencyProperty ProminentButtonProperty = DependencyProperty.Register(
            nameof(ProminentButton), typeof(CustomDialogProminentButton), typeof(MessageDialogBox),
            new PropertyMetadata(CustomDialogProminentButton.None));

        /// <summary>
        /// Chooses the plain button set that ConfigureButtonsBasedOnType uses when no mode flag is
        /// set. The constructors start it at their argument (OK for the parameterless one), and
        /// ShowMessage(args) and ShowAlternateDualStateMessage overwrite it before the buttons are
        /// configured. Window_KeyDown also reads it, keeping Escape inactive for YesNo.
        /// </summary>
        public CustomDialogButtons ButtonsVisible { get; set; }

        /// <summary>
        /// Custom Dialog Window Width
        /// </summary>
        private double dialogWidth = 420;
        /// <summary>
        /// Gets or sets the Custom Dialog Window Width.
        /// </summary>
        /// <value>
        /// The dialog window width.
        /// </value>
        public double DialogWidth
        {
            get => this.dialogWidth;

            set
            {
                // Assigns the backing field only and raises no change notification. The XAML Width
                // binding reads DialogWidth when InitializeComponent runs, so a value assigned
                // after construction does not resize an already built window.
                this.dialogWidth = value;
            }
        }
        
        /// <summary>
        /// Holds the icon passed to ShowRelevantButtonsAndSetMessage; construction starts it at
        /// None. Like the other plain properties here it raises no change notification.
        /// </summary>
        public CustomDialogIcons IconVisible { get; set; }

        /// <summary>
        /// Command given to the rich text block for hyperlinks inside the message. ShowMessage and
        /// two ShowDualStateMessage overloads create it around ClickableTextClicked before the
        /// message is set, because ShowRelevantButtonsAndSetMessage attaches it only at that
        /// moment, and only when clickableTextDelegate is non-null.
        /// </summary>
        public ICommand RichTextClickedCommand { get; set; }

        public CustomDialogProminentButton ProminentButton
        {
            // Reads through the dependency property, so a value from a style, binding or SetValue
            // is what callers see, not a cached field.
            get => (CustomDialogProminentButton)GetValue(ProminentButtonProperty);
            set => SetValue(ProminentButtonProperty, value);
        }

        #region Constructor / Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageDialogBox"/> class.
        /// </summary>
        public MessageDialogBox()
            : this(CustomDialogButtons.OK)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageDialogBox"/> class.
        /// </summary>
        /// <param name="Buttons">The buttons.</param>
        public MessageDialogBox(CustomDialogButtons Buttons)
        {
            // Width keeps its 420 default here; all other construction work is shared through
            // InitializeMessageDialogBox.
            this.InitializeMessageDialogBox(Buttons);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageDialogBox"/> class.
        /// </summary>
        /// <param name="Buttons">The buttons.</param>
        public MessageDialogBox(CustomDialogButtons Buttons, int windowSize)
        {
            // The width has to be stored before InitializeMessageDialogBox runs
            // InitializeComponent, since that is when the XAML Width binding reads DialogWidth.
            // For example, windowSize 600 gives a 600-wide window, while setting DialogWidth
            // afterwards would leave it at 420.
            this.dialogWidth = windowSize;
            this.InitializeMessageDialogBox(Buttons);
        }

        /// <summary>
        /// Initializes the message dialog box.
        /// </summary>
        /// <param name="Buttons">The buttons.</param>
        private void InitializeMessageDialogBox(CustomDialogButtons Buttons)
        {
            // ButtonsVisible matters only when no Show method sets a mode flag; it starts as the
            // constructor argument so the plain ShowMessage overload uses it.
            this.ButtonsVisible = Buttons;
            this.IconVisible = CustomDialogIcons.None;
            // The dialog's resource dictionary is merged before InitializeComponent, so its
            // resources are in place when the XAML loads and when FindResource later looks up
            // RecommendedButtonStyle and GrayishButtonStyle. A null result leaves the window with
            // only inherited and application resources.
            var messageDialogResource = ResourceProvider.GetResource<IMessageDialogService>();
            if (messageDialogResource != null)
            {
                this.Resources.MergedDictionaries.Add(messageDialogResource);
            }

            // Builds the named elements that every later method touches; nothing below this call
            // may run before it.
            InitializeComponent();
            UtilityFunctions.SetDefaultCursor();
            // Loaded recentres the window once it has a size; Closing undoes the subscriptions
            // taken in this method.
            this.Loaded += this.MessageDialogBox_Loaded;
            this.Closing += this.MessageDialogBox_Closing;

            // Application.Current.MainWindow must already exist when any dialog is constructed, or
            // this line throws. Through this handler the main window keeps a reference to the
            // dialog until the Closing handler removes it.
            Application.Current.MainWindow.Deactivated += this.Application_Deactivated;
        }

        /// <summary>
        /// Handles the Loaded event of the MessageDialogBox control.
        /// Rearrange the control on center of parent 
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void MessageDialogBox_Loaded(object sender, RoutedEventArgs e)
        {
            ((Window)sender).ReArrangeAtCenterOfMainApplication();
        }

        /// <summary>
        /// Handles the Deactivated event of the Application control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void Application_Deactivated(object sender, EventArgs e)
        {
            // Topmost is only ever cleared here and never restored. A dialog shown with topmost
            // true drops to normal z-order the first time the main window is deactivated and stays
            // that way until it closes.
            if (this.Topmost)
            {
                this.Topmost = false;
            }
        }

        /// <summary>
        /// Handles the Closing event of the MessageDialogBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        private void MessageDialogBox_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing fires whichever way the window is closed, so this cleanup runs once per
            // dialog. Removing the Deactivated handler is what releases the main window's
            // reference to this instance.
            this.Loaded -= this.MessageDialogBox_Loaded;
            UtilityFunctions.SetDefaultCursor();
            Application.Current.MainWindow.Deactivated -= this.Application_Deactivated;
        }

        #endregion

        #region Button Clicks

        /// <summary>
        /// Yeses the button click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void YesButtonClick(object sender, RoutedEventArgs e)
        {
            // Each click handler writes only the result field of the active mode, so the flags are
            // tested in the same order as in ConfigureButtonsBasedOnType: dual-state first, then
            // tri- or quad-state, then the plain CustomDialogResults path.
            if (this.IsDualStateMessageBox)
            {
                this.dualStateClickedResult = DualStateDialogResult.Button1;
            }
            else if (this.IsTriStateMessageBox || this.IsQuadStateMessageBox)
            {
                // In tri- and quad-state layouts the Yes button shows buttonTexts[0], so it
                // reports Button1.
                var result = TriStateDialogResult.Button1;
                this.triStateClickedResult = result;
            }
            else
            {
                this.buttonClickedResult = CustomDialogResults.Yes;
            }

            // Every button handler ends here with the clicked button as sender; the X button and
            // Escape paths pass descriptive text instead.
            this.CloseDialogAndLogAction(sender);
        }

        /// <summary>
        /// Noes the button click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void NoButtonClick(object sender, RoutedEventArgs e)
        {
            // The No button carries buttonTexts[1] in the dual-, tri- and quad-state layouts,
            // hence Button2. In a plain YesNo dialog it gives No, the same value
            // ConfigureButtonsBasedOnType presets.
            if (this.IsDualStateMessageBox)
            {
                this.dualStateClickedResult = DualStateDialogResult.Button2;
            }
            else if (this.IsTriStateMessageBox || this.IsQuadStateMessageBox)
            {
                var result = TriStateDialogResult.Button2;
                this.triStateClickedResult = result;
            }
            else
            {
                this.buttonClickedResult = CustomDialogResults.No;
            }

            this.CloseDialogAndLogAction(sender);
        }

        /// <summary>
        /// More Information the button click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void MoreInfoButton_Click(object sender, RoutedEventArgs e)
        {
            // Runs the caller's delegate without closing the dialog or recording a result, so the
            // user can still pick another button. Its label is buttonTexts[1] in the dual-state
            // layout, buttonTexts[2] in tri-state and buttonTexts[3] in quad-state.
            this.infoDelegate();
        }

        /// <summary>
        /// Executed by RichTextClickedCommand. The hyperlink's command parameter is ignored, so
        /// every link in the message triggers the same delegate, and the dialog stays open
        /// afterwards.
        /// </summary>
        private void ClickableTextClicked(object parameter)
        {
            this.clickableTextDelegate();
        }

        /// <summary>
        /// Okes the button click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            // In tri- and quad-state layouts the OK button carries buttonTexts[2] and reports
            // Button3; in every other case it gives the plain OK result.
            if (this.IsTriStateMessageBox || this.IsQuadStateMessageBox)
            {
                var result = TriStateDialogResult.Button3;
                this.triStateClickedResult = result;
            }
            else
            {
                this.buttonClickedResult = CustomDialogResults.OK;
            }

            // OK, like every other closing button, records its result before closing, so the Show
            // method reads a settled value once ShowDialog returns.
            this.CloseDialogAndLogAction(sender);
        }

        /// <summary>
        /// Cancels the button click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            // In the continue-cancel-show-again layout the result joins the button with the
            // checkbox: unchecked gives CancelShowAgain, checked gives CancelDontShowAgain.
            if (this.IsCustomContinueCancelShowAgainMessageBox)
            {
                this.continueCancelShowAgainResult = ContinueCancelShowAgainResult.CancelShowAgain;
                if (this.DontShowThisMessageAgainCheckBox.IsChecked.Value)
                {
                    this.continueCancelShowAgainResult = ContinueCancelShowAgainResult.CancelDontShowAgain;
                }
            }
            else if (this.IsAlternateDualStateMessageBox)
            {
                // In the alternate dual-state layout the Cancel button shows the caller's button1
                // text, so it reports Button1.
                this.dualStateClickedResult = DualStateDialogResult.Button1;
            }
            else
            {
                // Plain button sets with a Cancel button (OKCancel, YesNoCancel, RetryCancel and
                // others) all report Cancel, the same value most of them preset.
                this.buttonClickedResult = CustomDialogResults.Cancel;
            }

            this.CloseDialogAndLogAction(sender);
        }

        /// <summary>
        /// Handles the Click event of the RetryButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void RetryButtonClick(object sender, RoutedEventArgs e)
        {
            // The Retry button appears only in the RetryCancel set, so no mode flag needs to be
            // checked.
            this.buttonClickedResult = CustomDialogResults.Retry;
            this.CloseDialogAndLogAction(sender);
        }

        /// <summary>
        /// Handles the Click event of the DeleteButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void DeleteButtonClick(object sender, RoutedEventArgs e)
        {
            // Shared by the Delete and Delete All buttons, so both report Delete. In the alternate
            // dual-state layout the Delete button shows the button2 text and also reports Button2;
            // buttonClickedResult is written in every case.
            if (this.IsAlternateDualStateMessageBox)
            {
                this.dualStateClickedResult = DualStateDialogResult.Button2;
            }

            this.buttonClickedResult = CustomDialogResults.Delete;
            this.CloseDialogAndLogAction(sender);
        }

        /// <summary>
        /// Handles the Click event of the ContinueButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void ContinueButtonClick(object sender, RoutedEventArgs e)
        {
            if (this.IsCustomContinueCancelShowAgainMessageBox)
            {
                // Same pairing as for Cancel: an unchecked box gives ContinueShowAgain, a checked
                // one ContinueDontShowAgain.
                this.continueCancelShowAgainResult = ContinueCancelShowAgainResult.ContinueShowAgain;
                if (this.DontShowThisMessageAgainCheckBox.IsChecked.Value)
                {
                    this.continueCancelShowAgainResult = ContinueCancelShowAgainResult.ContinueDontShowAgain;
                }
            }
            else
            {
                // Plain ContinueCancel set: Continue is the only choice besides the preset Cancel.
                this.buttonClickedResult = CustomDialogResults.Continue;
            }

            this.CloseDialogAndLogAction(sender);
        }

        /// <summary>
        /// Handles the Click event of the I_Agree_Button control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void IAgreeButtonClick(object sender, RoutedEventArgs e)
        {
            // I Agree reports OK, so callers of the IAgreeCancel set test for OK to learn that the
            // user agreed.
            this.buttonClickedResult = CustomDialogResults.OK;
            this.CloseDialogAndLogAction(sender);
        }

        /// <summary>
        ///  Handles the Click event of the CloseButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void CloseButtonClick(object sender, RoutedEventArgs e)
        {
            // The bottom Close button is visible only in the Close set, where it is the sole
            // choice; the title-bar X goes through CloseButton_Click instead.
            this.buttonClickedResult = CustomDialogResults.Close;
            this.CloseDialogAndLogAction(sender);
        }

        /// <summary>
        /// Click event of the Icon Close Button(ie, ok) control
        /// </summary>
        /// <param name="sender">The source of event</param>
        /// <param name="e">The event</param>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // The X maps to a dismiss value per mode: Close for both dual-state kinds, Button2 for
            // tri-state, Button3 for quad-state and Cancel for plain sets. For example, a
            // quad-state dialog closed with X reports the same as its third button.
            if (this.IsAlternateDualStateMessageBox || this.IsDualStateMessageBox)
            {
                this.dualStateClickedResult = DualStateDialogResult.Close;
            }

            else if (this.IsTriStateMessageBox)
            {
                // A tri-state X equals the second button, not the third.
                var result = TriStateDialogResult.Button2;
                this.triStateClickedResult = result;
            }
            else if (this.IsQuadStateMessageBox)
            {
                var result = TriStateDialogResult.Button3;
                this.triStateClickedResult = result;
            }
            else
            {
                this.buttonClickedResult = CustomDialogResults.Cancel;
            }
            // Text is passed in place of a sender so the close reason names the X button.
            this.CloseDialogAndLogAction("Pressed Close (X) button");
        }

        /// <summary>
        /// Handles the Click event of the ChangeAllButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void ChangeAllButtonClick(object sender, RoutedEventArgs e)
        {
            // ChangeAll is reachable only from the ChangeAllCancel set.
            this.buttonClickedResult = CustomDialogResults.ChangeAll;
            this.CloseDialogAndLogAction(sender);
        }

        /// <summary>
        /// When Key presses press
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">Event args</param>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes with Cancel only for plain sets other than YesNo; in YesNo and in
            // dual-, tri- and quad-state dialogs it does nothing, so a choice needs a button or
            // the X. In the continue-cancel-show-again layout Escape writes buttonClickedResult
            // only, so that dialog still returns its initial CancelShowAgain.
            if ((e.Key == Key.Escape) && (this.ButtonsVisible != CustomDialogButtons.YesNo)
                                      && !this.IsTriStateMessageBox
                                      && !this.IsDualStateMessageBox
                                      && !this.IsQuadStateMessageBox)
            {
                this.buttonClickedResult = CustomDialogResults.Cancel;
                this.CloseDialogAndLogAction("Pressed keyboard Escape key");
            }
        }

        #endregion

        #region Core Functions

        /// <summary>
        /// This method will show all the buttons that have to be shown and also setup the message that needs to be displayed.
        /// </summary>
        /// <param name="message">The message that has to be shown.</param>
        /// <param name="icon">The icon to show with the message</param>
        /// <param name="hideCloseButton">By default sets to false and all as usual. When set to true, the close button changes its visibility to hidden.</param>
        private void ShowRelevantButtonsAndSetMessage(string message, string title, CustomDialogIcons icon,
            bool hideCloseButton = false, params string[] buttonTexts)
        {
            // The message is logged before any window state changes.
            MessageDialogService.LogDialogMessage(message);

            this.IconVisible = icon;
            // Every button starts collapsed so ConfigureButtonsBasedOnType can reveal exactly the
            // set of the current mode. DeleteButton and DeleteAllButton are not reset here; XAML
            // starts them collapsed.
            this.YesButton.Visibility = Visibility.Collapsed;
            this.NoButton.Visibility = Visibility.Collapsed;
            this.CancelButton.Visibility = Visibility.Collapsed;
            this.OkButton.Visibility = Visibility.Collapsed;
            this.MoreInfoButton.Visibility = Visibility.Collapsed;
            this.RetryButton.Visibility = Visibility.Collapsed;
            this.ContinueButton.Visibility = Visibility.Collapsed;
            this.IAgreeButton.Visibility = Visibility.Collapsed;
            this.DontShowThisMessageAgainCheckBox.Visibility = Visibility.Collapsed;
            this.CloseButtonDialog.Visibility = Visibility.Collapsed;
            this.ChangeAllButton.Visibility = Visibility.Collapsed;
            // The confirmation checkbox appears only when a Show method set requireConfirmation
            // before calling here; a null confirmationText keeps the checkbox's XAML content.
            this.RequireConfirmationBox.Visibility = requireConfirmation ? Visibility.Visible : Visibility.Collapsed;
            if (requireConfirmation && confirmationText != null)
            {
                // The text is wrapped in a TextBlock with wrapping on, so long wording breaks
                // across lines inside the checkbox while the window keeps its fixed width.
                this.RequireConfirmationBox.Content = new TextBlock()
                { TextWrapping = TextWrapping.Wrap, Text = confirmationText };
            }

            RichTextBlock.SetRichText(this.textToBeSet, message);

            // The hyperlink command is attached only when a clickable-text delegate exists, so
            // RichTextClickedCommand must be created before this call; a command created without a
            // delegate is never wired.
            if (clickableTextDelegate != null)
            {
                RichTextBlock.SetHyperlinkClickCommand(this.textToBeSet, this.RichTextClickedCommand);
            }

            // The title bar trims overlong titles with an ellipsis rather than wrapping them.
            this.titleBar.Text = title;
            // Buttons are configured before the X visibility below, so hideCloseButton has the
            // last word.
            this.ConfigureButtonsBasedOnType(buttonTexts);
            // Because this runs after ConfigureButtonsBasedOnType, hideCloseButton alone decides
            // the X's final visibility: the Hidden set there for YesNo, Close, continue-cancel and
            // multi-state layouts becomes Visible again whenever hideCloseButton is false. Hidden,
            // unlike Collapsed, keeps the X's space in the title bar.
            if (hideCloseButton && this.CloseButton.Visibility != Visibility.Hidden)
            {
                this.CloseButton.Visibility = Visibility.Hidden;
            }
            else if (!hideCloseButton && this.CloseButton.Visibility != Visibility.Visible)
            {
                this.CloseButton.Visibility = Visibility.Visible;
            }

            // In XAML, YesButton.IsEnabled is bound to the confirmation checkbox's IsChecked,
            // which keeps Yes disabled while the box is unchecked. Without a confirmation
            // requirement this local value replaces the binding so Yes is clickable; with one, the
            // binding remains and Yes unlocks only once the box is ticked.
            if (!requireConfirmation && YesButton.Visibility == Visibility.Visible)
            {
                YesButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Takes the first matching case and returns. Mode flags are tested before ButtonsVisible,
        /// so a mode flag always wins over the button set. With no flag and an unmatched set only
        /// OK is shown. Presetting buttonClickedResult in the plain branches sets what the dialog
        /// returns if it closes by a route that records no click.
        /// </summary>
        private void ConfigureButtonsBasedOnType(string[] buttonTexts)
        {
            // Each multi-state helper reads buttonTexts by position; indexes missing from the
            // array leave the XAML label.
            if (this.IsDualStateMessageBox)
            {
                this.SetRelevantButtonsForDualStateDialog(buttonTexts);
                return;
            }

            if (this.IsTriStateMessageBox)
            {
                this.SetRelevantButtonsForTriStateDialog(buttonTexts);
                return;
            }

            if (this.IsQuadStateMessageBox)
            {
                this.SetRelevantButtonsForQuadStateDialog(buttonTexts);
                return;
            }

            // This branch presets no result; continueCancelShowAgainResult already starts at
            // CancelShowAgain.
            if (this.IsCustomContinueCancelShowAgainMessageBox)
            {
                this.ContinueButton.Visibility = Visibility.Visible;
                this.CancelButton.Visibility = Visibility.Visible;
                this.DontShowThisMessageAgainCheckBox.Visibility = Visibility.Visible;
                // Hidden only until the caller's hideCloseButton check, which the continue-cancel
                // show method always passes as false.
                this.CloseButton.Visibility = Visibility.Hidden;
                return;
            }

            // OKCancel is preset to Cancel, so only an OK click changes the outcome.
            if (this.ButtonsVisible == CustomDialogButtons.OKCancel)
            {
                this.buttonClickedResult = CustomDialogResults.Cancel;
                this.OkButton.Visibility = Visibility.Visible;
                this.CancelButton.Visibility = Visibility.Visible;
                return;
            }

            // In the Close set the bottom Close button stands in for the X.
            if (this.ButtonsVisible == CustomDialogButtons.Close)
            {
                this.CloseButtonDialog.Visibility = Visibility.Visible;
                this.CloseButton.Visibility = Visibility.Hidden;
                return;
            }

            // YesNo is preset to No; Window_KeyDown also ignores Escape for this set.
            if (this.ButtonsVisible == CustomDialogButtons.YesNo)
            {
                this.buttonClickedResult = CustomDialogResults.No;
                this.YesButton.Visibility = Visibility.Visible;
                this.NoButton.Visibility = Visibility.Visible;
                // Docking No to the right while Yes keeps the DockPanel's default Left puts the
                // two at opposite ends of the row; LastChildFill is off, so no button stretches.
                this.NoButton.SetValue(DockPanel.DockProperty, Dock.Right);
                this.CloseButton.Visibility = Visibility.Hidden;
                return;
            }

            // YesNoCancel gives No the recommended style and presets Cancel.
            if (this.ButtonsVisible == CustomDialogButtons.YesNoCancel)
            {
                this.ApplyRecommendedButtonStyle(this.NoButton);
                this.buttonClickedResult = CustomDialogResults.Cancel;
                this.YesButton.Visibility = Visibility.Visible;
                this.NoButton.Visibility = Visibility.Visible;
                this.CancelButton.Visibility = Visibility.Visible;
                return;
            }

            if (this.ButtonsVisible == CustomDialogButtons.RetryCancel)
            {
                this.buttonClickedResult = CustomDialogResults.Cancel;
                this.RetryButton.Visibility = Visibility.Visible;
                this.CancelButton.Visibility = Visibility.Visible;
                return;
            }

            if (this.ButtonsVisible == CustomDialogButtons.ContinueCancel)
            {
                this.buttonClickedResult = CustomDialogResults.Cancel;
                this.ContinueButton.Visibility = Visibility.Visible;
                this.CancelButton.Visibility = Visibility.Visible;
                return;
            }

            // The I Agree set also reveals ConfimationTextBox, which is collapsed in XAML and is
            // not reset by ShowRelevantButtonsAndSetMessage.
            if (this.ButtonsVisible == CustomDialogButtons.IAgreeCancel)
            {
                this.buttonClickedResult = CustomDialogResults.Cancel;
                this.IAgreeButton.Visibility = Visibility.Visible;
                this.CancelButton.Visibility = Visibility.Visible;
                this.ConfimationTextBox.Visibility = Visibility.Visible;
                return;
            }

            if (this.ButtonsVisible == CustomDialogButtons.DeleteCancel)
            {
                this.buttonClickedResult = CustomDialogResults.Cancel;
                this.CancelButton.Visibility = Visibility.Visible;
                this.DeleteButton.Visibility = Visibility.Visible;
                return;
            }

            // DeleteAllButton shares DeleteButtonClick, so this set reports Delete, not a separate
            // value.
            if (this.ButtonsVisible == CustomDialogButtons.DeleteAllCancel)
            {
                this.buttonClickedResult = CustomDialogResults.Cancel;
                this.CancelButton.Visibility = Visibility.Visible;
                this.DeleteAllButton.Visibility = Visibility.Visible;
                return;
            }

            // ChangeAllCancel is preset to Cancel like the other two-button sets.
            if (this.ButtonsVisible == CustomDialogButtons.ChangeAllCancel)
            {
                this.buttonClickedResult = CustomDialogResults.Cancel;
                this.CancelButton.Visibility = Visibility.Visible;
                this.ChangeAllButton.Visibility = Visibility.Visible;
                return;
            }

            // Fallback for OK and any set not matched above: a single OK docked right.
            // buttonClickedResult keeps its Yes initializer until the OK click writes OK.
            this.OkButton.Visibility = Visibility.Visible;
            this.OkButton.SetValue(DockPanel.DockProperty, Dock.Right);
        }

        /// <summary>
        /// Applies the Recommended button style.
        /// </summary>
        /// <param name="button">The Button.</param>
        private void ApplyRecommendedButtonStyle(Button button)
        {
            // FindResource searches the window's own resources, including the dictionary merged at
            // construction, and then application resources. The as-cast gives null for a value
            // that is not a Style, which leaves the button's style unchanged.
            var recommendedStyle = this.FindResource("RecommendedButtonStyle") as Style;
            if (recommendedStyle != null)
            {
                button.Style = recommendedStyle;
            }
        }

        /// <summary>
        /// Sets the relevant buttons for Quad state dialog.
        /// </summary>
        /// <param name="buttonTexts">The button texts.</param>
        private void SetRelevantButtonsForQuadStateDialog(string[] buttonTexts)
        {
            this.YesButton.Visibility = Visibility.Visible;
            // Quad-state layout: Yes, No and OK take buttonTexts[0] to [2] on one row, and
            // MoreInfo takes buttonTexts[3] above it. A text missing from the array keeps the XAML
            // label.
            this.YesButton.Content = buttonTexts.Any() ? buttonTexts[0] : this.YesButton.Content;

            this.MoreInfoButton.Visibility = Visibility.Visible;
            this.MoreInfoButton.Content = buttonTexts.Length > 3 ? buttonTexts[3] : this.MoreInfoButton.Content;
            // When the MoreInfo button sits above the row, the button panel's top margin is zeroed
            // and its left, right and bottom are kept: the XAML margin 10,10,10,10 becomes
            // 10,0,10,10.
            Thickness margin = this.ButtonStackPanel.Margin;
            this.ButtonStackPanel.Margin = new Thickness(margin.Left, 0, margin.Right, margin.Bottom);

            this.NoButton.Visibility = Visibility.Visible;
            this.NoButton.Content = buttonTexts.Length > 1 ? buttonTexts[1] : this.NoButton.Content;

            this.OkButton.Visibility = Visibility.Visible;
            this.OkButton.Content = buttonTexts.Length > 2 ? buttonTexts[2] : this.OkButton.Content;
            // Hidden here, but made visible again by the caller because ShowQuadStateMessage
            // always passes false for hideCloseButton; its IsEnabled is set after layout.
            this.CloseButton.Visibility = Visibility.Hidden;

            // OK goes to the right edge with the grayish style while No takes the recommended
            // style, so the three choices look different from one another.
            this.OkButton.SetValue(DockPanel.DockProperty, Dock.Right);
            this.ApplyRecommendedButtonStyle(this.NoButton);
            var grayishStyle = this.FindResource("GrayishButtonStyle") as Style;
            if (grayishStyle != null)
            {
                this.OkButton.Style = grayishStyle;
            }
        }

        /// <summary>
        /// Sets the relevant buttons for tri state dialog.
        /// </summary>
        /// <param name="buttonTexts">The button texts.</param>
        private void SetRelevantButtonsForTriStateDialog(string[] buttonTexts)
        {
            // Tri-state layout: Yes and No carry buttonTexts[0] and [1]; the third text goes to
            // MoreInfo when an info delegate is present, otherwise to OK. For example, ("Save",
            // "Discard", "Cancel") with no delegate shows Save, Discard and an OK labelled Cancel,
            // returning Button1, Button2 or Button3.
            this.YesButton.Visibility = Visibility.Visible;
            this.YesButton.Content = buttonTexts.Any() ? buttonTexts[0] : this.YesButton.Content;

            this.NoButton.Visibility = Visibility.Visible;
            this.NoButton.Content = buttonTexts.Length > 1 ? buttonTexts[1] : this.NoButton.Content;

            this.CloseButton.Visibility = Visibility.Hidden;

            // infoDelegate must already be set before ShowRelevantButtonsAndSetMessage for this
            // check to see it; ShowTriStateMessage does so. With a delegate the third choice runs
            // it and keeps the dialog open, so only Button1, Button2 and the X, which also gives
            // Button2, close it.
            if (this.infoDelegate != null)
            {
                this.MoreInfoButton.Visibility = Visibility.Visible;
                this.MoreInfoButton.Content = buttonTexts.Length > 2 ? buttonTexts[2] : this.MoreInfoButton.Content;
                Thickness margin = this.ButtonStackPanel.Margin;
                this.ButtonStackPanel.Margin = new Thickness(margin.Left, 0, margin.Right, margin.Bottom);
                // No moves to the right edge here because OK stays collapsed in this branch.
                this.NoButton.SetValue(DockPanel.DockProperty, Dock.Right);
            }
            else
            {
                // OK docks right as the third choice and reports Button3.
                this.OkButton.Visibility = Visibility.Visible;
                this.OkButton.Content = buttonTexts.Length > 2 ? buttonTexts[2] : this.OkButton.Content;
                this.OkButton.SetValue(DockPanel.DockProperty, Dock.Right);
            }
            // Gray styling runs once all buttons are configured; only
            // ShowTriStateMessageWithGrayButton sets a position other than Default.
            this.SetGrayButtonStyle();
        }


        /// <summary>
        /// Restyles by buttonNumberToColor: First gives No the recommended style and Yes the
        /// grayish one; Third gives No the recommended style and OK the grayish one; Second and
        /// Default change nothing. In a tri-state dialog with an info delegate OK is collapsed, so
        /// Third only alters No visibly.
        /// </summary>
        private void SetGrayButtonStyle()
        {
            switch (buttonNumberToColor)
            {
                case GrayButtonPosition.First:
                    {
                        this.ApplyRecommendedButtonStyle(this.NoButton);
                        var grayishStyle = this.FindResource("GrayishButtonStyle") as Style;
                        if (grayishStyle != null)
                        {
                            this.YesButton.Style = grayishStyle;
                        }
                        break;
                    }
                case GrayButtonPosition.Second:
                    {
                        // By default Gray for 2nd button.
                        break;
                    }
                case GrayButtonPosition.Third:
                    {
                        this.ApplyRecommendedButtonStyle(this.NoButton);
                        var grayishStyle2 = this.FindResource("GrayishButtonStyle") as Style;
                        if (grayishStyle2 != null)
                        {
                            this.OkButton.Style = grayishStyle2;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Sets the relevant buttons for dual state dialog.
        /// </summary>
        /// <param name="buttonTexts">The button texts.</param>
        private void SetRelevantButtonsForDualStateDialog(string[] buttonTexts)
        {
            // Hide the close button for all types of dialogs
            this.CloseButton.Visibility = Visibility.Hidden;

            // If there is an info delegate, we are taking that to be the yes/ok path
            // and putting the other button back into no/cancel place
            if (this.infoDelegate != null)
            {
                // With an info delegate, the dual-state layout shows OK with buttonTexts[0] at the
                // right and MoreInfo with buttonTexts[1] above the row; Yes and No stay collapsed,
                // and the panel's top margin is zeroed as in the quad-state layout.
                this.MoreInfoButton.Visibility = Visibility.Visible;
                this.MoreInfoButton.Content = buttonTexts.Length > 1 ? buttonTexts[1] : this.MoreInfoButton.Content;
                Thickness margin = this.ButtonStackPanel.Margin;
                this.ButtonStackPanel.Margin = new Thickness(margin.Left, 0, margin.Right, margin.Bottom);

                this.OkButton.Visibility = Visibility.Visible;
                this.OkButton.Content = buttonTexts.Any() ? buttonTexts[0] : this.OkButton.Content;
                this.OkButton.SetValue(DockPanel.DockProperty, Dock.Right);

            }
            else
            {

                // Without a delegate, Yes and No carry the two texts and report Button1 and
                // Button2. For example, ("Keep", "Remove") puts Keep at the left returning Button1
                // and Remove at the right returning Button2.
                this.YesButton.Visibility = Visibility.Visible;
                this.YesButton.Content = buttonTexts.Any() ? buttonTexts[0] : this.YesButton.Content;

                this.NoButton.Visibility = Visibility.Visible;
                this.NoButton.Content = buttonTexts.Length > 1 ? buttonTexts[1] : this.NoButton.Content;
                this.NoButton.SetValue(DockPanel.DockProperty, Dock.Right);

            }
        }

        /// <summary>
        /// Shows Cancel and Delete with caller labels. The DeleteCancel set supplies the layout,
        /// while the alternate flag sends clicks to dualStateClickedResult: Cancel (button1) gives
        /// Button1, Delete (button2) gives Button2 and the X gives Close.
        /// </summary>
        public DualStateDialogResult ShowAlternateDualStateMessage(string message, string caption, string button1,
            string button2,
            bool hideCloseButton)
        {
            // ButtonsVisible has to be set before layout; no mode flag matches the alternate
            // dual-state kind, so ConfigureButtonsBasedOnType falls through to the DeleteCancel
            // branch.
            this.ButtonsVisible = CustomDialogButtons.DeleteCancel;
            this.ProminentButton = CustomDialogProminentButton.Delete;
            this.IsAlternateDualStateMessageBox = true;
            // Labels are assigned before layout; ConfigureButtonsBasedOnType changes only these
            // buttons' visibility, never their content.
            this.CancelButton.Content = button1;
            this.DeleteButton.Content = button2;
            // No button texts are passed, since the labels are already in place.
            this.ShowRelevantButtonsAndSetMessage(message, caption, CustomDialogIcons.None, hideCloseButton);
            this.ShowDialog();

            return this.dualStateClickedResult;
        }

        /// <summary>
        /// Shows the given message in a message box.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="title">The Title of the message box.</param>
        /// <param name="image">The message box image type.</param>
        /// <param name="prominentButton">The prominent button.</param>
        /// <param name="hideCloseButton">The hide Close button.</param>
        /// <param name="topmost">The topmost.</param>
        /// <param name="clickableTextDelegate">The click action on the message.</param>
        /// <returns>The button that was clicked by the user.</returns>
        public CustomDialogResults ShowMessage(string message, string title, CustomDialogIcons image, CustomDialogProminentButton prominentButton = CustomDialogProminentButton.None, bool hideCloseButton = false, bool topmost = false, MoreInformationDelegate clickableTextDelegate = null)
        {
            // The delegate and command are set before ShowRelevantButtonsAndSetMessage, which
            // wires the command into the message only when this field is non-null.
            if (clickableTextDelegate != null)
            {
                this.clickableTextDelegate = clickableTextDelegate;
                this.RichTextClickedCommand = new DelegateCommand<object>(this.ClickableTextClicked);
            }

            // ButtonsVisible is not touched here, so the constructor's button set applies.
            this.ProminentButton = prominentButton;

            // Topmost is only ever turned on here; Application_Deactivated turns it off again.
            if (topmost)
            {
                this.Topmost = topmost;
            }

            this.ShowRelevantButtonsAndSetMessage(message, title, image, hideCloseButton);

            this.ShowDialog();

            // Returns either the value a handler wrote or the preset from
            // ConfigureButtonsBasedOnType; for the OK set that preset is the Yes initializer.
            return this.buttonClickedResult;
        }

        /// <summary>
        /// Shows the given message in an information message box.
        /// </summary>
        /// <param name="args">The arguments describing the message, buttons, icon and link.</param>
        /// <returns>The button that was clicked by the user.</returns>
        public CustomDialogResults ShowMessage(InformationDialogArguments args)
        {
            // The arguments, not the constructor, choose the button set, so this assignment must
            // precede layout.
            this.ButtonsVisible = args.CustomDialogButtons;
            this.ProminentButton = args.CustomDialogProminentButton;

            if (args.Topmost)
            {
                this.Topmost = args.Topmost;
            }

            this.ShowRelevantButtonsAndSetMessage(args.Message,
                args.Caption,
                args.CustomDialogIcons,
                args.HideCloseButton);

            // The link is set up after the buttons and before ShowDialog. A null LinkDelegate
            // shows LinkText as plain text, and an empty LinkText hides the line.
            this.SetupHyperLink(args.LinkText, args.LinkDelegate);

            this.ShowDialog();

            return this.buttonClickedResult;
        }

        /// <summary>
        /// Sets up hyper link.
        /// </summary>
        /// <param name="linkText">The link to display.</param>
        /// <param name="linkDelegate">A method to invoke when the link is performed.</param>
        private void SetupHyperLink(string linkText, MoreInformationDelegate linkDelegate)
        {
            // Without a delegate, assigning Text replaces the TextBlock's inline content, which
            // holds the Hyperlink, so the link text appears as plain, non-clickable text.
            if (linkDelegate == null)
            {
                this.LinkParentTextBlock.Text = linkText;
                this.LinkText.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.LinkText.Text = linkText;

                // The command wraps the delegate and ignores its parameter; clicking leaves the
                // dialog open.
                this.Link.Command = new DelegateCommand<object>(
                    parameter =>
                    {
                        linkDelegate.Invoke();
                    });
            }

            // Whichever branch ran, the whole line is hidden when linkText is null or empty; a
            // delegate with empty text therefore shows nothing clickable.
            this.LinkParentTextBlock.Visibility = string.IsNullOrEmpty(linkText) == true ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Shows the message specified in the quad state box
        /// </summary>
        /// <param name="message">The message to be shown</param>
        /// <param name="title">The title of the message box</param>
        /// <param name="button1">The name of the first button</param>
        /// <param name="button2">The name of the second button</param>
        /// <param name="button3">The name of the third button</param>
        /// <param name="button4">The name of the information button</param>
        /// <param name="button4Method">The method to be run when the information button is clicked</param>
        /// <param name="image">The icon to be used with the message</param>
        /// <param name="enableCancelButton">Should the cancel button be enabled?</param>
        /// <returns>The TriStateDialogResult for the button clicked</returns>
        public TriStateDialogResult ShowQuadStateMessage(string message, string title, string button1, string button2, string button3, string button4, MoreInformationDelegate button4Method, CustomDialogIcons image, bool enableCancelButton)
        {
            // The quad flag is set first because ConfigureButtonsBasedOnType reads it.
            this.IsQuadStateMessageBox = true;

            this.ShowRelevantButtonsAndSetMessage(message, title, image, false, button1, button2, button3, button4);
            // The layout call changes only the X's visibility, so enableCancelButton alone decides
            // whether the now-visible X can be clicked.
            this.CloseButton.IsEnabled = enableCancelButton;
            // Assigned after layout because the quad-state layout shows MoreInfo unconditionally;
            // the delegate only has to exist before that button is clicked, which ShowDialog makes
            // possible.
            this.infoDelegate = button4Method;

            this.ShowDialog();

            // Yes gives Button1, No gives Button2, and OK or the X gives Button3; MoreInfo records
            // nothing and keeps the dialog open.
            return this.triStateClickedResult;
        }

        /// <summary>
        /// Shows the message specified in the tri state box
        /// </summary>
        /// <param name="message">The message to be shown</param>
        /// <param name="title">The title of the message box</param>
        /// <param name="button1">The name of the first button</param>
        /// <param name="button2">The name of the second button</param>
        /// <param name="button3">The name of the third button</param>
        /// <param name="image">The icon to be used with the message</param>
        /// <param name="prominentButton">The prominent button.</param>
        /// <param name="button3Method">The method to be run when the information button is clicked</param>
        /// <param name="enableCancelButton">Should the cancel button be enabled?</param>
        /// <returns>The TriStateDialogResult for the button clicked</returns>
        public TriStateDialogResult ShowTriStateMessage(string message, string title, string button1, string button2, string button3, CustomDialogIcons image, CustomDialogProminentButton? prominentButton = null, MoreInformationDelegate button3Method = null, bool? enableCancelButton = null)
        {
            // Only supplied optional arguments are applied. infoDelegate must be in place before
            // ShowRelevantButtonsAndSetMessage, because the tri-state layout checks it to choose
            // between MoreInfo and OK.
            if (prominentButton != null)
                this.ProminentButton = (CustomDialogProminentButton)prominentButton;
            if (button3Method != null)
                this.infoDelegate = button3Method;
            if (enableCancelButton != null)
                this.CloseButton.IsEnabled = (bool)enableCancelButton;
            this.IsTriStateMessageBox = true;

            // Three texts are passed, so the third lands on MoreInfo or OK depending on
            // infoDelegate.
            this.ShowRelevantButtonsAndSetMessage(message, title, image, false, button1, button2, button3);
            this.CloseButton.IsEnabled = enableCancelButton ?? false;
            this.OkButton.Focus();

            this.ShowDialog();

            return this.triStateClickedResult;
        }

        /// <summary>
        /// Like ShowTriStateMessage with no info delegate, so Yes, No and OK are always shown, plus
        /// the gray styling chosen by position.
        /// </summary>
        public TriStateDialogResult ShowTriStateMessageWithGrayButton(string message, string title, string button1, string button2, string button3, CustomDialogIcons image, GrayButtonPosition position)
        {
            // The position has to be stored before layout, because SetGrayButtonStyle runs inside
            // it.
            this.buttonNumberToColor = position;
            this.IsTriStateMessageBox = true;

            this.ShowRelevantButtonsAndSetMessage(message, title, image, false, button1, button2, button3);
            // The X stays visible, since false is passed for hideCloseButton, but cannot be
            // clicked, so the dialog closes only through Yes (Button1), No (Button2) or OK
            // (Button3).
            this.CloseButton.IsEnabled = false;

            this.ShowDialog();

            return this.triStateClickedResult;
        }

        /// <summary>
        /// Shows the message specified in the dual state box
        /// </summary>
        /// <param name="message">The message to be shown</param>
        /// <param name="title">The title of the message box</param>
        /// <param name="button1">The name of the first button</param>
        /// <param name="button2">The name of the second button</param>
        /// <param name="image">The icon to be used with the message</param>
        /// <param name="enableCancelButton">Should the cancel button be enabled?</param>
        /// <param name="button2Method">The method to be run when the information button is clicked</param>
        /// <returns>The DualStateDialogResult for the button clicked</returns>
        public DualStateDialogResult ShowDualStateMessage(string message, string title, string button1, string button2, CustomDialogIcons image, bool enableCancelButton, MoreInformationDelegate button2Method)
        {
            // infoDelegate is set before layout because the dual-state layout switches on it; a
            // non-null button2Method turns the second choice into MoreInfo, which runs the method
            // without closing.
            this.IsDualStateMessageBox = true;
            this.infoDelegate = button2Method;
            this.ShowRelevantButtonsAndSetMessage(message, title, image, false, button1, button2);
            // The X's enabled state is set after layout; when enabled it reports Close.
            this.CloseButton.IsEnabled = enableCancelButton;

            this.ShowDialog();

            return this.dualStateClickedResult;
        }

        /// <summary>
        /// Shows the message specified in the dual state box
        /// </summary>
        /// <param name="message">The message to be shown</param>
        /// <param name="title">The title of the message box</param>
        /// <param name="button1">The name of the first button</param>
        /// <param name="button2">The name of the second button</param>
        /// <param name="image">The icon to be used with the message</param>
        /// <param name="confirmationText">The text of the confirmation check box.</param>
        /// <param name="enableCancelButton">Should the cancel button be enabled?</param>
        /// <param name="clickableTextDelegate">Optional delegate to method that is invoked when the message has been clicked.</param>
        /// <returns>The DualStateDialogResult for the button clicked</returns>
        public DualStateDialogResult ShowDualStateMessage(string message, string title, string button1, string button2, CustomDialogIcons image, string confirmationText, bool enableCancelButton, MoreInformationDelegate clickableTextDelegate)
        {
            // requireConfirmation and confirmationText must be set before layout, which shows the
            // checkbox and keeps Yes bound to it, so Button1 cannot be chosen until the box is
            // ticked.
            this.IsDualStateMessageBox = true;
            this.clickableTextDelegate = clickableTextDelegate;
            // The command is created even when clickableTextDelegate is null; in that case it is
            // never attached to the message.
            this.RichTextClickedCommand = new DelegateCommand<object>(this.ClickableTextClicked);
            this.requireConfirmation = true;
            this.confirmationText = confirmationText;
            this.ShowRelevantButtonsAndSetMessage(message, title, image, false, button1, button2);
            this.CloseButton.IsEnabled = enableCancelButton;

            this.ShowDialog();

            return this.dualStateClickedResult;
        }

        /// <summary>
        /// Shows the message that is specified.
        /// </summary>
        /// <param name="args">The arguments describing the message, buttons, list and link.</param>
        /// <returns>The DualStateDialogResult type of the destination message box result</returns>
        public DualStateDialogResult ShowDualStateMessage(DualStateDialogArguments args)
        {
            // Same confirmation flow as the overload above, driven by arguments, with an optional
            // item list and hyperlink.
            this.IsDualStateMessageBox = true;
            this.clickableTextDelegate = args.ClickableTextDelegate;
            this.RichTextClickedCommand = new DelegateCommand<object>(this.ClickableTextClicked);
            this.requireConfirmation = true;
            this.confirmationText = args.ConfirmationText;
            this.ShowRelevantButtonsAndSetMessage(args.Message, args.Caption, args.Icon, false, args.Button1Text, args.Button2Text);
            // The X is always enabled on this path and reports Close.
            this.CloseButton.IsEnabled = true;
            this.ListNote.Text = args.ListNote;
            // The note and the expander are shown together only when ListItems is non-null and has
            // at least one item; an empty list hides both, even if ListNote has text.
            this.ListNote.Visibility = this.ListExpander.Visibility = args.ListItems != null && args.ListItems.Any() ? Visibility.Visible : Visibility.Collapsed;
            // The list is used as given; a null value clears the ItemList.
            this.ItemList.ItemsSource = args.ListItems;
            // Called after the message is set, so a link line may appear below the list note.
            this.SetupHyperLink(args.LinkText, args.LinkDelegate);

            this.ShowDialog();

            return this.dualStateClickedResult;
        }

        /// <summary>
        /// Shows the user's message that is specified with ButtonStyleForMessageDialog parameter
        /// </summary>
        /// <param name="message">The message to be shown</param>
        /// <param name="title">The title of the message box</param>
        /// <param name="button1">The Button Style To be used</param>
        /// <param name="button2">The Button Style To be used</param>
        /// <param name="image">The icon to be used with the message</param>
        /// <param name="enabledCloseButon">Should the close button be enabled?</param>
        /// <returns>The DualStateDialogResult for the button clicked</returns>
        public DualStateDialogResult ShowUserDualStateMessage(string message, string title, ButtonStyleForMessageDialog button1, ButtonStyleForMessageDialog button2, CustomDialogIcons image, bool enabledCloseButon)
        {
            // No info delegate is set on this path, so the dual-state layout shows Yes and No
            // labelled with each style's Content.
            this.IsDualStateMessageBox = true;
            this.CloseButton.IsEnabled = enabledCloseButon;
            this.ShowRelevantButtonsAndSetMessage(message, title, image, false, button1.Content, button2.Content);
            // Docking is applied after layout, so it overrides the Dock.Right the layout gives No.
            // For example, two styles with Dock.Left put both buttons side by side at the left.
            this.YesButton.SetValue(DockPanel.DockProperty, button1.Dock);
            this.NoButton.SetValue(DockPanel.DockProperty, button2.Dock);
            this.ShowDialog();
            return this.dualStateClickedResult;
        }

        /// <summary>
        /// Handles the Continue Cancel dialog results where the buttons are customized
        /// </summary>
        /// <param name="message">The message</param>
        /// <param name="title">The title of the message box</param>
        /// <param name="button1">The name of the first button</param>
        /// <param name="button2">The name of the second button</param>
        /// <param name="checkBoxText">The text of the show again check box.</param>
        /// <param name="image">The icon to be used with the message</param>
        /// <param name="prominentButton">The prominent button.</param>
        /// <param name="enableCancelButton">Should the cancel button be enabled?</param>
        /// <returns>The ContinueCancelShowAgainResult for the button clicked</returns>
        public ContinueCancelShowAgainResult ShowCustomContinueCancelShowAgainMessage(string message, string title, string button1, string button2, string checkBoxText, CustomDialogIcons image, CustomDialogProminentButton prominentButton, bool enableCancelButton)
        {
            // The flag is set before layout, which reveals Continue, Cancel and the checkbox;
            // labels are handled afterwards because layout leaves content alone.
            this.IsCustomContinueCancelShowAgainMessageBox = true;
            this.ProminentButton = prominentButton;
            this.CloseButton.IsEnabled = enableCancelButton;
            this.ShowRelevantButtonsAndSetMessage(message, title, image, false);

            // A blank or whitespace-only label removes that button. For example, an empty button1
            // leaves only Cancel, so every close then reports CancelShowAgain or
            // CancelDontShowAgain.
            if (!string.IsNullOrWhiteSpace(button1))
                this.ContinueButton.Content = button1;
            else
                this.ContinueButton.Visibility = Visibility.Collapsed;

            // A null or empty text keeps the checkbox's XAML label.
            if (!string.IsNullOrEmpty(checkBoxText))
            {
                this.DontShowThisMessageAgainCheckBox.Content = checkBoxText;
            }

            if (!string.IsNullOrWhiteSpace(button2))
                this.CancelButton.Content = button2;
            else
                this.CancelButton.Visibility = Visibility.Collapsed;

            this.ShowDialog();

            // The X and Escape write only buttonClickedResult, so closing that way returns the
            // initial CancelShowAgain whatever the checkbox shows.
            return this.continueCancelShowAgainResult;
        }

        #endregion

        #region Mouse Actions

        /// <summary>
        /// This event is fired when the title bar is clicked
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void TitleBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove works only while the left mouse button is held down, so other buttons are
            // ignored.
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }
        #endregion

        /// <summary>
        /// While Alt is held, WPF reports the key as Key.System and puts the real key in SystemKey,
        /// which is why Space is read from there.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Modifiers must be exactly Alt, so combinations such as Ctrl+Alt+Space are passed on.
            if (Keyboard.Modifiers == ModifierKeys.Alt)
            {
                if (e.SystemKey == Key.Space)
                {
                    // Disable Alt + Space key
                    e.Handled = true;
                    return;
                }
            }

            // Every key other than Alt+Space goes to the base implementation unchanged.
            base.OnKeyDown(e);
        }
    }
}
