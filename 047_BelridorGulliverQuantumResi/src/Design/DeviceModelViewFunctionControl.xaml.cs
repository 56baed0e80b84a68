/*
 * Code-behind for a user control that exposes a single bindable dependency property,
 * SelectedDeviceModelView, typed as DeviceModelViewBase. The host sets or binds it, and the markup
 * loaded by InitializeComponent can bind to it.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for DeviceModelViewFunctionControl.xaml
    /// </summary>
    public partial class DeviceModelViewFunctionControl : UserControl
    {
        /// <summary>
        /// Registered with null as the default, so nothing is selected until a host supplies a
        /// value.
        /// </summary>
        public static readonly DependencyProperty SelectedDeviceModelViewProperty =
                   DependencyProperty.Register(
                       "SelectedDeviceModelView",
                       typeof(DeviceModelViewBase),
                       typeof(DeviceModelViewFunctionControl),
                       new UIPropertyMetadata(null));
        public DeviceModelViewBase SelectedDeviceModelView
        {
            get
            {
                return (DeviceModelViewBase)GetValue(SelectedDeviceModelViewProperty);
            }
            set
            {
                SetValue(SelectedDeviceModelViewProperty, value);
            }
        }

        public DeviceModelViewFunctionControl()
        {
            InitializeComponent();
        }  
    }
}
