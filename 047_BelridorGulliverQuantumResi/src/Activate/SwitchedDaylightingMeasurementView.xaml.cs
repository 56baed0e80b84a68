/*
 * Hosts the switched-daylighting measurement page; it keeps its UIContext in the control's
 * resources and exposes the WPF DataContext through IView.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// Interaction logic for SwitchedDaylightingMeasurementView.xaml
    /// </summary>
    public partial class SwitchedDaylightingMeasurementView : UserControl, IView, IUIContextAware
    {
        public SwitchedDaylightingMeasurementView(UIContext uiContext)
        {
            // Set before InitializeComponent, so the "UIContext" resource is present while the
            // markup loads.
            this.UIContext = uiContext;

            this.InitializeComponent();
        }

        public UIContext UIContext
        {
            get
            {
                // Backed by the Resources dictionary, not by a field; the getter returns null if
                // the entry is missing or of another type.
                return this.Resources["UIContext"] as UIContext;
            }

            private set
            {
                this.Resources["UIContext"] = value;
            }
        }

        /// <summary>
        /// Explicit IView member that forwards to the control's own DataContext.
        /// </summary>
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
