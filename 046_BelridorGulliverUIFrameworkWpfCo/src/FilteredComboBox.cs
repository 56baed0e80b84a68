/*
 * Filters an editable combo box's items by the typed text. FilterItem is attached to the default
 * collection view of each ItemsSource and keeps items whose ToString contains the text, ignoring
 * case. OnPreviewKeyDown opens or closes the drop-down and records the text before the key as
 * oldFilter. OnKeyUp compares the text against oldFilter to decide whether to refresh the view,
 * reselect a matching item and store the text as currentFilter. Escape restores currentFilter,
 * while Tab or Enter clear it and refresh the view.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    /// <summary>
    /// Extend the regular combo box to include a filter when the user types in items to try to find a match
    /// </summary>
    public class FilteredComboBox : ComboBox
    {
        /// <summary>
        /// oldFilter is the text as it stood just before the current key; currentFilter is the text
        /// after the last typing key release, restored on Escape.
        /// </summary>
        private string oldFilter = string.Empty;
        private string currentFilter = string.Empty;
        private Predicate<object> baseFilter;
        private Predicate<object> combinedFilter;

        /// <summary>
        /// Null until the template is applied, or if the template has no part named
        /// PART_EditableTextBox.
        /// </summary>
        protected TextBox EditableTextBox
        {
            get { return GetTemplateChild("PART_EditableTextBox") as TextBox; }
        }

        protected override void OnItemsSourceChanged(System.Collections.IEnumerable oldValue, System.Collections.IEnumerable newValue)
        {
            // Clear the filter text when new data source is supplied
            oldFilter = string.Empty;
            currentFilter = string.Empty;
            Text = string.Empty;
            var oldBaseFilter = baseFilter;
            var oldCombinedFilter = combinedFilter;

            // When the data source is set, create a filter on the underlying collection
            if (newValue != null)
            {
                var view = CollectionViewSource.GetDefaultView(newValue);
                // Combines FilterItem with any filter delegate the view already has; the default
                // view is shared, so other controls bound to the same source see the same
                // filtering.
                baseFilter = view.Filter;
                var existing = baseFilter;
                combinedFilter = existing == null ? new Predicate<object>(this.FilterItem) : item => existing(item) && this.FilterItem(item);
                view.Filter = combinedFilter;
            }

            // If the data source is removed, remove the filter
            if (oldValue != null)
            {
                var view = CollectionViewSource.GetDefaultView(oldValue);
                if (view != null)
                    view.Filter = view.Filter == oldCombinedFilter ? oldBaseFilter : view.Filter - this.FilterItem;
            }

            base.OnItemsSourceChanged(oldValue, newValue);

            // After the base call the text shows the selected item, if there is one.
            if (base.Items.Count > 0 && SelectedIndex > -1)
            {
                Text = base.Items[SelectedIndex].ToString();
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Tab:
                case Key.Enter:
                    // Close drop down list
                    IsDropDownOpen = false;
                    break;

                case Key.Escape:
                    IsDropDownOpen = false;
                    SelectedIndex = -1;
                    Text = currentFilter;
                    break;

                default:
                    if (e.Key == Key.Down)
                    {
                        IsDropDownOpen = true;
                    }
                    base.OnPreviewKeyDown(e);
                    break;
            }
            // save old filter
            oldFilter = Text;
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Tab:
                case Key.Enter:
                    ClearFilter();
                    break;

                case Key.Up:    // Move up (Used for report template list)
                    break;

                case Key.Down:  // Move down to change selection (Used for report template list)
                    break;

                default:
                    if (Text != oldFilter)
                    {
                        // Refreshing the view can change the selection and with it Text, so the
                        // typed text is saved and put back. Example: typing "la" while "Lamp" is
                        // selected keeps "la" and clears the selection, because the texts differ.
                        var tempText = Text;
                        RefreshFilter();
                        Text = tempText;
                        if (SelectedIndex != -1 && Text != Items[SelectedIndex].ToString())
                        {
                            SelectedIndex = -1;
                            Text = tempText;
                        }
                        IsDropDownOpen = true;
                        EditableTextBox.SelectionStart = int.MaxValue;
                    }
                    // Used to highlight the correct selected item in drop-down list
                    for (int i = 0; i < Items.Count; i++)
                    {
                        if (Text == Items[i].ToString())
                        {
                            SelectedIndex = i;
                        }
                    }
                    base.OnKeyUp(e);

                    currentFilter = Text;

                    break;
            }
        }

        private void RefreshFilter()
        {
            if (ItemsSource != null)
            {
                CollectionViewSource.GetDefaultView(ItemsSource).Refresh();
            }
        }

        private void ClearFilter()
        {
            currentFilter = string.Empty;
            RefreshFilter();
        }

        /// <summary>
        /// Null items are always hidden, and empty text shows every item. Example: typing "LED"
        /// keeps an item whose ToString is "Red led strip".
        /// </summary>
        private bool FilterItem(object value)
        {
            if (value == null)
                return false;

            if (Text.Length == 0)
                return true;

            return value.ToString().ToLower().Contains(Text.ToLower());
        }
    }
}
