/*
 * Code-behind for the sequence step tabs: keeps the UI context in the view's resources, scrolls
 * the selected tab into view on selection changes, and swallows Tab pressed with Control.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for SequenceStepsView.xaml
    /// </summary>
    public partial class SequenceStepsView :
        UserControl,
        IView,
        IUIContextAware
    {
        public SequenceStepsView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }
        public UIContext UIContext
        {
            get { return Resources[nameof(UIContext)] as UIContext; }
            private set { Resources[nameof(UIContext)] = value; }
        }

        private void Sequence_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is TabControl)
            {
                // Runs on every selection change, including those made in code.
                UtilityFunctions.ScrollSelectedItemIntoView(sender as TabControl);
            }
        }

        private void Sequence_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
            {
                // Either test passes whenever Control is held, with or without Shift, so Ctrl+Tab
                // and Ctrl+Shift+Tab are swallowed while Tab and Shift+Tab still pass through.
                if ((((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)))
                    || (((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)))
                {
                    e.Handled = true;
                }
            }

        }
    }
}
