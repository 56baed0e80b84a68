/*
 * Moves keyboard focus onward when Enter is pressed on the attached element, handing the key event
 * to UtilityFunctions.MoveFocusToNextUIElement.
 */
using System.Windows;

using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows.Input;

namespace Belridor.Gulliver.UIFramework.WpfCore.Behaviours
{
    public class FocusNextControlOnEnterBehavior : Behavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.KeyDown += AssociatedObject_KeyDown;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.KeyDown -= AssociatedObject_KeyDown;
        }

        /// <summary>
        /// Subscribed to the bubbling KeyDown, so an Enter already marked handled by an element
        /// inside never reaches here; other keys pass untouched.
        /// </summary>
        private void AssociatedObject_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                UtilityFunctions.MoveFocusToNextUIElement(e);
            }
        }
    }
}
