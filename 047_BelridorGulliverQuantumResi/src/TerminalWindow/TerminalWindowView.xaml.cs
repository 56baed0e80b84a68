/*
 * Code-behind for the terminal view: it keeps the console text scrolled to its newest line and
 * blocks any typed character that is not a digit.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    /// <summary>
    /// Interaction logic for TerminalWindowView.xaml
    /// </summary>
    public partial class TerminalWindowView : UserControl, IView, IUIContextAware
    {
        #region Constructor

        /// <summary>
        /// The context is stored before InitializeComponent so that it is already in Resources when
        /// the XAML loads.
        /// </summary>
        public TerminalWindowView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        #endregion

        #region IView Members

        /// <summary>
        /// The context is kept in the control's Resources under the key UIContext rather than in a
        /// field.
        /// </summary>
        public UIContext UIContext
        {
            get
            {
                return Resources["UIContext"] as UIContext;
            }
            private set
            {
                Resources["UIContext"] = value;
            }
        }

        object IView.DataContext
        {
            get
            {
                return base.DataContext;
            }
            set
            {
                base.DataContext = value;
            }
        }

        #endregion

        #region Event Handler Methods
        private void txtConsoleText_TextChanged(object sender, TextChangedEventArgs e)
        {
            txtConsoleText.ScrollToEnd();
        }

        /// <summary>
        /// Any run of non-digit characters marks the input as handled, which stops it from being
        /// entered; e.g. 5 passes, while a minus sign or a decimal point is rejected.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new(@"[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        #endregion
    }
}
