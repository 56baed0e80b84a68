/*
 * Runs a borderless modal dialog whose button layout comes from a CustomDialogButtons value or
 * from mode flags, then blocks in ShowDialog until a click handler records a result and closes the
 * window. Construction merges the dialog resource dictionary, loads the XAML and hooks Loaded so
 * the window is re-centred once it has a size. ShowMessage or DualStateMessage then sets the mode
 * and calls ShowRelevantButtonsAndSetMessage to arrange buttons and text before showing the
 * window. The layout code and the handlers share two result fields: buttonClickedResult for
 * standard layouts and dualStateClickedResult when IsDualStateMessageBox is set. Some layouts
 * preset buttonClickedResult, so closing without a click still yields a defined answer.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.Resources;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows.Automation;
using System.Windows.Controls.Primitives;

namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
    public partial class LogMessageDialogBox : Window
    {
        /// <summary>
        /// Stored as a dependency property with default None, so the value ShowMessage sets can
        /// take part in WPF binding and style triggers.
        /// </summary>
        public static readonly DependencyProperty ProminentButtonProperty =
            DependencyProperty.Register("ProminentButton", typeof(CustomDialogProminentButton), typeof(LogMessageDialogBox), new PropertyMetadata(CustomDialogProminentButton.None));

        /// <summary>
        /// Result returned by ShowMessage. It starts as Yes and some layouts preset it, so whatever
        /// it holds when ShowDialog returns is the answer, even if no handler changed it.
        /// </summary>
        CustomDialogResults buttonClickedResult = CustomDialogResults.Yes;
        /// <summary>
        /// Result returned by DualStateMessage. Only the click handlers write it, so it keeps its
        /// enum default until one of them runs.
        /// </summary>
        private DualStateDialogResult dualStateClickedResult;
        /// <summary>
        /// Mode flags read by ShowRelevantButtonsAndSetMessage and the handlers. When choosing the
        /// layout they are checked before ButtonsVisible, in the order dual, tri, quad, custom.
        /// </summary>
        private bool IsDualStateMessageBox, IsTriStateMessageBox, IsQuadStateMessageBox, IsCustomContinueCancelShowAgainMessageBox;
        /// <summary>
        /// Chooses which buttons are restyled in the tri-state layout; Default leaves every style
        /// unchanged.
        /// </summary>
        CopyGrayButtonPosition buttonNumberToColor = CopyGrayButtonPosition.Default;
        private bool IsAlternateDualStateMessageBox;
        /// <summary>
        /// Holds 720 unless the windowSize constructor overrides it; DialogWidth reads and writes
        /// this same field.
        /// </summary>
        double dialogWidth = 720;
        public CustomDialogButtons ButtonsVisible { get; set; }
        public double DialogWidth
        {
            get
            {
                return dialogWidth;
            }
            set
            {
                dialogWidth = value;
            }
        }
        public CustomDialogIcons IconVisible { get; set; }

        public CustomDialogProminentButton ProminentButton
        {
            get
            {
                return (CustomDialogProminentButton)GetValue(ProminentButtonProperty);
            }
            set
            {
                SetValue(ProminentButtonProperty, value);
            }
        }

        /// <summary>
        /// Chains to the one-argument constructor with the OK button set.
        /// </summary>
        public LogMessageDialogBox()
            : this(CustomDialogButtons.OK)
        {
        }

        public LogMessageDialogBox(CustomDialogButtons Buttons)
        {
            InitializeMessageDialogBox(Buttons);
        }
        /// <summary>
        /// The int size is stored as a double before initialization runs.
        /// </summary>
        public LogMessageDialogBox(CustomDialogButtons Buttons, int windowSize)
        {
            dialogWidth = windowSize;
            InitializeMessageDialogBox(Buttons);
        }

        /// <summary>
        /// Internal function which deals with initializing of various buttons on the dialog box
        /// </summary>
        /// <param name="Buttons"></param>
        private void InitializeMessageDialogBox(CustomDialogButtons Buttons)
        {
            // These defaults are replaced again by ShowMessage and
            // ShowRelevantButtonsAndSetMessage.
            ButtonsVisible = Buttons;
            IconVisible = CustomDialogIcons.None;

            // The dictionary is merged before InitializeComponent, so the styles looked up later
            // with FindResource resolve from this window. A null result leaves only the window's
            // own resources.
            var resource = ResourceProvider.GetResource<IMessageDialogService>();
            if (resource != null)
            {
                Resources.MergedDictionaries.Add(resource);
            }

            this.InitializeComponent();
            UtilityFunctions.SetDefaultCursor();
            this.Loaded += MessageDialogBox_Loaded;
            this.Closing += MessageDialogBox_Closing;
        }

        void MessageDialogBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Centring waits for Loaded so that the window already has its content-derived height
            // from SizeToContent.
            WindowExtensions.ReArrangeAtCenterOfMainApplication((Window)sender);
        }

        void MessageDialogBox_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Undoes the Loaded subscription made in InitializeMessageDialogBox.
            this.Loaded -= MessageDialogBox_Loaded;
            UtilityFunctions.SetDefaultCursor();
        }
        private void ContinueButtonClick(object sender, RoutedEventArgs e)
        {
            // In dual-state mode ContinueButton stands for the caller's first custom button, so
            // only the dual-state result is set; otherwise it means Yes.
            if (IsDualStateMessageBox)
            {
                dualStateClickedResult = DualStateDialogResult.Button1;
            }
            else
            {
                buttonClickedResult = CustomDialogResults.Yes;
            }
            this.CloseDialogAndLogAction(sender);
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            // Mirrors ContinueButtonClick: it means the second custom button in dual-state mode
            // and No otherwise.
            if (IsDualStateMessageBox)
            {
                dualStateClickedResult = DualStateDialogResult.Button2;
            }
            else
            {
                buttonClickedResult = CustomDialogResults.No;
            }
            this.CloseDialogAndLogAction(sender);
        }

        private void CloseButtonClick(object sender, RoutedEventArgs e)
        {
            // Handler for CloseButtonDialog, the in-body Close button that is made visible only in
            // the Close layout.
            buttonClickedResult = CustomDialogResults.Close;
            this.CloseDialogAndLogAction(sender);
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Title-bar X handler. It passes a descriptive string instead of the button as sender,
            // so the recorded action names the X button.
            if (this.IsAlternateDualStateMessageBox)
            {
                dualStateClickedResult = DualStateDialogResult.Button1;
            }
            if (IsDualStateMessageBox)
            {
                dualStateClickedResult = DualStateDialogResult.Close;
            }
            else
            {
                buttonClickedResult = CustomDialogResults.Cancel;
            }
            this.CloseDialogAndLogAction("Pressed Close (X) button");
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape behaves like the X button with a Cancel result. In the Yes/No layout and in
            // the dual, tri and quad layouts it does nothing.
            if (e.Key == Key.Escape && ButtonsVisible != CustomDialogButtons.YesNo && !IsTriStateMessageBox && !IsDualStateMessageBox && !IsQuadStateMessageBox)
            {
                buttonClickedResult = CustomDialogResults.Cancel;
                this.CloseDialogAndLogAction("Pressed Close (X) button");
            }
        }
        /// <summary>
        /// The user can move window by dragging the custom title bar
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The E.</param>
        private void TitleBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, hence the check; it stands in for the
            // system title bar that WindowStyle None removes.
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }
        /// <summary>
        /// Method to know which buttons to show and to place the message on the messagebox.
        /// </summary>
        /// <param name="message">The message to be shown</param>
        /// <param name="title">The title to be shown</param>
        private void ShowRelevantButtonsAndSetMessage(string message, string title, CustomDialogIcons icon)
        {
            // Passes false, so the title-bar X button ends up visible.
            ShowRelevantButtonsAndSetMessage(message, title, icon, false);
        }
        /// <summary>
        /// Collapses both main buttons, writes the text and title, then applies one layout chosen
        /// by the first matching mode flag or ButtonsVisible value. Once a branch matches, all
        /// later branches are skipped.
        /// </summary>
        private void ShowRelevantButtonsAndSetMessage(string message, string title, CustomDialogIcons icon, bool hideCloseButton)
        {
            MessageDialogService.LogDialogMessage(message);
            IconVisible = icon;

            //All common button stuff placed here
            this.ContinueButton.Visibility = Visibility.Collapsed;
            this.CancelButton.Visibility = Visibility.Collapsed;

            //Message and title 
            textToBeSet.Text = message;
            titleBar.Text = title;

            if (IsDualStateMessageBox)
            {
                ContinueButton.Visibility = Visibility.Visible;
                CancelButton.Visibility = Visibility.Visible;
                // CancelButton is the first Right-docked child, so by default it sits at the far
                // right. Docking it Left moves it to the opposite edge and leaves ContinueButton
                // on the right.
                CancelButton.SetValue(DockPanel.DockProperty, Dock.Left);
                CloseButton.Visibility = Visibility.Hidden;
            }
            else if (IsTriStateMessageBox)
            {
                ContinueButton.Visibility = Visibility.Visible;
                CancelButton.Visibility = Visibility.Visible;
                CloseButton.Visibility = Visibility.Hidden;

                // First restyles both buttons, with Cancel recommended and Continue greyed; Third
                // restyles only Cancel.
                switch (buttonNumberToColor)
                {
                    case CopyGrayButtonPosition.First:
                        // FindResource throws when the key is missing, so the null check only
                        // catches a resource that is not a Style.
                        var gbs = this.FindResource("RecommendedButtonStyle") as Style;
                        if (gbs != null)
                        {
                            CancelButton.Style = gbs;
                        }
                        var gs = this.FindResource("GrayishButtonStyle") as Style;
                        if (gs != null)
                        {
                            ContinueButton.Style = gs;
                        }
                        break;

                    case CopyGrayButtonPosition.Third:
                        gbs = this.FindResource("RecommendedButtonStyle") as Style;
                        if (gbs != null)
                        {
                            CancelButton.Style = gbs;
                        }
                        this.FindResource("GrayishButtonStyle");
                        break;

                    default:
                        break;
                }
            }
            else if (IsQuadStateMessageBox)
            {
                ContinueButton.Visibility = Visibility.Visible;
                var mg = ButtonStackPanel.Margin;
                // Clears only the top margin, so the buttons sit closer to the message while left,
                // right and bottom stay as they were.
                ButtonStackPanel.Margin = new Thickness(mg.Left, 00, mg.Right, mg.Bottom);
                CancelButton.Visibility = Visibility.Visible;
                CloseButton.Visibility = Visibility.Hidden;
                var gbs = this.FindResource("RecommendedButtonStyle") as Style;
                if (gbs != null)
                {
                    CancelButton.Style = gbs;
                }
                this.FindResource("GrayishButtonStyle");
            }
            else if (IsCustomContinueCancelShowAgainMessageBox)
            {
                CloseButton.Visibility = Visibility.Hidden;
            }

            // If button is OK and Cancel then...
            else if (ButtonsVisible == CustomDialogButtons.OKCancel)
            {
                // Presets Cancel so that closing the window without pressing a button reports
                // Cancel. The later branches that preset a result work the same way.
                buttonClickedResult = CustomDialogResults.Cancel;
            }
            else if (ButtonsVisible == CustomDialogButtons.Close)
            {
                // Shows the in-body Close button and hides the title-bar X here, although the
                // final hideCloseButton step below decides the X button's state.
                CloseButtonDialog.Visibility = Visibility.Visible;
                CloseButton.Visibility = Visibility.Hidden;
             }
            // If button is Yes and No then...
            else if (ButtonsVisible == CustomDialogButtons.YesNo)
            {
                // Presets No and uses the same docking as the dual-state layout, so Cancel moves
                // to the left edge.
                buttonClickedResult = CustomDialogResults.No;
                ContinueButton.Visibility = Visibility.Visible;
                CancelButton.Visibility = Visibility.Visible;
                CancelButton.SetValue(DockPanel.DockProperty, Dock.Left);
                CloseButton.Visibility = Visibility.Hidden;
            }
            else if (ButtonsVisible == CustomDialogButtons.YesNoCancel)
            {

                var gs = this.FindResource("RecommendedButtonStyle") as Style;
                if (gs != null)
                {
                    CancelButton.Style = gs;
                }
                buttonClickedResult = CustomDialogResults.Cancel;
                ContinueButton.Visibility = Visibility.Visible;
                CancelButton.Visibility = Visibility.Visible;
            }
            // If button is Retry and Cancel then...
            else if (ButtonsVisible == CustomDialogButtons.RetryCancel)
            {
                buttonClickedResult = CustomDialogResults.Cancel;
             }
            //If the confirmation dialog box then
            else if (ButtonsVisible == CustomDialogButtons.IAgreeCancel)
            {
                // Shows the confirmation box without presetting a result, so buttonClickedResult
                // keeps its earlier value, which is Yes unless something changed it.
                ConfimationTextBox.Visibility = Visibility.Visible;
            }
            else if (ButtonsVisible == CustomDialogButtons.DeleteCancel)
            {
                buttonClickedResult = CustomDialogResults.Cancel;             
            }
            else if (ButtonsVisible == CustomDialogButtons.DeleteAllCancel)
            {
                buttonClickedResult = CustomDialogResults.Cancel;
            }
            else if (ButtonsVisible == CustomDialogButtons.ChangeAllCancel)
            {
                buttonClickedResult = CustomDialogResults.Cancel;
            }

            // Runs after every branch, so hideCloseButton alone decides the X button's final
            // state: true hides it, and false makes it visible even where a branch above hid it.
            if (hideCloseButton && this.CloseButton.Visibility != Visibility.Hidden)
            {
                this.CloseButton.Visibility = Visibility.Hidden;
            }
            else if (!hideCloseButton && this.CloseButton.Visibility != Visibility.Visible)
            {
                this.CloseButton.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Sets the layout and prominent button, arranges the window, then blocks in ShowDialog. It
        /// returns whatever buttonClickedResult holds once the window closes; for example, OKCancel
        /// dismissed with Escape gives Cancel.
        /// </summary>
        public CustomDialogResults ShowMessage(string message, string title, CustomDialogButtons customDialogButtons, CustomDialogIcons image, CustomDialogProminentButton prominentButton = CustomDialogProminentButton.None, bool hideCloseButton = false)
        {
            this.ButtonsVisible = customDialogButtons;
            ProminentButton = prominentButton;

            this.ShowRelevantButtonsAndSetMessage(message, title, image, hideCloseButton);
            this.ShowDialog();
            return this.buttonClickedResult;
        }

        public DualStateDialogResult DualStateMessage(string header, string body, string title, string button1, string button2, string button3, CustomDialogIcons image, bool enabledCloseButon, bool showIformationTextBlock)
        {
            // Must be set before ShowRelevantButtonsAndSetMessage, which picks the dual-state
            // layout from this flag. The handlers also read it to decide which result field to
            // write.
            IsDualStateMessageBox = true;
            headerToBeSet.Text = header;
            textToBeSet.Text = body;

            // Disabling the X button removes the only click path to the Close result, since Escape
            // is ignored in dual-state mode.
            this.CloseButton.IsEnabled = enabledCloseButon;

            this.ShowRelevantButtonsAndSetMessage(body, title, image);
            // Captions are set after the layout step, which changes only visibility and docking,
            // not Content.
            ContinueButton.Content = button1;
            CancelButton.Content = button2;
            if (showIformationTextBlock)
            {
                this.SaveInformationTextBlock.Visibility = Visibility.Visible;
            }
            else
            {
                this.SaveInformationTextBlock.Visibility = Visibility.Collapsed;
            }
            this.ShowDialog();
            return this.dualStateClickedResult;
        }

    }

    /// <summary>
    /// Plain pair of caption text and DockPanel side for a dialog button.
    /// </summary>
    public class ButtonStyleForMessageDialog
    {
        public string Content { get; set; }
        public Dock Dock { get; set; }
    }
}
