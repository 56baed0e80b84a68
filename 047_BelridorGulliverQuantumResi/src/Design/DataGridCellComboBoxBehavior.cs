/*
 * Makes an editable ComboBox in a DataGrid cell leave edit mode cleanly. When the mouse leaves the
 * combo while its text box has focus and its list is closed, the behavior captures the mouse to
 * the parent cell and listens to that cell's mouse-down and key-down events. A later click outside
 * the combo, or Escape, Enter or Tab, releases the capture, ends cell editing and unhooks those
 * handlers. A separate path ends editing in the new-item row once a value is picked there. The
 * fields carry state between these handlers, so the order is mouse-down, mouse-leave, then cell
 * click or key.
 */
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Xaml.Behaviors;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class DataGridCellComboBoxBehavior : Behavior<ComboBox>
    {

        private const string NewItemPlaceholderName = "{DataGrid.NewItemPlaceholder}";

        /// <summary>
        /// Records whether the drop-down was open when a click landed outside the combo's own
        /// bounds; mouse-leave reads it once and then resets it.
        /// </summary>
        bool isDropDownOpen;
        bool isMouseCaptured = false;
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SelectionChanged += AssociatedObject_SelectionChanged;
            AssociatedObject.MouseLeave += AssociatedObject_MouseLeave;
            AssociatedObject.PreviewMouseDown += AssociatedObject_PreviewMouseDown;
        }

        private void AssociatedObject_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A mouse-down routed to the combo but outside its descendant bounds comes from its
            // drop-down list, so the open state is noted there.
            if (!VisualTreeHelper.GetDescendantBounds(AssociatedObject).Contains(e.GetPosition(AssociatedObject)))
            {
                isDropDownOpen = AssociatedObject.IsDropDownOpen;
            }
        }

        private void AssociatedObject_MouseLeave(object sender, MouseEventArgs e)
        {
            TextBox textBox = Keyboard.FocusedElement as TextBox;
            DataGridCell dataGridCell = AssociatedObject.FindParent<DataGridCell>();
            isMouseCaptured = false;
            // Capture is taken only when the focused text box belongs to this combo, so leaving a
            // combo without editing its text never grabs the mouse.
            if (textBox != null && !isDropDownOpen && dataGridCell != null && textBox.FindParent<ComboBox>() == AssociatedObject)
            {
                isMouseCaptured = true;
                // SubTree capture sends clicks anywhere in the app to the cell, which lets the
                // cell see the click that should end editing.
                Mouse.Capture(dataGridCell, CaptureMode.SubTree);
                dataGridCell.PreviewMouseDown -= ParentGridCell_PreviewMouseDown;
                dataGridCell.KeyDown -= ParentGridCell_KeyDown;
                dataGridCell.PreviewMouseDown += ParentGridCell_PreviewMouseDown;
                dataGridCell.KeyDown += ParentGridCell_KeyDown;
            }

            isDropDownOpen = false;
        }

        private void ParentGridCell_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape || e.Key == Key.Enter || e.Key == Key.Tab) 
            {
                bool releaseFromEditingMode = ReleasedFromEditingMode(sender);
                // Only Escape is marked handled, and only when editing actually ended; Enter and
                // Tab continue to the grid for its normal navigation.
                e.Handled = e.Key == Key.Escape && releaseFromEditingMode;
            }
        }

        private void ParentGridCell_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            ReleasedFromEditingMode(sender);
        }

        private bool ReleasedFromEditingMode(object sender)
        {
            var isReleasedFromEditingMode = false;
            // A press still inside the combo does nothing except clear the captured flag.
            if (!VisualTreeHelper.GetDescendantBounds(AssociatedObject).Contains(Mouse.GetPosition(AssociatedObject)))
            {
                DataGridCell dataGridCell = (DataGridCell)sender;
                // Both checks are needed: an open list means the user is still choosing, and
                // without a prior capture there is nothing to release.
                if (!AssociatedObject.IsDropDownOpen && isMouseCaptured)
                {
                    dataGridCell.ReleaseMouseCapture();
                    // Ending IsEditing here commits the cell the way a grid click would.
                    dataGridCell.IsEditing = false;
                    dataGridCell.PreviewMouseDown -= ParentGridCell_PreviewMouseDown;
                    dataGridCell.KeyDown -= ParentGridCell_KeyDown;
                    isReleasedFromEditingMode = true;
                }
            }
            isMouseCaptured = false;
            return isReleasedFromEditingMode;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.SelectionChanged -= AssociatedObject_SelectionChanged;
            AssociatedObject.MouseLeave -= AssociatedObject_MouseLeave;
            AssociatedObject.PreviewMouseDown -= AssociatedObject_PreviewMouseDown;
            // The cell handlers may still be attached if editing never ended, so they are removed
            // here as well.
            DataGridCell dataGridCell = AssociatedObject.FindParent<DataGridCell>();
            if (dataGridCell != null)
            {
                dataGridCell.PreviewMouseDown -= ParentGridCell_PreviewMouseDown;
                dataGridCell.KeyDown -= ParentGridCell_KeyDown;
            }
        }

        private void AssociatedObject_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The combo's DataContext is the grid's new-item placeholder only while it sits in the
            // blank add-row, which is matched by its string form.
            if (Convert.ToString(AssociatedObject.DataContext) == NewItemPlaceholderName)
            {
                DataGridCell parentGridCell = AssociatedObject.FindParent<DataGridCell>();
                // Deferred to background priority so the selection finishes updating the row
                // before editing ends; editing ends only if a cell was found and a value is
                // selected.
                UtilityFunctions.RunOnUIThreadAsync(Dispatcher, () =>
                {
                    if (parentGridCell is not null && AssociatedObject.SelectedValue is not null)
                    {
                        parentGridCell.IsEditing = false;
                    }
                }, DispatcherPriority.Background);
            }
        }
    }
}
