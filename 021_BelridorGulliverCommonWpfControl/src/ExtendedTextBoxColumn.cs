/*
 * Extends the grid's text column with alignment, a column Tag, optional validating bindings and
 * focus-driven commands. Display cells get the merge-cell binding and the column's alignment. The
 * editing TextBox may have its Text binding rebuilt as a ValidatableBinding, takes its text
 * alignment from HorizontalAlignment, and is hooked to load and focus handlers that commit the
 * edit and run the commands bound on the column. CopyBindings then carries the column's read-only,
 * command and visibility bindings over to each generated element, so they resolve against that
 * row's item. The load handler expects DataGridOwner to be an ExtendedDataGrid.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore.Converters;
using Belridor.Gulliver.UIFramework.WpfCore.Validation;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class ExtendedTextBoxColumn : DataGridTextColumn
    {
        /// <summary>
        /// A plain field rather than a dependency property, so it can't be bound. It is read only
        /// when an editor is generated.
        /// </summary>
        private bool bindingValidationsEnabled;
        /// <summary>
        /// Defaults to Stretch, which GetTextAlignment turns into Justify for the editor.
        /// </summary>
        public static readonly DependencyProperty HorizontalAlignmentProperty =
            DependencyProperty.Register(nameof(HorizontalAlignment), typeof(HorizontalAlignment), typeof(ExtendedTextBoxColumn),
            new UIPropertyMetadata(HorizontalAlignment.Stretch));

        public static readonly DependencyProperty VerticalAlignmentProperty =
            DependencyProperty.Register(nameof(VerticalAlignment), typeof(VerticalAlignment), typeof(ExtendedTextBoxColumn),
            new UIPropertyMetadata(VerticalAlignment.Stretch));

        /// <summary>
        /// Registered on the column itself. It is separate from the Tag of the generated elements,
        /// which CopyBindings sets to the column.
        /// </summary>
        public static readonly DependencyProperty TagProperty =
            DependencyProperty.Register(nameof(Tag), typeof(object), typeof(ExtendedTextBoxColumn), new FrameworkPropertyMetadata(null));

        public HorizontalAlignment HorizontalAlignment
        {
            get { return (HorizontalAlignment)this.GetValue(HorizontalAlignmentProperty); }
            set { this.SetValue(HorizontalAlignmentProperty, value); }
        }

        public VerticalAlignment VerticalAlignment
        {
            get { return (VerticalAlignment)this.GetValue(VerticalAlignmentProperty); }
            set { this.SetValue(VerticalAlignmentProperty, value); }
        }

        public bool BindingValidationsEnabled
        {
            get => this.bindingValidationsEnabled;
            set
            {
                if (this.bindingValidationsEnabled != value)
                {
                    this.bindingValidationsEnabled = value;
                }
            }
        }

        #region Tag
        /// <summary>
        /// Gets or sets an arbitrary object value that can be used to store custom column information about the cell.
        /// </summary>
        public object Tag
        {
            get => this.GetValue(TagProperty);
            set => this.SetValue(TagProperty, value);
        }
        #endregion

        /// <summary>
        /// Overrides IsReadOnly metadata for this type only; the coerce callback returns the
        /// incoming value unchanged.
        /// </summary>
        static ExtendedTextBoxColumn()
        {
            var dataGridType = typeof(ExtendedTextBoxColumn);
            IsReadOnlyProperty.OverrideMetadata(dataGridType, new FrameworkPropertyMetadata(IsReadOnlyPropertyChangedCallback, IsReadOnlyPropertyCoerceValueCallback));
        }

        public static void IsReadOnlyPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }
        public static object IsReadOnlyPropertyCoerceValueCallback(DependencyObject d, object baseValue)
        {
            return baseValue;
        }

        /// <summary>
        /// Computes text alignment using <see cref="HorizontalAlignment"/> property value.
        /// </summary>
        /// <returns></returns>
        private TextAlignment GetTextAlignment()
        {
            // Left, Center and Right map straight across and Stretch becomes Justify. Any other
            // value throws ArgumentOutOfRangeException out of GenerateEditingElement.
            switch (this.HorizontalAlignment)
            {
                case HorizontalAlignment.Center:
                    return TextAlignment.Center;
                case HorizontalAlignment.Left:
                    return TextAlignment.Left;
                case HorizontalAlignment.Right:
                    return TextAlignment.Right;
                case HorizontalAlignment.Stretch:
                    return TextAlignment.Justify;
                default:
                    throw new ArgumentOutOfRangeException("HorizontalAlignment", "Unsupported alignment type!");
            }
        }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            #region Updating merge cell
            // Binds the cell's merge information from the column, cell and row item before the
            // display element is built.
            CellMergeBehaviour.SetMergeCellInfoBinding(this, cell, dataItem);
            #endregion

            FrameworkElement element = base.GenerateElement(cell, dataItem);

            // The base's display element takes the column's alignment; the editor gets the
            // matching text alignment in GenerateEditingElement.
            element.HorizontalAlignment = this.HorizontalAlignment;
            element.VerticalAlignment = this.VerticalAlignment;

            this.CopyBindings(element);

            return element;
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            // DataGridTextColumn's editor is a TextBox with the column's Binding on Text, which is
            // the binding read back below.
            var textBox = (TextBox)base.GenerateEditingElement(cell, dataItem);

            // Because the flag is read here, changing BindingValidationsEnabled takes effect from
            // the next editor generated.
            if (this.BindingValidationsEnabled)
            {
                var existingBinding = BindingOperations.GetBinding(textBox, TextBox.TextProperty);
                if (existingBinding != null)
                {
                    // Rebuilds the Text binding from the path string, keeping the converter, its
                    // parameter and Delay. The source updates on every text change, after any
                    // Delay, in both directions. The group name is this TextBox's hash code, so
                    // each editor's binding sits in a group of its own.
                    var newBinding = new ValidatableBinding(existingBinding.Path.Path)
                    {
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        Mode = BindingMode.TwoWay,
                        Converter = existingBinding.Converter,
                        BindingGroupName = textBox.GetHashCode().ToString(),
                        ConverterParameter = existingBinding.ConverterParameter,
                        Delay = existingBinding.Delay
                    };
                    var existingVb = existingBinding as ValidatableBinding;
                    // RevertBackToOriginalValueOnException is carried over only when the column's
                    // binding was already a ValidatableBinding; otherwise the new binding keeps
                    // its default.
                    if (existingVb != null)
                    {
                        newBinding.RevertBackToOriginalValueOnException = existingVb.RevertBackToOriginalValueOnException;
                    }

                    textBox.SetBinding(TextBox.TextProperty, newBinding);
                }
            }

            textBox.TextAlignment = this.GetTextAlignment();
            textBox.VerticalContentAlignment = this.VerticalAlignment;

            // Each editor generated is a new TextBox, so these handlers are attached once per
            // editor.
            textBox.Loaded += this.GeneratedEditingTextBox_Loaded;

            textBox.GotFocus += this.TextBox_GotFocus;
            textBox.LostFocus += this.TextBox_LostFocus;

            this.CopyBindings(textBox);

            return textBox;
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // The edit is committed only when the grid's current cell is still editing and
            // keyboard focus has left it entirely. Focus moving to another element inside the same
            // cell leaves the edit open.
            var dataGrid = this.DataGridOwner as ExtendedDataGrid;
            if (dataGrid != null)
            {
                var selectedCell = ((ExtendedDataGrid)this.DataGridOwner).GetCurrentSelectedCell();

                if (selectedCell != null
                    && selectedCell.IsEditing
                    && !selectedCell.IsKeyboardFocusWithin)
                {
                    dataGrid.CommitEdit();
                }
            }
            // The command is read from the column, not the TextBox. It runs with a null parameter
            // after any commit above, and also when the owner isn't an ExtendedDataGrid.
            var command = this.GetValue(ExtendedDataGridColumnBehaviour.LostFocusCommandProperty) as ICommand;
            if (command != null)
            {
                command.Execute(null);
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // The got-focus command is also read from the column and runs with a null parameter,
            // whichever element received focus.
            var command = this.GetValue(ExtendedDataGridColumnBehaviour.GotFocusCommandProperty) as ICommand;
            if (command != null)
            {
                command.Execute(null);
            }
        }

        private void GeneratedEditingTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            var editControl = sender as Control;
            var childControls = new System.Collections.Generic.List<Control>();
            // Searches for child controls marked with the Focusable attached property. The first
            // one found, if any, replaces the TextBox as the control handed on.
            ExtendedDataGrid.FindChildControl(editControl, true, ExtendedDataGridColumnBehaviour.FocusableProperty, ref childControls);
            if (childControls.Count > 0)
                editControl = childControls[0];
            // Once the editor has loaded, hands the grid's current cell and the chosen control to
            // RaiseKeyEventOnCell.
            ExtendedDataGrid.RaiseKeyEventOnCell(((ExtendedDataGrid)this.DataGridOwner).GetCurrentSelectedCell(), editControl);
        }

        /// <summary>
        /// Generated element copies binding from column to element
        /// </summary>
        /// <param name="element">FrameworkElement on which binding need to be copied</param>
        private void CopyBindings(FrameworkElement element)
        {
            element.Tag = this;

            // Null when IsReadOnly is set directly or through a MultiBinding, and then the
            // element's IsEnabled stays unbound.
            Binding existingBinding = BindingOperations.GetBinding(this, IsReadOnlyProperty);
            if (existingBinding != null)
            {
                // Keeps Path only, dropping Source, RelativeSource, ElementName and Mode, so each
                // element resolves it against its own row item.
                Binding isEnabledBinding = new Binding { Path = existingBinding.Path };

                //Enabled binding is opposite of IsReadOnly
                ConverterGroup elementEnabledConverter = new ConverterGroup();
                if (existingBinding.Converter != null)
                {
                    // A group's converters are copied one by one in order, so the result is a
                    // single flat group rather than a nested one.
                    if (existingBinding.Converter is ConverterGroup)
                    {
                        foreach (IValueConverter converter in ((ConverterGroup)existingBinding.Converter).Converters)
                        {
                            elementEnabledConverter.Converters.Add(converter);
                        }
                    }
                    else
                    {
                        elementEnabledConverter.Converters.Add(existingBinding.Converter);
                    }
                }
                // Appended after all copied converters, so it is the last entry in the chain.
                elementEnabledConverter.Converters.Add(new NotConverter());

                isEnabledBinding.Converter = elementEnabledConverter;

                isEnabledBinding.ConverterParameter = existingBinding.ConverterParameter;

                BindingOperations.SetBinding(element, Control.IsEnabledProperty, isEnabledBinding);
            }

            // The got-focus and lost-focus command bindings are copied unchanged. The focus
            // handlers read the commands from the column itself, not from these element copies.
            existingBinding = BindingOperations.GetBinding(this, ExtendedDataGridColumnBehaviour.GotFocusCommandProperty);
            if (existingBinding != null)
                BindingOperations.SetBinding(element, ExtendedDataGridColumnBehaviour.GotFocusCommandProperty, existingBinding);

            existingBinding = BindingOperations.GetBinding(this, ExtendedDataGridColumnBehaviour.LostFocusCommandProperty);
            if (existingBinding != null)
                BindingOperations.SetBinding(element, ExtendedDataGridColumnBehaviour.LostFocusCommandProperty, existingBinding);

            existingBinding = BindingOperations.GetBinding(this, ExtendedDataGridColumnBehaviour.CanUserShowHideColumnProperty);
            if (existingBinding != null)
                BindingOperations.SetBinding(element, ExtendedDataGridColumnBehaviour.CanUserShowHideColumnProperty, existingBinding);

            existingBinding = BindingOperations.GetBinding(this, ExtendedDataGridColumnBehaviour.AlwaysHideProperty);
            if (existingBinding != null)
                BindingOperations.SetBinding(element, ExtendedDataGridColumnBehaviour.AlwaysHideProperty, existingBinding);

            //Copy ExtendedDataGridColumnBehaviour.VisibilityExProperty
            existingBinding = BindingOperations.GetBinding(this, DataGridColumn.VisibilityProperty);
            // Binds the element's VisibilityEx attached property, not its own Visibility, to the
            // column's Visibility source.
            if (existingBinding != null)
                BindingOperations.SetBinding(element, ExtendedDataGridColumnBehaviour.VisibilityExProperty, existingBinding);
        }
    }
}
