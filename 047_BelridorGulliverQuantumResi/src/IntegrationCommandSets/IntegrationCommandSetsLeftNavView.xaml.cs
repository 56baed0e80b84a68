/*
 * Code-behind for the side list of command sets. It keeps the UIContext in the control's resources
 * so the XAML can reach it, selects the text of an editable name box when that box loads, and
 * scrolls the selected set into view and focuses it.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.IntegrationCommandSets
{
	/// <summary>
	/// Interaction logic for IntegrationCommandSetsLeftNavView.xaml
	/// </summary>
	public partial class IntegrationCommandSetsLeftNavView : UserControl, IView
	{
		public IntegrationCommandSetsLeftNavView(UIContext uiContext)
		{
			// Assigned before InitializeComponent so that the "UIContext" resource already exists
			// when the XAML loads.
			UIContext = uiContext;

			InitializeComponent();
		}

		public UIContext UIContext
		{
			get { return Resources["UIContext"] as UIContext; }
			private set { Resources["UIContext"] = value; }
		}

		private void EditableIntegrationCommandSetTextBox_Loaded(object sender, RoutedEventArgs e)
		{
			UtilityFunctions.FocusTextBoxWithSelection(sender as TextBox);
		}

		private void IntegrationCommandSet_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Selection changes raised before the control has loaded, such as initial binding, are
			// ignored.
			if (!IsLoaded)
			{
				return;
			}
			var listbox = sender as ListBox;
			if (sender is ListBox)
			{
				UtilityFunctions.ScrollSelectedItemIntoView(listbox);
				if (listbox.SelectedItem != null)
				{
					// The container can be null when the item has no generated container yet, in
					// which case focusing is skipped.
					var currentItemContainer = listbox.ItemContainerGenerator.ContainerFromItem(listbox.SelectedItem);
					if (currentItemContainer != null)
					{
						(currentItemContainer as ListBoxItem).Focus();
					}
				}
			}
		}

		/// <summary>
		/// Explicit IView implementation that forwards to the control's own DataContext.
		/// </summary>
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

	}
}
