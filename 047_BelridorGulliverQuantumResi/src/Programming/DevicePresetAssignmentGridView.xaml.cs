/*
 * Code-behind for the device preset assignment grid. It holds its UIContext in the resource
 * dictionary and exposes DataContext through IView, for the composer that pairs it with
 * DevicePresetAssignmentGridViewModel.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for DevicePresetAssignmentGridView.xaml
    /// </summary>
    public partial class DevicePresetAssignmentGridView : UserControl, IView
    {
        /// <summary>
        /// Initializes an instance of the DevicePresetAssignmentGridView class.
        /// </summary>
        /// <param name="uiContext">UI context of the view.</param>
        public DevicePresetAssignmentGridView(UIContext uiContext)
        {
            // Setting the context first means the "UIContext" resource exists before the markup is
            // loaded.
            this.UIContext = uiContext;
            this.InitializeComponent();
        }

        #region IUIContextAware Members

        /// <summary>
        /// Gets or sets the application specific UI context identifying the view.
        /// </summary>
        public UIContext UIContext
        {
            get
            {
                // The as-cast yields null when no UIContext resource has been stored.
                return this.Resources["UIContext"] as UIContext;
            }
            private set
            {
                this.Resources["UIContext"] = value;
            }
        }

        #endregion

        #region IView Members

        /// <summary>
        /// Explicit interface member that forwards to FrameworkElement.DataContext; setting it is
        /// how the view receives its view model.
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

        #endregion
    }
}
