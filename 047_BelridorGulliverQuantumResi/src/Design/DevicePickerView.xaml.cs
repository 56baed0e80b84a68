/*
 * Code-behind for the device picker panel. The constructor puts the UIContext into Resources,
 * merges the shared design resources and subscribes to selection events for that context. The
 * hasNameChanged flag links the selection handler to the name box's TextChanged and LostFocus
 * handlers. Key handlers stop Enter and arrow keys from reaching the search box and a filter combo
 * box, and Enter in the name box moves focus down. Loaded publishes a DevicePickerLoaded message,
 * and Unloaded runs the view model's close command.
 */
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design
{
	/// <summary>
	/// Interaction logic for DevicePickerView.xaml
	/// </summary>
	public partial class DevicePickerView : UserControl, IView, IUIContextAware
	{
		public DevicePickerView(UIContext uiContext)
		{
			// This runs before InitializeComponent, so the context and the merged design resources
			// are already in Resources while the markup loads.
			UIContext = uiContext;
			this.InitializeComponent();
			this.ConfigureEvents();
		}

		public UIContext UIContext
		{
			get
			{
				return Resources["UIContext"] as UIContext;
			}
			// Each call also loads Design/Resources.xaml and appends it as a merged dictionary, so
			// it should run once; here only the constructor calls it.
			private set
			{
				Resources["UIContext"] = value;
				ResourceDictionary resourceDictionary = Application.LoadComponent(new Uri("Design/Resources.xaml", UriKind.Relative)) as ResourceDictionary;
				this.Resources.MergedDictionaries.Add(resourceDictionary);
			}
		}

		object IView.DataContext
		{
			get
			{
				return base.DataContext;
			}
			set
			{
				base.DataContext = value;
			}
		}

		/// <summary>
		/// Starts true and is set back to true on every device bucket selection. The first
		/// unfocused TextChanged or the first LostFocus clears it.
		/// </summary>
		private bool hasNameChanged = true;

		private void ConfigureEvents()
		{
			// The filter passes only events whose UIContext matches this view and whose data is a
			// DeviceBucketModelView.
			Singleton<ServiceLocator>.Instance.GetEventMessenger().SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>
				(this, SelectedDeviceChanged, args => ((UIEventArgs<object>)args).UIContext == UIContext && ((UIEventArgs<object>)args).Data is DeviceBucketModelView, true);
		}

		private void SelectedDeviceChanged(UIEventArgs eventArgs)
		{
			hasNameChanged = true;
		}

		private void SelectedDeviceBucketNameTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Text that changes while the box is unfocused, such as a name replaced after a
			// selection, clears the flag. Typing while focused leaves it set.
			if (hasNameChanged && !(sender as TextBox).IsFocused)
			{
				hasNameChanged = false;
			}
		}

		private void SelectedDeviceBucketNameTextBoxInEditMode_GotFocus(object sender, RoutedEventArgs e)
		{
			UtilityFunctions.FocusTextBoxWithSelection(sender as TextBox);
		}

		private void SelectedDeviceBucketNameTextBoxInEditMode_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			var textBox = sender as TextBox;

			// If the box is unfocused, the first click focuses it with its text selected. Marking
			// the event handled keeps the click from reaching the box.
			if (!textBox.IsFocused)
			{
				UtilityFunctions.FocusTextBoxWithSelection(textBox);
				e.Handled = true;
			}
		}

		private void SelectedDeviceBucketNameTextBoxInEditMode_LostFocus(object sender, RoutedEventArgs e)
		{
			// Once the flag is cleared, leaving the box drops any text selection.
			if ((sender as TextBox).IsVisible)
			{
				if (hasNameChanged)
				{
					hasNameChanged = false;
				}
				else
				{
					(sender as TextBox).SelectionLength = 0;
				}
			}
		}

		/// <summary>
		/// XAML wires this to both PreviewKeyDown and PreviewKeyUp, so Enter is swallowed in both
		/// phases. Other keys pass through.
		/// </summary>
		private void DevicePickerSearchBox_KeyPressed(object sender, KeyEventArgs e)
		{
			if(e.Key == Key.Enter)
			{
				e.Handled = true;
				return;
			}
		}
		private void SelectedDeviceBucketNameTextBoxInEditMode_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if(e.Key== Key.Enter)
			{
				// Enter moves keyboard focus to the next element downward instead of reaching the
				// box.
				TraversalRequest focusNavDirection = new TraversalRequest(FocusNavigationDirection.Down);
				var elm = (Keyboard.FocusedElement as UIElement);
				if (elm != null)
				{
					elm.MoveFocus(focusNavDirection);
				}
				e.Handled = true;
			}
		}
		private void OnFilterComboBoxPreviewKeyDown(object sender, KeyEventArgs e)
		{
			var comboBox = sender as ComboBox;
			if (comboBox == null)
			{
				return;
			}
			// While the combo box is closed, arrow keys are consumed so they cannot step through
			// its items. While it is open, only Enter is stopped.
			if (!comboBox.IsDropDownOpen)
			{
				if (e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Left || e.Key == Key.Right)
				{
					e.Handled = true;
					return;
				}
			}
			else
			{
				if (e.Key == Key.Enter)
				{
					e.Handled = true;
				}
			}
		}
		private void DevicePicker_Unloaded(object sender, RoutedEventArgs e)
		{
			// Nothing runs if the DataContext is not a DevicePickerViewModel.
			if (this.DataContext is DevicePickerViewModel)
			{
				(this.DataContext as DevicePickerViewModel).CloseDevicePickerCommand.Execute(null);
			}
		}

		/// <summary>
		/// The ListBoxItem style wires GotFocus here and Selected to SelectListBoxItem. Focusing an
		/// item selects it, and that selection then scrolls it into view.
		/// </summary>
		private void FocusListBoxItem(object sender, RoutedEventArgs e)
		{
			var item = sender as ListBoxItem;
			if (item != null)
			{
				item.IsSelected = true;
			}
		}

		private void SelectListBoxItem(object sender, RoutedEventArgs e)
		{
			var item = sender as ListBoxItem;
			if (item != null)
			{
				item.BringIntoView();
			}
		}

		private void DevicePicker_Loaded(object sender, RoutedEventArgs e)
		{
			// Tells listeners that share this UIContext that the picker has loaded.
			UICommunicationEventArgs args = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.DevicePickerLoaded);
			Singleton<ServiceLocator>.Instance.GetEventMessenger().PublishUICommunicationEvent<UICommunicationEvent>(args);
		}
	}
}
