/*
 * Hosts the sensor data logging tree and its Expand All and Collapse All links, and exposes the
 * view through IView and IUIContextAware. The UI context is kept in the control's resource
 * dictionary under the key "UIContext", not in a field.
 */
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi
{
    using Belridor.Gulliver.UIFramework.WpfCore;

    /// <summary>
    /// Interaction logic for SensorDataLoggingView.xaml
    /// </summary>
    public partial class SensorDataLoggingView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SensorDataLoggingView"/> class.
        /// </summary>
        /// <param name="uiContext">The UI context.</param>
        public SensorDataLoggingView(UIContext uiContext)
        {
            // The context is stored before InitializeComponent runs, so the "UIContext" resource
            // already exists when the markup is loaded.
            UIContext = uiContext;
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the UI context.
        /// </summary>
        public UIContext UIContext
        {
            get
            {
                // The "as" cast returns null if the resource is missing or holds something other
                // than a UIContext.
                return this.Resources["UIContext"] as UIContext;
            }

            private set
            {
                Resources["UIContext"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the data context.
        /// </summary>
        object IView.DataContext
        {
            get
            {
                // This explicit IView member forwards to the element's own DataContext, so the
                // XAML bindings resolve against whatever is assigned through IView.
                return this.DataContext;
            }

            set
            {
                DataContext = value;
            }
        }
    }
}
