/*
 * Code-behind for the phantom keypad button list, whose view model arrives as DataContext. The
 * constructor stores the UI context and merges the shared Programming/Devices resources before
 * InitializeComponent. On Loaded, Alt+Delete is bound to the view model's clear command. When a
 * cell's editing text box loses focus, the cell edit is committed at once rather than waiting for
 * the row edit to end.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using WpfCore = Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for PhantomButtonSelectorView.xaml
    /// </summary>
    public partial class PhantomButtonSelectorView : UserControl, WpfCore.IView, WpfCore.IUIContextAware
    {
        private KeyBinding clearKeyBinding;

        private PhantomButtonSelectorViewModel ViewModel
        {
            get { return DataContext as PhantomButtonSelectorViewModel; }
        }

        public PhantomButtonSelectorView(WpfCore.UIContext uiContext)
        {
            // Must come before InitializeComponent so the XAML can resolve the context and the
            // shared resources.
            UIContext = uiContext;
            InitializeComponent();
        }

        public WpfCore.UIContext UIContext
        {
            get { return Resources["UIContext"] as WpfCore.UIContext; }
            private set
            {
                Resources["UIContext"] = value;
                var resource = Application.LoadComponent(new System.Uri("Programming/Devices/Resources.xaml", System.UriKind.Relative)) as ResourceDictionary;
                Resources.MergedDictionaries.Add(resource);
            }
        }

        object WpfCore.IView.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Reads ViewModel, so DataContext must already be a PhantomButtonSelectorViewModel when
        /// the control loads; a null DataContext makes this throw.
        /// </summary>
        private void PhantomButtonSelectorView_Loaded(object sender, RoutedEventArgs e)
        {
            // Hookup power-up clearing keybinding
            if (clearKeyBinding != null)
            {
                InputBindings.Remove(clearKeyBinding);
            }
            clearKeyBinding = new KeyBinding(ViewModel.ClearDeviceCustomProgrammingAndEngravingCommand, Key.Delete, ModifierKeys.Alt);
            InputBindings.Add(clearKeyBinding);
        }

        private void SpellHighlightingTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Finds the ExtendedDataGrid inside this control. CommitEdit with
            // DataGridEditingUnit.Cell and true commits the edited cell and leaves edit mode.
            var grid = UtilityFunctions.FindVisualChild<ExtendedDataGrid>(this, false);
            if (grid != null)
            {
                grid.CommitEdit(DataGridEditingUnit.Cell, true);
            }
        }

   }
}
