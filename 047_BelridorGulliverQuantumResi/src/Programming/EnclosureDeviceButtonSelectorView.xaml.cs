/*
 * Hosts the tab control that switches an enclosure device between its contact-closure inputs and
 * IR buttons, with the view model supplied as DataContext. The constructor stores the UI context
 * and merges the shared Programming/Devices resources before InitializeComponent, so the XAML can
 * resolve them. On Loaded, Alt+Delete is bound to the view model's clear command. Each time the
 * CCI tab content loads, it picks the first input that has no sensors or has a phantom button
 * sensor.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.ModelViews;
using WpfCore = Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
	/// <summary>
	/// Interaction logic for EnclosureDeviceButtonSelectorView.xaml
	/// </summary>
	public partial class EnclosureDeviceButtonSelectorView : UserControl, WpfCore.IView, WpfCore.IUIContextAware
	{
		private KeyBinding clearKeyBinding;

		private EnclosureDeviceButtonSelectorViewModel ViewModel
		{
			get { return DataContext as EnclosureDeviceButtonSelectorViewModel; }
		}

		public EnclosureDeviceButtonSelectorView(WpfCore.UIContext uiContext)
		{
			// Must run before InitializeComponent: the setter puts the context and the shared
			// resource dictionary into Resources, where the loaded XAML looks them up.
			UIContext = uiContext;
			InitializeComponent();
		}

		public WpfCore.UIContext UIContext
		{
			get { return Resources["UIContext"] as WpfCore.UIContext; }
			private set
			{
				Resources["UIContext"] = value;
				var resource = Application.LoadComponent(new System.Uri("Programming/Devices/Resources.xaml", System.UriKind.Relative)) as ResourceDictionary;
				Resources.MergedDictionaries.Add(resource);
			}
		}

		/// <summary>
		/// The explicit implementation lets the framework assign the view model through IView,
		/// forwarding to the ordinary FrameworkElement.DataContext.
		/// </summary>
		object WpfCore.IView.DataContext
		{
			get { return DataContext; }
			set { DataContext = value; }
		}

		/// <summary>
		/// A context menu does not inherit the control's DataContext, so it is set by hand when the
		/// menu loads.
		/// </summary>
		private void ContextMenu_ForDevice_Loaded(object sender, RoutedEventArgs e)
		{
			// Fix up the contextMenu DataContext (as per http://blogs.msdn.com/b/wpfsdk/archive/2008/09/12/elementname-binding-and-contextmenu-issue.aspx)
			((ContextMenu)sender).DataContext = ViewModel;
		}

		/// <summary>
		/// Reads ViewModel, so DataContext must already be an
		/// EnclosureDeviceButtonSelectorViewModel when the control loads; a null DataContext makes
		/// this throw.
		/// </summary>
		private void EnclosureDeviceButtonSelectorView_Loaded(object sender, RoutedEventArgs e)
		{
			// Hookup power-up clearing keybinding
			if (clearKeyBinding != null)
			{
				InputBindings.Remove(clearKeyBinding);
			}
			clearKeyBinding = new KeyBinding(ViewModel.ClearDeviceCustomProgrammingAndEngravingCommand, Key.Delete, ModifierKeys.Alt);
			InputBindings.Add(clearKeyBinding);
		}

		private void CCITabContentControl_Loaded(object sender, RoutedEventArgs e)
		{
			// Autoselect the first programmable CCI IR button
			if (ButtonCCIIRTabControl != null && ButtonCCIIRTabControl.SelectedItem != null && ViewModel.SelectedDeviceSensorConnectionModelViewCollection != null && ((ControlStationDisplayMode)ButtonCCIIRTabControl.SelectedItem) == ControlStationDisplayMode.CCI)
			{
				// An input counts as programmable if it has no sensors or at least one
				// Phantom_Button sensor; for example, [input with one non-phantom sensor, input
				// with no sensors] picks the second.
				var firstCCIButton = ViewModel.SelectedDeviceSensorConnectionModelViewCollection.FirstOrDefault(c => c.SensorModelViewCollection.Count == 0 || c.SensorModelViewCollection.Count(p => p.SensorInfo.SensorTypes == InfoObjects.ModelInfo.SensorTypes.Phantom_Button) > 0);
				if (firstCCIButton != null)
				{
					ViewModel.SelectedProgrammableItem = firstCCIButton;
					// The routed event is marked handled only when an input was actually selected.
					e.Handled = true;
				}
			}
		}
	}
}
