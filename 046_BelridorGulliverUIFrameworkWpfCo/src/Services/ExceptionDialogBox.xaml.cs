/*
 * Builds a borderless error window from an ExceptionEventArgs. The constructor picks the message
 * to show, SetupFormBasedOnSeverity fills the text boxes and button captions by severity, and
 * LoadExceptionDetail then estimates the window height from whatever text stayed visible. The
 * static constructor reads localized captions and separators once into static fields, and uses
 * English literals if reading fails. A toggle button opens a resizable pane holding the full
 * exception dump. The height the user gives that pane is kept in a static field for later dialogs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
    public partial class ExceptionDialogBox : WindowBase
    {
        #region Private Variables

        /// <summary>
        /// Lower bound for the details pane while it is open; DetailsButton_Checked adds it to the
        /// title and content row heights to form the window's MinHeight.
        /// </summary>
        private const double MinDetailsSectionHeight = 100;

        /// <summary>
        /// Static, so the pane height saved on collapse carries over to every later dialog in the
        /// process; it starts at 300 before any user resize.
        /// </summary>
        private static double detailsSectionHeight = 300;
        /// <summary>
        /// These captions and separators are filled once by LoadStrings from the static
        /// constructor, before any instance reads them.
        /// </summary>
        private static string buttonTextExit;
        private static string buttonTextDetails;
        private static string TitleBarText;
        private static string buttonTextOk;
        private static string stackTraceSeperator;
        private static string baseStackTraceSeperator;
        private static string baseExceptionMessageFatal;
        /// <summary>
        /// Chosen in LoadExceptionDetail before SetupFormBasedOnSeverity runs, because that method
        /// copies it into the text boxes.
        /// </summary>
        private string exceptionMessage;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Constructor.
        /// Initialize the Error presentation Area.
        /// </summary>
        /// <param name="e">Instance of ExceptionEventArgs.</param>
        public ExceptionDialogBox(ExceptionEventArgs e)
        {
            // Initialize the elements so that the fallbackresource resources are accessible
            bool needFallBackResource = Application.Current != null &&
                                        !Application.Current.Resources.Contains("PopupBackgroundBrush");

            InitializeComponent();

            // This method will ensure the exception content is updated with the appropriate data
            LoadExceptionDetail(e);

            // The window Background is a DynamicResource, so merging the fallback brush after
            // InitializeComponent still resolves it. With no current Application the flag stays
            // false and nothing is merged.
            if (needFallBackResource)
            {
                Resources.MergedDictionaries.Add((ResourceDictionary)Resources["FallbackResources"]);
            }

        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets Exceptionseverity.
        /// </summary>
        public ExceptionSeverity Exceptionseverity { get; set; }

        #endregion

        #region Private Methods

        #region Event Handlers

        /// <summary>
        /// An event handler that lets the user left-click the dialog's title bar and
        /// drag the dialog around the screen.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void TitleBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove works only while the left button is down, so other buttons are ignored;
            // with WindowStyle None this bar is the only way to move the window.
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }
        private void DetailsButton_Checked(object sender, EventArgs e)
        {
            DetailsContentControl.Visibility = Visibility.Visible;
            // Example: a title row of 24, a content row of 90 and the initial 300 give a height of
            // 414 and a MinHeight of 24 + 90 + 100 = 214.
            Height = TitleRow.ActualHeight + ContentRow.ActualHeight +
                                                        detailsSectionHeight;
            MinHeight = TitleRow.ActualHeight + ContentRow.ActualHeight +
                                                        MinDetailsSectionHeight;

            // Hidden elements take no mouse input, so the edge strips of ResizeFromEdgeTemplate
            // can be used only while details are open.
            ResizeFromEdgeCanvas.Visibility = Visibility.Visible;
        }

        private void DetailsButton_Unchecked(object sender, EventArgs e)
        {
            // Read before collapsing, because a collapsed pane measures zero on the next layout;
            // this keeps the user's resized height for the next open.
            detailsSectionHeight = DetailsContentControl.ActualHeight;
            DetailsContentControl.Visibility = Visibility.Collapsed;
            // MinHeight is lowered before Height, so the smaller height is not held up by the old
            // minimum.
            MinHeight = TitleRow.ActualHeight + ContentRow.ActualHeight;
            Height = TitleRow.ActualHeight + ContentRow.ActualHeight;

            ResizeFromEdgeCanvas.Visibility = Visibility.Hidden;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // same behavior as pressing the Exit button
            // force the dialog to close
            this.Close();
        }
        /// <summary>
        /// An event handler that handles behavior when the Quit button is clicked -
        /// it closes the dialog.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void QuitButton_Click(object sender, EventArgs e)
        {
            // force the dialog to close
            this.Close();
        }

        #endregion

        #region AutomationPeer
        protected override System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer()
        {
            System.Windows.Automation.Peers.AutomationPeer automation = null;
            // Returning null leaves the window without an automation peer unless the configuration
            // flag is set.
            if (Infrastructure.Configuration.GulliverConfiguration.Instance.IsAutomationRequired)
            {
                automation = base.OnCreateAutomationPeer();
            }

            return automation;
        }
        #endregion

        #region Helper and Functions

        #region Static Constructor

        /// <summary>
        /// Runs once before the first dialog is created, so every instance shares the strings read
        /// here.
        /// </summary>
        static ExceptionDialogBox()
        {
            LoadStrings();
            UtilityFunctions.SetDefaultCursor();
        }

        #endregion

        /// <summary>
        /// Method returns the approximate height of the text for a given
        /// wraptextbox
        /// </summary>
        private int GetHeightofText(string text)
        {
            // split lines in text.
            string[] lineCount = System.Text.RegularExpressions.Regex.Split(text,
                              Environment.NewLine);
            int lineSum = 0;
            foreach (string line in lineCount)
            {
                // Each line's pixel width is divided by the window width less 20 to count how many
                // wrapped rows it takes, and a line narrower than that counts as one row. Example:
                // a 1000-pixel line in the 450-wide window gives 1000 / 430 = 2 after truncation,
                // plus 1, so 3 rows.
                System.Drawing.Size s;
                using (System.Drawing.Font font = new System.Drawing.Font(this.FontFamily.ToString(),
                        (float)this.FontSize))
                {
                    s = System.Windows.Forms.TextRenderer.MeasureText(line, font);
                }
                // Subtracting 20 used to avoid 'border' coverage
                lineSum += (int)(s.Width / (float)(this.Width - 20)) + 1;
            }
            // Rows times (FontSize + 5), plus 5 more; at FontSize 12, three rows give 3 × 17 + 5 =
            // 56. Empty text still splits into one empty line and counts as one row.
            return (int)((lineSum) * (this.FontSize + 5)) + 5;
        }

        /// <summary>
        /// setup form according to parameters provided
        /// </summary>
        /// <param name="severity">exception severity</param>
        /// <param name="exception">instance of  Belridor.Gulliver.Infrastructure.ExceptionFramework.BelridorException </param>
        private void SetupFormBasedOnSeverity(ExceptionSeverity severity,
                                                 BelridorException exception)
        {
            // The incoming severity is stored first, but the Error and Fatal case replaces it with
            // ErrorOrFatal. After setup the property therefore never holds Error or Fatal.
            Exceptionseverity = severity;
            // A severity that matches none of the cases leaves the controls exactly as
            // LoadExceptionDetail set them.
            switch (severity)
            { 
                // in case of fatal and error, 
                // show buttons (details,exit), 
                //BaseMessage + ErrorSeverityTextBox,ExceptionMessageTextBox,
                // ExceptionTextBox
                case ExceptionSeverity.Error:
                // Error and Fatal keep the Exit caption set in LoadExceptionDetail. They show the
                // base message above the user message, with the details pane available.
                case ExceptionSeverity.Fatal:
                {
                    this.ErrorSeverityTextBox.Text = this.BaseExceptionMessage(severity);
                    this.ErrorSeverityTextBox.Visibility = Visibility.Visible;
                    this.ExceptionDetailsTextBox.Text = this.ExceptionDetail(exception);
                    this.DetailsButton.Visibility = Visibility.Visible;
                    this.ExceptionMessageTextBox.Text = this.exceptionMessage;
                    
                    // use the existing code to render FatalOrErrorExceptionDialogDialog
                    this.Exceptionseverity = ExceptionSeverity.ErrorOrFatal;
                    break;
                }

                // in case of information or warning
                // show buttons : only ok
                // BaseMessage+ExceptionMessageTextBox
                case ExceptionSeverity.Information:
                case ExceptionSeverity.Warning:
                // These severities show only the message, in the upper box, with an OK button and
                // no way to open details.
                case ExceptionSeverity.ErrorOrFatal:
                {
                    this.QuitButton.Content = ExceptionDialogBox.buttonTextOk;
                    this.ErrorSeverityTextBox.Text = this.exceptionMessage;
                    this.ExceptionMessageTextBox.Visibility = Visibility.Collapsed;
                    this.DetailsButton.Visibility = Visibility.Collapsed;
                    break;
                }

                // Exitok
                // only ok-button and messagebox with exception details.
                case ExceptionSeverity.ErrorExitApplication:
                {
                    // Shows the message with OK like a warning, but still fills and offers the
                    // details pane.
                    this.QuitButton.Content = ExceptionDialogBox.buttonTextOk;
                    this.ErrorSeverityTextBox.Text = this.exceptionMessage;
                    this.ExceptionMessageTextBox.Visibility = Visibility.Collapsed;

                    this.ExceptionDetailsTextBox.Text = this.ExceptionDetail(exception);
                    this.DetailsButton.Visibility = Visibility.Visible;

                    break;
                }
            }
        }

        /// <summary>
        /// Find the detail of exception depending on if it single or nested one.
        /// </summary>
        /// <param name="exception">The detailed exception containing error message</param>
        /// <returns>the exception detail</returns>
        private string ExceptionDetail(BelridorException exception)
        {
            string targetSite = string.Empty;
            string exceptionMessage = string.Empty;
            string stackTrace = string.Empty;
            // With the standard GetBaseException, an exception without an inner one is its own
            // base, so the base message and stack trace then repeat the outer ones.
            if (exception.GetBaseException() != null)
            {
                Exception baseException = exception.GetBaseException();
                exceptionMessage = baseException.Message;
                if (baseException.TargetSite != null)
                {
                    targetSite = baseException.TargetSite.ToString();
                }
                stackTrace = baseException.StackTrace;
            }
            // Null parts such as a missing TargetSite or InnerException concatenate as empty text
            // and leave blank lines. The inner exception is written through its ToString, which
            // includes its own message and stack trace.
            return exception.Source + Environment.NewLine +
                                                 exception.TargetSite + Environment.NewLine +
                                                 targetSite + Environment.NewLine +
                                                 exceptionMessage + Environment.NewLine +
                                                 exception.InnerException + Environment.NewLine +
                                                 stackTraceSeperator + exception.StackTrace + 
                                                 Environment.NewLine + Environment.NewLine + 
                                                 baseStackTraceSeperator + stackTrace;

        }

        private string BaseExceptionMessage(ExceptionSeverity severity)
        {
            string baseException = string.Empty;
            // Only error-type severities get the fatal base message; every other severity gets an
            // empty string.
            switch (severity)
            {
                case ExceptionSeverity.Error:
                case ExceptionSeverity.Fatal:
                case ExceptionSeverity.ErrorExitApplication:
                case ExceptionSeverity.ErrorOrFatal:
                    {
                        baseException = ExceptionDialogBox.baseExceptionMessageFatal;
                        break;
                    }
            }
            return baseException;
        }
        #endregion

        #region To Load Strings
        /// <summary>
        /// To Load Strings
        /// </summary>
        static void LoadStrings()
        {
            // If any read throws, the catch overwrites all of these with English literals,
            // including ones already read. It sets no title text; the title shown comes from the
            // caption assigned in LoadExceptionDetail.
            try
            {
                IBelridorI18NReader i18NReader = BelridorI18NReader.GetReader();
                IBelridorI18NReaderInstance readerInstance = i18NReader.GetInstance();
                buttonTextExit = readerInstance.GetString(I18NStringKey.ExitApplication);
                buttonTextOk = readerInstance.GetString(I18NStringKey.OKButton);

                buttonTextDetails = readerInstance.GetString(I18NStringKey.Details);
                TitleBarText = readerInstance.GetString(I18NStringKey.ApplicationErrorText);
                stackTraceSeperator = readerInstance.GetString(I18NStringKey.ExceptionStackTraceSeparator);
                baseStackTraceSeperator = readerInstance.GetString(I18NStringKey.ExceptionBaseStackTraceSeparator);
                  baseExceptionMessageFatal = readerInstance.GetString(I18NStringKey.BaseExceptionMessageFatal);
            }
            catch
            {
                // fallback if the string table files are not loaded or found
                // or an exception happens during read/deserialize
                ExceptionDialogBox.buttonTextExit = "Exit";
                ExceptionDialogBox.buttonTextOk = "OK";
                ExceptionDialogBox.buttonTextDetails = "Details";
                ExceptionDialogBox.stackTraceSeperator = "******** Stack Trace *********";
                ExceptionDialogBox.baseStackTraceSeperator = "******** BaseStack Trace *********";
                ExceptionDialogBox.baseExceptionMessageFatal = "Fatal exception occured in the application."
                                                                                        + Environment.NewLine +
                                                               "The application will close immediately.";
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Intialize the details based on exception severity and exception object.
        /// </summary>
        /// <param name="e">Parameter containing the details of exception.</param>
        private void LoadExceptionDetail(ExceptionEventArgs e)
        {
            ExceptionSeverity severity = e.Severity;
            BelridorException exception = e.Exception;

            // Default captions come first; SetupFormBasedOnSeverity later swaps the Exit caption
            // for OK on the severities that only acknowledge.
            this.DetailsButton.Content = ExceptionDialogBox.buttonTextDetails;
            this.QuitButton.Content = ExceptionDialogBox.buttonTextExit;
            this.TitleTextBox.Text = ExceptionDialogBox.TitleBarText;
            DetailsContentControl.Visibility = Visibility.Collapsed;
            ResizeFromEdgeCanvas.Visibility = Visibility.Collapsed;
            // Assigned last, so the caption from the arguments is what the title bar shows.
            this.TitleTextBox.Text = e.MessageBoxCaption;

            // An explicit user message wins. Otherwise the exception's own message is used, unless
            // it is empty and an inner exception exists; then the inner message is shown instead.
            if (e.UserMessage != null)
            {
                this.exceptionMessage = e.UserMessage;
            }
            else
            {
                if (exception.Message.Length == 0 &&
                    exception.InnerException != null)
                {
                    this.exceptionMessage = exception.InnerException.Message;
                }
                else
                {
                    this.exceptionMessage = exception.Message;
                }
            }

            // Severity setup must come before sizing, because sizing checks which text boxes it
            // left visible.
            this.SetupFormBasedOnSeverity(severity, exception);
            const int DetailHeight = 150;
            const int buffer = 12;
            // 150 is the starting height for every severity; the branches below can only raise it.
            this.Height = DetailHeight;

            if (this.ExceptionMessageTextBox.Visibility == Visibility.Visible)
            {
                // Error and Fatal path: the estimated height of the message sets both the text box
                // height and the window height.
                int textHeight = this.GetHeightofText(this.ExceptionMessageTextBox.Text);
                int maxtextheight;

                // check if the estimate of the text height is more than the max height
                // that the textbox can take
                if (textHeight > this.ExceptionMessageTextBox.MaxHeight)
                {
                    // dont increment beyond the max height of the textbox
                    // look if window height needs to change  
                    maxtextheight = (int)this.ExceptionMessageTextBox.MaxHeight + buffer + DetailHeight;
                }
                else
                {
                    // increment just for that many lines
                    this.ExceptionMessageTextBox.Height = textHeight;

                    // look if window height needs to change
                    maxtextheight = textHeight + DetailHeight + buffer;
                }

                // Example at FontSize 12: two rows estimate 39, so the box gets 39 and the window
                // 39 + 150 + 12 = 201. Any estimate over 60 caps the window at 60 + 12 + 150 =
                // 222.
                if (maxtextheight > this.Height)
                {
                    this.Height = maxtextheight;
                }
            }
            else if (this.ErrorSeverityTextBox.Visibility == Visibility.Visible)
            {
                // Used when the message box is collapsed. Unlike the branch above, it adds only
                // the 12 buffer, so text estimated below 138 leaves the height at 150.
                int textHeight = this.GetHeightofText(this.ErrorSeverityTextBox.Text)+ buffer;

                if (textHeight > this.Height)
                {
                    this.Height = textHeight;
                }
            }
        }
    }
}
