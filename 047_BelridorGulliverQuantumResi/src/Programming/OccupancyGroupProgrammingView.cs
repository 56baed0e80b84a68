/*
 * Hosts the occupancy group programming layout as a WPF user control that exposes its UI context
 * and data context to the view framework.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public partial class OccupancyGroupProgrammingView : UserControl, IView, IUIContextAware
    {
        public OccupancyGroupProgrammingView(UIContext uiContext)
        {
            // Stored before InitializeComponent so the UIContext resource already exists when the
            // markup loads.
            this.UIContext = uiContext;
            this.InitializeComponent();
        }

        public UIContext UIContext
        {
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }

        object IView.DataContext
        {
            get
            {
                return this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }
    }
}
