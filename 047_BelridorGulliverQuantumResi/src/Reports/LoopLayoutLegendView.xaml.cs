/*
 * Code-behind for the loop layout legend view; it only builds the XAML content and stores the
 * given UI context in Resources under the UIContext key for lookup.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public partial class LoopLayoutLegendView : UserControl, IView, IUIContextAware
    {
        public LoopLayoutLegendView(UIContext uiContext)
        {
            this.InitializeComponent();
            this.UIContext = uiContext;
        }

        public UIContext UIContext
        {
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }
    }
}
