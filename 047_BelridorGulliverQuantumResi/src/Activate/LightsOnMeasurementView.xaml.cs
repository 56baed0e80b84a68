/*
 * Hosts the lights-on measurement page; it keeps its UIContext in the control's resources and
 * exposes the WPF DataContext through IView.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// Interaction logic for LightsOnMeasurementView.xaml
    /// </summary>
    public partial class LightsOnMeasurementView : UserControl, IView, IUIContextAware
    {
        public LightsOnMeasurementView(UIContext uiContext)
        {
            // Stored before InitializeComponent, so the "UIContext" resource already exists while
            // the markup loads.
            this.UIContext = uiContext;

            this.InitializeComponent();
        }

        public UIContext UIContext
        {
            get
            {
                // Reads back from Resources; `as` yields null if the entry is missing or of
                // another type.
                return this.Resources["UIContext"] as UIContext;
            }

            private set
            {
                this.Resources["UIContext"] = value;
            }
        }

        /// <summary>
        /// Explicit IView member that forwards to the WPF DataContext, so the framework can bind a
        /// view model without knowing the control type.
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
