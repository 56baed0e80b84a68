/*
 * ListBox whose generated containers are ExtendedListBoxItem. Those rows read
 * IsCustomSelectionMode and ExtendedListBoxSelectionTrigger from this list to decide whether a
 * click selects on press or on release. Setting ExtendedListBoxSortMember adds an ascending sort
 * on that property to the item view, and removing an item moves the selection to the item just
 * before it.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Common;

public class ExtendedListBox : ListBox
{
    /// <summary>
    /// Off by default, so rows select on mouse down like a plain ListBox; the trigger property
    /// matters only when this is true.
    /// </summary>
    public static readonly DependencyProperty IsCustomSelectionModeProperty = DependencyProperty.Register(
          "IsCustomSelectionMode",
           typeof(bool),
           typeof(ExtendedListBox),
           new PropertyMetadata(false));

    public static readonly DependencyProperty ExtendedListBoxSelectionTriggerProperty = DependencyProperty.Register(
           "ExtendedListBoxSelectionTrigger",
           typeof(ExtendedListBoxSelectionMode),
           typeof(ExtendedListBox),
           new PropertyMetadata(ExtendedListBoxSelectionMode.MouseDown));

    public static readonly DependencyProperty ExtendedListBoxSortMemberProperty = DependencyProperty.Register(
           "ExtendedListBoxSortMember",
           typeof(string),
           typeof(ExtendedListBox),
           new PropertyMetadata(string.Empty, ExtendedListBoxSortMemberPropertyChanged));

    public bool IsCustomSelectionMode
    {
        get
        {
            return (bool)GetValue(IsCustomSelectionModeProperty);
        }
        set
        {
            SetValue(IsCustomSelectionModeProperty, value);
        }
    }

    public ExtendedListBoxSelectionMode ExtendedListBoxSelectionTrigger
    {
        get
        {
            return (ExtendedListBoxSelectionMode)GetValue(ExtendedListBoxSelectionTriggerProperty);
        }
        set
        {
            SetValue(ExtendedListBoxSelectionTriggerProperty, value);
        }
    }

    public string ExtendedListBoxSortMember
    {
        get
        {
            return (string)GetValue(ExtendedListBoxSortMemberProperty);
        }
        set
        {
            SetValue(ExtendedListBoxSortMemberProperty, value);
        }
    }

    private static void ExtendedListBoxSortMemberPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // A non-empty value adds an ascending sort on the named property. Live sorting is switched
        // off, so items are not repositioned when the sorted property later changes on an existing
        // item.
        if (e.NewValue.ToString() != string.Empty)
        {
            if (!string.IsNullOrEmpty(e.OldValue as string))
            {
                ((d as ListBox).Items.SortDescriptions).Remove(new SortDescription((string)e.OldValue, ListSortDirection.Ascending));
            }
            ((d as ListBox).Items.SortDescriptions).Add(new SortDescription(e.NewValue.ToString(), ListSortDirection.Ascending));
            (d as ListBox).Items.IsLiveSorting = false;
        }
    }

    /// <summary>
    /// Every generated row is an ExtendedListBoxItem, so the custom mouse handling applies; items
    /// that already are one are used as their own containers.
    /// </summary>
    protected override DependencyObject GetContainerForItemOverride()
    {
        return new ExtendedListBoxItem();
    }

    protected override bool IsItemItsOwnContainerOverride(object item)
    {
        return item is ExtendedListBoxItem;
    }

    protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        base.OnItemsChanged(e);

        if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
        {
            // After a removal, the item just above the removed slot is selected, or the new first
            // item when index 0 was removed; removing index 3 selects index 2. When no container
            // exists at that index, as with virtualized rows, nothing is selected.
            if (e.OldStartingIndex >= 0)
            {
                ListBoxItem nextItem = ItemContainerGenerator.ContainerFromIndex(e.OldStartingIndex == 0 ? 0 : e.OldStartingIndex - 1) as ListBoxItem;
                if (nextItem != null)
                {
                    nextItem.IsSelected = true;
                }
            }
        }
    }
}
