/*
 * Makes Enter act like Tab: pressing Enter in the attached element or any descendant moves
 * keyboard focus to the next focusable element.
 */
using System.Windows;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;
namespace Belridor.Gulliver.UIFramework.WpfCore.Behaviours
{
    public class TabOnEnterPressBehavior : Behavior<UIElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewKeyDown += AssociatedObject_PreviewKeyDown;
        }

        /// <summary>
        /// PreviewKeyDown tunnels down from the root, so Enter is seen here before the focused
        /// child, such as a text box, can handle it.
        /// </summary>
        private void AssociatedObject_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if(e.Key == Key.Enter)
            {
                TraversalRequest request = new TraversalRequest(FocusNavigationDirection.Next);
                request.Wrapped = true;
                // If focus cannot move, Enter is left unhandled and keeps its normal effect.
                UIElement focused = e.OriginalSource as UIElement ?? AssociatedObject;
                if (focused.MoveFocus(request))
                {
                    //Disables the enter key(default behviour) and triggers the 
                    //focus to the next focusable element in the visual tree.
                    e.Handled = true;
                }
            }
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewKeyDown -= AssociatedObject_PreviewKeyDown;
            base.OnDetaching();
        }
    }
}
