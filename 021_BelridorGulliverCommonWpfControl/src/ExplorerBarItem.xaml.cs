/*
 * Implements one collapsible group of the explorer bar: a header TextBlock bound to HeaderName
 * sits above a ListView of ExplorerItem entries. The control sets its own Height instead of
 * relying on layout. Height is the actual height of the header row plus the summed heights of the
 * realized item containers. It is recomputed when items load, unload or resize, when the width
 * changes, and when the header is clicked to expand or collapse. Selection changes are coloured
 * here and raised as ItemSelected and ItemDeselected, while double-clicks and key releases are
 * raised with the list's current selection.
 */
namespace Belridor.Gulliver.CommonWpfControls
{
	using System;
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Windows.Input;
	using System.Windows.Media;

	/// <summary>
	/// Class reperesents an item in explorer bar.
	/// </summary>
	public partial class ExplorerBarItem : UserControl, INotifyPropertyChanged
	{
		/// <summary>
		/// Header text shown until HeaderName is set.
		/// </summary>
		private string headerName = "Items";
		/// <summary>
		/// Groups start expanded; Expand and Collapse keep this flag in step with the Height they
		/// set.
		/// </summary>
		private bool isExpanded = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="ExplorerBarItem" /> class.
		/// </summary>
		public ExplorerBarItem()
		{
			this.InitializeComponent();

			this.Loaded += new RoutedEventHandler(this.ExplorerBarItem_Loaded);
			this.SizeChanged += new SizeChangedEventHandler(this.ExplorerBarItem_SizeChanged);
			this.itemsList.SelectionChanged += new SelectionChangedEventHandler(this.itemsList_SelectionChanged);
			this.itemsList.MouseDoubleClick += new MouseButtonEventHandler(this.itemsList_MouseDoubleClick);
			this.itemsList.KeyUp += new KeyEventHandler(this.itemsList_KeyUp);

			// The header binding uses this object as its source, so header changes reach the
			// TextBlock through the PropertyChanged event that HeaderName raises.
			this.UpdateBinding();
		}

		/// <summary>
		/// Fired when a property on this object has been changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Occurs when an item in this group has been selected.
		/// </summary>
		public event EventHandler<ItemSelectedEventArgs> ItemSelected;

		/// <summary>
		/// Occurs when an item in this group has been double clicked.
		/// </summary>
		public event EventHandler<ItemSelectedEventArgs> ItemDoubleClicked;

		/// <summary>
		/// Occurs when a key is released on an item in this group.
		/// </summary>
		public event EventHandler<ItemKeyEventArgs> ItemKeyUp;

		/// <summary>
		/// Occurs when an item in this group has been deselected.
		/// </summary>
		public event EventHandler<ItemDeselectedEventArgs> ItemDeselected;

		public string HeaderName
		{
			get
			{
				return this.headerName;
			}
			set
			{
				this.headerName = value;
				// The header row is sized Auto, so layout is refreshed and Height is recomputed
				// for the current expanded or collapsed state.
				this.PropertyHasChanged("HeaderName");

				this.UpdateLayoutOnWidthChange();
			}
		}

		/// <summary>
		/// Null when nothing is selected.
		/// </summary>
		public ExplorerItem SelectedItem
		{
			get
			{
				return this.itemsList.SelectedItem as ExplorerItem;
			}
		}

		/// <summary>
		/// Gives direct access to the list's items; adding through this collection skips Expand and
		/// leaves Group unset.
		/// </summary>
		public ItemCollection Items
		{
			get
			{
				return this.itemsList.Items;
			}
		}

		public ExplorerItem AddItem(string itemName, object item)
		{
			ExplorerItem explorerItem = new ExplorerItem(itemName, item);
			// Expand runs before the new item has a container, so the item's height is counted
			// later, when its TextBlock loads.
			this.Expand();
			explorerItem.Group = this;
			this.itemsList.Items.Add(explorerItem);
			return explorerItem;
		}

		public void AddItem(ExplorerItem explorerItem)
		{
			this.Expand();
			explorerItem.Group = this;
			this.itemsList.Items.Add(explorerItem);
		}

		public ExplorerItem InsertItem(string itemName, object item, int index)
		{
			ExplorerItem explorerItem = new ExplorerItem(itemName, item);
			this.Expand();
			explorerItem.Group = this;
			this.itemsList.Items.Insert(index, explorerItem);
			return explorerItem;
		}

		public void InsertItem(ExplorerItem explorerItem, int index)
		{
			this.Expand();
			explorerItem.Group = this;
			this.itemsList.Items.Insert(index, explorerItem);
		}

		public void RemoveAll()
		{
			// Clearing neither expands the group nor recomputes Height here; Height is left to the
			// unload handlers of the item templates.
			this.itemsList.Items.Clear();
		}

		public void RemoveItem(ExplorerItem explorerItem)
		{
			this.Expand();

			// Removing an item that is not in the list changes nothing, though the group is still
			// expanded.
			if(this.itemsList.Items.Contains(explorerItem))
			{
				this.itemsList.Items.Remove(explorerItem);
			}
		}

		public void RemoveItem(int itemIndex)
		{
			this.Expand();
			// RemoveAt throws for an index outside the list.
			this.itemsList.Items.RemoveAt(itemIndex);
		}

		public void SelectItem(int index)
		{
			// An index of -1 clears the selection, which raises ItemDeselected for the item that
			// was selected; ExplorerBar uses this to keep one selection across all groups.
			this.itemsList.SelectedIndex = index;
		}

