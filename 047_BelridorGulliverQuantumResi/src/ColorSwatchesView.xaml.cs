/*
 * Code-behind for the saved swatches list. It keeps the list to one selection by swallowing
 * Ctrl-clicks, and it scrolls the selected swatch into view both on load and after every selection
 * change.
 */
using System.Windows.Controls;
using System.Windows.Input;

using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi;

/// <summary>
/// Provides access to the operations available for the color selection dialog
/// </summary>
public partial class ColorSwatchesView : IView
{
    #region Constructor

    public ColorSwatchesView()
    {
        InitializeComponent();
    }

    #endregion

    #region Event handlers

    /// <summary>
    /// Handler for the PreviewMouseDown event raised for the SavedSwatchesListView. 
    /// Prevents the CTRL key pressed with mouse down event raised form selecting multiple 
    /// items in the list view
    /// </summary>
    private void SavedSwatchesListView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
        // The bitwise test also catches Ctrl combined with other modifiers, so Ctrl+Shift-click is
        // blocked too.
        if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
        {
            // Marking the tunnelling event handled stops it before the list's own selection
            // handling, so a Ctrl-click changes nothing.
            e.Handled = true;
        }
    }

    /// <summary>
    /// Handler for the SelectionChanged event raised for the SavedSwatchesListView.
    /// This will scroll to the selected item on selection change
    /// </summary>
    private void SavedSwatchesListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        ListBox? listBox = sender as ListBox;
        // Before the list is loaded, scrolling is skipped; the Loaded handler scrolls the
        // selection into view once the list is ready.
        if (listBox is not null && listBox.IsLoaded)
        {
            try
            {
                UtilityFunctions.ScrollSelectedItemIntoView(listBox);
            }
            catch (NullReferenceException)
            {
                // A NullReferenceException raised while scrolling is swallowed, so the selection
                // still changes, just without scrolling.
                return;
            }
        }
    }

    /// <summary>
    /// Handler for the Loaded event raised for the SavedSwatchesListView.
    /// This will scroll to the selected item on load
    /// </summary>
    private void SavedSwatchesListView_Loaded(object sender, System.Windows.RoutedEventArgs e)
    {
        ListBox? listBox = sender as ListBox;
        if (listBox is not null)
        {
            // This call has no exception guard, unlike the one in the selection handler.
            UtilityFunctions.ScrollSelectedItemIntoView(listBox);
        }
    }

    #endregion
}
