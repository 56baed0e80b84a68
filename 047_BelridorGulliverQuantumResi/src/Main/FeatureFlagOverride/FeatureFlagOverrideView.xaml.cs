/*
 * Code-behind for the feature flag override view. An edit box takes focus when it becomes visible,
 * and Enter applies or Escape cancels the edit on the FeatureFlagStringVM stored in the box's Tag.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Main.FeatureFlagOverride
{
    public partial class FeatureFlagOverrideView : UserControl, IView
    {
        public FeatureFlagOverrideView()
        {
            InitializeComponent();
        }

        private void TextBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                ((TextBox)sender).Focus();
            }
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Expects the event source to be a control whose Tag holds a FeatureFlagStringVM; any
            // other Tag makes this cast throw.
            var vm = (FeatureFlagStringVM)((Control)e.Source).Tag;

            switch (e.Key)
            {
                case Key.Enter:
                    vm.ApplyEdit();
                    // Marking the key handled stops the KeyDown event that follows it from
                    // reaching the text box.
                    e.Handled = true;
                    break;

                case Key.Escape:
                    vm.CancelEdit();
                    e.Handled = true;
                    break;
            }
        }
    }
}
