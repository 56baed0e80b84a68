/*
 * Serves as the outermost report view with an empty root canvas. It keeps the UI context from its
 * constructor in its resource dictionary and exposes DataContext through IView so composers can
 * set it.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Windows.Controls;

    using Belridor.Gulliver.UIFramework.WpfCore;

    /// <summary>
    /// Interaction logic for AreaTemplatesReportView.xaml - [ Outer Most ]
    /// </summary>
    public partial class AreaTemplatesReportView : UserControl, IView, IUIContextAware
    {
        public AreaTemplatesReportView(UIContext uiContext)
        {
            this.InitializeComponent();

            this.UIContext = uiContext;
        }

        public UIContext UIContext
        {
            // Reading the context back from resources yields null when the UIContext entry holds
            // something of another type.
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }

        #region IView Implementation
        object IView.DataContext
        {
            get { return this.DataContext; }
            set { this.DataContext = value; }
        }
        #endregion
    }
}
