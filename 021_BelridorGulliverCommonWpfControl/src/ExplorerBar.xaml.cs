/*
 * Hosts a vertical list of ExplorerBarItem groups in the explorerBarItemList list box, ties each
 * group's width to the bar's width, and passes the groups' item events outward with the group
 * attached. Every public add, insert and remove call goes through the private Add and Remove
 * methods. Add binds Width and subscribes to the group's four events, and Remove clears the
 * binding. selectedExplorerBarItem holds the group that last reported a selection, so that
 * selecting in a new group clears the selection in the previous one and the whole bar keeps one
 * selected item.
 */
namespace Belridor.Gulliver.CommonWpfControls
{
	using System;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Windows.Input;

	/// <summary>
	/// Interaction logic for ExplorerBar.xaml.cs
	/// </summary>
	public partial class ExplorerBar : UserControl
	{
		/// <summary>
		/// Group that last reported a selection; it stays null until the first selection is passed
		/// on, and only item_ItemSelected reads or writes it.
		/// </summary>
		private ExplorerBarItem selectedExplorerBarItem = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="ExplorerBar" /> class.
		/// </summary>
		public ExplorerBar()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Occurs when an item is selected in this explorer bar.
		/// </summary>
		public event EventHandler<BarItemSelectedEventArgs> BarItemSelected;

		/// <summary>
		/// Occurs when an item is double clicked in this explorer bar.
		/// </summary>
		public event EventHandler<BarItemSelectedEventArgs> BarItemDoubleClicked;

		/// <summary>
		/// Occurs when an item is KeyUp in this explorer bar.
		/// </summary>
		public event EventHandler<BarItemKeyUpEventArgs> BarItemKeyUp;

		/// <summary>
		/// Occurs when an item is deselected in this explorer bar.
		/// </summary>
		public event EventHandler<BarItemDeselectedEventArgs> BarItemDeselected;

		public void AddItem(ExplorerBarItem item)
		{
			// Appending passes the current count as the insert position, so AddItem and InsertItem
			// share one path.
			this.Add(item, this.explorerBarItemList.Items.Count);
		}

		public void InsertItem(ExplorerBarItem item, int index)
		{
			this.Add(item, index);
		}

		public void RemoveAll()
		{
			// The items are copied into a list first because Remove changes the collection being
			// walked.
			foreach(ExplorerBarItem itm in this.explorerBarItemList.Items.Cast<ExplorerBarItem>().ToList())
			{
				this.Remove(itm);
			}
		}

		public void RemoveItem(ExplorerBarItem item)
		{
			this.Remove(item);
		}

		public void RemoveItemAt(int index)
		{
			// The index must lie inside the list; the group found there is unbound and removed the
			// same way as in RemoveItem.
			this.Remove(this.explorerBarItemList.Items[index] as ExplorerBarItem);
		}

		public ExplorerBarItem GetItem(int index)
		{
			return this.explorerBarItemList.Items[index] as ExplorerBarItem;
		}

		private void Add(ExplorerBarItem item, int index)
		{
			// Each call subscribes the handlers again, so adding the same group twice passes its
			// events on twice.
			this.UpdateBinding(item);
			this.explorerBarItemList.Items.Insert(index, item);
			item.ItemSelected += item_ItemSelected;
			item.ItemDoubleClicked += item_DoubleClicked;
			item.ItemKeyUp += item_ItemKeyUp;
			item.ItemDeselected += item_ItemDeselected;
		}

		private void UpdateBinding(ExplorerBarItem item)
		{
			// Each group's Width follows the bar's ActualWidth through ExplorerBarWidthConverter,
			// so a bar 250 wide gives groups 246 wide.
			Binding widthDependencyBinding = new Binding("ActualWidth");
			widthDependencyBinding.Source = this;
			widthDependencyBinding.Mode = BindingMode.OneWay;
			widthDependencyBinding.Converter = new ExplorerBarWidthConverter();

			item.SetBinding(WidthProperty, widthDependencyBinding);
		}

		private void RemoveBinding(ExplorerBarItem item)
		{
			// Clearing the binding removes the local Width value, so a removed group returns to
			// its default width and no longer follows this bar.
			BindingOperations.ClearBinding(item, WidthProperty);
		}

		private void Remove(ExplorerBarItem item)
		{
			this.RemoveBinding(item);
			this.explorerBarItemList.Items.Remove(item);
			item.ItemSelected -= item_ItemSelected;
			item.ItemDoubleClicked -= item_DoubleClicked;
			item.ItemKeyUp -= item_ItemKeyUp;
			item.ItemDeselected -= item_ItemDeselected;
		}

		private void item_ItemSelected(object sender, ItemSelectedEventArgs e)
		{
			// Tracking of the selected group happens only inside this check, so it runs only while
			// something subscribes to BarItemSelected.
			if(this.BarItemSelected != null)
			{
				// Subscribers hear of the new selection before the old group is cleared; clearing
				// then raises that group's own deselection for its item.
				this.BarItemSelected(this, new BarItemSelectedEventArgs((ExplorerBarItem)sender, e.Item));

				// A new selection inside the same group needs no clearing, because that group's
				// list box already replaces its own selection.
				if(this.selectedExplorerBarItem != (ExplorerBarItem)sender)
				{
					if(this.selectedExplorerBarItem != null)
					{
						this.selectedExplorerBarItem.SelectItem(-1);
					}
					this.selectedExplorerBarItem = (ExplorerBarItem)sender;
				}
			}
		}

		private void item_ItemDeselected(object sender, ItemDeselectedEventArgs e)
		{
			if(this.BarItemDeselected != null)
			{
				this.BarItemDeselected(this, new BarItemDeselectedEventArgs((ExplorerBarItem)sender, e.Item));
			}
		}

		private void item_DoubleClicked(object sender, ItemSelectedEventArgs e)
		{
			if(this.BarItemDoubleClicked != null)
			{
				this.BarItemDoubleClicked(this, new BarItemSelectedEventArgs((ExplorerBarItem)sender, e.Item));
			}

		}

		private void item_ItemKeyUp(object sender, ItemKeyEventArgs e)
		{
			if(this.BarItemKeyUp != null)
			{
				// The original key data is copied into a new argument object that also names the
				// group and the item.
				this.BarItemKeyUp(this, new BarItemKeyUpEventArgs((ExplorerBarItem)sender, e.Item, e.KeyboardDevice, e.InputSource, e.Timestamp, e.Key));
			}
		}
	}
}
