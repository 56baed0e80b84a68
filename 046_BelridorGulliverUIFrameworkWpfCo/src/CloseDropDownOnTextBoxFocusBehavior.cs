/*
 * An attached boolean property for ComboBox. Setting it to true subscribes one shared static
 * GotFocus handler, and setting it to false removes that handler. The handler closes an open
 * drop-down list when focus lands on the editable text box from the combo's template.
 */
using System.Windows;
using System.Windows.Controls;
using TextBox = System.Windows.Controls.TextBox;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    public static class CloseDropDownOnTextBoxFocusBehavior
    {
        /// <summary>
        /// Dependency property binding to the Combobox that needs to use our custom behavior, this can be bound to the control from Xaml code.
        /// This allows us to reuse the behavior for any Combobox.
        /// </summary>
        public static readonly DependencyProperty CloseDropDownProperty =
            DependencyProperty.RegisterAttached("CloseDropDown",
            typeof(bool),
            typeof(CloseDropDownOnTextBoxFocusBehavior),
            new UIPropertyMetadata(false, CloseDropDown_Changed));

        /// <summary>
        /// This is the getter method for the dependency property we created above.
        /// </summary>
        /// <param name="cbo"> The combobox to bind to. </param>
        /// <returns> A boolean indicatng if the property is enabled or not. </returns>
        public static bool GetCloseDropDown(ComboBox cbo)
        {
            return (bool)cbo.GetValue(CloseDropDownProperty);
        }

        /// <summary>
        /// This is the setter method for the dependency property we created above.
        /// </summary>
        /// <param name="cbo"> The combobox to bind to. </param>
        /// <param name="value"> A boolean indicatng if the property is enabled or not. </param>
        public static void SetCloseDropDown(ComboBox cbo, bool value)
        {
            cbo.SetValue(CloseDropDownProperty, value);
        }

        /// <summary>
        /// The property defaults to false, and this callback runs only when the value actually
        /// changes, so the handler is never added twice to the same combo.
        /// </summary>
        private static void CloseDropDown_Changed(DependencyObject doSource, DependencyPropertyChangedEventArgs e)
        {
            // Get a reference to the combobox whose focus state changed:
            var cbo = doSource as ComboBox;

            // Make sure we've got the expected template to work with, we have to null check the object before casting it,
            // since doSource could be non Combobox objects.
            if (cbo == null)
            {
                return;
            }

            //Detecting the new Value type is boolean so it doesn't crash if someone put the behaviour onto something which not a  ComboBox
            if (!(e.NewValue is bool))
            {
                return;
            }

            // If value of the dependency property was set to true, then we need to create event hooks
            // to detect when focus changes:
            if ((bool)e.NewValue)
            {
                // The handler is static and keeps no per-combo state, so one method serves every
                // ComboBox that uses the property.
                cbo.GotFocus += Cbo_GotFocus;
            }
            // Otherwise, we need to remove our event hooks if CloseDropDown is set to false.
            else
            {
                cbo.GotFocus -= Cbo_GotFocus;
            }
        }

        /// <summary>
        /// The edit box is looked up in the applied template by its part name on every focus event.
        /// </summary>
        private static void Cbo_GotFocus(object sender, RoutedEventArgs e)
        {
            // Cast the sender back to local Combobox type:
            var cbo = (ComboBox)sender;
            // Obtain a reference to the underlying edit TextBox:
            TextBox PART_EditableTextBox = (TextBox)cbo.Template.FindName("PART_EditableTextBox", cbo);
            // If the combobox is open and its PART_EditableTextBox raised focus ,
            // we need to close its drop down to better show editing.
            if (cbo.IsDropDownOpen && PART_EditableTextBox != null && PART_EditableTextBox.IsFocused)
            {
                // GotFocus bubbles up from descendants, so this handler also runs when another
                // child of the combo takes focus. The IsFocused test limits closing to the case
                // where the edit box itself is focused.
                cbo.IsDropDownOpen = false;
            }
        }
    }
}
