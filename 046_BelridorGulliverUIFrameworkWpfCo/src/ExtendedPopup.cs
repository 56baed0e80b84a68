/*
 * Adds a bindable EscapeCommand to Popup that runs when the Escape key is released while key
 * events reach the popup.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Belridor.Gulliver.UIFramework.WpfCore
{   
    // These functionalities are by default cannot add directly to existing controls, therefore extending Popup to add these functionalities (based on ANCD Extended Popup).

    public class ExtendedPopup : Popup
    {
        public static readonly DependencyProperty EscapeCommandProperty = DependencyProperty.Register(nameof(EscapeCommand), typeof(ICommand), typeof(ExtendedPopup));

        public ICommand EscapeCommand
        {
            get
            {
                return (ICommand)GetValue(EscapeCommandProperty);
            }
            set
            {
                SetValue(EscapeCommandProperty, value);
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            // Base runs first, and the command still runs even if base marked the event handled.
            base.OnKeyUp(e);

            // We use KeyUp event and find for Escape key.
            if (e.Key == Key.Escape && EscapeCommand != null)
            {
                // Executed with a null parameter and without asking CanExecute first.
                EscapeCommand.Execute(null);
            }
        }
    }
}
