/*
 * Code-behind for the device link summary: loads the XAML, routes the IView data context to the
 * element's own DataContext, and stops clicks on a processor name from travelling further up the
 * element tree.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    using System.Windows.Controls;
    using System.Windows.Input;
    using Belridor.Gulliver.UIFramework.WpfCore;

    /// <summary>
    /// Code behind file for <see cref="DeviceLinkSummaryView"/> class
    /// </summary>
    public partial class DeviceLinkSummaryView : UserControl, IView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceLinkSummaryView" /> class.
        /// </summary>
        public DeviceLinkSummaryView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the data context of the view.
        /// </summary>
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

        /// <summary>
        /// Marking the event handled ends its routing here, so parent elements never receive this
        /// mouse button press.
        /// </summary>
        private void OnClickOnProcessorName(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
    }
}
