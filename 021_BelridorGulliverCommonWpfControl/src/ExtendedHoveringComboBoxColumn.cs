/*
 * Turns a drop-down column's display cell into its editing combo box while the mouse moves over
 * it, and puts the display element back when the mouse leaves. GenerateElement hooks the cell's
 * mouse events. MouseMove swaps in the editor and MouseLeave swaps it back. GenerateEditingElement
 * unhooks all three handlers once the grid builds a real editor for that cell. CanEdit tracks
 * whether the hover editor is showing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class ExtendedHoveringComboBoxColumn : ExtendedComboBoxColumn
    {
        public ExtendedHoveringComboBoxColumn()
        {
        }

        /// <summary>
        /// Defaults to true, so the new-item placeholder row gets the hover editor unless this is
        /// set to false.
        /// </summary>
        public static readonly DependencyProperty EnableEditingForBlankRowProperty =
            DependencyProperty.Register("EnableEditingForBlankRow", typeof(bool), typeof(ExtendedHoveringComboBoxColumn), new PropertyMetadata(true));
        
        /// <summary>
        /// True only from a hover swap in cell_MouseMove until the next MouseEnter or the
        /// MouseLeave that restores the display element.
        /// </summary>
        public bool CanEdit { get; private set; }

        public bool EnableEditingForBlankRow
        {
            get { return (bool)GetValue(EnableEditingForBlankRowProperty); }
            set { SetValue(EnableEditingForBlankRowProperty, value); }
        }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            FrameworkElement element = base.GenerateElement(cell, dataItem);

            cell.MouseMove += cell_MouseMove;
            cell.MouseLeave += cell_MouseLeave;
            cell.MouseEnter += cell_MouseEnter;

            return element;

        }

        private void cell_MouseEnter(object sender, MouseEventArgs e)
        {
            CanEdit = false;
        }

        private void cell_MouseLeave(object sender, MouseEventArgs e)
        {
            DataGridCell cell = sender as DataGridCell;
            DataGridRow row = Utilities.GetParentDependencyObject<DataGridRow>(cell);
            // A cell uses its row's item; the cell's own DataContext is used only when no parent
            // row is found.
            object dataItem = row != null ? row.DataContext : cell.DataContext;
            FrameworkElement cellElement = this.GetElement(cell, dataItem);
            // Comparing content types means the swap back happens only while the hover editor is
            // showing, and a cell in real edit mode is left alone.
            if (cell.IsEditing == false && cell.Content.GetType() != cellElement.GetType())
            {
                this.CopyBindings(cellElement);

                cell.Content = cellElement;
                CanEdit = false;
            }
        }

        private void cell_MouseMove(object sender, MouseEventArgs e)
        {
            DataGridCell cell = sender as DataGridCell;

            if (cell.IsEditing == false)
            {
                DataGridRow row = Utilities.GetParentDependencyObject<DataGridRow>(cell);
                object dataItem = row != null ? row.DataContext : cell.DataContext;

                ComboBox editElement = this.GetEditingElement(cell, dataItem) as ComboBox;

                // The flag is read from the current display content, so it must be set on the
                // element the column generates. The placeholder row ignores it and follows
                // EnableEditingForBlankRow instead.
                bool enableHovering = (bool)((DependencyObject)cell.Content).GetValue(ExtendedDataGridColumnBehaviour.EnableHoveringComboboxProperty);
                if ((dataItem != CollectionView.NewItemPlaceholder && enableHovering) || (EnableEditingForBlankRow && dataItem == CollectionView.NewItemPlaceholder))
                {
                    // Skips the swap when the editor is already in place, so repeated mouse moves
                    // don't rebuild it.
                    if (!Equals(cell.Content.GetType(), editElement.GetType()))
                    {
                        CanEdit = true;
                        // Negative left and right margins of 7 let the combo box reach past the
                        // cell's content area.
                        editElement.Margin = new Thickness(-7, 0, -7, -1);
                        editElement.MinHeight = 22;
                        cell.Content = editElement;
                        this.CopyBindings(editElement);
                    }
                }
            }
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            // Unhooking here ends hover swapping for this cell once a real editing element is
            // generated, so the mouse handlers can't replace the editor mid-edit.
            cell.MouseMove -= cell_MouseMove;
            cell.MouseLeave -= cell_MouseLeave;
            cell.MouseEnter -= cell_MouseEnter;
            return base.GenerateEditingElement(cell, dataItem);
        }

    }
}
