/*
 * Attached properties for DataGrid. When CommitOnLostFocused becomes true, the grid commits any
 * pending row edit or pending new row whenever it loses keyboard focus, its data context changes
 * or its Focusable value changes. The commit goes through the grid's Items viewed as
 * IEditableCollectionView. Setting the property to false removes the same three handlers. The
 * handlers are static and take the grid from the sender. Visual-tree helpers and a second flag,
 * IsDeferRowSelectionEnabledOnAdd, which is only stored here, complete the class.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class ExetendedDataGridBehaviour
    {
        public static readonly DependencyProperty CommitOnLostFocusedProperty =
            DependencyProperty.RegisterAttached("CommitOnLostFocused",
                                                typeof(bool),
                                                typeof(ExetendedDataGridBehaviour),
                                                new UIPropertyMetadata(false, OnCommitOnLostFocusedChanged));

        public static bool GetCommitOnLostFocused(DataGrid datagrid)
        {
            return (bool)datagrid.GetValue(CommitOnLostFocusedProperty);
        }

        public static void SetCommitOnLostFocused(DataGrid datagrid, bool value)
        {
            datagrid.SetValue(CommitOnLostFocusedProperty, value);
        }

        /// <summary>
        /// Ignores targets that are not DataGrids; because WPF calls this only when the value
        /// actually changes, setting true twice does not subscribe twice.
        /// </summary>
        private static void OnCommitOnLostFocusedChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            DataGrid datagrid = depObj as DataGrid;
            
            if (datagrid == null)
            {
                return;
            }

            if(!(e.NewValue is bool))
            {
                return;
            }

            if ((bool)e.NewValue)
            {
                datagrid.LostKeyboardFocus += CommitDataGridOnLostFocus;
                datagrid.DataContextChanged += CommitDataGridOnDataContextChanged;
                datagrid.FocusableChanged += CommitDataGridOnFocusableChanged;
               
            }
            else // When value is FALSE
            {
                datagrid.LostKeyboardFocus -= CommitDataGridOnLostFocus;
                datagrid.DataContextChanged -= CommitDataGridOnDataContextChanged;
                datagrid.FocusableChanged -= CommitDataGridOnFocusableChanged;
            }
        }

        private static void CommitDataGridOnFocusableChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            CommitDataGridCollectionView(sender as DataGrid);
        }

        /// <summary>
        /// LostKeyboardFocus bubbles, so this also runs when focus moves between elements inside
        /// the grid, not only when it leaves the grid.
        /// </summary>
        private static void CommitDataGridOnLostFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            DataGrid senderDatagrid = sender as DataGrid;
            UIElement focusedElement = e.NewFocus as UIElement;

            if (focusedElement != null && GetParentDatagrid(focusedElement) == senderDatagrid)
            {
                return;
            }

            CommitDataGridCollectionView(senderDatagrid);
        }

        private static void CommitDataGridOnDataContextChanged(object sender,
            DependencyPropertyChangedEventArgs e)
        {
            CommitDataGridCollectionView(sender as DataGrid);
        }

        /// <summary>
        /// Commits at most one thing per call: an item being edited is checked first, and an item
        /// being added is committed only when no edit is in progress.
        /// </summary>
        private static void CommitDataGridCollectionView(DataGrid senderDatagrid)
        {
            if (senderDatagrid == null)
            {
                return;
            }

            System.ComponentModel.IEditableCollectionView collectionView = senderDatagrid.Items;

            if (collectionView.IsEditingItem)
            {
                collectionView.CommitEdit();
                return;
            }

            if (collectionView.IsAddingNew)
            {
                collectionView.CommitNew();
                return;
            }
        }

        /// <summary>
        /// A ComboBoxItem sits in the dropdown's own visual tree, which does not lead up to the
        /// grid, so the search climbs to the ItemsPresenter and continues from that presenter's
        /// templated ComboBox; it returns null when no grid is found.
        /// </summary>
        private static DataGrid GetParentDatagrid(UIElement element)
        {
            UIElement p;

            // ifelse condition to handle combobox control with LostkeyFocus event.
            if (element is ComboBoxItem)
            {
                p = ((FrameworkElement)FindParentControl<ItemsPresenter>((ComboBoxItem)element)).TemplatedParent as ComboBox;
            }
            else
            {
                p = element;
            }

            return FindParentControl<DataGrid>(p);
        }

        /// <summary>
        /// Starts with the element itself, so an element that already is a T is returned; reaching
        /// the tree root returns null.
        /// </summary>
        private static T FindParentControl<T>(DependencyObject innerDepObj) where T : DependencyObject
        {
            T parent = default(T);

            while (innerDepObj != null)
            {
                if (innerDepObj is T)
                {
                    parent = innerDepObj as T;
                    break;
                }

                innerDepObj = VisualTreeHelper.GetParent(innerDepObj);
            }

            return parent;
        }

        #region IsDeferRowSelectionEnabledOnAdd

        /// <summary>
        /// Defaults to false; this class only stores and reads the value.
        /// </summary>
        public static readonly DependencyProperty IsDeferRowSelectionEnabledOnAddProperty =
            DependencyProperty.RegisterAttached("IsDeferRowSelectionEnabledOnAdd",
                                                typeof(bool),
                                                typeof(ExetendedDataGridBehaviour),
                                                new PropertyMetadata(false));

        public static bool GetIsDeferRowSelectionEnabledOnAdd(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDeferRowSelectionEnabledOnAddProperty);
        }

        public static void SetIsDeferRowSelectionEnabledOnAdd(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDeferRowSelectionEnabledOnAddProperty, value);
        }

        #endregion
    }
}
