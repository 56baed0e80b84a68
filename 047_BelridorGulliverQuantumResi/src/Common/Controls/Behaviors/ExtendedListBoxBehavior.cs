/*
 * Attached behavior that sorts an ExtendedListBox by its ExtendedListBoxSortMember when a text box
 * edit is committed. Setting SortListBoxOnCommit on a TextBox to an ExtendedListBox only remembers
 * that list box. A later change to any value that is not an ExtendedListBox performs the sort and
 * the scroll, then forgets the list box.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Common.Controls.Behaviors
{
    public class ExtendedListBoxBehavior
    {
        /// <summary>
        /// Shared by all text boxes: only one list box is pending at a time, and arming a second
        /// text box replaces the first one's list box.
        /// </summary>
        static ExtendedListBox listBox;

        #region  SortListBoxOnCommit

        public static readonly DependencyProperty SortListBoxOnCommitProperty =
                DependencyProperty.RegisterAttached(
                            "SortListBoxOnCommit",
                            typeof(ListBox),
                            typeof(ExtendedListBoxBehavior),
                            new UIPropertyMetadata(null, SortListBoxOnCommitChanged)
                );

        private static void SortListBoxOnCommitChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is ExtendedListBox)
            {
                listBox = e.NewValue as ExtendedListBox;
            }

            else if (listBox is not null && listBox.ExtendedListBoxSortMember != string.Empty)
            {
                // Replaces any earlier sort with an ascending one; the selected item is scrolled
                // back into view because the re-sort may move it, and clearing the field means the
                // next sort needs a new list box first.
                listBox.Items.SortDescriptions.Clear();
                listBox.Items.SortDescriptions.Add(new SortDescription(listBox.ExtendedListBoxSortMember!, ListSortDirection.Ascending));
                if (listBox.SelectedItem is not null) listBox.ScrollIntoView(listBox.SelectedItem);
                listBox = null!;
            }
        }

        public static ListBox GetSortListBoxOnCommit(TextBox treeViewItem)
        {
            return (ListBox)treeViewItem.GetValue(SortListBoxOnCommitProperty);
        }

        public static void SetSortListBoxOnCommit(TextBox treeViewItem, ListBox value)
        {
            treeViewItem.SetValue(SortListBoxOnCommitProperty, value);
        }

        #endregion // SortListBoxOnCommit
    }
}
