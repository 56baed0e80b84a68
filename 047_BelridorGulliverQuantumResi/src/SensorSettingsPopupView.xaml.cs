/*
 * Code-behind for the sensor settings popup. It stores the UI context given at construction in the
 * control's resource dictionary and exposes the WPF DataContext through IView, so a composed view
 * model can be attached.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
using IView = Belridor.Gulliver.UIFramework.WpfCore.IView;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// The view for displaying the Sensor Settings popup.
    /// </summary>
    public sealed partial class SensorSettingsPopupView: UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// initialize the Sensor Settings popup view and assign the Uicontext to the current view instance.
        /// </summary>
        /// <param name="uiContext">
        /// Gets or sets the UIcontext for the current view which is used to initialize the interested events which would handle the 
        /// messages from outside of WPF engine
        /// </param>
        public SensorSettingsPopupView(UIContext uiContext)
        {
            InitializeComponent();
            // In this view the context is stored after InitializeComponent has run.
            UIContext = uiContext;
        }

        /// <summary>
        /// Gets or sets the UIcontext for the current view which is used to initialize the interested events which would handle the 
        /// messages from outside of WPF engine
        /// </summary>
        public UIContext UIContext
        {
            get
            {
                // Returns null when the "UIContext" entry is missing or is not a UIContext.
                return Resources["UIContext"] as UIContext;
            }

            private set
            {
                Resources["UIContext"] = value;
            }
        }

        #region IView Members

        /// <summary>
        /// Explicit IView implementation that forwards both get and set to the control's
        /// DataContext.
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
