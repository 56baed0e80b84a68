/*
 * A template column that adjusts every cell it builds. Each display or editing element gets merge
 * info and carries the column's bindings: IsReadOnly is inverted into IsEnabled, and the
 * lost-focus command, show/hide, AlwaysHide and Visibility bindings are copied across. When
 * EnableEditModeOnMouseClickRequired is set, the cell's mouse handlers take over: a mouse move
 * selects the row and arms a leave handler that ends editing, a click on an element marked
 * CanEditOnMouseClick starts editing, and the wheel is swallowed over a closed ComboBox. When the
 * editing element loads, focus goes to the first control marked Focusable, where text is selected,
 * the cell's pending text is replayed or a dropdown is opened. cellModeSetToEditOnMouseClick
 * carries the "edit began by click" state from the click handler to that load handler.
 */
using Belridor.Gulliver.UIFramework.WpfCore.Converters;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class ExtendedDataGridTemplateColumn : DataGridTemplateColumn
    {
        /// <summary>
        /// DataGridColumn has no Tag of its own, so the column declares one.
        /// </summary>
        public static readonly DependencyProperty TagProperty = DependencyProperty.Register("Tag", typeof(object), typeof(ExtendedDataGridTemplateColumn), new FrameworkPropertyMetadata(null)
                                                                            );
        /// <summary>
        /// A single flag for the whole column, not for each cell. The click handler sets it, the
        /// editing element's Loaded handler reads it to decide whether to open a dropdown, and
        /// every display-element generation clears it.
        /// </summary>
        private bool cellModeSetToEditOnMouseClick = false;
        public object Tag
        {
            get { return this.GetValue(TagProperty); }
            set { this.SetValue(TagProperty, value); }
        }
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {

            // Set Merge Cell Info Binding.
            CellMergeBehaviour.SetMergeCellInfoBinding(this, cell, dataItem);
            var elementGenerated = base.GenerateElement(cell, dataItem);
            // Generating a display element means any click-started edit has ended, so the flag is
            // cleared; an edit started later from the keyboard does not open the dropdown.
            this.cellModeSetToEditOnMouseClick = false; // Reset the mouse click flag everytime. After usage.

            if ((bool)this.GetValue(ExtendedDataGridColumnBehaviour.EnableEditModeOnMouseClickRequiredProperty))
            {
                // Attached on the cell, not on the element, so the handlers see input anywhere in
                // the cell while it shows its display template.
                cell.MouseMove += Cell_MouseMove;
                cell.PreviewMouseWheel += Cell_PreviewMouseWheel;
                cell.PreviewMouseLeftButtonDown += Cell_PreviewMouseLeftButtonDown;
            }

            // The display element gets the copied bindings as well, so read-only, visibility and
            // AlwaysHide apply in both modes.
            this.CopyBindings(elementGenerated);
            return elementGenerated;
        }

        private void Cell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DataGridCell dataGridCell = sender as DataGridCell;
            DependencyObject dependencyObject = e.OriginalSource as DependencyObject;
            // Reads the inherited CanEditOnMouseClick value from the element actually clicked
            // inside the cell.
            bool targetEditOnMouseClickVal = (bool)dependencyObject.GetValue(ExtendedDataGridColumnBehaviour.CanEditOnMouseClickProperty);

            if (!dataGridCell.IsEditing && targetEditOnMouseClickVal)
            {
                this.cellModeSetToEditOnMouseClick = true;
                // Setting IsEditing makes the grid build the editing element; the flag set just
                // before lets that element's Loaded handler open a dropdown.
                dataGridCell.IsEditing = true;
            }

        }
        private void Cell_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var combobox = ExtendedDataGrid.FindVisualChild<ComboBox>(sender as FrameworkElement);
            // Marking the preview event handled stops the wheel from reaching the ComboBox or
            // anything else on its route while the dropdown is closed; an open dropdown still
            // scrolls.
            if (combobox != null && !combobox.IsDropDownOpen)
                e.Handled = true;
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            FrameworkElement dataTemplateElement = base.GenerateEditingElement(cell, dataItem);
            dataTemplateElement.Loaded += GeneratedEditingElement_Loaded;
            // Once editing, the cell-level click and wheel handlers are removed; the editing
            // element attaches its own wheel handler below.
            cell.PreviewMouseLeftButtonDown -= Cell_PreviewMouseLeftButtonDown;
            cell.PreviewMouseWheel -= Cell_PreviewMouseWheel;
            this.CopyBindings(dataTemplateElement);

            if ((bool)GetValue(ExtendedDataGridColumnBehaviour.EnableEditModeOnMouseClickRequiredProperty))
            {
                dataTemplateElement.PreviewMouseWheel += FrameworkElement_PreviewMouseWheel;
                // The Unloaded handler detaches both of these handlers when the editing element
                // leaves the tree.
                dataTemplateElement.Unloaded += FrameworkElement_Unloaded;
            }
            return dataTemplateElement;
        }

        private void FrameworkElement_Unloaded(object sender, RoutedEventArgs e)
        {
            (sender as FrameworkElement).PreviewMouseWheel -= FrameworkElement_PreviewMouseWheel;
            (sender as FrameworkElement).Unloaded -= FrameworkElement_Unloaded;

        }

        private void FrameworkElement_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var combo = ExtendedDataGrid.FindVisualChild<ComboBox>(sender as FrameworkElement);
            if (combo != null && !combo.IsDropDownOpen)
                e.Handled = true;
        }

        private void Cell_MouseMove(object sender, MouseEventArgs e)
        {
            DataGridCell dataGridCell = sender as DataGridCell;
            // Runs once per subscription: it removes itself and arms MouseLeave, which ends
            // editing when the pointer leaves.
            dataGridCell.MouseMove -= Cell_MouseMove;
            dataGridCell.MouseLeave += Cell_MouseLeave;

            // The owning row comes from the merge behaviour's OwnerRow value on the cell; if none
            // is set, no row is selected.
            DataGridRow dataGridRow = (DataGridRow)(sender as DataGridCell).GetValue(CellMergeBehaviour.OwnerRowProperty);
            if (dataGridRow != null)
                dataGridRow.IsSelected = true;
        }

        private void Cell_MouseLeave(object sender, MouseEventArgs e)
        {
            DataGridCell dataGridCell = sender as DataGridCell;
            // The handler is only removed after it has ended an edit, so leaving a cell that is
            // not editing keeps it for a later leave.
            if (dataGridCell.IsEditing)
            {
                dataGridCell.IsEditing = false;
                dataGridCell.MouseLeave -= Cell_MouseLeave;
            }
        }

        /// <summary>
        /// Handles the Loaded event of the GeneratedEditingElement control when the element is generated for the editing mode.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void GeneratedEditingElement_Loaded(object sender, RoutedEventArgs e)
        {
            ExtendedDataGrid radGridView = (ExtendedDataGrid)DataGridOwner;

            // Works on the grid's current cell, not on the cell the sender belongs to.
            DataGridCell dataGridCell = radGridView.GetCurrentSelectedCell();
            if (dataGridCell != null)
            {
                List<Control> children = new List<Control>();
                // Collects the controls in the cell that are marked with the Focusable attached
                // property; the first one becomes the edit target.
                ExtendedDataGrid.FindChildControl<Control>(dataGridCell, true, ExtendedDataGridColumnBehaviour.FocusableProperty, ref children);

                // The dropdown is opened only when the edit was started by a mouse click on this
                // column.
                if ((bool)this.GetValue(ExtendedDataGridColumnBehaviour.EnableEditModeOnMouseClickRequiredProperty) && this.cellModeSetToEditOnMouseClick)
                {
                    var combo = ExtendedDataGrid.FindVisualChild<ComboBox>(sender as UIElement);
                    if (combo != null)
                        combo.IsDropDownOpen = true;
                }

                if (children.Count > 0)
                {
                    if (children[0] is TextBox)
                    {
                        (children[0] as TextBox).SelectAll();
                    }

                    // The grid raises its key event on the cell with the first focusable control
                    // as the target.
                    ExtendedDataGrid.RaiseKeyEventOnCell(dataGridCell, children[0]);

                    // special handles for combobox which is actually being edited..
                    if (children[0] is ComboBox)
                    {
                        ComboBox combo = children[0] as ComboBox;
                        combo.Focus();

                        // The cell's Tag holds pending text, which is read as a string. An
                        // editable ComboBox receives it as a TextInput event on its inner text
                        // box, as if it had been typed.
                        if (combo.IsEditable && dataGridCell != null && dataGridCell.Tag != null)
                        {
                            string typedString = dataGridCell.Tag.ToString();

                            // There can be total of three controls inside combo box.
                            // PART_EditableTextBox.
                            // PART_Popup.
                            // PART_Adorner.
                            TextBox targetTextBox = (TextBox)combo.Template.FindName("PART_EditableTextBox", combo);
                            // FindName returns null when the template has no part of that name,
                            // and then no text is sent.
                            if (targetTextBox != null)
                            {
                                TextCompositionEventArgs newEvent = new TextCompositionEventArgs(Keyboard.PrimaryDevice,
                                                       new TextComposition(InputManager.Current, targetTextBox, typedString));
                                newEvent.RoutedEvent = UIElement.TextInputEvent;
                                targetTextBox.RaiseEvent(newEvent);
                            }
                        }
                    }
                }
                else // DatatemplateColumn children is not filled when MenuItem is used. So finding the menuitem and subscribing to its SubMenuClosed handler.
                {
                    // No focusable controls were found: a MenuItem in the cell, if any, commits
                    // the edit when its submenu closes. In either case, focus moves to the first
                    // focusable element inside the template's presenter.
                    MenuItem menuItem = ExtendedDataGrid.FindVisualChild<MenuItem>(dataGridCell);
                    if (menuItem != null)
                    {
                        menuItem.SubmenuClosed += MenuItem_SubMenuClosed;
                    }

                    ContentPresenter dataTemplate = (ContentPresenter)sender;
                    dataTemplate.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                }
            }
        }

        private void MenuItem_SubMenuClosed(object sender, RoutedEventArgs e)
        {
            // SubMenuClosed is getting fired when submenu instance of scene loader in AoSceneloader.xaml is getting clicked.
            // If we try to commitEdit, this combobox will go to view state. 
            // So we need to checking that we need the SubMenuClosed event only when original source is equal to sender.
            if (e.OriginalSource == sender)
            {
                ExtendedDataGrid sourceExtendedDataGrid = DataGridOwner as ExtendedDataGrid;
                if (sourceExtendedDataGrid != null)
                {
                    // Column visibility changing without call dispatcher throws error when operated with keyboard.
                    UtilityFunctions.RunOnUIThreadAsync(this.Dispatcher, new Action(() => sourceExtendedDataGrid.CommitEdit()), System.Windows.Threading.DispatcherPriority.Background, null);
                }
            }
        }

        /// <summary>
        /// Copies the bindings.
        /// </summary>
        /// <param name="element">The element.</param>
        private void CopyBindings(FrameworkElement element)
        {
            // assign tag for validation purposes
            element.Tag = this;

            // GetBinding returns only a plain Binding, so a MultiBinding on IsReadOnly is not
            // copied.
            Binding isReadOnlyBinding = BindingOperations.GetBinding(this, DataGridColumn.IsReadOnlyProperty);
            if (isReadOnlyBinding != null)
            {
                // Only the Path is carried over, so the new binding resolves against the generated
                // element's DataContext.
                Binding binding = new Binding();
                binding.Path = isReadOnlyBinding.Path;
                ConverterGroup group = new ConverterGroup();

                if (isReadOnlyBinding.Converter != null)
                {
                    if (isReadOnlyBinding.Converter is ConverterGroup)
                    {
                        foreach (System.Windows.Data.IValueConverter converter in (isReadOnlyBinding.Converter as ConverterGroup).Converters)
                        {
                            group.Converters.Add(converter);
                        }
                    }
                    else
                    {
                        group.Converters.Add(isReadOnlyBinding.Converter);
                    }
                }
                // NotConverter is appended after the original converters, so a read-only value of
                // true becomes IsEnabled false. For example, a group [A, B] becomes [A, B, Not].
                group.Converters.Add(new NotConverter());

                binding.Converter = group;
                binding.ConverterParameter = isReadOnlyBinding.ConverterParameter;
                BindingOperations.SetBinding(element, UIElement.IsEnabledProperty, binding);
            }

            // The variable is reused for every binding below; each Binding found is applied to the
            // element as it is, not rebuilt.
            isReadOnlyBinding = BindingOperations.GetBinding(this, ExtendedDataGridColumnBehaviour.LostFocusCommandProperty);
            if (isReadOnlyBinding != null)
            {
                BindingOperations.SetBinding(element, ExtendedDataGridColumnBehaviour.LostFocusCommandProperty, isReadOnlyBinding);
            }

            isReadOnlyBinding = BindingOperations.GetBinding(this, ExtendedDataGridColumnBehaviour.CanUserShowHideColumnProperty);
            if (isReadOnlyBinding != null)
            {
                BindingOperations.SetBinding(element, ExtendedDataGridColumnBehaviour.CanUserShowHideColumnProperty, isReadOnlyBinding);
            }

            isReadOnlyBinding = BindingOperations.GetBinding(this, ExtendedDataGridColumnBehaviour.AlwaysHideProperty);
            if (isReadOnlyBinding != null)
            {
                BindingOperations.SetBinding(element, ExtendedDataGridColumnBehaviour.AlwaysHideProperty, isReadOnlyBinding);
            }
            isReadOnlyBinding = BindingOperations.GetBinding(this, DataGridColumn.VisibilityProperty);
            if (isReadOnlyBinding != null)
            {
                // The column's Visibility binding goes to VisibilityEx, whose change handler
                // writes the value back onto the column through the element's Tag.
                BindingOperations.SetBinding(element, ExtendedDataGridColumnBehaviour.VisibilityExProperty, isReadOnlyBinding);
            }
        }
    }
}
