/*
 * Code-behind for the wireless activation password popup. It loads the markup and exposes the
 * control's DataContext through IView, so a view model can be attached.
 */
namespace Belridor.Gulliver.QuantumResi.Activation.ActivateOblaniaDevices.ActivateOblaniaDevicesLeftView.BLEActivationSteps
{
	using System.Windows;
	using System.Windows.Controls;
	using Gulliver.UIFramework.WpfCore;

	/// <summary>
    /// Interaction logic for BleapPasswordPopupView.xaml
    /// </summary>
    public partial class BleapPasswordPopupView : UserControl, IView
	{
		public BleapPasswordPopupView()
        {
            InitializeComponent();
        }
		
		object IView.DataContext { get => base.DataContext; set => base.DataContext = value; }
	}
}
