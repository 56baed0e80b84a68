/*
 * Code-behind for the processor grid pane. It turns keyboard and mouse events into view-model
 * calls. Escape in the serial-number column sends the current row to EscapeKeyPressCommand, and
 * Escape in any other column sends that column's identifier to DiscardSinglePropertyCommand. The
 * serial and MAC columns block every key except Ctrl+C and Ctrl+A. Right-clicking one of their
 * cells enters edit mode, and focusing the editor selects its text. The UI context is kept in the
 * control's resources under "UIContext".
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.QuantumResi;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.ModelViews;
using System.Windows.Automation;
using System.Windows.Controls.Primitives;
using System.Windows.Media.TextFormatting;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// Interaction logic for ActivateProcessorsRightView.xaml
    /// </summary>
    [BelridorLogging]
    public partial class ActivateProcessorsRightView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Compared with the identifier the grid attaches to each column through
        /// ExtendedDataGridColumnBehaviour.
        /// </summary>
        private const string SerialNumber = "Serial#";
        private const string MacAddress = "MACAddress";

        #region Constructor and Destructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="uiContext">UI context of the view</param>
        public ActivateProcessorsRightView(UIContext uiContext)
        {
            // Stored before InitializeComponent so the resource is already present while the XAML
            // loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the UI Context of the view
        /// </summary>
        public UIContext UIContext
        {
            get
            {
                // Reads the context back from the same resource key the setter writes.
                return (UIContext)this.Resources["UIContext"];
            }
            private set
            {
                this.Resources["UIContext"] = value;
            }
        }

        #endregion

        #region Methods

        private static ILogger<ActivateProcessorsRightView> Log
        {
            get
            {
                return BelridorLogging<ActivateProcessorsRightView>.Log;
            }
        }

        private void ExtendedDataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            ExtendedDataGrid extendedDataGrid = (ExtendedDataGrid)sender;
            if (extendedDataGrid != null && extendedDataGrid.CurrentColumn != null)
            {
                var columnIdentifier = extendedDataGrid.CurrentColumn.GetValue(ExtendedDataGridColumnBehaviour.ColumnIdentifierProperty) as string;
                Log.LogInformation("ActivateProcessorsRightView : ExtendedDataGrid_PreviewKeyDown columnIdentifier : {ColumnIdentifier}",
                        columnIdentifier);
                
                if (e.Key == Key.Escape)
                {
                    ProcessorModelView selectedItem = extendedDataGrid.CurrentItem as ProcessorModelView;
                    ActivateProcessorsRightViewModel activateProcessorsRightViewModel =
                        DataContext as ActivateProcessorsRightViewModel;
                    if (activateProcessorsRightViewModel!=null)
                    {
                        // The serial column gets the row item, which is null if the current item
                        // is not a ProcessorModelView. Other columns pass only their identifier.
                        if (columnIdentifier == SerialNumber)
                        {
                            activateProcessorsRightViewModel.EscapeKeyPressCommand.Execute(selectedItem);
                        }
                        else
                        {
                            activateProcessorsRightViewModel.DiscardSinglePropertyCommand.Execute(columnIdentifier);
                        }
                    }
                    else
                    {
                        Log.LogInformation("ActivateProcessorsRightView : ExtendedDataGrid_PreviewKeyDownviewmodel is null");
                    }
                }
                else if (columnIdentifier == SerialNumber || columnIdentifier == MacAddress)
                {
                    // Ctrl+C and Ctrl+A return unhandled so copying and selecting still work.
                    // Every other key in these columns is marked handled, which blocks typing.
                    if (e.Key == Key.C || e.Key == Key.A)
                    {
                        if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                        {
                            return;
                        }
                    }
                    e.Handled = true;
                }                
            }
            else
            {
                Log.LogInformation("ActivateProcessorsRightView : ExtendedDataGrid_PreviewKeyDown datagrid is null");
            }
        }

        private void TCPAddressCombo_LostFocus(object sender, RoutedEventArgs e)
        {
            ActivateProcessorsRightViewModel activateProcessorsRightViewModel = DataContext as ActivateProcessorsRightViewModel;
            if(activateProcessorsRightViewModel != null)
            {
                // Tells the view model whether focus was lost from a ValueRevertingTextBox rather
                // than from the combo itself.
                activateProcessorsRightViewModel.RefreshTCPAddress(e.OriginalSource is ValueRevertingTextBox);
            }
        }

        private void SerialNumMacAddressCell_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            ((DataGridCell)sender).IsEditing = true;
        }

        private void SerialNumMacAddressCell_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            // Queued on the dispatcher so the selection runs after the current focus handling
            // finishes.
            Dispatcher.BeginInvoke(new Action(() => tb.SelectAll()));
        }
        #endregion
    }
}
