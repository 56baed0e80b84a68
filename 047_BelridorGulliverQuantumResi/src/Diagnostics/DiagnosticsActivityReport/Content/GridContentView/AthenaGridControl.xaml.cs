/*
 * Code-behind for the Athena processor log grid that limits copying to a single cell. A row copy
 * raised by the grid is cut down to the entry for the current cell's column. Each cell's GotFocus
 * stores that cell's text in selectedtext, and Ctrl+C, caught on the wrapping ContentControl's
 * PreviewKeyDown, puts that text on the clipboard.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.Infrastructure.Utilities;
namespace Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Content.GridContentView
{
    /// <summary>
    /// Interaction logic for AthenaGridControl.xaml
    /// </summary>
    public partial class AthenaGridControl : UserControl
    {
        /// <summary>
        /// Text of the cell that last got focus; it stays null until some cell has been focused.
        /// </summary>
        private string selectedtext;
        public AthenaGridControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The column is taken from the current cell, and only the clipboard
        /// entry for that column is kept.
        /// </summary>
        private void ExtendedDataGrid_CopyingRowClipboardContent(object sender, DataGridRowClipboardEventArgs e)
        {
            // Get current cell value
            var currentColumn = AthenaProcessorLogGrid.CurrentCell.Column;

            // Find matching DataGridClipboardCellContent element for it in the ClipboardRowContent collection
            var cellToCopy = e.ClipboardRowContent.Find(item => item.Column == currentColumn);

            // Clear the ClipboardRowContent and keep only the current cell
            e.ClipboardRowContent.Clear();
            e.ClipboardRowContent.Add(cellToCopy);
        }
        private void ContentPresenter_GotFocus(object sender, RoutedEventArgs e)
        {
            // The sender is the DataGridCell from the XAML style; its content is cast to
            // ContentControl, whose own content is turned into text.
            selectedtext = ((ContentControl)((ContentControl)sender).Content).Content.ToString();
        }

        private void ContentPresenter_KeyDown(object sender, KeyEventArgs e)
        {

            // The Control bit is tested with a mask, so Ctrl+Shift+C also matches.
            if ((e.Key == Key.C) && ((ModifierKeys.Control & Keyboard.Modifiers) == ModifierKeys.Control) && selectedtext != null)
            {
                Clipboard.Clear();
                Clipboard.SetText(selectedtext);
            }

        }
        /// <summary>
        /// Wired to MouseRightButtonDown in the XAML. Focusing the cell raises its GotFocus, so the
        /// right-clicked cell's text becomes selectedtext.
        /// </summary>
        private void ProcessorLogGrid_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            (sender as DataGridCell).Focus();
        }

    }
}
