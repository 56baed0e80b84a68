/*
 * Code-behind for the variable list. Each row's text boxes select their text as they load, and
 * selection changes scroll the chosen variable into view. When keyboard focus leaves a row, the
 * view runs the tree view model's UpdateVariableCommand with that row's item.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public partial class VariableTreeView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VariableTreeView"/> class.
        /// </summary>
        /// <param name="uiContext">The user context.</param>
        public VariableTreeView(UIContext uiContext)
        {
            this.UIContext = uiContext;
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets UI context.
        /// </summary>
        public UIContext UIContext
        {
            // Returns null rather than throwing when the entry is missing or not a UIContext.
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }

        /// <summary>
        /// Handles the Loaded attached event for TextBox.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">e.</param>
        private void EditableVariableTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Both text boxes in the row template use this handler, so each one focuses itself and
            // selects its text as it is created.
            UtilityFunctions.FocusTextBoxWithSelection((TextBox)sender);
        }

        /// <summary>
        /// Called when the selection changed.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">e.</param>
        private void Variable_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The type check guards the as cast, so only a ListBox sender is scrolled.
            if (sender is ListBox)
            {
                UtilityFunctions.ScrollSelectedItemIntoView(sender as ListBox);
            }
        }

        /// <summary>
        /// Handles the KeyboardFocusChanged attached event for VariableBox.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">e.</param>
        private void VariableBox_KeyboardFocusChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The handler is attached to the row Grid, so it fires both when focus enters the row
            // and when it leaves.
            Grid grid = sender as Grid;
            if (grid != null)
            {
                // Only a loss of focus commits, so moving between the two text boxes inside one
                // row does not, and the view's DataContext must be a VariableTreeViewModel or the
                // cast throws.
                if (!grid.IsKeyboardFocusWithin)
                {
                    ((VariableTreeViewModel)this.DataContext).UpdateVariableCommand.Execute(grid.DataContext);
                }
            }
        }
    }
}
