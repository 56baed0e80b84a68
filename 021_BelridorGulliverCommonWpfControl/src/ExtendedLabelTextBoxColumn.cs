/*
 * A text column that shows each value in a Label instead of a TextBlock and edits it in the
 * TextBox built by ExtendedTextBoxColumn. Display cells get the merge-cell binding, the column's
 * alignment, a Label-only style and the column's value binding on Content. Both display and
 * editing elements then receive copies of the column's read-only, focus-command and visibility
 * bindings through CopyBindings, so these resolve against each row's item. When
 * BindingValidationsEnabled is set, the editor's Text binding is rebuilt once more as a
 * ValidatableBinding.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore.Converters;
using Belridor.Gulliver.UIFramework.WpfCore.Validation;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class ExtendedLabelTextBoxColumn : ExtendedTextBoxColumn
    {
        public static readonly DependencyProperty CustomCommandProperty =
            DependencyProperty.Register(nameof(CustomCommand), typeof(ICommand), typeof(ExtendedLabelTextBoxColumn));

        public static readonly DependencyProperty CustomCommandParameterProperty =
            DependencyProperty.Register(nameof(CustomCommandParameter), typeof(object), typeof(ExtendedLabelTextBoxColumn));

        public static readonly DependencyProperty CustomCommandTargetProperty =
            DependencyProperty.Register(nameof(CustomCommandTarget), typeof(IInputElement), typeof(ExtendedLabelTextBoxColumn));


        /// <summary>
        /// Gets or sets the command to invoke when the button is pressed.
        /// </summary>
        [Localizability(LocalizationCategory.NeverLocalize)]
        [Category("Action")]
        [Bindable(true)]
        public ICommand CustomCommand
        {
            get { return (ICommand)GetValue(CustomCommandProperty); }
            set { SetValue(CustomCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the parameter to pass to the 
        /// <see cref="ICommand.Execute"/> method of 
        /// the <see cref="CustomCommand"/>. If the 
        /// command supports routed commands, then 
        /// this property value is passed 
        /// to the command as a 
        /// <see cref="CommandParameter"/> and the target
        /// element for the command execution is 
        /// <see cref="CommandTarget"/>.
        /// 
        /// <para>
        /// The parameter type needed would be defined by:  
        /// <see cref="ICommand.Execute"/>
        /// </para>
        /// </summary>
        [Bindable(true)]
        [Category("Action")]
        [Localizability(LocalizationCategory.NeverLocalize)]
        public object CustomCommandParameter
        {
            get { return GetValue(CustomCommandParameterProperty); }
            set { SetValue(CustomCommandParameterProperty, value); }
        }

        /// <summary>
        /// Gets or sets the element on which the command 
        /// must be executed. If the command does not 
        /// support routed commands this property is 
        /// ignored.
        /// </summary>
        [Bindable(true)]
        [Category("Action")]
        public IInputElement CustomCommandTarget
        {
            get { return (IInputElement)GetValue(CustomCommandTargetProperty); }
            set { SetValue(CustomCommandTargetProperty, value); }
        }

        #region Style helper

        /// <summary>
        /// Only called with isEditing false here, so a style is applied only if it targets Label.
        /// An ElementStyle aimed at TextBlock is skipped, because WPF throws when a style's
        /// TargetType doesn't match the element.
        /// </summary>
        private void ApplyStyle(bool isEditing, bool defaultToElementStyle, FrameworkElement element)
        {
            Style style = PickStyle(isEditing, defaultToElementStyle);
            if (style != null)
            {
                if (isEditing || style.TargetType == typeof(Label))
                {
                    element.Style = style;
                }
            }
        }

        private Style PickStyle(bool isEditing, bool defaultToElementStyle)
        {
            // With isEditing and defaultToElementStyle both true and no EditingElementStyle, the
            // display style is returned instead. In every other case a missing style gives null,
            // and ApplyStyle then leaves the element's style untouched.
            Style style = isEditing ? this.EditingElementStyle : this.ElementStyle;
            if (isEditing && defaultToElementStyle && style == null)
            {
                style = this.ElementStyle;
            }
            return style;
        }

        #endregion

        #region Binding Helper
        /// <summary>
        /// Applies the binding for a specific target/DependencyProperty pair - 
        /// or clears it if there is no binding to make.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="property"></param>
        private void ApplyBinding(DependencyObject target, DependencyProperty property)
        {
            // One binding object serves every cell; each Label resolves its path against its own
            // DataContext, which is the row's item.
            BindingBase binding = this.Binding;
            if (binding != null)
            {
                BindingOperations.SetBinding(target, property, binding);
            }
            else
            {
                BindingOperations.ClearBinding(target, property);
            }
        }
        #endregion


        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            #region Updating merge cell
            // Binds the cell's merge information from the column, cell and row item before the
            // Label is built.
            CellMergeBehaviour.SetMergeCellInfoBinding(this, cell, dataItem);
            #endregion

            //Label
            Label cellLabel = new Label()
            {
                HorizontalAlignment = this.HorizontalAlignment,
                VerticalAlignment = this.VerticalAlignment
            };

            this.ApplyStyle(false, false, cellLabel);
            // The value goes to Content rather than Text because a Label stands in for the usual
            // TextBlock.
            this.ApplyBinding(cellLabel, Label.ContentProperty);

            this.CopyBindings(cellLabel);

            return cellLabel;
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            // The base builds the TextBox, rebuilds its binding when validations are on, and hooks
            // the focus and load handlers; the code below then works on that box.
            var textBox = (TextBox)base.GenerateEditingElement(cell, dataItem);

            // Runs this class's CopyBindings on top of the copies the base already made.
            // Properties it doesn't touch, such as the got-focus command, keep the bindings the
            // base set.
            this.CopyBindings(textBox);

            if (this.BindingValidationsEnabled)
            {
                var existingBinding = BindingOperations.GetBinding(textBox, TextBox.TextProperty);
                if (existingBinding != null)
                {
                    // Replaces the Text binding again, keeping only the path string, the converter
                    // and its parameter. The source is updated on every change, in both
                    // directions. The group name is this TextBox's hash code, so each editor's
                    // binding sits in a group of its own. Delay and
                    // RevertBackToOriginalValueOnException are not set on this binding.
                    var newBinding = new ValidatableBinding(existingBinding.Path.Path)
                    {
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        Mode = BindingMode.TwoWay,
                        Converter = existingBinding.Converter,
                        ConverterParameter = existingBinding.ConverterParameter,
                        BindingGroupName = textBox.GetHashCode().ToString()
                    };

                    textBox.SetBinding(TextBox.TextProperty, newBinding);
                }
            }

            return textBox;
        }

        /// <summary>
        /// Generated element copies binding from column to element
        /// </summary>
        /// <param name="element">FrameworkElement on which binding need to be copied</param>
        private void CopyBindings(FrameworkElement element)
        {
            // Tag points back at the column, so code holding only the element can reach the column
            // that made it.
            element.Tag = this;

            // GetBinding gives null when IsReadOnly is set directly or through a MultiBinding, and
            // then IsEnabled is not bound at all.
            Binding existingBinding = BindingOperations.GetBinding(this, IsReadOnlyProperty);
            if (existingBinding != null)
            {
                // Only Path is copied, not Source, RelativeSource, ElementName or Mode, so the
                // path resolves against the element's DataContext. For example, a column with
                // IsReadOnly bound to Locked makes each cell's enabled state follow that row's
                // Locked value.
                Binding isEnabledBinding = new Binding {Path = existingBinding.Path};

                //Enabled binding is opposite of IsReadOnly
                ConverterGroup elementEnabledConverter = new ConverterGroup();
                if (existingBinding.Converter != null)
                {
                    // A group's converters are flattened into the new group in their original
                    // order, instead of nesting the group.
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
                // Kept at the end of the list, after every converter taken from the IsReadOnly
                // binding.
                elementEnabledConverter.Converters.Add(new NotConverter());

                isEnabledBinding.Converter = elementEnabledConverter;

                // The original parameter goes to the whole group, not to any single converter.
                isEnabledBinding.ConverterParameter = existingBinding.ConverterParameter;

                BindingOperations.SetBinding(element, Control.IsEnabledProperty, isEnabledBinding);
            }

            // Command and show/hide bindings are copied as they are, with their own source
            // settings, onto the element's attached properties.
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
            // The column's Visibility binding is set on the element's VisibilityEx attached
            // property, not on its own Visibility.
            if (existingBinding != null)
                BindingOperations.SetBinding(element, ExtendedDataGridColumnBehaviour.VisibilityExProperty, existingBinding);
        }

    }
}
