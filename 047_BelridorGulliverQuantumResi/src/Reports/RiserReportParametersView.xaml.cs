/*
 * Hosts the riser report parameter controls and keeps the UIContext it is given under the
 * "UIContext" key of the control's own resources, where the IView getter reads it back. The two
 * handlers stop key and mouse events from travelling any further.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for RiserReportParametersView.xaml
    /// </summary>
    public partial class RiserReportParametersView : UserControl, IView
    {
        public RiserReportParametersView(UIContext uiContext)
        {
            InitializeComponent();
            UIContext = uiContext;
        }

        #region IView Members

        public UIContext UIContext
        {
            get
            {
                return this.Resources["UIContext"] as UIContext;
            }
            private set
            {
                this.Resources["UIContext"] = value;
            }
        }


        #endregion

        private void ComboBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                (sender as ComboBox).IsDropDownOpen = false;
            }
            // Every key is marked handled, not only Enter, so a combo box wired to this handler
            // does not react to any other key.
            e.Handled = true;
        }

        private void Handle_MouseClick(object sender, MouseButtonEventArgs e)
        {
            // Marking the click handled stops it from routing on to parent elements.
            e.Handled = true;
        }
    }
}
