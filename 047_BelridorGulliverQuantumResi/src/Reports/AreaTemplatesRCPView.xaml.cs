/*
 * Hosts the ceiling plan canvas and keeps the UI context given at construction in its resource
 * dictionary. The explicit IView.DataContext lets composers set the binding source through the
 * interface.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Windows.Controls;

    using Belridor.Gulliver.UIFramework.WpfCore;

    /// <summary>
    /// Interaction logic for AreaTemplatesRCPView.xaml - [ Inner Most ]
    /// </summary>
    public partial class AreaTemplatesRCPView : UserControl, IView, IUIContextAware
    {

        public AreaTemplatesRCPView(UIContext uiContext)
        {
            this.InitializeComponent();

            this.UIContext = uiContext;
        }

        public UIContext UIContext
        {
            // The context is stored under the resource key UIContext so resource lookups can reach
            // it, and the getter yields null if that entry holds anything other than a UIContext.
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
