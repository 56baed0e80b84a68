/*
 * Lets a combo box re-read its bound SelectedValue and SelectedItem from their sources after every
 * selection change, so it shows whatever the source holds once the change has been processed.
 * Setting the attached flag to true subscribes a shared static handler to the combo box's
 * SelectionChanged event, and setting it to false unsubscribes it. The handler checks the flag
 * again and refreshes each binding that exists.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    /// <summary>
    /// This class represents a behavior (in the WPF sense) of a combo box which lets the combobox update its target 
    /// for any given selection change.
    /// </summary>
    public static class ComboBoxCoerceSelectionChangeBehavior
    {
        /// <summary>
        /// Defaults to false, so a combo box is untouched until the flag is set; every change of
        /// the value runs the callback that hooks or unhooks the handler.
        /// </summary>
        public static readonly DependencyProperty UpdateTargetAfterSelectionChangeProperty =
            DependencyProperty.RegisterAttached(
                    "UpdateTargetAfterSelectionChange",
                    typeof(bool),
                    typeof(ComboBoxCoerceSelectionChangeBehavior),
                    new UIPropertyMetadata(
                        false,
                        UpdateTargetAfterSelectionChangePropertyChanged));

        public static bool GetUpdateTargetAfterSelectionChange(ComboBox cbo)
        {
            return (bool)cbo.GetValue(UpdateTargetAfterSelectionChangeProperty);
        }

        public static void SetUpdateTargetAfterSelectionChange(ComboBox cbo, bool value)
        {
            cbo.SetValue(UpdateTargetAfterSelectionChangeProperty, value);
        }

        private static void UpdateTargetAfterSelectionChangePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            // The direct cast means the callback throws InvalidCastException if the property is
            // set on anything other than a ComboBox.
            ComboBox combobox = (ComboBox)dependencyObject;
            if (eventArgs.NewValue is bool && (bool)eventArgs.NewValue)
            {
                combobox.SelectionChanged += new SelectionChangedEventHandler(ComboBox_SelectionChanged);
            }
            else
            {
                // A fresh delegate still unsubscribes the earlier one, because delegates to the
                // same static method compare equal.
                combobox.SelectionChanged -= new SelectionChangedEventHandler(ComboBox_SelectionChanged);
            }
        }

        /// <summary>
        /// This method is executed when the selection changes in the combo box that has the Behavior property enabled.
        /// </summary>
        /// <param name="sender">The ComboBox</param>
        /// <param name="e">The event arguments</param>
        private static void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combobox = (ComboBox)sender;
            // The flag is read again at event time, so the refresh only happens while the property
            // is true on this combo box.
            if (GetUpdateTargetAfterSelectionChange(combobox))
            {
                //update the the target binding
                BindingExpression binding = combobox.GetBindingExpression(Selector.SelectedValueProperty);
                if (binding != null)
                {
                    // UpdateTarget copies the source value into the combo box, replacing the
                    // user's pick with what the source actually accepted.
                    binding.UpdateTarget();
                }

                //update the the other target binding
                binding = combobox.GetBindingExpression(Selector.SelectedItemProperty);
                if (binding != null)
                {
                    binding.UpdateTarget();
                }
            }
        }
    }
}
