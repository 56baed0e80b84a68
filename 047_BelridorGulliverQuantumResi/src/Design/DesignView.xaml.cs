/*
 * Hosts the design workspace layout and keeps its UIContext in the control's resources under the
 * key "UIContext".
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for DesignView.xaml
    /// </summary>
    public partial class DesignView : UserControl, IView, IUIContextAware
    {
        public DesignView(UIContext uiContext)
        {
            // Set before InitializeComponent so the resource is already present when the markup
            // loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            // Returns null if the entry is missing or is not a UIContext.
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }
    }
}
