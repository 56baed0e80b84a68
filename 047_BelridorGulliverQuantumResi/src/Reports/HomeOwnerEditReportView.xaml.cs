/*
 * WPF user control that hosts the homeowner edits report; the UI context is kept in its Resources
 * under "UIContext".
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for HomeOwnerEditReportView.xaml
    /// </summary>
    public partial class HomeOwnerEditReportView : UserControl, IView
    {
        public HomeOwnerEditReportView(UIContext uiContext)
        {
            // Stored before InitializeComponent, the reverse of the title block view's order.
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }
    }
}