		private void PropertyHasChanged(string propertyName)
		{
			if(this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		private void UpdateBinding()
		{
			Binding headerDependencyBinding = new Binding("HeaderName");
			headerDependencyBinding.Source = this;
			headerDependencyBinding.Mode = BindingMode.OneWay;
			this.txtBarHeader.SetBinding(TextBlock.TextProperty, headerDependencyBinding);
		}

		private double GetItemsHeight()
		{
			double height = 0;
			double itemHeight = 0;

			// Only realized containers add to the total; an item without a generated ListViewItem
			// counts as 0.
			for(int i = 0; i < this.itemsList.Items.Count; i++)
			{
				ListViewItem lvi = this.itemsList.ItemContainerGenerator.ContainerFromIndex(i) as ListViewItem;

				if(lvi != null)
				{
					itemHeight = lvi.ActualHeight;
				}
				else
				{
					itemHeight = 0;
				}

				height += itemHeight;
			}

			// The sum has 6 added to it, so three realized items 20 high each give 66.
			return height + 6;
		}

		private void UpdateLayoutOnWidthChange()
		{
			// Layout is forced first so the Auto header row reports a current ActualHeight.
			this.txtBarHeader.UpdateLayout();

			if(this.isExpanded)
			{
				this.Expand();
			}
			else
			{
				this.Collapse();
			}
		}

		private void Expand()
		{
			// For example, a header row 24 high and items summing to 66 give a Height of 90.
			this.Height = this.parentGrid.RowDefinitions[0].ActualHeight + this.GetItemsHeight();
			this.isExpanded = true;
		}

		private void Collapse()
		{
			// When collapsed, Height equals the header row's height, so only the header stays
			// visible.
			this.Height = this.parentGrid.RowDefinitions[0].ActualHeight;
			this.isExpanded = false;
		}

		// Applies the given brush  to the ExplorerItem's StackPanel's background
		private void SetBackColor(ListViewItem item, System.Windows.Media.Brush brush)
		{
			if(item == null)
			{
				return;
			}

			// The panel is looked up by name inside the container's generated template; a
			// container without that panel is skipped.
			StackPanel panel = Utilities.GetFrameworkElementByName<StackPanel>(item, "stackPanel");
			if(panel == null)
			{
				return;
			}

			panel.Background = brush;
		}

		private void barHeader_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if(this.isExpanded)
			{
				this.Collapse();
			}
			else
			{
				this.Expand();
			}
		}

		private void txtItemName_Loaded(object sender, RoutedEventArgs e)
		{
            // Runs as each item template loads, so newly added items are counted; unlike the other
            // item handlers, it sets the expanded height without checking isExpanded.
            this.Height = this.parentGrid.RowDefinitions[0].ActualHeight + this.GetItemsHeight();
		}

		private void txtItemName_Unloaded(object sender, RoutedEventArgs e)
		{
			if(this.isExpanded)
			{
				this.Height = this.parentGrid.RowDefinitions[0].ActualHeight + this.GetItemsHeight();
			}
		}

		private void ExplorerBarItem_Loaded(object sender, RoutedEventArgs e)
		{
			this.Height = this.parentGrid.RowDefinitions[0].ActualHeight + this.GetItemsHeight();
		}

		private void ExplorerBarItem_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Only width changes are handled; height changes are ignored because this control sets
			// Height itself.
			if(e.WidthChanged)
			{
				this.UpdateLayoutOnWidthChange();
			}
		}

		private void Item_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// The expanded height is recomputed whenever an item panel resizes; a collapsed group
			// keeps its header-only height.
			if(this.isExpanded)
			{
                this.Height = this.parentGrid.RowDefinitions[0].ActualHeight + this.GetItemsHeight();
			}
		}

		private void itemsList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if(this.ItemDoubleClicked != null)
			{
				// Raised with whatever is selected when the double-click arrives, which is null if
				// nothing is selected.
				this.ItemDoubleClicked(this, new ItemSelectedEventArgs((ExplorerItem)this.itemsList.SelectedItem));
			}
		}

		private void itemsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Selected containers get a blue panel with white text, and deselected ones get a
			// white panel with black text; an item without a generated container gets no
			// colouring, but its event is still raised.
			if(e.AddedItems.Count > 0)
			{
				foreach(ExplorerItem addedItem in e.AddedItems)
				{
					ListViewItem item = (ListViewItem)this.itemsList.ItemContainerGenerator.ContainerFromItem(addedItem);
					if(item != null)
					{
						this.SetBackColor(item, System.Windows.Media.Brushes.Blue);
						item.Foreground = System.Windows.Media.Brushes.White;
					}
                    if (this.ItemSelected != null)
                    {
                        this.ItemSelected(this, new ItemSelectedEventArgs(addedItem));
                    }
                }
            }

			if(e.RemovedItems.Count > 0)
			{
				foreach(ExplorerItem removedItem in e.RemovedItems)
				{
					ListViewItem item = (ListViewItem)this.itemsList.ItemContainerGenerator.ContainerFromItem(removedItem);
					if(item != null)
					{
						this.SetBackColor(item, System.Windows.Media.Brushes.White);
						item.Foreground = System.Windows.Media.Brushes.Black;
					}
                    if (this.ItemDeselected != null)
                    {
                        this.ItemDeselected(this, new ItemDeselectedEventArgs(removedItem));
                    }
                }
            }
        }

		private void itemsList_KeyUp(object sender, KeyEventArgs e)
		{
			if(this.ItemKeyUp != null)
			{
				// The group's current selection, which may be null, is sent along with the copied
				// key data.
				this.ItemKeyUp(this, new ItemKeyEventArgs((ExplorerItem)this.itemsList.SelectedItem, e.KeyboardDevice, e.InputSource, e.Timestamp, e.Key));
			}
		}
	}
}
