/*
 * Code-behind for the input and sensor assignment grid. It exposes commands and an items source as
 * dependency properties that the host can bind. On a right-button press it finds the grid row
 * under the pointer and runs UpdateCommand with that row's WiredDevicePlaceholder. When the press
 * is not on such a row, it falls back to the grid's selected item. Only UpdateCommand is invoked
 * here; the other commands and ItemsSource are only stored.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.ModelViews;
using System.Windows.Controls.Primitives;
using System.Collections;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for DeviceInputSensorAssignment.xaml
    /// </summary>
    public partial class DeviceInputSensorAssignment : UserControl
    {
        #region Dependency Property Static Fields & Properties

        /// <summary>
        /// Registered with no metadata, so the default is null and no change callback runs; the
        /// same holds for the other command properties.
        /// </summary>
        public static readonly DependencyProperty CutCommandProperty =
            DependencyProperty.Register("CutCommand", typeof(ICommand), typeof(DeviceInputSensorAssignment));

        public ICommand CutCommand
        {
            get { return (ICommand)GetValue(CutCommandProperty); }
            set { SetValue(CutCommandProperty, value); }
        }

        public static readonly DependencyProperty PasteCommandProperty =
            DependencyProperty.Register("PasteCommand", typeof(ICommand), typeof(DeviceInputSensorAssignment));

        public ICommand PasteCommand
        {
            get { return (ICommand)GetValue(PasteCommandProperty); }
            set { SetValue(PasteCommandProperty, value); }
        }

        public static readonly DependencyProperty UnassignCommandProperty =
            DependencyProperty.Register("UnassignCommand", typeof(ICommand), typeof(DeviceInputSensorAssignment));

        public ICommand UnassignCommand
        {
            get { return (ICommand)GetValue(UnassignCommandProperty); }
            set { SetValue(UnassignCommandProperty, value); }
        }

        public static readonly DependencyProperty UpdateCommandProperty =
            DependencyProperty.Register("UpdateCommand", typeof(ICommand), typeof(DeviceInputSensorAssignment));

        public ICommand UpdateCommand
        {
            get { return (ICommand)GetValue(UpdateCommandProperty); }
            set { SetValue(UpdateCommandProperty, value); }
        }
        public static readonly DependencyProperty LoadedCommandProperty =
            DependencyProperty.Register("LoadedCommand", typeof(ICommand), typeof(DeviceInputSensorAssignment));

        public ICommand LoadedCommand
        {
            get { return (ICommand)GetValue(LoadedCommandProperty); }
            set { SetValue(LoadedCommandProperty, value); }
        }

        /// <summary>
        /// Typed as a plain IEnumerable, so any collection can be bound.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
          DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(DeviceInputSensorAssignment));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        #endregion

        public DeviceInputSensorAssignment()
        {
            InitializeComponent();
        }
        /// <summary>
        /// A tunneling preview event, so this runs before the grid handles the press; e.Handled is
        /// left false, so normal handling continues.
        /// </summary>
        private void InputLoadAssignmentGrid_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // OriginalSource may not be a UIElement, for instance a text Run, which is a
            // ContentElement; such presses use the selection fallback.
            UIElement element = e.OriginalSource as UIElement;
            if (element != null)
            {
                // Walks up the visual tree and gets null outside any row, such as on a header or
                // empty space.
                var dataGridRow = UIHelper.FindVisualParent<DataGridRow>(element);
                var dataContext = dataGridRow?.DataContext as BelridorKeyValuePair<object, WiredDevicePlaceholder>;

                if (dataContext != null)
                {
                    // UpdateCommand must be set, since it is called without a null or CanExecute
                    // check.
                    UpdateCommand.Execute(dataContext.Value);
                }
                else
                {                        
                    ExecuteUpdateCommandOnDataGridSelectedItem(sender as ExtendedDataGrid);
                }
            }
            else
            {                    
                ExecuteUpdateCommandOnDataGridSelectedItem(sender as ExtendedDataGrid);
            }
        }
        /// <summary>
        /// Uses the grid's current selection, which may differ from the row under the pointer.
        /// Nothing happens if the sender is not an ExtendedDataGrid or the selection is not a
        /// placeholder pair.
        /// </summary>
        private void ExecuteUpdateCommandOnDataGridSelectedItem(ExtendedDataGrid dataGrid)
        {
            if (dataGrid != null)
            {
                var wiredDevicePlaceholder = dataGrid.SelectedItem as BelridorKeyValuePair<object, WiredDevicePlaceholder>;

                if (wiredDevicePlaceholder != null)
                {
                    UpdateCommand.Execute(wiredDevicePlaceholder.Value);
                }
            }
        }
    }
}
