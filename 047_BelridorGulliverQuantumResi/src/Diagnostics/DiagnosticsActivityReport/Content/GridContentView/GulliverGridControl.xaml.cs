/*
 * Code-behind for the Gulliver processor log grid, which copies one cell's text instead of a whole
 * row. Two copy paths exist. The grid's own row copy is trimmed to the current column's entry. A
 * cell that gets focus saves its displayed text, and Ctrl+C on the surrounding ContentControl
 * writes that saved text to the clipboard.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.Infrastructure.Utilities;
namespace Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Content.GridContentView
{
    /// <summary>
    /// Interaction logic for GulliverGridControl.xaml
    /// </summary>
    public partial class GulliverGridControl : UserControl
    {
        /// <summary>
        /// Holds the focused cell's text for the Ctrl+C handler; it is null before any cell is
        /// focused.
        /// </summary>
        private string selectedtext;
        public GulliverGridControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The grid's current cell picks the column, and every other column's
        /// clipboard entry is dropped.
        /// </summary>
        private void ExtendedDataGrid_CopyingRowClipboardContent(object sender, DataGridRowClipboardEventArgs e)
        {
            // Get current cell value
            var currentColumn = ProcessorLogGrid.CurrentCell.Column;

            // Find matching DataGridClipboardCellContent element for it in the ClipboardRowContent collection
            var cellToCopy = e.ClipboardRowContent.Find(item => item.Column == currentColumn);

            // Clear the ClipboardRowContent and keep only the current cell
            e.ClipboardRowContent.Clear();
            e.ClipboardRowContent.Add(cellToCopy);
        }
        private void ContentPresenter_GotFocus(object sender, RoutedEventArgs e)
        {
            // Reads two levels of ContentControl content, from the cell down to the value shown in
            // it.
            selectedtext = ((ContentControl)((ContentControl)sender).Content).Content.ToString();
        }

        private void ContentPresenter_KeyDown(object sender, KeyEventArgs e)
        {

            // This matches whenever Control is among the held modifiers, so extra modifiers do not
            // block it.
            if ((e.Key == Key.C) && ((ModifierKeys.Control & Keyboard.Modifiers) == ModifierKeys.Control) && selectedtext != null)
            {
                // The clipboard is cleared first, so only the stored cell text remains on it.
                Clipboard.Clear();
                Clipboard.SetText(selectedtext);
            }

        }
        /// <summary>
        /// The XAML style hooks this to the button-down event. Focusing the cell triggers GotFocus,
        /// which updates selectedtext to the clicked cell.
        /// </summary>
        private void ProcessorLogGrid_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            (sender as DataGridCell).Focus();
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
           
        }
        

    }
}
