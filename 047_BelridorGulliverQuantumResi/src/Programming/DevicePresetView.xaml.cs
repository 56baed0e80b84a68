/*
 * Code-behind for the view that DevicePresetBaseViewComposer composes. It stores its UIContext in
 * its resources and passes DataContext through IView.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for DevicePresetView.xaml
    /// </summary>
    public partial class DevicePresetView : UserControl, IView
    {
        #region construction

        /// <summary>
        /// Initializes an instance of the DevicePresetView class.
        /// </summary>
        /// <param name="uiContext">UI context of the view.</param>
        public DevicePresetView(UIContext uiContext)
        {
            // The context is stored before InitializeComponent, so the resource is present while
            // the markup loads.
            this.UIContext = uiContext;
            this.InitializeComponent();
        }
        #endregion

        /// <summary>
        /// Gets or sets the application specific UI context identifying the view.
        /// </summary>
        public UIContext UIContext
        {
            get
            {
                // Null is returned when no UIContext is stored under that key.
                return this.Resources["UIContext"] as UIContext;
            }
            private set
            {
                this.Resources["UIContext"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the ViewModel for this view
        /// </summary>
        object IView.DataContext
        {
            // Explicit IView access reads and writes the control's own DataContext.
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
