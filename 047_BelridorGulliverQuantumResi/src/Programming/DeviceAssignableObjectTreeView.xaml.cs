/*
 * Code-behind for the device assignable-object tree. It keeps the view's UIContext in its own
 * resource dictionary and exposes its DataContext through IView, so a composer can attach a view
 * model.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// A user control that will be shown when a list items and a device
    /// are selected in the hierarchy tree.
    /// </summary>
    public partial class DeviceAssignableObjectTreeView : UserControl, IView
	{
        /// <summary>
        /// Initializes a new instance of the DeviceAssignableObjectTreeView class.
        /// </summary>
        /// <param name="uiContext">UI context of the view.</param>
        public DeviceAssignableObjectTreeView(UIContext uiContext)
		{
            // The context is stored before InitializeComponent, so the "UIContext" resource is
            // already in place when the markup loads.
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
                // Returns null if the resource is missing or is not a UIContext.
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
        /// Gets or sets the view model for the view
        /// </summary>
        object IView.DataContext
        {
            // Explicit IView implementation that forwards to the control's own
            // FrameworkElement.DataContext, so both names read and write the same value.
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
