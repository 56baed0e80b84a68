/*
 * Supports the shared-scenes editor. It keeps the selected scene or preset scrolled into view,
 * focuses each preset text box as it loads, and on losing focus reloads a text box's or combo
 * box's bound value from its source. When keyboard focus leaves a whole preset row, the row's data
 * is passed to the view model's UpdatePresetCommand.
 */
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for QuantumDefineSharedScenesView.xaml
    /// </summary>
    public partial class QuantumDefineSharedScenesView : IView, IUIContextAware
    {
        public QuantumDefineSharedScenesView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        #region IView Members

        object IView.DataContext
        {
            get
            {
                return base.DataContext;
            }
            set
            {
                base.DataContext = value;
            }
        }

        #endregion

        private void SceneListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ListBox)
            {
                // Both list boxes share this handler, so whichever list changed its selection is
                // the one scrolled.
                UtilityFunctions.ScrollSelectedItemIntoView(sender as ListBox);
            }
        }

        private void SceneTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs as each preset text box loads, so a newly shown row's box is handed straight to
            // FocusTextBoxWithSelection.
            UtilityFunctions.FocusTextBoxWithSelection((TextBox)sender);
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Refresh the Binding Source (assuming that the user still needed to see the value as-is, validation which will appear if error)
            var textBox = (TextBox)sender;
            // UpdateTarget pulls the source value back into the box, so text the source did not
            // accept is replaced by the stored value; a box without a Text binding is left alone.
            var be = BindingOperations.GetBindingExpression(textBox, TextBox.TextProperty);
            if (be != null)
            {
                be.UpdateTarget();
            }
        }

        private void ComboBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Refresh the Binding Source (assuming that the user still needed to see the value as-is, validation which will appear if error)
            var comboBox = (ComboBox)sender;
            // Same refresh, applied to the combo box's SelectedValue binding.
            var be = BindingOperations.GetBindingExpression(comboBox, Selector.SelectedValueProperty);
            if (be != null)
            {
                be.UpdateTarget();
            }
        }

        private void PresetBox_KeyboardFocusChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // IsKeyboardFocusWithinChanged fires both when focus enters the row and when it
            // leaves. Only the exit, after focus has left the whole row Grid, commits the row's
            // DataContext.
            var presetGrid = sender as Grid;
            //check if it is the scene line we are leaving
            if (presetGrid != null && presetGrid.IsKeyboardFocusWithin == false)
            {
                QuantumDefineSharedScenesViewModel viewModel = DataContext as QuantumDefineSharedScenesViewModel;
                viewModel.UpdatePresetCommand.Execute(presetGrid.DataContext);
            }
        }




    }
}
