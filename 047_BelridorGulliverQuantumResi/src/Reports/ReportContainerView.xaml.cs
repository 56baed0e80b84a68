/*
 * Hosts a single report, keeps the view's UIContext in its resource dictionary so the markup can
 * bind to it, and limits the report column to three fifths of the window width.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for ReportContainerView
    /// </summary>

    public partial class ReportContainerView : System.Windows.Controls.UserControl, IView, IUIContextAware
    {
        public ReportContainerView(UIContext uiContext)
        {
            // Setting the context before InitializeComponent means the resource entry already
            // exists when the markup loads.
            UIContext = uiContext;

            InitializeComponent();
        }

        public UIContext? UIContext
        {
            get => Resources["UIContext"] as UIContext;
            private set => Resources["UIContext"] = value;
        }

        private void ReportContainerView_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // Assumes the view is hosted in a Window. For example, a window 1000 pixels wide
            // limits the column to 600.
            double windowWidth = System.Windows.Window.GetWindow(this)!.ActualWidth;
            double reportMaxWidth = 3 * windowWidth / 5;
            ContentGrid.ColumnDefinitions[0].MaxWidth = reportMaxWidth;
        }
    }
}
