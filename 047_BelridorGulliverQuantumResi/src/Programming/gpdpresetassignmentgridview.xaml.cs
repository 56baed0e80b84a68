/*
 * Code-behind for the door-sensor preset assignment grid, which stores its UIContext in the
 * "UIContext" resource before InitializeComponent so the XAML can resolve it.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for GPDPresetAssignmentGridView.xaml
    /// </summary>
    public partial class GPDPresetAssignmentGridView : UserControl, IView, IUIContextAware
    {
        public GPDPresetAssignmentGridView(UIContext uiContext)
        {
            // Set first, because the resource must exist before the XAML loads.
            this.UIContext = uiContext;
            this.InitializeComponent();
        }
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
    }
}
