/*
 * Moves EnumToComboObject entries between a left list of available items and a right list of
 * chosen ones, and reorders the right list. The InputList and OutputList setters copy the given
 * lists into two observable collections and bind them to the list boxes. The Add and Remove
 * buttons and double-clicks then move the selected object from one collection to the other, and
 * the Up and Down buttons shift it within the right one. The left side is shown through a sorted
 * view, while the right side keeps the order the user builds, and the getters hand back copies of
 * the current contents.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Interaction logic for AddRemoveListBox.xaml
    /// </summary>
    public partial class AddRemoveListBox : UserControl
    {
        #region Data Members

        /// <summary>
        /// Stays null until the InputList setter runs. Add, Remove, double-clicks and the getters
        /// all use it, so both lists need to be assigned before the control is used.
        /// </summary>
        ObservableCollection<EnumToComboObject> inputList = null;
        /// <summary>
        /// Holds the chosen items in the order shown on the right; Add appends to its end and the
        /// move buttons reorder it in place.
        /// </summary>
        ObservableCollection<EnumToComboObject> outputList = null;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// <param>
        /// None
        /// </param>
        /// <returns>
        /// New instance of AddRemoveListBox
        /// </returns>
        /// </summary>
        public AddRemoveListBox()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties Definition

        /// <summary>
        /// Property to get the Input list.
        /// </summary>
        /// <returns>
        /// The list of elements
        /// </returns>
        /// <param>
        /// List of elements.
        /// </param>
        public List<EnumToComboObject> InputList
        {
            get
            {
                // Returns a new list on each call, so changing it does not change what the control
                // shows.
                return inputList.ToList();
            }
            set
            {
                // Copies the given items, so later changes to the caller's list are not seen by
                // the control.
                inputList = new ObservableCollection<EnumToComboObject>(value);

                // The default view is the one the list box binds to, so the custom sort set here
                // orders the left side. Items that come back through Remove are appended to the
                // collection but still appear in their sorted place.
                ListCollectionView view = (ListCollectionView)CollectionViewSource.GetDefaultView(inputList);
                view.CustomSort = new InputListSorter();

                leftListBox.ItemsSource = view;
                leftListBox.DisplayMemberPath = "DisplayString";
                leftListBox.SelectedValuePath = "SelectedValue";
                // Keeps the view's current item in step with the list box selection.
                leftListBox.IsSynchronizedWithCurrentItem = true;
            }
        }

        /// <summary>
        /// Class for sorting the items in the Input list.
        /// </summary>
        private class InputListSorter : IComparer
        {
            /// <summary>
            /// Orders ascending by each item's SelectedValue, using that value's own CompareTo; an
            /// argument that is not an EnumToComboObject makes the cast throw.
            /// </summary>
            public int Compare(object x, object y)
            {
                EnumToComboObject e1 = (EnumToComboObject)x;
                EnumToComboObject e2 = (EnumToComboObject)y;
                return e1.SelectedValue.CompareTo(e2.SelectedValue);
            }
        }
        /// <summary>
        /// Get the output items list.
        /// </summary>
        /// <returns>
        /// The list of elements.
        /// </returns>
        /// <param>
        /// List of elements.
        /// </param>
        public List<EnumToComboObject> OutputList
        {
            get
            {
                return outputList.ToList();
            }
            set
            {
                // No sort is applied, so the right side shows items in insertion order, which is
                // the order InsertItem changes.
                outputList = new ObservableCollection<EnumToComboObject>(value);
                rightListBox.ItemsSource = outputList;
                rightListBox.DisplayMemberPath = "DisplayString";
                rightListBox.SelectedValuePath = "SelectedValue";
                rightListBox.IsSynchronizedWithCurrentItem = true;
            }
        }
        /// <summary>
        /// Get the Caption for the Left side ListBox
        /// </summary>
        /// <returns>
        /// Caption for the Left side ListBox
        /// </returns>
        /// <param>
        /// String containing the Caption for the Left side ListBox
        /// </param>
        public string LeftListBoxCaption
        {
            get
            {
                return txtLeftListBoxCaption.Text;
            }
            set
            {
                txtLeftListBoxCaption.Text = value;
            }
        }
        /// <summary>
        /// Get the Caption for the Right side ListBox
        /// </summary>
        /// <returns>
        /// Caption for the Right side ListBox
        /// </returns>
        /// <param>
        /// String containing the Caption for the Right side ListBox
        /// </param>
        public string RightListBoxCaption
        {
            get
            {
                return txtRightListBoxCaption.Text;
            }
            set
            {
                txtRightListBoxCaption.Text = value;
            }
        }
        #endregion

        #region Event Handling

        /// <summary>
        /// Handler of the [Add] button click event in AddRemoveListBox
        /// </summary>
        /// <param name="sender">The object instance that raised this event</param>
        /// <param name="e">The routed event arguments</param>
        private void btnAdd_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            AddSelectedItemToOutputList();
        }
        /// <summary>
        /// Handler of the [Remove] button click event in AddRemoveListBox
        /// </summary>
        /// <param name="sender">The object instance that raised this event</param>
        /// <param name="e">The routed event arguments</param>
        private void btnRemove_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            RemoveSelectedItemFromOutputList();
        }

        /// <summary>
        /// Function to Add the selected Item to Outputlist
        /// </summary>
        private void AddSelectedItemToOutputList()
        {
            EnumToComboObject temp;
            temp = (EnumToComboObject)leftListBox.SelectedItem;
            // With nothing selected on the left, the click does nothing.
            if (temp != null)
            {
                // The same object moves across, and it is added to the output before it leaves the
                // input.
                outputList.Add(temp);
                inputList.Remove(temp);
            }
        }

        /// <summary>
        /// Function to Remove the selected Item from Outputlist
        /// </summary>
        private void RemoveSelectedItemFromOutputList()
        {
            EnumToComboObject temp;
            temp = (EnumToComboObject)rightListBox.SelectedItem;

            // Same guard as for Add: with nothing selected on the right there is no change.
            if (temp != null)
            {
                inputList.Add(temp);
                outputList.Remove(temp);
            }
        }

        /// <summary>
        /// Handler of the [Move Down ] button click event in AddRemoveListBox
        /// </summary>
        /// <param name="sender">The object instance that raised this event</param>
        /// <param name="e">The routed event arguments</param>
        private void btnMoveDown_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            EnumToComboObject selectedenumToCombo = (EnumToComboObject)rightListBox.SelectedItem;
            if (selectedenumToCombo != null)
            {
                this.InsertItem(selectedenumToCombo, false);
            }
        }

        /// <summary>
        /// Handler of the [Move Up] button click event in AddRemoveListBox
        /// </summary>
        /// <param name="sender">The object instance that raised this event</param>
        /// <param name="e">The routed event arguments</param>
        private void btnMoveUp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            EnumToComboObject selectedenumToCombo = (EnumToComboObject)rightListBox.SelectedItem;
            if (selectedenumToCombo != null)
            {
                this.InsertItem(selectedenumToCombo, true);
            }
        }

        /// <summary>
        /// This function inserts the new selected item to the list box.
        /// The list box acts as a queue.
        /// </summary>
        /// <parameter name="enumToComboObject">
        /// Type: EnumToComboObject
        /// The new selected item.
        /// </parameter>
        /// <parameter name="moveUp">
        /// Type: bool
        /// tells the direction of the movement of the item.
        /// </parameter>
        /// <Returns>
        /// void
        /// </Returns>
        private void InsertItem(EnumToComboObject enumToComboObject, bool moveUp)
        {
            // The item comes from the right list box's selection, so it is found in outputList.
            int index = outputList.IndexOf(enumToComboObject);
            if (moveUp)
            {
                // Index 0 is already the top, so moving up there does nothing. Example: [A, B, C]
                // with B selected becomes [B, A, C] through Move(1, 0).
                if (index > 0)
                {
                    outputList.Move(index, index - 1);
                }
            }
            else//moveDown
            {
                // The last item cannot move further down; with Count 3, only indices 0 and 1 move.
                if (index < outputList.Count - 1)
                {
                    outputList.Move(index, index + 1);
                }
            }
        }

        /// <summary>
        /// Event handler for the mouse double click over the list box item.
        /// </summary>        
        /// <param name="sender">
        /// Type : Object
        /// sender of the event.
        /// </param>
        /// <param name="e">
        /// Type : MouseEventArgs
        /// </param>
        /// <Returns>
        /// void
        /// </Returns>
        private void ListBoxItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ListBox listBox = (ListBox)sender;

            // Walks from the clicked element up to its ListBoxItem. A double-click on empty space
            // or the scrollbar yields null and moves nothing.
            ListBoxItem selectedListBoxItem = ListBox.ContainerFromElement(listBox, e.OriginalSource as DependencyObject) as ListBoxItem;
            if (selectedListBoxItem != null)
            {
                // The sender decides the direction. The move itself uses the list's SelectedItem,
                // which the first click of the double-click has already set.
                if (listBox.Equals(leftListBox))
                {
                    AddSelectedItemToOutputList();
                }
                else if (listBox.Equals(rightListBox))
                {
                    RemoveSelectedItemFromOutputList();
                }
            }
        }

        #endregion
    }
}
