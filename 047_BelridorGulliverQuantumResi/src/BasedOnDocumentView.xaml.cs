/*
 * Shows a list of graphical floor plans and keeps its selection in step with input. An item
 * becomes selected as soon as it gains keyboard focus or receives a left mouse press. UIContext is
 * kept in the control's resources under "UIContext" and is set here after InitializeComponent
 * runs.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Interaction logic for BasedOnDocumentView.xaml
    /// </summary>
    public partial class BasedOnDocumentView : UserControl, IView
    {
        public BasedOnDocumentView(UIContext uiContext)
        {
            this.InitializeComponent();
            this.UIContext = uiContext;
        }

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

        /// <summary>
        /// These preview events tunnel down before inner controls handle the input, so focusing or
        /// clicking a control inside an item still selects that item.
        /// </summary>
        private void ListBox_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            (sender as ListBoxItem).IsSelected = true;
        }
        private void ListBox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (sender as ListBoxItem).IsSelected = true;
        }
        #region IView Members
        object IView.DataContext { get { return this.DataContext; } set { this.DataContext = value; } }
        #endregion
    }

}
