/*
 * Code-behind for the door-sensor timeout view, which keeps its UIContext in the control's
 * "UIContext" resource, set before the XAML loads.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public partial class GPDTimeoutView : UserControl, IView, IUIContextAware
    {
        public GPDTimeoutView(UIContext uiContext)
        {
            this.UIContext = uiContext;
            this.InitializeComponent();
        }
        public UIContext UIContext
        {
            private set
            {
                Resources["UIContext"] = value;
            }
            get
            {
                return Resources["UIContext"] as UIContext;
            }
        }
    }
}
