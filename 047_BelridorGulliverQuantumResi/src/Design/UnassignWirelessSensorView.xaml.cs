/*
 * Code-behind for the popup that unassigns wireless sensors. It stores the UI context in the
 * control's resources before the markup loads and closes the popup through the view model when the
 * control is unloaded. It also exposes DataContext through IView.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for UnassignWirelessSensorView.xaml
    /// </summary>
    public partial class UnassignWirelessSensorView : UserControl, IView, IUIContextAware
    {
        #region Constructor
        /// <summary>
        /// UIContext is stored before InitializeComponent, so the "UIContext" resource entry
        /// already exists when the markup is loaded.
        /// </summary>
        public UnassignWirelessSensorView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }
        private void UnAssignWirelessSensor_UnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Unloading runs the same close command as the Cancel button, so the popup closes
            // however the view leaves the tree; a data context of any other type is ignored.
            if (DataContext is UnassignWirelessSensorViewModel)
            {
                (DataContext as UnassignWirelessSensorViewModel).CloseUnAssignPopupCommand.Execute(null);
            }
        }
        #endregion

        #region Resources
        /// <summary>
        /// Backed by the resource dictionary, so the value is visible to anything that resolves
        /// "UIContext" from this control's resources.
        /// </summary>
        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }
        #endregion
      
        #region IView Members
        object IView.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }
        #endregion

    }
}
