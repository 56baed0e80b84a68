/*
 * Code-behind for the wireless ceiling-mounted button selector. It stores the UI context and
 * merges the shared Programming/Devices resources, like the other selector views. On load it gives
 * the device context menu the view model, binds Alt+Delete to clearing custom programming and
 * engraving, and selects the device's first button. When the spell-highlighting text box loses
 * focus, the pending edit in the data grid is committed.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for WCIButtonSelectorView.xaml
    /// </summary>
    public partial class WCIButtonSelectorView : UserControl, IView
    {
        private KeyBinding clearKeyBinding;

        public WCIButtonSelectorView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            get
            {
                return Resources["UIContext"] as UIContext;
            }

            private set
            {
                Resources["UIContext"] = value;

                // The setter is private and only the constructor calls it, so the shared
                // dictionary is merged once per view.
                ResourceDictionary dictionary = Application.LoadComponent(new System.Uri("Programming/Devices/Resources.xaml", System.UriKind.Relative)) as ResourceDictionary;
                this.Resources.MergedDictionaries.Add(dictionary);
            }
        }

        private WCIButtonSelectorViewModel ViewModel
        {
            get { return this.DataContext as WCIButtonSelectorViewModel; }
        }

        /// <summary>
        /// The context menu does not inherit the view's DataContext, so it is given the view model
        /// when it loads.
        /// </summary>
        private void ContextMenu_ForDevice_Loaded(object sender, RoutedEventArgs e)
        {
            ((ContextMenu)sender).DataContext = this.ViewModel;
        }

        private void WCIButtonSelectorView_Loaded(object sender, RoutedEventArgs e)
        {
            // Add the keybindings after loading to allow parent datacontext to be set
            if (clearKeyBinding != null)
            {
                this.InputBindings.Remove(clearKeyBinding);
            }
            clearKeyBinding = new KeyBinding(this.ViewModel.ClearDeviceCustomProgrammingAndEngravingCommand, Key.Delete, ModifierKeys.Alt);
            this.InputBindings.Add(clearKeyBinding);
            // This repeats the first-button selection that the view model makes on a device
            // change. It covers a device that was already selected before the view finished
            // loading.
            ViewModel.SelectFirstButtonforWCIDevice(); //Seelect first button, by default
        }
       /// <summary>
        /// Ensure that all text box data has been committed if the text box
        /// looses focus.  This fixes the occasional case when the text editor
        /// grabs focus while the datagrid loses its focus and doesnt commit
        /// edits on its own when clicking off.
        /// </summary>
        private void SpellHighlightingTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // http://stackoverflow.com/questions/1730980/datagrid-losing-data-when-focus-changes
            var extendedDataGrid = UtilityFunctions.FindVisualChild<CommonWpfControls.ExtendedDataGrid>(this);
            // FindVisualChild returns a single ExtendedDataGrid found under this view, and only
            // that grid is committed. If there is no grid, nothing happens.
            if (extendedDataGrid != null)
            {
                // Passing true commits the edit and ends editing mode for the current cell.
                extendedDataGrid.CommitEdit(DataGridEditingUnit.Cell, true);
            }
        }
    }
}
