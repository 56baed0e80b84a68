/*
 * Code-behind for the device location properties panel. It exposes Orientation, which defaults to
 * Vertical, and SelectedDevice as dependency properties for bindings. A combo box lost-focus
 * handler re-reads the bound selection from its source.
 */
using Belridor.Gulliver.ModelViews;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media.Animation;


namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for DeviceLocationPropertiesControl.xaml
    /// </summary>
    public partial class DeviceLocationPropertiesControl : UserControl
    {
        public DeviceLocationPropertiesControl()
        {
            InitializeComponent();
        }

        #region Dependency Properties

        #region Orientation
        /// <summary>
        /// System.Windows.Controls.Orientation; bindings in the markup can read it to lay out the
        /// panel.
        /// </summary>
        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Orientation.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(DeviceLocationPropertiesControl), new PropertyMetadata(Orientation.Vertical));
        #endregion

        #region SelectedDevice

        public DeviceModelViewBase SelectedDevice
        {
            get { return (DeviceModelViewBase)GetValue(SelectedDeviceProperty); }
            set { SetValue(SelectedDeviceProperty, value); }
        }

        /// <summary>
        /// Null until a device is bound.
        /// </summary>
        public static readonly DependencyProperty SelectedDeviceProperty =
            DependencyProperty.Register("SelectedDevice", typeof(DeviceModelViewBase), typeof(DeviceLocationPropertiesControl), new PropertyMetadata(null));
        #endregion

        #endregion

        #region Private Event Handlers

        /// <summary>
        /// UpdateTarget copies the source value back into SelectedItem, dropping any selection that
        /// never reached the source. The sender must be a ComboBox whose SelectedItem is
        /// data-bound; otherwise the cast throws or the null binding expression throws on
        /// UpdateTarget.
        /// </summary>
        private void ComboBox_LostFocus(object sender, RoutedEventArgs e)
        {
            BindingExpression exp;
            exp = BindingOperations.GetBindingExpression((ComboBox)sender, Selector.SelectedItemProperty);
            exp.UpdateTarget();
        }

        #endregion
    }
}
