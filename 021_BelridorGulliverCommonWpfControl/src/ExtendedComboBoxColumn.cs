/*
 * A DataGrid combo-box column that can enter edit mode on one click. When it did, it opens the
 * drop-down; it also replays the current cell's Tag as typed text into the list and commits the
 * edit when the drop-down closes. The display element gets merge bindings and, when click editing
 * applies, mouse hooks. The editing element drops those hooks and takes the column's group styles.
 * Both elements receive bindings copied from the column by CopyBindings, where IsReadOnly becomes
 * an inverted IsEnabled. The click handler and the editor's Loaded handler communicate through a
 * single per-column flag, so the order is: click sets it, the editor loads and reads it, and the
 * editor clears it once read.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore.Converters;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Represents a column of combo box controls in ExtendedDataGrid
    /// </summary>
    public class ExtendedComboBoxColumn : DataGridComboBoxColumn
    {
        /// <summary>
        /// These styles are copied into each editing ComboBox when it is generated, so changes
        /// affect only editors created afterward.
        /// </summary>
        public ObservableCollection<GroupStyle> GroupStyle
        {
            get { return groupStyle; }
        }

        #region Members
        private ObservableCollection<GroupStyle> groupStyle = new ObservableCollection<GroupStyle>();

        #region Member : Private Member
        //this flag is required for ExtendedComboBoxColumn as it is a DataGridComboBoxColumn
        //when cell is in Edit mode the mouse event gets skipped due to else part in ExtendedDataGrid DataGrid estended class. 
        //this is forcibly set to true
        private bool cellModeSetToEditOnMouseClick = false;
        #endregion

        #endregion
        #region Constructors

        public ExtendedComboBoxColumn() : base()
        {
        }
        #endregion

        #region Methods

        #region Dependency Properties
        static ExtendedComboBoxColumn()
        {
        }
        #endregion

        #region Public Methods
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            CellMergeBehaviour.SetMergeCellInfoBinding(this, cell, dataItem);

            FrameworkElement element = base.GenerateElement(cell, dataItem);
            // Mouse hooks are attached only when the column asks for click editing or is a
            // hovering combo column. Other columns keep the standard DataGrid behaviour.
            if ((bool)GetValue(ExtendedDataGridColumnBehaviour.EnableEditModeOnMouseClickRequiredProperty) ||
                this is ExtendedHoveringComboBoxColumn)
            {
                // The editing element removes these handlers again, and the next display element
                // adds them back.
                cell.PreviewMouseLeftButtonDown -= Cell_PreviewMouseLeftButtonDown;
                cell.PreviewMouseWheel -= Cell_PreviewMouseWheel;
                cell.PreviewMouseLeftButtonDown += Cell_PreviewMouseLeftButtonDown;
                cell.PreviewMouseWheel += Cell_PreviewMouseWheel;
            }

            this.CopyBindings(element);
            return element;
        }

        /// <summary>
        /// WPF_FIX: to stop the combobox selectedindex change.
        /// handled while not in edit mode
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cell_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // When the drop-down is open the wheel is not handled, so it still scrolls the list.
            ComboBox combobox = ExtendedDataGrid.FindVisualChild<ComboBox>(sender as FrameworkElement);
            if ((combobox != null) && (!combobox.IsDropDownOpen))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// WPF_FIX: to change the cell mode of DataGrid on mouse click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
           DataGridCell cell = sender as DataGridCell;
           // The permission is read from the element actually clicked, not from the cell, so an
           // element inside the cell decides through its own CanEditOnMouseClick value.
           bool canEditOnMouseClick = (bool)(e.OriginalSource as DependencyObject).GetValue(ExtendedDataGridColumnBehaviour.CanEditOnMouseClickProperty);
            // A cell already in edit mode is left alone, so clicks inside an open editor behave
            // normally.
            if (!cell.IsEditing)
            {
                if (canEditOnMouseClick || ((this is ExtendedHoveringComboBoxColumn) && (this as ExtendedHoveringComboBoxColumn).CanEdit))
                {
                    // The flag is set before IsEditing, because switching to edit mode builds the
                    // editor whose Loaded handler reads it.
                    cellModeSetToEditOnMouseClick = true;
                    cell.IsEditing = true;
                }
            }
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            ComboBox element = (ComboBox)base.GenerateEditingElement(cell, dataItem);
            // Loaded is used because focusing the box and raising text input need the control to
            // be in the visual tree.
            element.Loaded += EditingComboBox_Loaded;
            // Closing the list commits the edit, so one selection both picks the value and leaves
            // edit mode.
            element.DropDownClosed += ComboBox_DropDownClosed;


            //WPF_FIX: a little work around to unregister the mouse events and register it again
            cell.PreviewMouseLeftButtonDown -= Cell_PreviewMouseLeftButtonDown;
            cell.PreviewMouseWheel -= Cell_PreviewMouseWheel;
            // Clearing first keeps styles from piling up when the same editor type is generated
            // again.
            element.GroupStyle.Clear();
            foreach (GroupStyle style in this.groupStyle)
            {
                element.GroupStyle.Add(style);
            }
            this.CopyBindings(element);
            return element;
        }

        /// <summary>
        /// Returns the plain base editor, without the drop-down hooks, group styles or copied
        /// bindings this class adds.
        /// </summary>
        protected FrameworkElement GetEditingElement(DataGridCell cell, object dataItem)
        {
            return base.GenerateEditingElement(cell, dataItem);
        }

        /// <summary>
        /// Returns the plain base display element, without merge bindings, mouse hooks or copied
        /// bindings.
        /// </summary>
        protected FrameworkElement GetElement(DataGridCell cell, object dataItem)
        {
            return base.GenerateElement(cell, dataItem);
        }

        /// <summary>
        /// closes the ecitable column of datagrid while closing the combo drodwown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBox_DropDownClosed(object sender, System.EventArgs e)
        {
            // The commit happens only when the owner is an ExtendedDataGrid; under any other grid,
            // closing the list does nothing here.
            ExtendedDataGrid dataGrid = this.DataGridOwner as ExtendedDataGrid;
            if (dataGrid != null)
            {
                dataGrid.CommitEdit();
            }
        }

        /// <summary>
        /// To emulate the keyboard events when combobox is loaded
        /// 1. finds the current cell and gets the tag value 
        /// 2. this tag value converted to PreviewKeyDown event to navigate to corresponding values in the combobox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditingComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            //--Void : Purpose:Event Handler :Controls standard opening of the DropDownList according the user claims (restricted if cell is in edit, beginning of the grid and loadOnEditOrMouseClick flag is false)
            ComboBox comboBox = (ComboBox)sender;
            // The owning grid must be an ExtendedDataGrid here, because the cast is unchecked.
            DataGridCell targetCell = ((ExtendedDataGrid)this.DataGridOwner).GetCurrentSelectedCell();

            // Focus comes first so the combo box is active before its drop-down opens and text is
            // replayed into it.
            comboBox.Focus();

            // Cleared once read, so a later edit that does not start with a click does not open
            // the drop-down.
            bool openedByMouseClick = cellModeSetToEditOnMouseClick;
            cellModeSetToEditOnMouseClick = false;

            // Since && binds tighter than ||, this reads as flag || (hovering column && CanEdit),
            // the same test the click handler uses.
            if ((bool)GetValue(ExtendedDataGridColumnBehaviour.EnableEditModeOnMouseClickRequiredProperty) || (this is ExtendedHoveringComboBoxColumn) && (this as ExtendedHoveringComboBoxColumn).CanEdit)
            {
                if (openedByMouseClick)
                {
                    // The drop-down opens only when a mouse click started the edit. Editing that
                    // began another way leaves it closed.
                    comboBox.IsDropDownOpen = true;
                }
            }

            // The current cell's Tag text is replayed as if it had been typed, so the editor
            // starts from that input.
            if (targetCell != null && targetCell.Tag != null)
            {
                string letter = targetCell.Tag.ToString();

                if (comboBox.IsEditable == false)
                {
                    // On a non-editable box the text goes to the combo box itself, whose text
                    // search selects the first matching item.
                    TextCompositionEventArgs newTextComposition = new TextCompositionEventArgs(Keyboard.PrimaryDevice, new TextComposition(InputManager.Current, comboBox, letter));
                    newTextComposition.RoutedEvent = UIElement.TextInputEvent; // use textinput event
                    comboBox.RaiseEvent(newTextComposition);
                }
                else
                {
                    // An editable box takes the text in its template's PART_EditableTextBox. If
                    // the template has no part by that name, nothing is replayed.
                    var textbox = comboBox.Template.FindName("PART_EditableTextBox", comboBox) as TextBox;
                    if (textbox != null)
                    {
                        TextCompositionEventArgs newTextComposition = new TextCompositionEventArgs(Keyboard.PrimaryDevice, new TextComposition(InputManager.Current, textbox, letter));
                        newTextComposition.RoutedEvent = UIElement.TextInputEvent; // use textinput event
                        textbox.RaiseEvent(newTextComposition);
                    }
                }
            }
        }
        protected void CopyBindings(FrameworkElement element)
        {
            // Tag points back to this column, so code holding only the element can reach its
            // column.
            element.Tag = this;

            Binding binding;

            binding = BindingOperations.GetBinding(this, ItemsControl.ItemsSourceProperty);
            if (binding != null)
            {
                BindingOperations.SetBinding(element, ItemsControl.ItemsSourceProperty, binding);
            }

            binding = BindingOperations.GetBinding(this, Selector.SelectedItemProperty);
            if (binding != null)
            {
                BindingOperations.SetBinding(element, Selector.SelectedItemProperty, binding);
            }

            binding = BindingOperations.GetBinding(this, DataGridColumn.IsReadOnlyProperty);
            if (binding != null)
            {
                // Only the path, converter and converter parameter of the column's IsReadOnly
                // binding are carried over; the rest of it is not.
                Binding readOnlyBinding = new Binding();

                readOnlyBinding.Path = binding.Path;

                // Converters in the group run in order: the original converter or converters
                // first, then NotConverter. For example, if IsReadOnly resolves to true,
                // NotConverter turns it into false and the element is disabled.
                ConverterGroup converterGroup = new ConverterGroup();
                if (binding.Converter != null)
                {
                    if (binding.Converter is ConverterGroup)
                    {
                        // A ConverterGroup's members are added one by one, so the new group stays
                        // flat instead of nesting one group inside another.
                        foreach (IValueConverter valueConverter in (binding.Converter as ConverterGroup).Converters)
                        {
                            converterGroup.Converters.Add(valueConverter);
                        }
                    }
                    else
                    {
                        converterGroup.Converters.Add(binding.Converter);
                    }
                }

                converterGroup.Converters.Add(new NotConverter());

                readOnlyBinding.Converter = converterGroup;

                readOnlyBinding.ConverterParameter = binding.ConverterParameter;

                BindingOperations.SetBinding(element, FrameworkElement.IsEnabledProperty, readOnlyBinding);
            }

            binding = BindingOperations.GetBinding(this, ExtendedDataGridColumnBehaviour.LostFocusCommandProperty);
            if (binding != null)
            {
                BindingOperations.SetBinding(element, ExtendedDataGridColumnBehaviour.LostFocusCommandProperty, binding);
            }

            binding = BindingOperations.GetBinding(this, ExtendedDataGridColumnBehaviour.CanUserShowHideColumnProperty);
            if (binding != null)
            {
                BindingOperations.SetBinding(element, ExtendedDataGridColumnBehaviour.CanUserShowHideColumnProperty, binding);
            }

            binding = BindingOperations.GetBinding(this, ExtendedDataGridColumnBehaviour.AlwaysHideProperty);
            if (binding != null)
            {
                BindingOperations.SetBinding(element, ExtendedDataGridColumnBehaviour.AlwaysHideProperty, binding);
            }

            binding = BindingOperations.GetBinding(this, DataGridColumn.VisibilityProperty);
            if (binding != null)
            {
                BindingOperations.SetBinding(element, ExtendedDataGridColumnBehaviour.VisibilityExProperty, binding);
            }

            // TextPath is copied only when set, so the element's TextSearch matches typed text
            // against the same property the column uses.
            string textPath = GetValue(TextSearch.TextPathProperty) as string;
            if (!(string.IsNullOrEmpty(textPath)))
            {
                element.SetValue(TextSearch.TextPathProperty, textPath);
            }
        }
        #endregion

        #endregion

    }
}
