/*
 * Code-behind for the subsystem list: it stores the UIContext, keeps the selected list item
 * scrolled into view and focused, and selects all text in an editable subsystem name box when it
 * loads.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Design
{
	public partial class SubsystemLeftView : UserControl, IView, IUIContextAware
	{
		public SubsystemLeftView(UIContext uiContext)
		{
			this.UIContext = uiContext;
			this.InitializeComponent();
		}

		public UIContext UIContext
		{
			get
			{
				return this.Resources["UIContext"] as UIContext;
			}
			private set
			{
				this.Resources["UIContext"] = value;
			}
		}


		private void RoomTextBox_Loaded(object sender, RoutedEventArgs e)
		{
			UtilityFunctions.FocusTextBoxWithSelection((TextBox)sender);
		}

		private void SubsystemList_Loaded(object sender, RoutedEventArgs e)
		{
			// Reuses the selection handler, which ignores its event arguments, so an item already
			// selected before loading is also scrolled into view.
			SubsystemList_SelectionChanged(sender, null);
		}

		private void SubsystemList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var subsystemList = sender as ListBox;
			if(subsystemList != null)
			{
				UtilityFunctions.ScrollSelectedItemIntoView(subsystemList);
			}
		}
		private void EditableSubsystemTextBox_Loaded(object sender, RoutedEventArgs e)
		{
			UtilityFunctions.FocusTextBoxWithSelection((TextBox)sender);
		}

		private void FocusListBoxItem(object sender, RoutedEventArgs e)
		{
			// Focus and BringIntoView act on the item that raised Selected, found through
			// e.Source.
			if (e.Source is ListBoxItem listBoxitem)
			{
				listBoxitem.Focus();
				listBoxitem.BringIntoView();
			}
		}
	}
}
