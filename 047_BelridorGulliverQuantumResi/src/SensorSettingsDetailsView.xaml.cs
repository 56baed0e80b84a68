/*
 * Code-behind for the sensor settings details control. It keeps the UI context passed at
 * construction in its resource dictionary and exposes its WPF DataContext through IView, so the
 * framework can assign a view model.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
using IView = Belridor.Gulliver.UIFramework.WpfCore.IView;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// user controller for the Sensor Settings details used to modify the localized sensor settings or reset to parent settings.
    /// </summary>
    public partial class SensorSettingsDetailsView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// View constructor, assigne the UI context to the current view
        /// </summary>
        /// <param name="uiContext">ui context</param>
        public SensorSettingsDetailsView(UIContext uiContext)
        {
            // The context is put into Resources before InitializeComponent builds the XAML
            // content.
            UIContext = uiContext;
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the UIcontext for the current view which is used to initialize the interested events which would handle the 
        /// messages from outside of WPF engine
        /// </summary>
        public UIContext UIContext
        {
            get
            {
                // Reads the context back from the "UIContext" resource key, returning null if the
                // entry is missing or of another type.
                return Resources["UIContext"] as UIContext;
            }
            private set
            {
                Resources["UIContext"] = value;
            }
        }

        #region IView Members
        /// <summary>
        /// Explicit IView implementation that forwards to the control's own DataContext, so setting
        /// it through IView rebinds the XAML.
        /// </summary>
        object IView.DataContext
        {
            get
            {
                return DataContext;
            }
            set
            {
                DataContext = value;
            }
        }
        #endregion
    }
}
