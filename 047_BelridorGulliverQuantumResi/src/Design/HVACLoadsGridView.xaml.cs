/*
 * Code-behind for the HVAC loads grid view; it keeps its UI context as a XAML resource.
 */
using System.Windows.Controls;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public sealed partial class HvacLoadsGridView : UserControl,IUIContextAware,IView
    {        
        public HvacLoadsGridView(UIContext uiContext)
        {
            // Stored before InitializeComponent so the UIContext resource already exists when the
            // markup loads.
            UIContext = uiContext;
            InitializeComponent();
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
    }
}
