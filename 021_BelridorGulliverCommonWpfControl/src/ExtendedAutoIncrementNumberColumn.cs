/*
 * Shows a running row number in a label column: StartingIndex plus the item's position in the
 * owning grid's Items. Each generated label first gets the merge bindings. It then takes the
 * column's ElementStyle when the label's type matches exactly, along with copies of the column's
 * AlwaysHide and Visibility bindings.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Represents automatic index column in ExtendedDataGrid.
    /// Available properties can be found in section "XAML Attributes" for DataGridColumn
    /// https://msdn.microsoft.com/en-us/library/system.windows.controls.datagriddateandtimecolumn(v=vs.110).aspx
    /// </summary>
    public class ExtendedAutoIncrementNumberColumn : ExtendedLabelTextBoxColumn
    {

        /// <summary>
        /// DependencyProperty for the StartingIndex Property
        /// Specifies the starting value for auto increment column.
        /// e.g 0,45,99,102 etc
        /// </summary>
        public static readonly DependencyProperty StartingIndexProperty =
            DependencyProperty.Register("StartingIndex", typeof(int),
            typeof(ExtendedAutoIncrementNumberColumn), new PropertyMetadata(1));


        /// <summary>
        /// Specifies the starting index value. e.g 0,45,99,102 etc 
        /// </summary>
        [LocalizabilityAttribute(LocalizationCategory.NeverLocalize)]
        [Category("Action")]
        [Bindable(true)]
        public int StartingIndex
        {
            get { return (int)GetValue(StartingIndexProperty); }
            set { SetValue(StartingIndexProperty, value); }
        }

        /// <summary>
        /// Extensible Auto Generate the column binding.
        /// </summary>
        /// <param name="cell">cell</param>
        /// <param name="dataItem">dataitem</param>
        /// <returns>content as control</returns>
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            // Merge bindings are applied to the cell before its content is built, so merged cells
            // size the same way in every column type.
            CellMergeBehaviour.SetMergeCellInfoBinding(this, cell, dataItem);

            // The base column is expected to produce a Label here, since its Content is set
            // directly.
            Label label = base.GenerateElement(cell, dataItem) as Label;

            // An item not found in the grid's Items keeps whatever content the base label was
            // given.
            if (this.DataGridOwner.Items.Contains(dataItem))
            {
                int value = (int)GetValue(StartingIndexProperty);
                // The number is computed once when the label is generated and is not bound. With
                // the default StartingIndex of 1, the item at index 2 shows 3.
                label.Content = value + this.DataGridOwner.Items.IndexOf(dataItem);
            }


            this.CopyBindings(label);

            return label;
        }

        private void CopyBindings(FrameworkElement element)
        {
            // Tag points back to this column, so code holding only the label can reach its column.
            element.Tag = this;
            // The style is applied only when the label's runtime type equals the style's
            // TargetType exactly. A style targeting a base type is not used.
            if (element.GetType() == ElementStyle.TargetType)
            {
                element.Style = ElementStyle;
            }

            Binding binding;

            binding = BindingOperations.GetBinding(this, ExtendedDataGridColumnBehaviour.AlwaysHideProperty);
            if (binding != null)
            {
                BindingOperations.SetBinding(element, ExtendedDataGridColumnBehaviour.AlwaysHideProperty, binding);
            }

            binding = BindingOperations.GetBinding(this, DataGridColumn.VisibilityProperty);
            if (binding != null)
            {
                // The column's Visibility binding is attached to VisibilityEx on the label rather
                // than to the label's own Visibility.
                BindingOperations.SetBinding(element, ExtendedDataGridColumnBehaviour.VisibilityExProperty, binding);
            }
        }
    }
}
