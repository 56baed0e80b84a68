/*
 * Three attached boolean behaviors for StretchingTreeViewItem, each switched on or off by its own
 * property: switching back to two-dimensional mode when focus leaves the item, scrolling to and
 * focusing an item when it is selected, and taking focus when Enter is pressed. Each property's
 * change callback adds or removes one shared static handler on the item. WPF runs a change
 * callback only when the value really changes, so setting true twice does not attach a handler
 * twice. The handlers keep no state of their own.
 */
using System.Windows;

namespace Belridor.Gulliver.CommonWpfControls
{
	public class StretchingTreeViewItemBehavior
	{

		#region ChangeViewModeOnLostFocus

		/// <summary>
		/// Defaults to false. Setting it true on an item hooks LostFocus, and setting it back to
		/// false unhooks it.
		/// </summary>
		public static readonly DependencyProperty ChangeViewModeOnLostFocusProperty =
			DependencyProperty.RegisterAttached("ChangeViewModeOnLostFocus",
			typeof(bool),
			typeof(StretchingTreeViewItemBehavior),
			new UIPropertyMetadata(false, OnChangeViewModeOnLostFocusChanged));

		public static bool GetChangeViewModeOnLostFocus(StretchingTreeViewItem treeViewItem)
		{
			return (bool)treeViewItem.GetValue(ChangeViewModeOnLostFocusProperty);
		}

		public static void SetChangeViewModeOnLostFocus(StretchingTreeViewItem treeViewItem, bool value)
		{
			treeViewItem.SetValue(ChangeViewModeOnLostFocusProperty, value);
		}

		/// <summary>
		/// Does nothing if the property is set on any object other than a StretchingTreeViewItem.
		/// </summary>
		private static void OnChangeViewModeOnLostFocusChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
		{
			if (depObj is StretchingTreeViewItem stretchingTreeViewItem && e.NewValue is bool)
			{
				if ((bool)e.NewValue)
				{
					stretchingTreeViewItem.LostFocus += OnChangeViewModeOnLostFocus;
				}
				else
				{
					stretchingTreeViewItem.LostFocus -= OnChangeViewModeOnLostFocus;
				}
			}
		}

		/// <summary>
		/// LostFocus also bubbles up from child elements. Checking IsKeyboardFocusWithin makes sure
		/// the mode only changes once focus has left the item and all of its descendants, not when
		/// focus just moves between controls inside it.
		/// </summary>
		private static void OnChangeViewModeOnLostFocus(object sender, RoutedEventArgs e)
		{
			StretchingTreeViewItem stretchingTreeViewItem = sender as StretchingTreeViewItem;
			if (!stretchingTreeViewItem.IsKeyboardFocusWithin)
			{
				stretchingTreeViewItem.Mode = Belridor.Gulliver.ModelViews.ModelViewModes.View;
			}
		}
		#endregion


		#region BringToFocusOnSelection

		public static readonly DependencyProperty BringToFocusOnSelectionProperty =
			DependencyProperty.RegisterAttached("BringToFocusOnSelection",
			typeof(bool),
			typeof(StretchingTreeViewItemBehavior),
			new UIPropertyMetadata(false, OnTreeViewItemSelectionChanged));

		public static bool GetBringToFocusOnSelection(StretchingTreeViewItem treeViewItem)
		{
			return (bool)treeViewItem.GetValue(BringToFocusOnSelectionProperty);
		}

		public static void SetBringToFocusOnSelection(StretchingTreeViewItem treeViewItem, bool value)
		{
			treeViewItem.SetValue(BringToFocusOnSelectionProperty, value);
		}

		private static void OnTreeViewItemSelectionChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
		{
			if (depObj is StretchingTreeViewItem stretchingTreeViewItem && e.NewValue is bool)
			{
				if ((bool)e.NewValue)
				{
					// Selected is a routed event that bubbles up from nested items, so an ancestor
					// with this behavior also gets called when a descendant is selected.
					stretchingTreeViewItem.Selected += OnBringToFocusOnSelection;
				}
				else
				{
					stretchingTreeViewItem.Selected -= OnBringToFocusOnSelection;
				}
			}
		}

		/// <summary>
		/// Uses e.Source rather than sender, so the item that was actually selected is scrolled
		/// into view and focused, even when the handler runs on one of its ancestors.
		/// </summary>
		private static void OnBringToFocusOnSelection(object sender, RoutedEventArgs e)
		{
			if (e.Source is StretchingTreeViewItem stretchingTreeViewItem)
			{
				stretchingTreeViewItem.BringIntoView();
				stretchingTreeViewItem.Focus();
			}
		}

		#endregion


		#region BringToFocusOnPreviewKeyDown

		public static readonly DependencyProperty BringToFocusOnPreviewKeyDownProperty =
			DependencyProperty.RegisterAttached("BringToFocusOnPreviewKeyDown",
			typeof(bool),
			typeof(StretchingTreeViewItemBehavior),
			new UIPropertyMetadata(false, OnBringToFocusOnPreviewKeyDownChanged));

		public static bool GetBringToFocusOnPreviewKeyDown(StretchingTreeViewItem treeViewItem)
		{
			return (bool)treeViewItem.GetValue(BringToFocusOnPreviewKeyDownProperty);
		}

		public static void SetBringToFocusOnPreviewKeyDown(StretchingTreeViewItem treeViewItem, bool value)
		{
			treeViewItem.SetValue(BringToFocusOnPreviewKeyDownProperty, value);
		}

		private static void OnBringToFocusOnPreviewKeyDownChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
		{
			if (depObj is StretchingTreeViewItem stretchingTreeViewItem && e.NewValue is bool)
			{
				if ((bool)e.NewValue)
				{
					stretchingTreeViewItem.PreviewKeyDown += OnBringToFocusOnPreviewKeyDown;
				}
				else
				{
					stretchingTreeViewItem.PreviewKeyDown -= OnBringToFocusOnPreviewKeyDown;
				}
			}
		}

		/// <summary>
		/// Any other key is passed through untouched. Enter moves focus to the item that owns the
		/// handler, even when the key was pressed inside one of its child controls.
		/// </summary>
		private static void OnBringToFocusOnPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (e.Key == System.Windows.Input.Key.Enter)
			{
				(sender as StretchingTreeViewItem).Focus();
			}
		}

		#endregion
	}
}
